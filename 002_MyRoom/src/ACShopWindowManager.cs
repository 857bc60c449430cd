/*
 * Runs the in-app coin shop as a singleton MonoBehaviour made from a prefab. It checks shop
 * maintenance, builds the main and item-purchase windows, loads gacha data and drives a loading
 * bar, then hands control to the main window. Billing is set up in Start alongside that work, and
 * unconsumed purchase receipts are consumed before the coin balance is refreshed; a static flag
 * shared with the static coin and course page helpers guards that step. Banner textures are queued
 * and downloaded one at a time in Update, and static request coroutines fetch maintenance state
 * and the product catalogue.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UGUI;
using UnityEngine;
using UnityEngine.UI;

public class ACShopWindowManager : MonoBehaviour
{
    public const string URI_COURSE_PAGE = "/payment/course/";
    public const string URI_BUYCOIN_PAGE = "/payment/coin/";

    private MyPageWindow m_MyPageWindow = null;

    /// <summary>
    /// The window currently shown, either the main window or the item-buy window; the Change*
    /// methods hide it before showing the next one and then overwrite it, so it must be set by
    /// CreateWindow before any of them is called.
    /// </summary>
    private GameObject m_NowWindow = null;
    private ACShopMainWindow m_MainWindow = null;
    private ACShopItemBuyWindow m_ItemBuyWindow = null;

    private List<ACShopProductData> m_ProductList;
    private List<ACShopProductData> m_CampaignProductList;
    private List<ACShopProductData> m_BeginnerProductList;

    /// <summary>
    /// Static so that instance coroutines and the static page helpers share one guard:
    /// ConsumeReceiptTask sets it for its whole run, and every caller skips starting a second
    /// consume while it is true.
    /// </summary>
    private static bool isTaskingReceiptConsume;
    private UGUI.LoadingWindow m_LoadingBar;
    /// <summary>
    /// Counts NextProgress calls; divided by MAX_PROGRESS_CNT to give the loading bar fraction.
    /// </summary>
    private byte m_NowProgressCnt;
    private float m_PrevProgTime;
    /// <summary>
    /// Pending banner downloads, consumed by Update one entry at a time; AddTexImgInfo keeps paths
    /// unique among queued entries.
    /// </summary>
    private Queue<ACShopImageInfo> m_TextureImgInfoQueue;
    /// <summary>
    /// Non-null while a GetShopImg download is running, which blocks Update from starting another.
    /// </summary>
    private string m_NowLoadingPath;
    private readonly byte MAX_PROGRESS_CNT = 10;

    private static ACShopWindowManager inst = null;

    /// <summary>
    /// Locale suffix inserted as a folder name into the banner image URL built in GetShopImg.
    /// </summary>
    public static string LanguageEndCode { get { return CommonUtilBase.GetSuffixOnLocale(StringTable.languageType); } }
    /// <summary>
    /// Describes one banner to download: path is both the dedupe key and the image file name, while
    /// id and index travel unchanged to the main window's SetTexture so it can place the result.
    /// </summary>
    public class ACShopImageInfo
    {
        public string path;
        public int id;
        public int index;

        public ACShopImageInfo(string in_path, int in_id, int in_index)
        {
            path = in_path;
            id = in_id;
            index = in_index;
        }
    }

    public static ACShopWindowManager Inst { get { return inst; } }
    public MyPageWindow MyPageWindow { get { return m_MyPageWindow; } set { m_MyPageWindow = value; } }
    public List<ACShopProductData> ProductList { get { return m_ProductList; } set { m_ProductList = value; } }
    public List<ACShopProductData> CampaignProductList { get { return m_CampaignProductList; } set { m_CampaignProductList = value; } }
    public List<ACShopProductData> BeginnerProductList { get { return m_BeginnerProductList; } set { m_BeginnerProductList = value; } }

    public ACShopMainWindow MainWindow { get { return m_MainWindow; } }

    /// <summary>
    /// Instantiating the prefab runs Awake at once, which registers the singleton and creates the
    /// gacha manager; _Init then starts the Init coroutine, while Unity runs Start (billing)
    /// separately, so both proceed in parallel.
    /// </summary>
    public static ACShopWindowManager CreateManager(bool isWindowCreate)
    {
        var res = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefab_Manager/ACShopWindowManager"))).GetComponent<ACShopWindowManager>();
        if (res != null)
        {
            res._Init(isWindowCreate);
        }
        return res;
    }

    public Coroutine _Init(bool isWindowCreate)
    {
        return StartCoroutine(Init(isWindowCreate));
    }

    /// <summary>
    /// Setup sequence: maintenance check, optional window creation, gacha info, gacha images, then
    /// the main window's own Init. Each failure removes the loading bar and shows an OK dialog
    /// whose button calls Close, ending the coroutine without setting StartResultOk.
    /// </summary>
    IEnumerator Init(bool isWindowCreate)
    {
		m_LoadingBar = UGUI.LoadingWindow.Create();
		m_LoadingBar.ChangeACShopLoadMode();
		// With the maximum of 10, the first call moves the bar to 1/10 = 0.1, and the next three
		// steps move it to 0.2, 0.3 and 0.4.
		NextProgress();

		string error = null;
		bool isMaintenance = false;
		bool isResult = false;

		//---------
		//メンテ取得
		{
			// The callback copies the request's error text and maintenance flag into locals,
			// because a coroutine cannot return values directly.
			yield return GetIsACShopMaintenance((isMainte, errorMsg) => {
				error = errorMsg;
				isMaintenance = isMainte;
            }, this);
			NextProgress();
		}

		// A request error takes precedence over the maintenance flag; both paths close the shop
		// once the dialog is dismissed.
		if (error != null || isMaintenance)
		{
			if (error != null)
			{
				if (m_LoadingBar != null)
				{
					DestroyImmediate(m_LoadingBar.gameObject);
				}
				OkWindowExec.Create((bool arg1) => {
					Close();
				}, StringTable.GetStringTable(StringTable.TableData.SystemUI78), StringTable.GetStringTable(StringTable.TableData.SystemUI80));
			}
			else if (isMaintenance)
			{
				if (m_LoadingBar != null)
				{
					DestroyImmediate(m_LoadingBar.gameObject);
				}
				OkWindowExec.Create((bool arg1) => {
					Close();
				}, StringTable.GetStringTable(StringTable.TableData.SystemUI78), StringTable.SystemUI12);
			}
			yield break;
		}

		//---------
		//Window生成
		if (isWindowCreate)
		{
			CreateWindow();
		}
		NextProgress();

		//---------
		// ガチャ情報取得
		{
			// isResult stays false unless the callback reports success, so a missing callback
			// counts as a failed request.
			yield return GachaWindowManager.inst.GetGachaInfos(res => isResult = res);
		}

		//---------
		// エラー確認
		if (!isResult)
		{
			if (m_LoadingBar != null)
			{
				DestroyImmediate(m_LoadingBar.gameObject);
			}
			OkWindowExec.Create((bool arg1) => {
				Close();
			}, StringTable.GetStringTable(StringTable.TableData.DisplayShortcut33), StringTable.GetStringTable(StringTable.TableData.DisplayShortcut34));
			yield break;
		}

		//---------
		// ガチャ画像取得
		{
			if (GachaWindowManager.inst != null)
			{
				yield return GachaWindowManager.inst.GetGachaImageTask();
			}
			NextProgress();
		}

		// Reached when isWindowCreate was false and no earlier CreateWindow call made the main
		// window, so there is nothing to initialise.
		if (m_MainWindow == null)
		{
			if (m_LoadingBar != null)
			{
				DestroyImmediate(m_LoadingBar.gameObject);
			}
			OkWindowExec.Create((bool arg1) => {
				Close();
			}, StringTable.GetStringTable(StringTable.TableData.SystemUI78), StringTable.GetStringTable(StringTable.TableData.SystemUI80));
			yield break;
		}

		//---------
		// 結果を待つ
		{
			// StartResultOk is cleared before and set after the window's Init, so
			// CreateWindow4AnotherUI and the CreateWindow_* callers can tell when the main window
			// has finished starting.
			m_MainWindow.StartResultOk = false;
			yield return m_MainWindow.Init();
			m_MainWindow.StartResultOk = true;
		}

		if (m_LoadingBar != null)
		{
			DestroyImmediate(m_LoadingBar.gameObject);
		}

		if (m_MainWindow.FocusCom != null)
		{
			m_MainWindow.FocusCom.gameObject.SetActive(true);
		}

		// The back button collider depth depends on how the shop was opened: a normal open puts it
		// at -3, while an open from another UI puts it at -520.
		if (isWindowCreate)
		{
			m_MainWindow.BackButtonColl_Z = -3f;	// 最背面に
		}
		else
		{
			m_MainWindow.BackButtonColl_Z = -520f;	// 背面から２番目に
		}
	}

	/// <summary>
	/// Does nothing once the loading bar has been destroyed, so calls after an error path are
	/// harmless.
	/// </summary>
	public void NextProgress()
	{
		if (m_LoadingBar == null)
		{
			return;
		}
		m_NowProgressCnt++;
		// Casting both operands to float avoids integer division, which would give 0 until the
		// last step.
		float persentage = (float)m_NowProgressCnt / (float)MAX_PROGRESS_CNT;
		m_LoadingBar.SetMainProgress(persentage);
		m_PrevProgTime = Time.time;
    }

    /// <summary>
    /// Sets up the singleton, the product lists and the image queue before Init or Update can use
    /// them; the isAcShopReading flag raised here is cleared in OnDestroy, and the gacha manager
    /// created here is used by Init and destroyed in OnDestroy.
    /// </summary>
    void Awake()
    {
		inst = this;

        m_ProductList = new List<ACShopProductData>();
        m_CampaignProductList = new List<ACShopProductData>();
        m_BeginnerProductList = new List<ACShopProductData>();
        m_TextureImgInfoQueue = new Queue<ACShopImageInfo>();

        NetManager.inst.isAcShopReading = true;

		// ガチャ画面生成
		GachaWindowManager.Create();
    }

    /// <summary>
    /// Runs its steps on GameSystem.inst, so they keep going independently of this component; the
    /// coin refresh runs even when a consume is skipped or already in progress.
    /// </summary>
    public IEnumerator ConsumeReceiptCheckAndStart()
    {
        if (!isTaskingReceiptConsume)
        {
            if (BillingUtil.ExistUnpaidReceipt())
            {
                yield return GameSystem.inst.StartCoroutine(ConsumeReceiptTask());
            }
        }
        yield return GameSystem.inst.StartCoroutine(UpdateCoinInfo());
    }

    /// <summary>
    /// Does nothing until the main window exists; the connect dialog covers the balance request.
    /// </summary>
    private IEnumerator UpdateCoinInfo()
    {
        if (m_MainWindow != null)
        {
            CommonUtilBase.CreateConnectDialog();
            yield return m_MainWindow.GetAC();
            CommonUtilBase.DeleteConnectDialog();
        }
    }

    /// <summary>
    /// Consumes all unpaid receipts while blocking input. The WebView is hidden, a touch mask at
    /// depth -510 is raised, and on platforms other than iPhone a restore message is shown first,
    /// with the connect dialog removed while it is up. Every overlay is undone afterwards and the
    /// shared flag is cleared.
    /// </summary>
    public static IEnumerator ConsumeReceiptTask()
    {
        isTaskingReceiptConsume = true;

        // 消費処理中はWebViewを隠しておく
        GameObject webViewObj = GameObject.Find("WebViewObject");
        WebViewObject webView = null;
        if (webViewObj != null)
        {
            webView = webViewObj.GetComponent<WebViewObject>();
            webView.SetVisibility(false);
        }

        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            CommonUtil.CreateUITouchMask(-510f, false);
        }
        else
        {
            CommonUtil.CreateUITouchMask(-510f);
            CommonUtilBase.DeleteConnectDialog();
            yield return GameSystem.inst.StartCoroutine(CommonApiBase.MessageBoxTask(null, StringTable.GetStringTable(StringTable.TableData.PaymentReceiptRestore), false));
            CommonUtilBase.CreateConnectDialog();
        }

        // The consume result is ignored; the method always restores the UI afterwards whatever the
        // outcome.
        yield return GameSystem.inst.StartCoroutine(BillingUtil.RequestConsumeAllTask((res) =>
        {
        }));

        CommonUtilBase.DeleteConnectDialog();
        CommonUtil.RemoveUITouchMask();
        if (webView != null)
        {
            webView.SetVisibility(true);
        }
        isTaskingReceiptConsume = false;
    }

    /// <summary>
    /// Unity runs this after Awake, separately from the Init coroutine; a billing setup failure
    /// shows a message and closes the whole shop.
    /// </summary>
    IEnumerator Start()
    {
        bool isSuccess = false;
        yield return BillingUtil.InitBilling((isSuc) =>
        {
            isSuccess = isSuc;
        }, this);

        if (!isSuccess)
		{
            // 課金の初期化に失敗した場合はショップを閉じる
            yield return CommonApiBase.MessageBoxStart(StringTable.SystemUI1, true);
            Close();
            yield break;
        }

        // 未消費のレシートがあれば消費する
        if (BillingUtil.ExistUnpaidReceipt())
        {
            if (!isTaskingReceiptConsume)
            {
                yield return ConsumeReceiptTask();
            }
        }
        // The coin balance is refreshed even when no receipt was consumed.
        yield return UpdateCoinInfo();
    }

	/// <summary>
	/// Both windows are built together, but only the main window stays visible; it becomes the
	/// current window, and the my-page window is hidden until Close shows it again.
	/// </summary>
	public void CreateWindow()
	{
		m_MainWindow = CommonApi.CreateUi("Prefab_UI/ShopBase/ACShop/ACShopMainWindow", "ACShopMainWindow").GetComponent<ACShopMainWindow>();
		m_ItemBuyWindow = CommonApi.CreateUi("Prefab_UI/ShopBase/ACShop/ACShopItemBuyWindow", "ACShopItemBuyWindow").GetComponent<ACShopItemBuyWindow>();
		m_ItemBuyWindow.gameObject.SetActive(false);
		m_NowWindow = m_MainWindow.gameObject;

		if (m_MyPageWindow != null)
		{
			m_MyPageWindow.SetVisible(false);
		}
	}

	/// <summary>
	/// The next five coroutines share one pattern: build and initialise off-screen, then, only if
	/// the main window started successfully, open the requested page. For gacha pages, the main
	/// window is hidden while the gacha screen is open; the callback shows it again and refreshes
	/// the coin balance.
	/// </summary>
	public IEnumerator CreateWindow_EquipGacha()
	{
		yield return CreateWindow4AnotherUI();

		if (m_MainWindow.StartResultOk.Value)
		{
			m_MainWindow.gameObject.SetActive(false);
			GachaWindowManager.CreateEquipGacha((res) =>
			{
				m_MainWindow.gameObject.SetActive(true);
				StartCoroutine(m_MainWindow.GetAC());
			}, null);
		}
	}
	public IEnumerator CreateWindow_FreeGacha()
	{
		yield return CreateWindow4AnotherUI();

		if (m_MainWindow.StartResultOk.Value)
		{
			m_MainWindow.gameObject.SetActive(false);
			GachaWindowManager.CreateFreeGacha((res) =>
			{
				m_MainWindow.gameObject.SetActive(true);
				StartCoroutine(m_MainWindow.GetAC());
			});
		}
	}
	public IEnumerator CreateWindow_CampaignGacha()
	{
		yield return CreateWindow4AnotherUI();

		if (m_MainWindow.StartResultOk.Value)
		{
			m_MainWindow.gameObject.SetActive(false);
			GachaWindowManager.CreateCampaignGacha((res) =>
			{
				m_MainWindow.gameObject.SetActive(true);
				StartCoroutine(m_MainWindow.GetAC());
			});
		}
	}

	public IEnumerator CreateWindow_ItemShop(int _item_id)
	{
		yield return CreateWindow4AnotherUI();

		if (m_MainWindow.StartResultOk.Value)
		{
			// An empty category name means the main window has no item shop category, and then no
			// buy window is opened.
			var cat_name = m_MainWindow.GetItemShopCatName();
			if (cat_name != string.Empty)
			{
				ChangeItemBuyWinwdow(cat_name, _item_id, ACShopItemBuyWindow.WINDOW_MODE.ALL);
			}
		}
	}

	public IEnumerator CreateWindowOpenPageFromGachaID(int gacha_id)
	{
		yield return CreateWindow4AnotherUI();

		if (m_MainWindow.StartResultOk.Value)
		{
			m_MainWindow.gameObject.SetActive(false);
			GachaWindowManager.CreateGachaFromGachaID((res) =>
			{
				m_MainWindow.gameObject.SetActive(true);
				StartCoroutine(m_MainWindow.GetAC());
			}, gacha_id);
		}
	}

	public IEnumerator CreateWindowOpenPageFromItemID(int item_id)
	{
		yield return CreateWindow4AnotherUI();

		if (m_MainWindow.StartResultOk.Value)
		{
			ChangeItemBuyWinwdow(StringTable.GetStringTable(StringTable.TableData.DisplayShortcut28), item_id, ACShopItemBuyWindow.WINDOW_MODE.ALL);
		}
    }

    /// <summary>
    /// Unlike CreateManager this does not call _Init; the coroutine runs Init itself through
    /// CreateWindow4AnotherUI, and the main game UI is hidden first.
    /// </summary>
    public static Coroutine CreateOpenPageFromItemIDTask(int item_id)
	{
		var res = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefab_Manager/ACShopWindowManager"))).GetComponent<ACShopWindowManager>();
		if (res!=null)
		{
			UIManager.MainUIVisible = false;
			return CommonUtilBase.StartCoroutine(res.CreateWindowOpenPageFromItemID(item_id));
		}
		return null;
	}

	/// <summary>
	/// Static so it needs no shop instance; GameSystem.inst hosts the coroutines. Billing is closed
	/// on both the failure path and after the web shop window goes away.
	/// </summary>
	public static IEnumerator OpenBuyCoinPageWithBilling()
    {
        MonoBehaviour mono = GameSystem.inst;
        bool isSuccess = false;
        yield return mono.StartCoroutine(BillingUtil.InitBilling((isSuc) => { isSuccess = isSuc; }, mono));

        if (!isSuccess)
        {
            yield return CommonApiBase.MessageBoxStart(StringTable.SystemUI1, true);
            BillingUtil.CloseBilling();
            yield break;
        }

        // 未消費のレシートがあれば先に消費する
        if (BillingUtil.ExistUnpaidReceipt())
        {
            if (!isTaskingReceiptConsume)
            {
                yield return mono.StartCoroutine(ConsumeReceiptTask());
            }
        }

        WebViewShopWindow web = WebViewShopWindow.LoginWebShop(
            "shop/coin",
            -50f);
        // ウィンドウが閉じられるまで待つ
        while (web)
        {
            yield return null;
        }
        BillingUtil.CloseBilling();
    }

    /// <summary>
    /// Same billing setup and receipt consume as the coin page, then the course page; billing is
    /// closed after it returns.
    /// </summary>
    public static IEnumerator OpenCoursePageWithBilling(Action<bool> is_course_change)
    {
        MonoBehaviour mono = GameSystem.inst;
        bool isSuccess = false;
        yield return mono.StartCoroutine(BillingUtil.InitBilling((isSuc) => { isSuccess = isSuc; }, mono));

        if (!isSuccess)
        {
            yield return CommonApiBase.MessageBoxStart(StringTable.SystemUI1, true);
            BillingUtil.CloseBilling();
            yield break;
        }

        // 未消費のレシートがあれば先に消費する
        if (BillingUtil.ExistUnpaidReceipt())
        {
            if (!isTaskingReceiptConsume)
            {
                yield return mono.StartCoroutine(ConsumeReceiptTask());
            }
        }

        yield return mono.StartCoroutine(OpenCoursePage(is_course_change));
        BillingUtil.CloseBilling();
    }

    /// <summary>
    /// In the editor the web view is skipped and only the course refresh runs. The callback is
    /// always invoked, with false when the user is not logged in or the course did not change.
    /// </summary>
    public static IEnumerator OpenCoursePage(Action<bool> is_course_change)
    {
        bool isCourseChanged = false;
        if (!Application.isEditor)
        {
            WebViewShopWindow web = null;
            web = WebViewShopWindow.LoginWebShop(
                "shop/products",
                -500f);
            // ウィンドウが閉じられるまで待つ
            while (web)
            {
                yield return null;
            }
        }

        if (NetManager.inst.isLogin)
        {
            yield return GameSystem.inst.StartCoroutine(MyPageCourseInfo.UpdateCourseInfo(b => { isCourseChanged = b; }, GameSystem.inst));
            if (isCourseChanged)
            {
                // コース変更を反映
                yield return CommonApi.ShopCourseAffectStart((obj) => { });
            }
        }
        is_course_change(isCourseChanged);
    }

    // メインウィンドウ以外のUI切り替え。(アクターの着せ替え画面など)
    IEnumerator CreateWindow4AnotherUI()
    {
        CreateWindow();

        // 初期化中はメインウィンドウを画面外に逃がしておく
        Vector3 defaultPos = m_MainWindow.transform.localPosition;
        Vector3 hidePos = m_MainWindow.transform.localPosition;
        hidePos.x += 5000f;
        m_MainWindow.transform.localPosition = hidePos;

		yield return Init(false);

        // Init stops early without setting the flag on a load error, maintenance or a failed gacha
        // info request; that counts as a failed start, so the callers leave their page unopened.
        if (!m_MainWindow.StartResultOk.HasValue)
        {
            m_MainWindow.StartResultOk = false;
        }

        while (!m_MainWindow.StartResultOk.HasValue)
        {
            yield return null;
        }

        m_MainWindow.transform.localPosition = defaultPos;
    }

    /// <summary>
    /// Restores the main window from whichever window is current and refreshes its coin balance
    /// each time it is shown.
    /// </summary>
    public void ChangeShopMainWindow()
    {
        m_NowWindow.SetActive(false);
        m_MainWindow.gameObject.SetActive(true);
        StartCoroutine(m_MainWindow.GetAC());
        m_NowWindow = m_MainWindow.gameObject;
    }

    /// <summary>
    /// Hides the current window, shows the buy window filtered to a category, and records it as
    /// current; the overload below also passes an item id to the buy window's Init.
    /// </summary>
    public void ChangeItemBuyWinwdow(string cat_name, ACShopItemBuyWindow.WINDOW_MODE mode)
    {
        m_NowWindow.SetActive(false);
        m_ItemBuyWindow.gameObject.SetActive(true);
        StartCoroutine(m_ItemBuyWindow.Init(cat_name, mode));
        m_NowWindow = m_ItemBuyWindow.gameObject;
    }

    public void ChangeItemBuyWinwdow(string cat_name, int item_id, ACShopItemBuyWindow.WINDOW_MODE mode)
    {
        m_NowWindow.SetActive(false);
        m_ItemBuyWindow.gameObject.SetActive(true);
        StartCoroutine(m_ItemBuyWindow.Init(cat_name, item_id, mode));
        m_NowWindow = m_ItemBuyWindow.gameObject;
    }

	/// <summary>
	/// All teardown waits for the shortcut page update callback. Destroying the manager's own
	/// object last triggers OnDestroy, which clears the reading flag and removes the gacha manager
	/// and any remaining loading bar.
	/// </summary>
	public void Close()
	{
		CommonApi.UpdateShortcutPageMax((int res) => {
			BillingUtil.CloseBilling();
			inst = null;
			if (m_MainWindow != null)
			{
				DestroyImmediate(m_MainWindow.gameObject);
			}
			if (m_ItemBuyWindow != null)
			{
				DestroyImmediate(m_ItemBuyWindow.gameObject);
			}
            //--
            // 課金ページを閉じるときマイページを再表示
            if (m_MyPageWindow != null)
            {
                m_MyPageWindow.SetVisible(true);
            }
            // When no my-page window is attached, a logged-in user gets the main game UI back
            // instead.
            if (NetManager.inst.isLogin && m_MyPageWindow == null)
            {
                UIManager.MainUIVisible = true;
                SceneManager.invalidGamePlay = false;
            }
            CommonUtilBase.DeleteConnectDialog();
            CommonUtil.RemoveUITouchMask();
            DestroyImmediate(gameObject);
        }, this);
    }

	void OnDestroy()
	{
		NetManager.inst.isAcShopReading = false;

		if (GachaWindowManager.inst != null)
		{
			Destroy(GachaWindowManager.inst.gameObject);
		}

		if (m_LoadingBar != null)
		{
			Destroy(m_LoadingBar.gameObject);
		}
	}

    // メンテモード取得
    public static IEnumerator GetIsACShopMaintenance(Action<bool, string> result, MonoBehaviour mono)
    {
        string requestParam = WWWUtil.GetWebAPIRequestParamBase();
        string _wwwText = null;
        string _wwwError = null;
        yield return mono.StartCoroutine(WWWUtil.WebAPIRequestTask((text, error, status) => {
            _wwwText = text;
            _wwwError = error;
        }, GameConstants.WebAPIHttpHost, "/app_api_maintenance/get_is_acshop_maintenance", requestParam, mono));

        if (_wwwText == null || _wwwError != null)
        {
            result(false, _wwwError ?? string.Empty);
            yield break;
        }

        var dat = new JSONObject(_wwwText);
        var ans = dat.ToDictionary();
        bool ans_bool;
        try
        {
            ans_bool = bool.Parse(ans[GameConstants.KEY_ACSHOP_MAINTE]);
        }
        catch (Exception e)
        {
            result(false, e.ToString());
            yield break;
        }
		result(ans_bool, null);
		yield break;
	}

    /// <summary>
    /// Ignores null infos and empty paths. Duplicates are checked only against queued entries, so a
    /// path that is already downloading can be queued again.
    /// </summary>
    public void AddTexImgInfo(ACShopImageInfo info)
    {
		if (info != null)
		{
            if (info.path.Length > 0)
            {
				if (!IsQueueRegist(info))
                {
					m_TextureImgInfoQueue.Enqueue(info);
                }
			}
		}
	}

    /// <summary>
    /// Starts at most one download per frame, and none while another is running or while the main
    /// window is inactive, so entries wait in the queue until the shop is visible.
    /// </summary>
    void Update()
    {
        if (m_TextureImgInfoQueue.Count > 0)
        {
            if (m_NowLoadingPath == null)
            {
                if (m_MainWindow.gameObject.activeInHierarchy)
                {
                    ACShopImageInfo info = m_TextureImgInfoQueue.Dequeue();
                    if (info != null)
                    {
                        StartCoroutine(GetShopImg(info));
                    }
                }
            }
		}
    }

    // 画像読み込み
    IEnumerator GetShopImg(ACShopImageInfo info)
    {
        m_NowLoadingPath = info.path;
        string url = string.Format("{0}img_tbl/{1}/{2}.png", GameConstants.WebResURL, ACShopWindowManager.LanguageEndCode, info.path);

        string wwwError2 = null;
        Texture2D tex2 = null;
        yield return WWWUtil.LoadWWW((error, texture) =>
        {
            wwwError2 = error;
            tex2 = texture;
        }, url, new byte[1], new Dictionary<string, string>() { { "Accept", "*/*" } }, 30.0f, 6);

        m_NowLoadingPath = null;

        // The main window may already be destroyed by Close while the download ran, so the result
        // is dropped in that case.
        if (m_MainWindow != null)
        {
            m_MainWindow.SetTexture(info, wwwError2, tex2);
        }
    }

    bool IsQueueRegist(ACShopImageInfo info)
    {
        foreach (ACShopImageInfo ii in m_TextureImgInfoQueue)
        {
            if (ii != null)
            {
                if (ii.path == info.path)
                {
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Reports (0, false) on a failed request; on success it closes the connect dialog and reports
    /// the product count parsed from the response.
    /// </summary>
    public static IEnumerator GetProductNum(System.Action<int, bool> dst, MonoBehaviour monoBehaviour)
    {
        string requestParam = WWWUtil.GetWebAPIRequestParamBase();
        string _wwwText = null;
        string _wwwError = null;
        yield return monoBehaviour.StartCoroutine(WWWUtil.WebAPIRequestTask((text, error, status) => {
            _wwwText = text;
            _wwwError = error;
        }, GameConstants.WebAPIHttpHost, "/app_api_acshop/get_m_product_num", requestParam, monoBehaviour));

        if (_wwwText == null || _wwwError != null)
        {
            dst(0, false);
            yield break;
        }

        CommonUtilBase.DeleteConnectDialog();

        var dat = new JSONObject(_wwwText);
        var ans = dat.ToDictionary();

        int product_max = int.Parse(ans[GameConstants.KEY_PRODUCT_NUM]);
        dst(product_max, true);
        yield break;

    }
    /// <summary>
    /// Appends the page key and number to the base parameters, then parses the JSON array into
    /// eight lists. A failed request or an empty array reports (null, false).
    /// </summary>
    public static IEnumerator GetProduct(System.Action<List<List<ACShopProductData>>, bool> dst, int page, MonoBehaviour monoBehaviour)
        {
            string requestParam = WWWUtil.GetWebAPIRequestParamBase();
            requestParam = requestParam + GameConstants.KEY_PRODUCT_PAGE + page.ToString();
            string _wwwText = null;
            string _wwwError = null;
            yield return monoBehaviour.StartCoroutine(WWWUtil.WebAPIRequestTask((text, error, status) => {
                _wwwText = text;
                _wwwError = error;
            }, GameConstants.WebAPIHttpHost, "/app_api_acshop/get_m_product", requestParam, monoBehaviour));

        if (_wwwText == null || _wwwError != null)
        {
            dst(null, false);
            yield break;
        }

        CommonUtilBase.DeleteConnectDialog();

        var dat = new JSONObject(_wwwText);
        var items = dat.list;


        int length = items.Count;
        if (length <= 0)
        {
            dst(null, false);
            yield break;
        }

        // Bucket indices used below: 0 recommended, 1 other products, 2 BUY_GAME, 3 sale-limited,
        // 5 BUY_COIN, 6 BUNDLE_SALE, 7 campaign.
        const int MAX = 8; //8種類
        List<List<ACShopProductData>> productList = new List<List<ACShopProductData>>();
        for (int i = 0; i < MAX; i++)
        {
            //8種類分の枠をまず確保
            productList.Add(new List<ACShopProductData>());
        }

        for (int i = 0; i < length; i++)
        {
            var item = items[i];
            var items_dic = item.ToDictionary();

            if (items_dic == null)
            {
                continue;
            }
            
            ACShopProductData p = new ACShopProductData();

            // Category, name, product type and supplement are percent-decoded, and the name and
            // supplement are also passed through EnterReplace. A missing key or bad number throws
            // here and ends the coroutine.
            p.product_id = int.Parse(items_dic[GameConstants.KEY_PRODUCT_ID]);
            p.game_id = int.Parse(items_dic[GameConstants.KEY_PRODUCT_GAME_ID]);
            p.category = Uri.UnescapeDataString(items_dic[GameConstants.KEY_PRODUCT_CAT_ID].Replace("%2F", "/")); //カテゴリ名を代入
            p.name = GachaWindowManager.EnterReplace(Uri.UnescapeDataString(items_dic[GameConstants.KEY_PRODUCT_ITEM_NAME].Replace("%2F", "/"))); //商品名を代入
            p.price = int.Parse(items_dic[GameConstants.KEY_PRODUCT_PRICE]); //価格を代入
            // campaign_flg is optional and keeps its default when the key is absent; recommend_flg
            // is required.
            if (items_dic.ContainsKey(GameConstants.KEY_PRODUCT_CAMPAIGN_FLG))
            {
                p.campaign_flg = bool.Parse(items_dic[GameConstants.KEY_PRODUCT_CAMPAIGN_FLG]);
            }
            p.recommend_flg = bool.Parse(items_dic[GameConstants.KEY_PRODUCT_RECOMMEND_FLG]);
            p.product_type = Uri.UnescapeDataString(items_dic[GameConstants.KEY_PROD_TYPE].Replace("%2B", "+"));
            p.explain1 = GachaWindowManager.EnterReplace(Uri.UnescapeDataString(items_dic[GameConstants.KEY_SUPPLEMENT].Replace("%2F", "/"))); //文章を代入

            // 販売期限付きの商品
            string sale_limit = null;
            bool is_sale_limit = false;
            // Only a present key with a numeric value makes a product sale-limited; a null or
            // non-numeric value leaves sale_limit_date null and the product is sorted by category
            // instead.
            if (items_dic.TryGetValue(GameConstants.KEY_SALE_LIMIT, out sale_limit))
            {
                if (sale_limit != null)
                {
                    int limit = 0;
                    if (int.TryParse(sale_limit, out limit))
                    {
                        p.sale_limit_date = limit;
                        productList[3].Add(p);
                        is_sale_limit = true;
                    }
                    else
                    {
                        p.sale_limit_date = null;
                    }
                }
                else
                {
                    p.sale_limit_date = null;
                }
            }

            //以下、カテゴリで要素を振り分け
            if (!is_sale_limit)
            {
                if (p.category == GameConstants.BUY_GAME)
                {
                    productList[2].Add(p);
                }
                else if (p.category == GameConstants.BUY_COIN)
                {
                    productList[5].Add(p);
                }
                else if (p.category == GameConstants.BUNDLE_SALE)
                {
                    productList[6].Add(p);
                }
                else if (p.campaign_flg)
                {
                    productList[7].Add(p);
                }
                else
                {
                    productList[1].Add(p);
                }
            }

            // おすすめ
            if (p.recommend_flg && p.category != GameConstants.BUY_GAME && p.category != GameConstants.BUY_COIN)
            {
                productList[0].Add(p);
            }
        }

            dst(productList, true);
            yield break;
        }
}
