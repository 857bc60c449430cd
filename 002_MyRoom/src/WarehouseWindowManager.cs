/*
 * Runs the warehouse screen, which pairs a deposit window with a withdraw (drawer) window, plus a
 * count-selection window for each and a count-only window. Awake loads the display strings and the
 * category and sort name tables. Start creates the windows, waits until both main windows have
 * initialized and then restores each one's saved sort kind. A deposit or withdrawal goes through
 * the manager as a server call coroutine that shows the outcome and then calls ChangeToMain to
 * reinitialize both windows. CloseAll saves the sort settings and destroys every object the
 * manager created, including itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UGUI;

public class WarehouseWindowManager : MonoBehaviour
{
    /// <summary>
    /// PlayerPrefs keys holding each window's last sort kind as an int. Because the enum is stored
    /// by its numeric value, reordering SortFilterUtil.SortKind changes what saved values mean.
    /// </summary>
    private const string SORT_SETTING_DEPOSIT_KEY = "WareHouseDepositSortSetting";
    private const string SORT_SETTING_DRAWER_KEY = "WareHouseDrawerSortSetting";

    /// <summary>
    /// Count windows created in CreateWindow; they stay inactive until ChangeToDeposit or
    /// ChangeToDrawer shows them.
    /// </summary>
    private GameObject m_DepositCountObj;
    private WarehouseDepositCountWindow m_DepositCountCom;
    private GameObject m_DrawerCountObj;
    private WarehouseDrawerCountWindow m_DrawerCountCom;

    private WarehouseDepositWindow m_Deposit;
    private WarehouseDrawerWindow m_Drawer;

    /// <summary>
    /// Display name for each category; GetCategoryNameList and GetCategoryKind read it, and it has
    /// an entry for SORT_FILTER only when the new filter sort is enabled.
    /// </summary>
    private CompactDictionary<ItemKind, string> m_CatNameDic;

    /// <summary>
    /// Display name for each supported sort kind; three kinds are registered, and the Get*Sort*
    /// methods translate between these names and kinds.
    /// </summary>
    private CompactDictionary<SortFilterUtil.SortKind, string> m_SortNameDic;

    private WarehouseCountOnlyWindow m_countOnly;

    /// <summary>
    /// X positions for the count windows, set from the main windows' positions in CreateWindow and
    /// again on each ChangeToDeposit or ChangeToDrawer.
    /// </summary>
    private float m_DespoitCountPosX;
    private float m_DrawerCountPosX;

    private UIFocusableComponent m_MainFocusCom;

    /// <summary>
    /// Set once in Awake, before CreateCategoryDic reads it.
    /// </summary>
    private bool m_useNewFilterSort;

    /// <summary>
    /// Localized text indexed by (int)TEXT_KEY; LoadText fills it before any window exists.
    /// </summary>
    public CompactDictionary<int, string> m_TextDict;

    public WarehouseCountOnlyWindow CountOnlyWindow { get { return m_countOnly; } }

    /// <summary>
    /// Both flags come from the drawer window; DepositTask and DrawerTask check IsOpenDetail to
    /// choose between a modal OK window and a brief inform text.
    /// </summary>
    public bool IsOpenDetail { get { return m_Drawer.IsOpenDetail; } }
    public bool IsSelectCount { get { return m_Drawer.IsSelectCount; } }

    /// <summary>
    /// Cleared by ChangeToMain once both main windows have finished reinitializing.
    /// </summary>
    public bool isClickBarTask {
        get;
        set;
    }

    /// <summary>
    /// Becomes true in CloseAll before OnClose fires, so handlers already see the closed state.
    /// </summary>
    public bool IsClose {
        get;
        set;
    } = false;

    public bool IsUseNewFilterSort { get { return m_useNewFilterSort; } }

    /// <summary>
    /// Starts with an empty handler, so it has an invocation target even when nobody subscribes.
    /// </summary>
    public event System.Action OnClose = () => { };

    /// <summary>
    /// Each read returns a new delegate that removes the connecting dialog and then closes the
    /// whole warehouse screen.
    /// </summary>
    public System.Action ConnectCancelAction {
        get {
            return () =>
            {
                CommonUtilBase.DeleteConnectDialog();
                CloseAll();
            };
        }
    }

    /// <summary>
    /// Item categories shown in the category list. MAX has no entry in the category dictionary, and
    /// SORT_FILTER gets one only when the new filter sort is on.
    /// </summary>
    public enum ItemKind
    {
        ALL,
        USE,
        WEAPON,
        CLOTH,
        COLLECT,
        AVA_WEAPON,
        AVA_CLOTH,
        SORT_FILTER,

        MAX
    }

    /// <summary>
    /// The numeric value of each member is its key in m_TextDict, so a new member needs its own
    /// assignment in LoadText or it keeps the placeholder text.
    /// </summary>
    public enum TEXT_KEY
    {
        //倉庫預入プレートメニュー
        DPM_TITLE,              //預入する
        DPM_CAT,                //カテゴリ
        DPM_ALL,                //すべて
        DPM_USE,                //使用
        DPM_EQ,                 //装備
        DPM_WEAPON,             //武器
        DPM_ARMOR,              //防具
        DPM_COLLECT,            //収集品
        DPM_AVATAR_WEAPON,      //アバター武器
        DPM_AVATAR_ARMOR,       //アバター服
        DPM_WEIGHT,             //重量
        DPM_FRAME,              //枠

        //通知
        DPMD_TITLE,             //預入しますか？
        DPMD_NO_DEP,            //%sは深度が足りないため、置けません。

        //倉庫引出プレートメニュー
        DRM_TITLE,              //引き出す
        DRM_CAT,                //カテゴリ
        DRM_ALL,                //すべて
        DRM_USE,                //使用
        DRM_EQ,                 //装備
        DRM_WEAPON,             //武器
        DRM_ARMOR,              //防具
        DRM_COLLECT,            //収集品
        DRM_AVATAR_WEAPON,      //アバター武器
        DRM_AVATAR_ARMOR,       //アバター服
        DRM_FRAME,              //枠

        //個数選択画面
        DPC_TITLE,              //預入する数を
        DPC_COUNT,              //預入する個数
        DPC_OK,                 //預入

        DPCD_TITLE,             //確認
        DPCD_SUCCESS_MSG,       //%sを倉庫に預入しました。
        DPCD_FULL_MSG,          //%sを倉庫に預入できませんでした。
                                //                                  %sは深度が足りないため、置けません。
        DPCD_FAIL_MSG,          //%sを倉庫に預入できませんでした。

        DRC_TITLE,              //引出す数を
        DRC_COUNT,              //引出す個数
        DRC_OK,                 //引出

        DRCD_TITLE,             //確認
        DRCD_SUCCESS_MSG,       //%sを倉庫から引き出しました。
        DRCD_STACKOVER_MSG,     //%sを倉庫から引き出しました。
                            //                      (バックパック内にスタック効かないものがあります)
        DRCD_FULL_MSG,          //%sを倉庫から引き出せませんでした。

        BAR_ITEM_NONE,          //ショートカットなし
        OK,
        CANCEL,
        CLOSE,
        //キャラ詳細と共通
        ITD_EQ_CAN_SEX,         //装備可能
        ITD_EQ_CAN_LV ,         //レベル制限
        ITD_EQ_CAN_JOB,         //職制限
        ITD_KIND,               //種別
        ITD_WEAPON,             //武器
        ITD_ARMOR,              //防具
        ITD_HEAD,               //頭
        ITD_TOPS ,              //柔手
        ITD_BOTTOMS,            //足
        ITD_ACCESSARY,          //装飾
        ITD_USE,                //使用品
        ITD_COLLECT,            //収集品
        ITD_QUEST,              //クエスト品
        ITD_AVATAR_WEAPON,      //アバター武器
        ITD_AVATAR_ARMOR,       //アバター服
        ITD_MAN,                //男性
        ITD_WOMAN,              //女性
        ITD_MAX_STACK,          //最大スタック
        ITD_WEIGHT,             //重量
        ITD_EXP,                //取得経験値
        ITD_MAX_LV,             //最大レベル
    }

    /// <summary>
    /// Instantiates the warehouse prefab from Resources and returns its manager component; Awake
    /// runs during Instantiate and Start runs on a later frame.
    /// </summary>
    public static WarehouseWindowManager Create()
    {
        GameObject obj = (GameObject)Instantiate(Resources.Load(Module.gxo<string>(2170593323u)));
        return obj.GetComponent<WarehouseWindowManager>();
    }

    /// <summary>
    /// Awake runs before Start, so the texts and name tables are ready before any window is
    /// created. m_useNewFilterSort has to be set before CreateCategoryDic because that method
    /// checks it.
    /// </summary>
    private void Awake()
    {
        IsClose = false;
        LoadText();

        m_useNewFilterSort = SortFilterUtil.IsEnableUseNewFilterSort(GameConstants.USE_NEW_SORT_FILTER_GARAGE);

        CreateCategoryDic();
        CreateSortDic();
    }

    /// <summary>
    /// Runs as a coroutine: it shows the connecting dialog, starts both window inits side by side
    /// and polls every frame until both report IsInit.
    /// </summary>
    private IEnumerator Start()
    {
        CreateWindow();

        UIManager.MainUIVisible = false;

        CommonUtilBase.CreateConnectDialog();
        StartCoroutine(m_Deposit.Init());
        StartCoroutine(m_Drawer.Init());
        while (!m_Deposit.IsInit || !m_Drawer.IsInit)
            yield return null;

        // Sort settings are applied only after both windows finish Init.
        LoadSortSetting();
        CommonUtilBase.DeleteConnectDialog();
    }

    /// <summary>
    /// Every index from 0 to the TEXT_KEY member count minus one is first given the same
    /// placeholder string, so any key lookup finds an entry. The assignments that follow then
    /// replace each key with its string table text.
    /// </summary>
    private void LoadText()
    {
        m_TextDict = new CompactDictionary<int, string>();
        for (int i = 0; i < System.Enum.GetNames(typeof(TEXT_KEY)).Length; i++)
            m_TextDict.Add(i, Module.gxm<string>(3445711396u));

        //倉庫預入プレートメニュー
        m_TextDict[(int)TEXT_KEY.DPM_TITLE] = StringTable.GetStringTable(StringTable.TableData.CommonText_1918);
        m_TextDict[(int)TEXT_KEY.DPM_CAT] = StringTable.GetStringTable(StringTable.TableData.CommonText_1919);
        m_TextDict[(int)TEXT_KEY.DPM_ALL] = StringTable.GetStringTable(StringTable.TableData.CommonText_1920);
        m_TextDict[(int)TEXT_KEY.DPM_USE] = StringTable.GetStringTable(StringTable.TableData.CommonText_1921);
        m_TextDict[(int)TEXT_KEY.DPM_EQ] = StringTable.GetStringTable(StringTable.TableData.CommonText_1922);
        m_TextDict[(int)TEXT_KEY.DPM_WEAPON] = StringTable.GetStringTable(StringTable.TableData.CommonText_1939);
        m_TextDict[(int)TEXT_KEY.DPM_ARMOR] = StringTable.GetStringTable(StringTable.TableData.CommonText_1940);
        m_TextDict[(int)TEXT_KEY.DPM_COLLECT] = StringTable.GetStringTable(StringTable.TableData.CommonText_1923);
        m_TextDict[(int)TEXT_KEY.DPM_AVATAR_WEAPON] = StringTable.GetStringTable(StringTable.TableData.CommonText_1937);
        m_TextDict[(int)TEXT_KEY.DPM_AVATAR_ARMOR] = StringTable.GetStringTable(StringTable.TableData.CommonText_1938);
        m_TextDict[(int)TEXT_KEY.DPM_WEIGHT] = StringTable.GetStringTable(StringTable.TableData.CommonText_1924);
        m_TextDict[(int)TEXT_KEY.DPM_FRAME] = StringTable.GetStringTable(StringTable.TableData.CommonText_1925);

        //通知
        m_TextDict[(int)TEXT_KEY.DPMD_TITLE] = StringTable.GetStringTable(StringTable.TableData.CommonText_1927);
        m_TextDict[(int)TEXT_KEY.DPMD_NO_DEP] = StringTable.GetStringTable(StringTable.TableData.CommonText_1928);

        //倉庫引出プレートメニュー
        m_TextDict[(int)TEXT_KEY.DRM_TITLE] = StringTable.GetStringTable(StringTable.TableData.CommonText_1930);
        m_TextDict[(int)TEXT_KEY.DRM_CAT] = StringTable.GetStringTable(StringTable.TableData.CommonText_1931);
        m_TextDict[(int)TEXT_KEY.DRM_ALL] = StringTable.GetStringTable(StringTable.TableData.CommonText_1932);
        m_TextDict[(int)TEXT_KEY.DRM_USE] = StringTable.GetStringTable(StringTable.TableData.CommonText_1933);
        m_TextDict[(int)TEXT_KEY.DRM_EQ] = StringTable.GetStringTable(StringTable.TableData.CommonText_1934);
        m_TextDict[(int)TEXT_KEY.DRM_WEAPON] = StringTable.GetStringTable(StringTable.TableData.CommonText_1939);
        m_TextDict[(int)TEXT_KEY.DRM_ARMOR] = StringTable.GetStringTable(StringTable.TableData.CommonText_1940);
        m_TextDict[(int)TEXT_KEY.DRM_COLLECT] = StringTable.GetStringTable(StringTable.TableData.CommonText_1935);
        m_TextDict[(int)TEXT_KEY.DRM_AVATAR_WEAPON] = StringTable.GetStringTable(StringTable.TableData.CommonText_1937);
        m_TextDict[(int)TEXT_KEY.DRM_AVATAR_ARMOR] = StringTable.GetStringTable(StringTable.TableData.CommonText_1938);
        m_TextDict[(int)TEXT_KEY.DRM_FRAME] = StringTable.GetStringTable(StringTable.TableData.CommonText_1936);

        //個数選択画面
        m_TextDict[(int)TEXT_KEY.DPC_TITLE] = StringTable.GetStringTable(StringTable.TableData.CommonText_1946);
        m_TextDict[(int)TEXT_KEY.DPC_COUNT] = StringTable.GetStringTable(StringTable.TableData.CommonText_1947);
        m_TextDict[(int)TEXT_KEY.DPC_OK] = StringTable.GetStringTable(StringTable.TableData.CommonText_1948);

        m_TextDict[(int)TEXT_KEY.DPCD_TITLE] = StringTable.GetStringTable(StringTable.TableData.CommonText_1950);
        m_TextDict[(int)TEXT_KEY.DPCD_SUCCESS_MSG] = StringTable.GetStringTable(StringTable.TableData.CommonText_1951);
        m_TextDict[(int)TEXT_KEY.DPCD_FULL_MSG] = StringTable.GetStringTable(StringTable.TableData.CommonText_1952);
        m_TextDict[(int)TEXT_KEY.DPCD_FAIL_MSG] = StringTable.GetStringTable(StringTable.TableData.CommonText_1953);

        m_TextDict[(int)TEXT_KEY.DRC_TITLE] = StringTable.GetStringTable(StringTable.TableData.CommonText_1954);
        m_TextDict[(int)TEXT_KEY.DRC_COUNT] = StringTable.GetStringTable(StringTable.TableData.CommonText_1955);
        m_TextDict[(int)TEXT_KEY.DRC_OK] = StringTable.GetStringTable(StringTable.TableData.CommonText_1956);

        m_TextDict[(int)TEXT_KEY.DRCD_TITLE] = StringTable.GetStringTable(StringTable.TableData.CommonText_1958);
        m_TextDict[(int)TEXT_KEY.DRCD_SUCCESS_MSG] = StringTable.GetStringTable(StringTable.TableData.CommonText_1959);
        m_TextDict[(int)TEXT_KEY.DRCD_STACKOVER_MSG] = StringTable.GetStringTable(StringTable.TableData.CommonText_1960);
        m_TextDict[(int)TEXT_KEY.DRCD_FULL_MSG] = StringTable.GetStringTable(StringTable.TableData.CommonText_1961);

        m_TextDict[(int)TEXT_KEY.BAR_ITEM_NONE] = StringTable.GetStringTable(StringTable.TableData.CommonText_1929);
        m_TextDict[(int)TEXT_KEY.OK] = StringTable.GetStringTable(StringTable.TableData.CommonText_10);
        m_TextDict[(int)TEXT_KEY.CANCEL] = StringTable.GetStringTable(StringTable.TableData.CommonText_1949);
        m_TextDict[(int)TEXT_KEY.CLOSE] = StringTable.GetStringTable(StringTable.TableData.CommonText_1926);
        //キャラ詳細と共通
        m_TextDict[(int)TEXT_KEY.ITD_EQ_CAN_SEX] = StringTable.GetStringTable(StringTable.TableData.CommonText_234);
        m_TextDict[(int)TEXT_KEY.ITD_EQ_CAN_LV] = StringTable.GetStringTable(StringTable.TableData.CommonText_233);
        m_TextDict[(int)TEXT_KEY.ITD_EQ_CAN_JOB] = StringTable.GetStringTable(StringTable.TableData.CommonText_232);
        m_TextDict[(int)TEXT_KEY.ITD_KIND] = StringTable.GetStringTable(StringTable.TableData.CommonText_220);
        m_TextDict[(int)TEXT_KEY.ITD_WEAPON] = StringTable.GetStringTable(StringTable.TableData.CommonText_221);
        m_TextDict[(int)TEXT_KEY.ITD_ARMOR] = StringTable.GetStringTable(StringTable.TableData.CommonText_222);
        m_TextDict[(int)TEXT_KEY.ITD_HEAD] = StringTable.GetStringTable(StringTable.TableData.CommonText_228);
        m_TextDict[(int)TEXT_KEY.ITD_TOPS] = StringTable.GetStringTable(StringTable.TableData.CommonText_230);
        m_TextDict[(int)TEXT_KEY.ITD_BOTTOMS] = StringTable.GetStringTable(StringTable.TableData.CommonText_229);
        m_TextDict[(int)TEXT_KEY.ITD_ACCESSARY] = StringTable.GetStringTable(StringTable.TableData.CommonText_231);
        m_TextDict[(int)TEXT_KEY.ITD_USE] = StringTable.GetStringTable(StringTable.TableData.CommonText_225);
        m_TextDict[(int)TEXT_KEY.ITD_COLLECT] = StringTable.GetStringTable(StringTable.TableData.CommonText_226);
        m_TextDict[(int)TEXT_KEY.ITD_QUEST] = StringTable.GetStringTable(StringTable.TableData.CommonText_227);
        m_TextDict[(int)TEXT_KEY.ITD_AVATAR_WEAPON] = StringTable.GetStringTable(StringTable.TableData.CommonText_223);
        m_TextDict[(int)TEXT_KEY.ITD_AVATAR_ARMOR] = StringTable.GetStringTable(StringTable.TableData.CommonText_224);
        m_TextDict[(int)TEXT_KEY.ITD_MAN] = StringTable.GetStringTable(StringTable.TableData.CommonText_235);
        m_TextDict[(int)TEXT_KEY.ITD_WOMAN] = StringTable.GetStringTable(StringTable.TableData.CommonText_236);
        m_TextDict[(int)TEXT_KEY.ITD_MAX_STACK] = StringTable.GetStringTable(StringTable.TableData.CommonText_238);
        m_TextDict[(int)TEXT_KEY.ITD_WEIGHT] = StringTable.GetStringTable(StringTable.TableData.CommonText_237);
        m_TextDict[(int)TEXT_KEY.ITD_EXP] = StringTable.GetStringTable(StringTable.TableData.SunCommonText_1633);
        m_TextDict[(int)TEXT_KEY.ITD_MAX_LV] = StringTable.GetStringTable(StringTable.TableData.SunCommonText_1634);
    }

    /// <summary>
    /// Entries are added through the collection initializer, and SORT_FILTER is added afterwards
    /// only when the new filter sort is enabled. The ALL name uses the same table entry as DRM_ALL
    /// in LoadText.
    /// </summary>
    private void CreateCategoryDic()
    {
        m_CatNameDic = new CompactDictionary<ItemKind, string>
        {
            {ItemKind.ALL, StringTable.GetStringTable(StringTable.TableData.CommonText_1932)},
            {ItemKind.USE, StringTable.GetStringTable(StringTable.TableData.CommonText_225)},
            {ItemKind.WEAPON, StringTable.GetStringTable(StringTable.TableData.CommonText_221)},
            {ItemKind.CLOTH ,StringTable.GetStringTable(StringTable.TableData.CommonText_222)},
            {ItemKind.AVA_WEAPON ,StringTable.GetStringTable(StringTable.TableData.CommonText_223)},
            {ItemKind.AVA_CLOTH ,StringTable.GetStringTable(StringTable.TableData.CommonText_224)},
            {ItemKind.COLLECT,StringTable.GetStringTable(StringTable.TableData.CommonText_226)}
        };
        if (m_useNewFilterSort)
            m_CatNameDic.Add(ItemKind.SORT_FILTER, StringTable.GetStringTable(StringTable.TableData.GarageText_4618));
    }

    /// <summary>
    /// Only these three sort kinds can be chosen by name; GetSortKind and GetSortName fall back for
    /// any other kind.
    /// </summary>
    private void CreateSortDic()
    {
        m_SortNameDic = new CompactDictionary<SortFilterUtil.SortKind, string>
        {
            { SortFilterUtil.SortKind.OLDER, StringTable.GetStringTable(StringTable.TableData.GarageText_4624) },
            { SortFilterUtil.SortKind.CATEGORY, StringTable.GetStringTable(StringTable.TableData.GarageText_4625) },
            { SortFilterUtil.SortKind.ALPHABET_ASC, StringTable.GetStringTable(StringTable.TableData.GarageText_4626) }
        };
    }

    /// <summary>
    /// Creates the two main windows and the three secondary windows, gives each one a reference to
    /// this manager and hides the secondary ones. It then computes the count-window X positions and
    /// builds keyboard or pad focus, which needs both main windows to exist.
    /// </summary>
    private void CreateWindow()
    {
        // 預入ウィンドウ
        m_Deposit = WarehouseDepositWindow.Create();
        m_Deposit.Manager = this;

        // 引出ウィンドウ
        m_Drawer = WarehouseDrawerWindow.Create();
        m_Drawer.Manager = this;

        // 個数選択ウィンドウ
        m_DrawerCountObj = CommonApiBase.CreateUi(Module.gxn<string>(3760077192u), Module.gxp<string>(3855482842u), true);
        m_DrawerCountCom = m_DrawerCountObj.GetComponent<WarehouseDrawerCountWindow>();
        m_DepositCountObj = CommonApiBase.CreateUi(Module.gxm<string>(109596958u), Module.gxm<string>(2817854823u), true);
        m_DepositCountCom = m_DepositCountObj.GetComponent<WarehouseDepositCountWindow>();
        m_countOnly = WarehouseCountOnlyWindow.Create();
        m_countOnly.Manager = this;

        m_DepositCountCom.Manager = this;
        m_DrawerCountCom.Manager = this;

        m_DrawerCountObj.SetActive(false);
        m_DepositCountObj.SetActive(false);

        m_countOnly.gameObject.SetActive(false);

        float size;

        // The deposit count window sits half its child's x scale to the right of the deposit
        // window, and the drawer count window sits half that width to the left of the drawer
        // window. For example, window x = -300 with a child scale x of 400 gives -300 + 200 =
        // -100, and the drawer window at 300 gives 300 - 200 = 100.
        size = m_Deposit.transform.localPosition.x;
        m_DespoitCountPosX = size + m_DepositCountObj.transform.Find(Module.gxp<string>(2082924707u)).localScale.x / 2f;

        size = m_Drawer.transform.localPosition.x;
        m_DrawerCountPosX = size - m_DrawerCountObj.transform.Find(Module.gxp<string>(2082924707u)).localScale.x / 2f;

        SetFocus();
    }

    /// <summary>
    /// Restores the main UI, marks the screen closed and notifies listeners. It then pushes the
    /// deposit window's bag list and equip info to the shortcut manager.
    /// </summary>
    public void CloseAll() {
		UIManager.MainUIVisible = true;
		IsClose = true;

		OnClose?.Invoke();

		ShortCutManager.m_inst.AllItemUpdate(m_Deposit.BagItemList, m_Deposit.EquipInfo);

		// 画面閉じる度に上書き保存
		SaveSortSetting();

		// SaveSortSetting runs before these Destroy calls because it reads SelectSortKind from
		// both main windows.
		Destroy(m_Deposit.gameObject);
		Destroy(m_Drawer.gameObject);
		Destroy(m_DrawerCountObj);
		Destroy(m_countOnly.gameObject);
		Destroy(m_DepositCountObj);

		Destroy(gameObject);
	}

	/// <summary>
	/// 預入ウィンドウでのタスクを実行します。
	/// </summary>
	/// <param name="item">アイテム</param>
	/// <param name="ele">エレメント(Obj)</param>
	/// <param name="itemCount">預ける個数</param>
	public IEnumerator DepositTask(InventoryListResponsePacket.Bag item, ItemElement ele, int itemCount)
	{
		// Stays None if the server call never invokes its callback, and None has its own message
		// branch below.
		ServerApiResult result = ServerApiResult.None;

		CommonUtilBase.CreateConnectDialog();

		// The connecting dialog stays up for as long as the server request takes.
		yield return CommonApi.MoveToGarageStart(res => result = res, item.itemUniqueNo, itemCount);

		CommonUtilBase.DeleteConnectDialog();

		var obj = CommonApiBase.CreateUi(Module.gxm<string>(109596958u), Module.gxl<string>(4060607382u));
		var win = obj.AddComponent<OKWindow>();
		win.SetModal();

		// One modal OK window is built before the branches, and every branch puts its result
		// message into it.
		if (result == ServerApiResult.GAMEAPIRESULT_OK)
		{
			// The success text is formatted with the item name and the count. The quest tracker
			// then gets a negative count, since the items leave the bag.
			string str = string.Format(m_TextDict[(int)TEXT_KEY.DPCD_SUCCESS_MSG], ele.jpName, itemCount);
			win.SetText(m_TextDict[(int)TEXT_KEY.DPCD_TITLE], str);

			// use in quest
			SceneManager.questProgressManager.SetTargetItemInfo(ele.itemNo, -itemCount);

			// With the detail view closed, the message goes to the inform text instead. Hiding the
			// OK window ends the wait loop below on its next check.
			if (!IsOpenDetail)
			{
				UGUI.InformTextWindow.ShowText(str, false);
				win.gameObject.SetActive(false);
			}
		}
		else if (result == ServerApiResult.GAMEAPIRESULT_SYVODEX_DEPOSIT_NG_ITEM)
		{
			// A refused deposit is reported differently for an item already marked as deposited than
			// for any other item.
			string str;
			if (ele.isDeposit != 0)
				str = StringTable.GetStringTable(StringTable.TableData.CommonText_1928);
			else
				str = StringTable.GetStringTable(StringTable.TableData.CommonText_1953);
			win.SetText(m_TextDict[(int)TEXT_KEY.DPCD_TITLE], str);
		}
		else if (result == ServerApiResult.GAMEAPIRESULT_INVENTRY_MAYBE_STACK_OVERFLOW)
			win.SetText(m_TextDict[(int)TEXT_KEY.DPCD_TITLE], m_TextDict[(int)TEXT_KEY.DPCD_FULL_MSG]);
		else if (result == ServerApiResult.GAMEAPIRESULT_FAIL)
			win.SetText(m_TextDict[(int)TEXT_KEY.DPCD_TITLE], m_TextDict[(int)TEXT_KEY.DPCD_FAIL_MSG]);
		else if (result == ServerApiResult.None)
			win.SetText(m_TextDict[(int)TEXT_KEY.DPCD_TITLE], m_TextDict[(int)TEXT_KEY.DRCD_STACKOVER_MSG]);
		else
			win.SetText(m_TextDict[(int)TEXT_KEY.DPCD_TITLE], m_TextDict[(int)TEXT_KEY.DPCD_FAIL_MSG]);

		// Waits one frame at a time until the OK window's object is deactivated, either by the
		// player or by the success path above.
		while (obj.activeSelf)
		{
			yield return null;
		}
		DestroyImmediate(obj);
		// Reinitializes both main windows afterwards; the coroutine runs on GameSystem.inst rather
		// than on this component.
		GameSystem.inst.StartCoroutine(ChangeToMain(true));
	}

	/// <summary>
	/// 引出ウィンドウでのタスクを実行します。
	/// </summary>
	/// <param name="item">アイテム</param>
	/// <param name="ele">エレメント(Obj)</param>
	/// <param name="itemCount">引出す個数</param>
	public IEnumerator DrawerTask(InventoryListResponsePacket.Bag item, ItemElement ele, int itemCount)
	{
		// Same flow as DepositTask, but it calls the withdraw API and maps its results to the DRCD
		// texts.
		ServerApiResult result = ServerApiResult.None;

		CommonUtilBase.CreateConnectDialog();

		yield return CommonApi.MoveFromGarageStart(res => result = res, item.itemUniqueNo, itemCount);

		CommonUtilBase.DeleteConnectDialog();

		var obj = CommonApiBase.CreateUi(Module.gxp<string>(1156402853u), Module.gxm<string>(4151088005u));
		var win = obj.AddComponent<OKWindow>();
		win.SetModal();

		// Results not listed here, such as Failed, show the same failure message as None.
		switch (result)
		{
			case ServerApiResult.GAMEAPIRESULT_OK:
			{
				string str = string.Format(m_TextDict[(int)TEXT_KEY.DRCD_SUCCESS_MSG], ele.jpName, itemCount);

				// use in quest
				SceneManager.questProgressManager.SetTargetItemInfo(ele.itemNo, itemCount);

				// Unlike DepositTask, the OK window gets its text only when the detail view is
				// open. Otherwise the inform text is shown and the window is hidden.
				if (IsOpenDetail)
				{
					win.SetText(m_TextDict[(int)TEXT_KEY.DRCD_TITLE], str);
				}
				else
				{
					UGUI.InformTextWindow.ShowText(str, false);
					win.gameObject.SetActive(false);
				}
				// Records the unique number only when the whole stack was withdrawn, otherwise -1.
				// For example, withdrawing 5 of a 5-stack stores item.itemUniqueNo, and
				// withdrawing 3 of 5 stores -1.
				m_Drawer.drawerUniqueID = (item.itemCount == itemCount) ? item.itemUniqueNo : -1;
				break;
			}
			// A too-low amount, None and every unlisted result all show the stack-over text; only
			// the two overflow results show the full-bag text.
			case ServerApiResult.GAMEAPIRESULT_TOO_LOW_AMOUNT:
				win.SetText(m_TextDict[(int)TEXT_KEY.DRCD_TITLE], m_TextDict[(int)TEXT_KEY.DRCD_STACKOVER_MSG]);
				break;
			case ServerApiResult.GAMEAPIRESULT_INVENTRY_MAYBE_STACK_OVERFLOW:
			case ServerApiResult.GAMEAPIRESULT_INVENTRY_STACK_OVERFLOW:
				win.SetText(m_TextDict[(int)TEXT_KEY.DRCD_TITLE], m_TextDict[(int)TEXT_KEY.DRCD_FULL_MSG]);
				break;
			case ServerApiResult.None:
			default:
				win.SetText(m_TextDict[(int)TEXT_KEY.DRCD_TITLE], m_TextDict[(int)TEXT_KEY.DRCD_STACKOVER_MSG]);
				break;
		}

		// Same wait-then-reinitialize sequence as the end of DepositTask.
		while (obj.activeSelf)
		{
			yield return null;
		}
		DestroyImmediate(obj);
		GameSystem.inst.StartCoroutine(ChangeToMain(true));
	}

	/// <summary>
	/// 預入数ウィンドウへ切り替えます
	/// </summary>
	public void ChangeToDeposit(InventoryListResponsePacket.Bag in_Item)
	{
		// Hides both main windows while the count window is open; ChangeToMain shows them again.
		m_Deposit.gameObject.SetActive(false);
		m_Drawer.gameObject.SetActive(false);
		// Recomputes the X position from the deposit window's current position each time, using
		// the same right-of-window half-scale offset as CreateWindow. The Y position is kept from
		// the count object.
		m_DespoitCountPosX = m_Deposit.transform.localPosition.x + m_DepositCountObj.transform.Find(Module.gxn<string>(1731332994u)).localScale.x / 2f;
		m_DepositCountObj.SetActive(true);
		var pos_y = m_DepositCountObj.transform.localPosition.y;

		m_DepositCountCom.SetPos(new Vector3(m_DespoitCountPosX, pos_y));
		m_DepositCountCom.Init(in_Item);
	}

	/// <summary>
	/// 引き出し数ウィンドウへ切り替えます
	/// </summary>
	public void ChangeToDrawer(InventoryListResponsePacket.Bag in_Item, ref InventoryListResponsePacket.Bag[] bag)
	{
		// Mirror of ChangeToDeposit: the drawer count window goes half its child's scale to the
		// left of the drawer window.
		m_Drawer.gameObject.SetActive(false);
		m_Deposit.gameObject.SetActive(false);
		m_DrawerCountPosX = m_Drawer.gameObject.transform.localPosition.x - m_DrawerCountObj.transform.Find(Module.gxo<string>(3026919654u)).localScale.x / 2f;
		var pos = new Vector3(m_DrawerCountPosX, m_DrawerCountObj.transform.localPosition.y);
		m_DrawerCountCom.SetPos(pos);

		m_DrawerCountObj.SetActive(true);
		// The bag array is passed by reference, so the count window's Init can replace the
		// caller's array.
		m_DrawerCountCom.Init(in_Item, ref bag);
	}
	/// <summary>
	///  メインウィンドウに切り替えます
	/// </summary>
	public IEnumerator ChangeToMain(bool isInit)
	{
		// An active deposit count window is taken to mean a deposit; every other case goes through
		// the drawer branch, which hides the drawer count window. Both main windows are
		// reactivated either way.
		if (m_DepositCountObj.activeSelf)
		{
			m_DepositCountObj.SetActive(false);
			m_Deposit.gameObject.SetActive(true);
			m_Drawer.gameObject.SetActive(true);
		}
		else
		{
			m_DrawerCountObj.SetActive(false);
			m_Drawer.gameObject.SetActive(true);
			m_Deposit.gameObject.SetActive(true);
		}

		CommonUtilBase.CreateConnectDialog();

		// With isInit false nothing restarts, and the loop only waits for inits already running to
		// report IsInit; if both already report it, the loop exits on the first check.
		if (isInit)
		{
			StartCoroutine(m_Deposit.Init());
			StartCoroutine(m_Drawer.Init());
		}
		while (!m_Deposit.IsInit || !m_Drawer.IsInit)
		{
			yield return null;
		}

		// Reset only after both windows are ready, while the connecting dialog is still shown.
		isClickBarTask = false;
		CommonUtilBase.DeleteConnectDialog();
	}

	/// <summary>
	/// Shows or hides both main windows together.
	/// </summary>
	public void SetMainActive(bool b)
	{
		m_Deposit.gameObject.SetActive(b);
		m_Drawer.gameObject.SetActive(b);
	}

	/// <summary>
	/// Always reads from the ALL list, whatever category is selected, because filtering is left to
	/// sortFilterSettings. Each bag is wrapped with its index and element, and the bag itself rides
	/// along as metadata. ExecFilterSort reorders or shrinks the list in place.
	/// </summary>
	public List<InventoryListResponsePacket.Bag> CreateFilterList(CompactDictionary<ItemKind, List<InventoryListResponsePacket.Bag>> itemDic, ItemSortFilterWindow.SortFilterSettings sortFilterSettings)
	{
		List<SortFilterUtil.SortItemInfo> packed = new List<SortFilterUtil.SortItemInfo>();
		foreach (InventoryListResponsePacket.Bag b in itemDic[ItemKind.ALL])
			packed.Add(new SortFilterUtil.SortItemInfo(b.index, b.itemElement, b));

		// 次に、並び替え、絞り込み
		SortFilterUtil.ExecFilterSort(ref packed, sortFilterSettings);

		// 結果
		List<InventoryListResponsePacket.Bag> result = new List<InventoryListResponsePacket.Bag>();
		foreach (SortFilterUtil.SortItemInfo i in packed)
		{
			// Unwraps the metadata; entries whose metadata is not a Bag are skipped, so the result
			// holds only the bags that survived the filter, in sorted order.
			InventoryListResponsePacket.Bag? b = i.metaData as InventoryListResponsePacket.Bag?;
			if (b.HasValue)
				result.Add(b.Value);
		}

		return result;
	}

	/// <summary>
	/// Returns the names in the order the dictionary enumerates its values, so SORT_FILTER's name
	/// appears only when the new filter sort is enabled.
	/// </summary>
	public List<string> GetCategoryNameList()
	{
		List<string> cats = new List<string>();
		foreach (string s in m_CatNameDic.Values)
			cats.Add(s);

		return cats;
	}

	/// <summary>
	/// Reverse lookup by display text with a linear search; the first matching pair wins. An
	/// unknown name returns ALL.
	/// </summary>
	public ItemKind GetCategoryKind(string categoryName)
	{
		foreach (KeyValuePair<ItemKind, string> pair in m_CatNameDic.GetEnumerable())
		{
			if (pair.Value == categoryName)
				return pair.Key;
		}

		// This fallback is also what an empty or null categoryName gets, unless some entry's text
		// equals it.
		return ItemKind.ALL;
	}

	public List<string> GetSortNameList()
	{
		List<string> sorts = new List<string>();
		foreach (string s in m_SortNameDic.Values)
			sorts.Add(s);

		return sorts;
	}

	/// <summary>
	/// Reverse lookup of the sort name; an unmatched name returns OLDER.
	/// </summary>
	public SortFilterUtil.SortKind GetSortKind(string sortName)
	{
		foreach (KeyValuePair<SortFilterUtil.SortKind, string> pair in m_SortNameDic.GetEnumerable())
		{
			if (pair.Value == sortName)
				return pair.Key;
		}

		return SortFilterUtil.SortKind.OLDER;
	}

	/// <summary>
	/// A kind not among the three registered ones gets the first value the dictionary holds.
	/// </summary>
	public string GetSortName(SortFilterUtil.SortKind kind)
	{
		foreach (KeyValuePair<SortFilterUtil.SortKind, string> pair in m_SortNameDic.GetEnumerable())
		{
			if (pair.Key == kind)
				return pair.Value;
		}

		return m_SortNameDic.Values[0];     // 最も古いを返す
	}

	/// <summary>
	/// クライアントに保存されているソート設定を読み込みます。
	/// </summary>
	private void LoadSortSetting()
	{
		// Each window has its own key. A key that was never saved reads as 0, which casts to the
		// first SortKind member, and a stored int is cast back without checking its range.
		if (m_Deposit != null)
			m_Deposit.SelectSortKind = (SortFilterUtil.SortKind)PlayerPrefs.GetInt(SORT_SETTING_DEPOSIT_KEY, 0);

		if (m_Drawer != null)
			m_Drawer.SelectSortKind = (SortFilterUtil.SortKind)PlayerPrefs.GetInt(SORT_SETTING_DRAWER_KEY, 0);
	}

	/// <summary>
	/// クライアントに保存されているソート設定を保存します。
	/// </summary>
	private void SaveSortSetting()
	{
		// Writes each window's current SelectSortKind; CloseAll calls this every time the screen
		// closes, overwriting the previous value.
		if (m_Deposit != null)
			PlayerPrefs.SetInt(SORT_SETTING_DEPOSIT_KEY, (int)m_Deposit.SelectSortKind);

		if (m_Drawer != null)
			PlayerPrefs.SetInt(SORT_SETTING_DRAWER_KEY, (int)m_Drawer.SelectSortKind);
	}

	/// <summary>
	/// Builds a single focus group over both main windows' focus objects, with the deposit window
	/// focused first. Each window is then linked to the other so focus can move between them.
	/// </summary>
	private void SetFocus()
	{
		m_MainFocusCom = UIFocusableComponent.CreateAndSetFocus(GetMainFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, m_Deposit.gameObject);
		m_Deposit.AddLinkEle(m_MainFocusCom, m_Drawer);
		m_Drawer.AddLinkEle(m_MainFocusCom, m_Deposit);
	}

	/// <summary>
	/// Deposit objects come first, then drawer objects; the focus group gets a new list on every
	/// call.
	/// </summary>
	private List<GameObject> GetMainFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		list.AddRange(m_Deposit.GetFocusObjList());
		list.AddRange(m_Drawer.GetFocusObjList());

		return list;
	}

	/// <summary>
	/// Call this after either main window changes its focus objects, so the focus group covers the
	/// current set.
	/// </summary>
	public void UpdateFocusList()
	{
		m_MainFocusCom.SetParts(GetMainFocusObjList(), true);
	}
}
