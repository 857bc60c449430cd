/*
 * Opens the AC shop: it loads everything the shop needs, then creates the top window and later
 * tears it all down. Create makes the object and Awake registers the singleton, sets empty product
 * arrays, turns clicks off and creates the GachaWindowManager. The Init coroutine then runs its
 * steps in a fixed order: maintenance check, billing setup, top setting, product pages, lottery
 * details, my-room status, receipt consumption with a balance read, saving the cache, and finally
 * the top window. Any failing step goes through FailClose to Close, which runs once, closes the
 * top window and billing, reports Close to the caller and destroys the object. OnDestroy then
 * clears the singleton and the lottery manager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// AC ショップ(新)の管理. メンテ確認、課金の初期化、ショップのトップ設定・商品一覧・ガチャ情報・コイン数を
/// Web API から読み、AcShopTopWindow を作る. 閉じた時に呼び出し元へ結果を返して自分を消す.
/// </summary>
public class AcShopManager : MonoBehaviour
{
	/// <summary>
	/// ショップを開かない印. ログイン時に下ろし、メンテ中の答えで立てる.
	/// </summary>
	public static bool ignore_ac_shop = false;

	/// <summary>
	/// Set in Awake and cleared in OnDestroy only while it still points to this manager, so
	/// destroying an older manager does not clear a newer one.
	/// </summary>
	private static AcShopManager inst = null;

	/// <summary>ショップのトップ設定の Web API.</summary>
	private const string ACSHOP_TOP_API_URI = "ac/shop/top.api";
	/// <summary>ガチャ情報一覧の Web API.</summary>
	private const string GACHA_DETAIL_LIST_API_URI = "ac/shop/gacha_detail_list.api";
	/// <summary>前回読んだトップ設定の保存先 ({0} 言語).</summary>
	private const string ACSHOP_TOP_CACHE_PATH = "/AcShopTop_{0}.json";

	/// <summary>
	/// Invoked once, from Close.
	/// </summary>
	private Action<GameConstants.WindowResult> m_Result;
	private AcShopTopWindow.AcShopCategory m_DefaultCategory;
	/// <summary>
	/// Null means no product is chosen in advance. The value is passed unchanged to
	/// AcShopTopWindow.Create.
	/// </summary>
	private int? m_DefaultProductID;

	/// <summary>前回読んだトップ設定(画像のリビジョンの比較用). 無ければ null.</summary>
	private AcShopSetting m_CacheSetting;

	/// <summary>
	/// Makes Close idempotent, because it can be reached both from FailClose and from the shop's
	/// own close paths.
	/// </summary>
	private bool m_IsClosed = false;

	public static AcShopManager Inst { get { return inst; } }

	public AcShopTopWindow _AcShopTopWindow { get; private set; }
	/// <summary>
	/// Stays null until the top setting has been parsed successfully.
	/// </summary>
	public AcShopSetting _AcShopSetting { get; private set; }
	public GachaInfoDatas _GachaInfoDatas { get; private set; }
	public ACShopProductData[] _ProductData { get; private set; }
	public ACShopProductData[] _RecommendProductData { get; private set; }
	public ACShopProductData[] _CampaignProductData { get; private set; }
	public ACShopProductData[] _BeginnerProductData { get; private set; }

	/// <summary>
	/// アカウントのキャラ一覧(未ログインのプレビュー用). 読めていなければ null で、プレビューは既定のアバターを使う.
	/// </summary>
	public PlayerInfo[] AccountPlayerInfos { get; private set; }

	/// <summary>ショップを開いた時刻. ガチャの販売期限はこの時刻で判定する.</summary>
	public DateTime acShopStartTime { get; private set; }

	/// <summary>持っているジェム(コイン)とチケットの数. UpdateCoinInfo で更新.</summary>
	public int NumGem { get; private set; }
	public int NumTicket { get; private set; }

	/// <summary>クリック処理中(他のクリックを受けない).</summary>
	public bool IsClick { get; set; }

	/// <summary>戻るキーを受ける.</summary>
	public bool IsBackKeyEnable { get; private set; }

	/// <summary>無料ガチャを引いている最中. 閉じる確認はこれが下りるまで繰り返す.</summary>
	public bool IsTarnedFreeGacha { get; set; }

	/// <summary>
	/// ショップを作って読み込みを始める. 閉じた時に res へ Close を返し、返したオブジェクトは消える.
	/// </summary>
	public static GameObject Create(Action<GameConstants.WindowResult> res, AcShopTopWindow.AcShopCategory def_category, int? def_pro_id = null)
	{
		AcShopManager manager = CommonUtilBase.CreateComponentObject<AcShopManager>("AcShopManager");
		manager.m_Result = res;
		manager.m_DefaultCategory = def_category;
		manager.m_DefaultProductID = def_pro_id;
		manager.StartCoroutine(manager.Init());
		return manager.gameObject;
	}

	private void Awake()
	{
		inst = this;
		// Taken when the object is created, before any loading, so sale periods are judged against
		// the moment the shop opened.
		acShopStartTime = DateTime.Now;
		_GachaInfoDatas = new GachaInfoDatas();
		// The arrays start empty so that GetProductDataByGameID and readers of these properties
		// never see null, even when Init stops before GetProducts runs.
		_ProductData = new ACShopProductData[0];
		_RecommendProductData = new ACShopProductData[0];
		_CampaignProductData = new ACShopProductData[0];
		_BeginnerProductData = new ACShopProductData[0];
		// Clicks and the back key are off from creation onward; Init does not turn them back on
		// itself.
		SetClickOnOff(false);
		// The lottery calls in Init go through this manager, and OnDestroy destroys it along with
		// the shop.
		GachaWindowManager.Create();
	}

	/// <summary>
	/// クリックと戻るキーの受付をまとめて切り替える.
	/// </summary>
	public void SetClickOnOff(bool on)
	{
		// The flag is inverted: SetClickOnOff(true) clears IsClick, which lets OnChildClick
		// handlers run.
		IsClick = !on;
		IsBackKeyEnable = on;
	}

	private IEnumerator Init()
	{
		CommonUtilBase.CreateConnectDialog();

		// メンテ確認
		string error = null;
		bool isMaintenance = false;
		yield return ACShopWindowManager.GetIsACShopMaintenance((mainte, err) => {
			isMaintenance = mainte;
			error = err;
		}, this);
		// A failed request and a maintenance answer are handled apart. Only maintenance raises
		// ignore_ac_shop, and each case shows its own message.
		if (error != null)
		{
			yield return FailClose(StringTable.GetStringTable(StringTable.TableData.SystemUI80));
			yield break;
		}
		if (isMaintenance)
		{
			ignore_ac_shop = true;
			yield return FailClose(StringTable.SystemUI12);
			yield break;
		}

		// 課金の初期化
		bool isBilling = false;
		yield return BillingUtil.InitBilling(suc => isBilling = suc, this);
		if (!isBilling)
		{
			yield return FailClose(StringTable.SystemUI1);
			yield break;
		}

		// トップ設定
		m_CacheSetting = LoadTopSettingCache();
		string topText = null;
		yield return WWWUtil.WebAPIRequestTask((text, err, status) => {
			// A request error turns into a null text. Together with ParseTopSetting returning null
			// for anything but a JSON object, both cases end in the same failure message.
			topText = err == null ? text : null;
		}, GameConstants.WebAPIHttpHost, ACSHOP_TOP_API_URI, WWWUtil.GetWebAPIRequestParamBase(), this);
		_AcShopSetting = topText != null ? ParseTopSetting(new JSONObject(topText)) : null;
		if (_AcShopSetting == null)
		{
			yield return FailClose(StringTable.GetStringTable(StringTable.TableData.SystemUI80));
			yield break;
		}

		// 商品一覧
		yield return GetProducts();

		// ガチャ情報
		bool isGacha = false;
		List<GachaDetailInfo> details = new List<GachaDetailInfo>();
		yield return GachaWindowManager.GetGachaDetailList((infos, ok) => {
			if (infos != null)
			{
				details.AddRange(infos);
			}
			isGacha = ok;
		}, GACHA_DETAIL_LIST_API_URI, string.Empty, string.Empty, 0, this);
		// Loading stops only when the request failed and returned nothing. A failed request that
		// still returned details goes on, and so does a successful one with no details, which
		// leaves every lottery list empty.
		if (!isGacha && details.Count == 0)
		{
			yield return FailClose(StringTable.GetStringTable(StringTable.TableData.DisplayShortcut34));
			yield break;
		}
		// マイルームが開いているか(家具のガチャを見せる)
		AcShopMyRoomOpenStatusAcquisition myRoom = new AcShopMyRoomOpenStatusAcquisition();
		// Without a login the status request is skipped, and is_opened keeps whatever value the
		// new object starts with.
		if (NetManager.inst.isLogin)
		{
			yield return myRoom.UpdateTask(() => { });
		}
		SetGachaInfoDatas(details, myRoom.is_opened);

		// 未消費のレシートを消費して、コイン数を取る
		yield return ConsumeReceiptCheckAndStart();

		CommonUtilBase.DeleteConnectDialog();

		// The cache is written only after every step has succeeded, so a failed load keeps the
		// previous cache file.
		SaveTopSettingCache(topText);

		_AcShopTopWindow = AcShopTopWindow.Create(m_DefaultCategory, m_DefaultProductID);
	}

	/// <summary>
	/// 読み込みの失敗を知らせてから閉じる.
	/// </summary>
	private IEnumerator FailClose(string message)
	{
		CommonUtilBase.DeleteConnectDialog();
		bool closed = false;
		// The callback sets the flag whatever the dialog returns, so any way of dismissing it
		// leads to Close.
		OkWindowExec.Create(res => closed = true, StringTable.GetStringTable(StringTable.TableData.SystemUI78), message);
		while (!closed)
		{
			yield return null;
		}
		Close();
	}

	/// <summary>
	/// 商品一覧を頁ごとに読み、種類ごとに分ける.
	/// </summary>
	private IEnumerator GetProducts()
	{
		int pageNum = 0;
		// A failed count gives zero pages, so the loop below is skipped and all four product
		// arrays end up empty.
		yield return ACShopWindowManager.GetProductNum((num, ok) => pageNum = ok ? num : 0, this);

		List<ACShopProductData> products = new List<ACShopProductData>();
		List<ACShopProductData> recommends = new List<ACShopProductData>();
		List<ACShopProductData> campaigns = new List<ACShopProductData>();
		List<ACShopProductData> beginners = new List<ACShopProductData>();
		// Pages are numbered from 1 and the bound is inclusive. For example, pageNum 3 requests
		// pages 1, 2 and 3.
		for (int page = 1; page <= pageNum; page++)
		{
			List<List<ACShopProductData>> lists = null;
			yield return ACShopWindowManager.GetProduct((res, ok) => lists = ok ? res : null, page, this);
			if (lists == null)
			{
				// A failed page ends the loop, and the pages read before it are kept.
				break;
			}
			// 0 おすすめ, 1 その他, 3 期限付き, 6 まとめ売り, 7 キャンペーン (2 ゲーム内, 5 コインは売らない)
			recommends.AddRange(lists[0]);
			products.AddRange(lists[1]);
			campaigns.AddRange(lists[3]);
			campaigns.AddRange(lists[7]);
			beginners.AddRange(lists[6]);
		}

		_ProductData = products.ToArray();
		_RecommendProductData = recommends.ToArray();
		_CampaignProductData = campaigns.ToArray();
		_BeginnerProductData = beginners.ToArray();
	}

	/// <summary>
	/// ガチャ情報をカテゴリ名で分けて _GachaInfoDatas に入れる.
	/// </summary>
	private void SetGachaInfoDatas(List<GachaDetailInfo> details, bool is_opened_myroom)
	{
		List<GachaDetailInfo> ava = new List<GachaDetailInfo>();
		List<GachaDetailInfo> equ = new List<GachaDetailInfo>();
		List<GachaDetailInfo> item = new List<GachaDetailInfo>();
		List<GachaDetailInfo> pet = new List<GachaDetailInfo>();
		List<GachaDetailInfo> cam = new List<GachaDetailInfo>();
		List<GachaDetailInfo> ticket = new List<GachaDetailInfo>();
		List<GachaDetailInfo> beg = new List<GachaDetailInfo>();
		List<GachaDetailInfo> evt = new List<GachaDetailInfo>();
		List<GachaDetailInfo> voice = new List<GachaDetailInfo>();
		List<GachaDetailInfo> emotion = new List<GachaDetailInfo>();
		List<GachaDetailInfo> furniture = new List<GachaDetailInfo>();
		GachaDetailInfo free = null;

		foreach (GachaDetailInfo detail in details)
		{
			// Campaign lotteries are added to the campaign list as well as to their own category
			// list, or to the furniture list.
			if (detail.campaign_flag)
			{
				cam.Add(detail);
			}
			if (detail.IsFurnitureCategory())
			{
				furniture.Add(detail);
				// A furniture lottery skips the category switch, so its category name is not used
				// for sorting.
				continue;
			}
			switch (detail.category)
			{
				case "Avatar":		ava.Add(detail); break;
				case "Equipment":	equ.Add(detail); break;
				case "Accessory":	item.Add(detail); break;
				case "Pet":			pet.Add(detail); break;
				case "Ticket":		ticket.Add(detail); break;
				case "Beginner":	beg.Add(detail); break;
				case "Event":		evt.Add(detail); break;
				case "Voice":		voice.Add(detail); break;
				case "Emotion":		emotion.Add(detail); break;
				// Only the first Free lottery is kept. Lotteries whose category matches no case
				// are dropped.
				case "Free":
					if (free == null)
					{
						free = detail;
					}
					break;
			}
		}

		_GachaInfoDatas.SetData(string.Empty, ava.ToArray(), equ.ToArray(), item.ToArray(), pet.ToArray(), cam.ToArray(), ticket.ToArray(), beg.ToArray(), evt.ToArray(), voice.ToArray(), emotion.ToArray(), furniture.ToArray(), free, is_opened_myroom);
	}

	/// <summary>
	/// Web API の答えからトップ設定を作る. 形が違えば null.
	/// </summary>
	public static AcShopSetting ParseTopSetting(JSONObject json)
	{
		// Any missing field falls back to a default: course_icon_path becomes empty and each array
		// becomes empty. A non-object answer gives null, which Init treats as a load failure.
		if (json == null || json.type != JSONObject.Type.OBJECT)
		{
			return null;
		}

		AcShopSetting setting = new AcShopSetting();
		JSONObject fld = json.GetField("course_icon_path");
		setting.course_icon_path = fld != null ? fld.str : string.Empty;

		List<string> notice = new List<string>();
		fld = json.GetField("notice");
		if (fld != null && fld.list != null)
		{
			foreach (JSONObject n in fld.list)
			{
				notice.Add(n.str);
			}
		}
		setting.notice = notice.ToArray();

		List<AcShopTopCategory> categories = new List<AcShopTopCategory>();
		fld = json.GetField("categories");
		if (fld != null && fld.list != null)
		{
			foreach (JSONObject c in fld.list)
			{
				AcShopTopCategory cat = new AcShopTopCategory();
				JSONObject v;
				// Numbers are read as floats and cast, so 3.0 becomes 3. A missing field leaves
				// that member at its default.
				if ((v = c.GetField("id")) != null) cat.id = (byte)v.n;
				if ((v = c.GetField("disp_order")) != null) cat.disp_order = (byte)v.n;
				if ((v = c.GetField("icon_path")) != null) cat.icon_path = v.str;
				if ((v = c.GetField("icon_rev")) != null) cat.icon_rev = (int)v.n;
				if ((v = c.GetField("header_text")) != null) cat.header_text = v.str;
				categories.Add(cat);
			}
		}
		setting.categories = categories.ToArray();

		List<AcShopTopBanner> banners = new List<AcShopTopBanner>();
		fld = json.GetField("banner");
		if (fld != null && fld.list != null)
		{
			foreach (JSONObject b in fld.list)
			{
				AcShopTopBanner banner = new AcShopTopBanner();
				JSONObject v;
				if ((v = b.GetField("path")) != null) banner.path = v.str;
				if ((v = b.GetField("img_rev")) != null) banner.img_rev = (int)v.n;
				if ((v = b.GetField("category_id")) != null) banner.category_id = (int)v.n;
				if ((v = b.GetField("is_gacha")) != null) banner.is_gacha = v.b;
				if ((v = b.GetField("icon_id")) != null) banner.icon_id = (int)v.n;
				if ((v = b.GetField("disp_order")) != null) banner.disp_order = (int)v.n;
				banners.Add(banner);
			}
		}
		setting.banner = banners.ToArray();

		return setting;
	}

	private static string TopSettingCachePath()
	{
		// One cache file is kept per language code, under Unity's temporary cache folder.
		return Application.temporaryCachePath + string.Format(ACSHOP_TOP_CACHE_PATH, ACShopWindowManager.LanguageEndCode);
	}

	private static AcShopSetting LoadTopSettingCache()
	{
		string path = TopSettingCachePath();
		if (!File.Exists(path))
		{
			return null;
		}
		return ParseTopSetting(new JSONObject(File.ReadAllText(path)));
	}

	private static void SaveTopSettingCache(string text)
	{
		string path = TopSettingCachePath();
		// CreateDirectory does nothing when the folder already exists, so the write below always
		// has a folder to go into.
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		File.WriteAllText(path, text);
	}

	/// <summary>前回読んだカテゴリ(画像のリビジョン). 無ければ null.</summary>
	public AcShopTopCategory GetCacheTopCategory(byte id)
	{
		if (m_CacheSetting == null || m_CacheSetting.categories == null)
		{
			return null;
		}
		// Returns the first cached category with a matching id.
		return Array.Find(m_CacheSetting.categories, c => c != null && c.id == id);
	}

	/// <summary>前回読んだ index 番目のバナー. 無ければ null.</summary>
	public AcShopTopBanner GetCacheTopBanner(int index)
	{
		// The index is bounds-checked against the banners saved from the previous response, so it
		// refers to that response's order.
		if (m_CacheSetting == null || m_CacheSetting.banner == null || index < 0 || index >= m_CacheSetting.banner.Length)
		{
			return null;
		}
		return m_CacheSetting.banner[index];
	}

	/// <summary>ゲーム内 ID の商品. 一覧に無ければ null.</summary>
	public ACShopProductData GetProductDataByGameID(int game_id)
	{
		// Searched in the order products, recommended, campaign, beginner; the first match wins. A
		// product listed in more than one array is found in the earliest one.
		foreach (ACShopProductData[] list in new ACShopProductData[][] { _ProductData, _RecommendProductData, _CampaignProductData, _BeginnerProductData })
		{
			ACShopProductData found = Array.Find(list, p => p.game_id == game_id);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}

	/// <summary>
	/// 未消費のレシートがあれば消費してから、コイン数を取り直す.
	/// </summary>
	public IEnumerator ConsumeReceiptCheckAndStart()
	{
		// Receipts are consumed before the balance is read, so the coin count already includes
		// them.
		if (BillingUtil.ExistUnpaidReceipt())
		{
			yield return ACShopWindowManager.ConsumeReceiptTask();
		}
		yield return UpdateCoinInfo(null);
	}

	/// <summary>
	/// コインとチケットの数を取る. 取れなければ数は変わらず、dst も呼ばない.
	/// </summary>
	public IEnumerator UpdateCoinInfo(Action<int, int> dst)
	{
		bool ok = false;
		yield return GachaWindowManager.GetCoinInfo((coin, point, result) => {
			ok = result;
			if (result)
			{
				NumGem = coin;
				NumTicket = point;
			}
		}, this);
		// dst is called only when the read succeeded, and then with the newly stored counts.
		if (ok && dst != null)
		{
			dst(NumGem, NumTicket);
		}
	}

	/// <summary>
	/// ショップを閉じる: 画面を消し、課金を閉じ、呼び出し元に Close を返して自分を消す.
	/// </summary>
	public void Close()
	{
		if (m_IsClosed)
		{
			return;
		}
		m_IsClosed = true;

		if (_AcShopTopWindow != null)
		{
			// Cleared here so that nothing later in this method or after it uses the closed
			// window.
			_AcShopTopWindow.Close();
			_AcShopTopWindow = null;
		}
		BillingUtil.CloseBilling();
		CommonUtilBase.DeleteConnectDialog();

		if (m_Result != null)
		{
			m_Result(GameConstants.WindowResult.Close);
		}
		// Destroying the object triggers OnDestroy, which releases the singleton and the lottery
		// manager.
		Destroy(gameObject);
	}

	private void OnDestroy()
	{
		if (inst == this)
		{
			inst = null;
		}
		// The lottery manager created in Awake is destroyed together with the shop.
		if (GachaWindowManager.inst != null)
		{
			Destroy(GachaWindowManager.inst.gameObject);
		}
	}
}
