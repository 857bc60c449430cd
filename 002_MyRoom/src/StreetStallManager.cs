/*
 * Runs the street stall (auction) screens. It builds every sell and buy window once, hides them,
 * and switches the visible one when the windows call its Change methods. Awake loads the texts,
 * the blacklist, the commission table and the premium ticket item number from constant data. Start
 * then fetches the player's own listings and status, and either removes the manager or calls
 * CreateWindow. The static inst lets the windows reach shared search state, money, premium ticket
 * counts and commission rates. AllClose destroys every window and the manager, clears inst and
 * shows the main UI again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StreetStallManager : MonoBehaviour
{
	/// <summary>
	/// Stored in m_NowBuySearch to tell which kind of buy search is active; ChangeMarket sets
	/// MARKET for a price check that starts from selling.
	/// </summary>
	public enum SerachSelect
	{
		NEW,
		CATEGORY,
		ITEM_NAME,
		MARKET,
	}

	public enum SelectCategory
	{
		USE,
		WEAPON,
		CLOTH,
		COLLECTION,
	}

	public enum SellType
	{
		NORMAL,
		PREMIUM,				//プレミアム市場に直接出品する
		PREMIUM_APPOINT,		//指定プレミアムチケットを使用して出品する
	}

	/// <summary>
	/// Each key's integer value is both its index into TextTableNo and its key in m_TextDict. The
	/// member order here must therefore match the order of the numbers in TextTableNo, and a key
	/// inserted here needs a number inserted at the same position.
	/// </summary>
	public enum TEXT_KEY
	{
		// select
		SEL_TITLE,
		SEL_SELL,
		SEL_BUY,
		SEL_RCV_TITLE,
		SEL_RCV_MSG_TIME,
		SEL_RCV_MSG_BAG_FULL,
		SEL_RCV_MSG_ALL_FULL,

		//出品確認
		SC_TITLE,
		SC_BAR_MSG,
		SC_SELL_NOW,	//すくにでる
		SC_SOLD_OUT,
		SC_SELL_COMP_TITLE,
		SC_SELL_COMP_MSG,

		//アイテム選択
		SP_TITLE,
		SP_ITEMBAG,
		SP_WAERHOUSE,

		//購入カテゴリー選択
		SB_TITLE,
		SB_CATAEGORY,
		SB_WEIGHT,
		SB_FRAME_NUM,
		SB_CAT_ALL,
		SB_CAT_USE,
		SB_CAT_EQUIP,
		SB_CAT_WEAPON,
		SB_CAT_ARMOR,
		SB_CAT_COLLECT,
		SB_CAT_AVA_WEAPON,
		SB_CAT_AVA_ARMOR,
		SB_ERR_TITLE,
		SB_ERR_MSG,
		SB_NAME_BAG,
		SB_NAME_GARAGE,
		SB_BAG_BUTTON_NAME,

		//金額入力
		SM_TITLE,
		SM_PLEASE_TAP,
		SM_OK,
		SM_COUNT,
		SM_SET_MONEY,
		SM_PASS_NAME,
		SM_PLEASE_TAP_PASS,
		SM_RIGHT_TITLE,
		SM_MONEY_INPUT_MSG,

		SLC_TITLE,
		SLC_SET_MONEY,
		SLC_MSG_1_A,
		SLC_MSG_1_B,
		SLC_MSG_2,
		SLC_OK,
		SLC_PASS_NAME,

		SCD_TITLE,
		SCD_MSG,
		SCD_FAIL_TITLE,
		SCD_LOW_MONEY,
		SCD_FAIL_MSG,

		SCA_TITLE,
		SCA_SET_MONEY,
		SCA_MSG_1,
		SCA_MSG_2,
		SCA_OK,
		SCA_RETURN_TITLE,
		SCA_RETURN_SUCCESS,
		SCA_RETURN_WEARHOUOSE,
		SCA_RETURN_FULL_TITLE,
		SCA_RETURN_FULL_MSG,
		SCA_SELL_COMP_TITLE,
		SCA_SELL_COMP_MSG,
		SCA_PASS_NAME,

		//買カテゴリ
		BCS_TITLE,
		BCS_NEW,
		BCS_CAT,
		BCS_NAME,
		BCS_MAIN_CAT,
		BCS_SUB_CAT,
		BCS_SEARCH,
		BCS_USE,
		BCS_WEAPON,
		BCS_ARMOR,
		BCS_COLLECT,
		BCS_HEAD,
		BCS_TOP,
		BCS_BOTTOM,
		BCS_ACCESSARY,
		BCS_ALL,
		BCS_AVA_WEAPON,
		BCS_AVA_ARMOR,

		//リスト
		BL_TITLE_NEW,
		BL_TITLE_CAT,
		BL_TITLE_NAME,
		BL_UPDATE,
		BL_SORT,
		BL_NEW,
		BL_P_UP,
		BL_P_DOWN,
		BL_USE,
		BL_WEAPON,
		BL_ARMOR,
		BL_COLLECT,
		BL_AVA_WEAPON,
		BL_AVA_ARMOR,
		BL_HEAD,
		BL_TOP,
		BL_BOTTOM,
		BL_ACCE,
		BL_ALL,

		//カテゴリ選択
		BC_TITLE,
		BC_USE,
		BC_WEAPON,
		BC_ARMOR,
		BC_COLLECT,

		//名前入力
		BN_TITLE,
		BN_MSG,
		BN_PLEASE_TOUCH,
		BN_SEARCH,

		BID_TITLE,
		BID_SELLER,
		BID_SET_MONEY,
		BID_BUY,
		BID_DETAIL,
		BID_PREVIEW,
		BID_NONEQ,

		BD_TITLE,
		BD_MSG,
		BD_FAIL_TITLE,
		BD_FAIL_LOW_MONEY,
		BD_FAIL_END_SELL,
		BD_FAIL_BAG_FULL,
		BD_FAIL_FULL,

		BPI_TITLE,
		BPI_MSG,
		BPI_PLEASE_TAP,
		BPI_DIALOG_TITLE,
		BPI_DIALOG_MSG,

		BAR_ITEM_NONE,

		BACK,
		CLOSE,
		CANCEL,
		OK,

		ITD_EQ_CAN_SEX,
		ITD_EQ_CAN_LV,
		ITD_EQ_CAN_JOB,
		ITD_KIND,
		ITD_WEAPON,
		ITD_ARMOR,
		ITD_HEAD,
		ITD_TOPS,
		ITD_BOTTOMS,
		ITD_ACCESSARY,
		ITD_USE,
		ITD_COLLECT,
		ITD_QUEST,
		ITD_AVATAR_WEAPON,
		ITD_AVATAR_ARMOR,
		ITD_MAN,
		ITD_WOMAN,
		ITD_MAX_STACK,
		ITD_WEIGHT,
		ITD_EXP,
		ITD_MAX_LV,
	}

	/// <summary>
	/// Constant-data rows whose const_name equals this make up the commission table built in
	/// CreateCommissionDic.
	/// </summary>
	const string CommissionDataName = "AuctionCommission";

	/// <summary>
	/// Commission rate of a listing made with the appointed premium ticket: the ticket is the
	/// fee, so no share of the price is taken.
	/// </summary>
	public const double PREMIUM_APPOINT_COMMISSION_RATE = 0.0;

	//TEXT_KEY順のStringTable番号 (-1はテーブルから取得しない)
	static readonly int[] TextTableNo = {
		1744, 1745, 1746, 1748, 1749, 1751, 1750, 1753, 1754, 1756,
		1757, 1758, 1759, 1768, 1769, 1770, 1774, 1775, 1776, 1777,
		1778, 1779, 1780, 221, 222, 1781, 1782, 1783, 1772, 1773,
		1784, 1785, 1786, 1787, 1788, 1789, 1791, 1792, 1793, 1794,
		1795, 1796, 1798, 1799, 1800, -1, 1801, 1802, 1793, 1804,
		1805, 1806, 1807, 1808, 1810, 1811, 1812, 1813, 1814, 1816,
		1817, 1818, 1819, 1820, 1821, 1822, 1793, 1835, 1836, 1837,
		1838, 1858, 1859, 1860, 1861, 1862, 1863, 1864, 1865, 1866,
		1867, 1868, 1871, 1869, 1870, 1853, 1851, 1852, 1845, 1846,
		1847, 1848, 1849, 1854, 1855, 1863, 1857, 1869, 1870, 1865,
		1866, 1867, -1, 1871, 1875, 1876, 1877, 1878, -1, 1883,
		1884, 1885, 1886, 1892, 1893, 1894, 1895, 1904, 1905, 1906,
		1897, 1898, 1899, 1900, 1901, 1902, 1903, 1913, 1914, 1915,
		1916, 1917, 1752, 1887, 1747, 1896, 10, 234, 233, 232,
		220, 221, 222, 228, 230, 229, 231, 225, 226, 227,
		223, 224, 235, 236, 238, 237, 1633, 1634,
	};

	/// <summary>
	/// Set in Awake and cleared by AllClose or by Start's early exit. Coroutines test it after each
	/// network wait, because a cancelled connection runs AllClose while they are suspended.
	/// </summary>
	public static StreetStallManager inst = null;

	/// <summary>
	/// Window treated as the current one. Each Change method hides it, shows its target and stores
	/// the target here, so CreateWindow must set it before any of them is called.
	/// </summary>
	GameObject m_NowWindow;
	public int m_CompareItem;
	public SerachSelect m_NowBuySearch;
	public string m_SearchItemName;
	public bool m_isPerfectMatchSearchItemName;
	public ItemElementBase.NewItemKind m_NowSearchCategory;
	public ItemElementBase.NewItemSubKind m_NowSearchSubCategory;
	public bool m_isSelectGarage;
	public SellType m_SellType;
	public int m_CheckMarketItemNo;
	public int SearchMinMoney = GameConstants.MONEY_MIN;
	public int SearchMaxMoney = GameConstants.MONEY_MAX;

	/// <summary>
	/// True when the player's base level is below the stall level and they have never reincarnated.
	/// Such a player skips the select window and gets the sell check window directly.
	/// </summary>
	bool m_isLevelLimit;

	/// <summary>
	/// Filled by Awake from constant data. It stays null when the constant is missing, and
	/// LoadPremiumTicketCount then leaves the count at zero and the UID null.
	/// </summary>
	int? m_PremiumTicketItemNo;
	int m_PremiumTicketCount;
	/// <summary>
	/// UID of the first locked ticket stack found by LoadPremiumTicketCount, searching the bag
	/// before the garage.
	/// </summary>
	long? m_PremiumTicketUID;

	InventoryListResponsePacket.Bag? m_PremiumTicket_Bag;
	InventoryListResponsePacket.Bag? m_PremiumTicket_Garage;

	int m_haveMoney;						//所持金

	public List<int> m_BlackList;			//ブラックリスト

	//選択
	GameObject m_SelectObj;
	StStallSelectWindow m_SelectCom;
	//

	//出品
	GameObject m_SellItemCheckObj;
	StStallSellCheckWindow m_SellItemCheckCom;

	GameObject m_SellItemSelectObj;
	StStallSellSelectWindow m_SellItemSelectCom;

	GameObject m_SellInputObj;
	StStallInputWindow m_SellInputCom;

	GameObject m_SellConfirmObj;
	StStallSellConfirmWindow m_SellConfirmCom;

	GameObject	m_SellCancelObj;
	StStallSellCancelWindow		m_SellCancelCom;

	GameObject m_SellTypeSelectObj;
	StStallSellTypeSelectWindow m_SellTypeSelectCom;
	//

	//買い物
	GameObject m_BuySearchSelectObj;	//新着、カテゴリー、アイテム名検索

	GameObject m_NameInputObj;			//アイテム名入力窓
	GameObject m_CategorySelectObj;		//検索のエリア選択窓

	GameObject m_BuySearchWindowObj;	//検索結果
	StStallBuySearchPageWindow m_BuySearchWindowCom;

	StStallBuyDetailWindow m_BuyDetailWindow;			//購入ページ

	bool m_guild_style_merchant_use = false;
	float m_effect_value1 = 0.0f;			//出品手数料減額
	float m_effect_value2 = 0.0f;			//出品期限延長時間

	/// <summary>
	/// SortedDictionary iterates keys in ascending order, which GetCommissionPer relies on to find
	/// the smallest price ceiling covering a price. GetCommissionPer reads key -1 when a price is
	/// above every ceiling.
	/// </summary>
	SortedDictionary<int, int> m_CommissionDic;	//キー：金額、バリュー：パーセント
	//

	public int HaveMoney {
		get { return m_haveMoney; }
	}

	public bool IsUsingGuildStyleMerchant {
		get { return m_guild_style_merchant_use; }
		set { m_guild_style_merchant_use = value; }
	}

	public float UseGuildStyleEffect1 {
		get { return m_effect_value1; }
		set { m_effect_value1 = value; }
	}

	public float UseGuildStyleEffect2 {
		get { return m_effect_value2; }
		set { m_effect_value2 = value; }
	}

	public int CatSearchMinLv {
		get;
		set;
	}

	public int CatSearchMaxLv {
		get;
		set;
	}

	/// <summary>
	/// Builds a new delegate on each read. It is passed to the connection waits so that cancelling
	/// removes the connect dialog and tears down the whole stall UI through AllClose.
	/// </summary>
	public Action ConnectCancelAction {
		get { 
			return () => {
				CommonUtilBase.DeleteConnectDialog();
				AllClose();
            };
		}
	}

	public bool IsLevelLimit {
		get { return m_isLevelLimit; }
	}

	public int? PremiumTicketItemNo {
		get { return m_PremiumTicketItemNo; }
	}

	public int PremiumTicketCount {
		get { return m_PremiumTicketCount; }
	}

	public long? PremiumTicketUID {
		get { return m_PremiumTicketUID; }
	}

	public int CatSearchItemRank = 0;

	public CompactDictionary<int, string> m_TextDict = null;

	//textダウンロード, 取り直し
	void TextLoad()
	{
		// Every TEXT_KEY first gets an empty string. Keys whose table number is -1, or that have
		// no entry in TextTableNo, therefore read as empty instead of failing in GetText.
		m_TextDict = new CompactDictionary<int, string>();

		int i = 0;

		foreach (var key_name in Enum.GetNames(typeof(TEXT_KEY))) 
		{
			GenericDictionaryExtention.Add(m_TextDict, i, string.Empty);

			i++;
		}

		// Index i is the TEXT_KEY value; negative table numbers are skipped and keep the empty
		// string.
		for (i = 0; i < TextTableNo.Length; i++)
		{
			if (TextTableNo[i] < 0) continue;

			m_TextDict[i] = StringTable.GetStringTable((StringTable.TableData)TextTableNo[i]);
		}
	}

	public string GetText(TEXT_KEY key)
	{
		// Valid only after TextLoad, which Awake runs; before that m_TextDict is null.
		return m_TextDict[(int)key];
	}

	public static StreetStallManager Create()
	{

		// Awake runs inside Instantiate, so inst, the texts and the commission table are ready
		// when this returns. Start, with its network calls, runs later.
		var gob = Instantiate(Resources.Load("Prefabs/Managers/StreetStallManager")) as GameObject;
		return gob.GetComponent<StreetStallManager>();
    }

	void Awake()
	{
		m_BlackList = new List<int>();

		m_CompareItem = 0;

		m_SearchItemName = string.Empty;

		m_CheckMarketItemNo = 0;

		//ブラックリストからサーチ用リストを作成
		foreach(var item in BlackListManager.BlackList){
			
			// Only character numbers are kept, taken from BlackListManager.BlackList once when the
			// manager wakes.
			m_BlackList.Add(item.charactor_no);
		}

		TextLoad();

		// Hides the main UI while the stall is open; AllClose turns it back on.
		UIManager.MainUIVisible = false;

		inst = this;

		CreateCommissionDic();

		m_PremiumTicketItemNo = null;
		// value[0] of the constant holds the ticket's item number; Int32.Parse throws
		// FormatException if it is not an integer.
		var const_data = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.PREMIUM_TICKET_ITEM_NO);
		if(const_data != null)
		{
			m_PremiumTicketItemNo = Int32.Parse(const_data.value[0]);
		}

		IgnoreNeedTicketItem = false;
	}

	void CreateCommissionDic()
	{
		var commission_list = new List<ConstElement>();

		// Collects every constant row named CommissionDataName; value[1] of a row is the price
		// ceiling and value[2] the commission percent.
		for(int i=0; i<GlobalResources.GLOBAL_RESOURCES.constData.elements.Length; i++)
		{
			var commission_data = GlobalResources.GLOBAL_RESOURCES.constData.elements[i];

			if(commission_data.const_name == CommissionDataName)
			{
				commission_list.Add(commission_data);
			}
		}

		m_CommissionDic = new SortedDictionary<int, int>();

		foreach(var item in commission_list)
		{
			int key = Int32.Parse(item.value[1]);
			int value = Int32.Parse(item.value[2]);

			// Add throws ArgumentException if two rows share a price ceiling.
			m_CommissionDic.Add(key, value);
		}
	}

	IEnumerator Start()
	{
		AuctionDisplayInfo[] myItem = null;

		CommonUtilBase.CreateConnectDialog();

		//出展中リストを作る
		yield return CommonApi.AuctionDisplayListByOwnStart_WaitDialog(obj => {myItem = obj;}, ConnectCancelAction);

		// AllClose may have run during the wait through ConnectCancelAction, and then there is
		// nothing left to build.
		if(StreetStallManager.inst == null) {yield break;}

		m_isLevelLimit = false;

		int limit_lv;
		var const_data = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.STALL_ABLE_LEVEL);

		if(const_data != null)
		{
			limit_lv = Int32.Parse(const_data.value[0]);
		}
		else
		{
			// Stall level used when the constant is missing.
			limit_lv = 10;
		}

		//キャラステータス取得
		yield return CommonApi.GetCharaStatusStart_WaitDialog(cha_res => 
		{
			PlayerController.inst.playerStatus.UpdateStatus(cha_res);

			// Example with limit 10: a base level 9 character with no reincarnation is limited. A
			// level 10 character, or one at any level after a reincarnation, is not.
			if(cha_res.inBaseLv < limit_lv && cha_res.inReincarnationCount <= 0)
			{
				m_isLevelLimit = true;
			}

		}, ConnectCancelAction);

		CommonUtilBase.DeleteConnectDialog();

		if(StreetStallManager.inst == null) {yield break;}

		// A limited player with no listings has nothing to do here, so the manager destroys itself
		// without building any window.
		if(myItem.Length == 0 && m_isLevelLimit == true)
		{
			StreetStallManager.inst = null;
			Destroy(gameObject);
			yield break;
		}

		//各種ウィンドウ作る
		CreateWindow();
	}

	void CreateWindow()
	{
		// Every window is instantiated up front and then hidden, so switching screens only toggles
		// active state and calls each window's Init.
		m_SelectObj = CommonApiBase.CreateUi("Prefabs/StreetStall", "StreetStallSelect");
		m_SelectCom = m_SelectObj.GetComponent<StStallSelectWindow>();

		//出品
		m_SellItemCheckObj = CommonApiBase.CreateUi("Prefabs/StreetStall", "StreetStallSellCheck");
		m_SellItemCheckCom = m_SellItemCheckObj.GetComponent<StStallSellCheckWindow>();

		m_SellItemSelectObj = CommonApiBase.CreateUi("Prefabs/StreetStall", "StreetStallSellSelect");
		m_SellItemSelectCom = m_SellItemSelectObj.GetComponent<StStallSellSelectWindow>();

		m_SellInputObj = CommonApiBase.CreateUi("Prefabs/StreetStall", "StreetStallSellInput");
		m_SellInputCom = m_SellInputObj.GetComponent<StStallInputWindow>();

		m_SellConfirmObj = CommonApiBase.CreateUi("Prefabs/StreetStall", "StreetStallSellConfirm");
		// Confirm and cancel are two instances of the same prefab, each given its own behaviour by
		// AddComponent instead of GetComponent.
		m_SellConfirmCom = m_SellConfirmObj.AddComponent<StStallSellConfirmWindow>();

		m_SellCancelObj = CommonApiBase.CreateUi("Prefabs/StreetStall", "StreetStallSellConfirm");
		m_SellCancelCom = m_SellCancelObj.AddComponent<StStallSellCancelWindow>();

		m_SellTypeSelectObj = CommonApiBase.CreateUi("Prefabs/StreetStallSellTypeSelect", "StreetStallSellTypeSelect");
		m_SellTypeSelectCom = m_SellTypeSelectObj.GetComponent<StStallSellTypeSelectWindow>();

		//購入
		m_BuySearchSelectObj = CommonApiBase.CreateUi("Prefabs/StreetStall", "StreetStallBuySelect");	//新着、カテゴリー、アイテム名検索

		m_NameInputObj = CommonApiBase.CreateUi("Prefabs/StreetStall", "StreetStallBuyNameInput");//アイテム名入力窓
		m_CategorySelectObj = CommonApiBase.CreateUi("Prefabs/StreetStall", "StreetStallBuyCategorySelect");	   //検索のエリア選択窓

		m_BuySearchWindowObj = CommonApiBase.CreateUi("Prefabs/StreetStall", "StreetStallBuySearchWindow");	   //検索結果
		m_BuySearchWindowCom = m_BuySearchWindowObj.GetComponent<StStallBuySearchPageWindow>();

		m_BuyDetailWindow =　CommonApiBase.CreateUi("Prefabs/StreetStall", "StreetStallBuyDetailWindow").GetComponent<StStallBuyDetailWindow>();		//購入ページ

		// A limited player never sees the select window; otherwise it becomes the first current
		// window and stays shown.
		if(m_isLevelLimit)
		{
			CommonUtilBase.SetActiveRecursively(m_SelectCom.gameObject, false);
		}
		else
		{
			m_NowWindow = m_SelectObj;
		}

		m_SellItemSelectObj.SetActive(false);
		m_SellInputObj.SetActive(false);
		m_SellConfirmCom.gameObject.SetActive(false);
		m_SellCancelObj.SetActive(false);

		m_NameInputObj.SetActive(false);
		m_CategorySelectObj.SetActive(false);

		m_SellTypeSelectObj.SetActive(false);

		m_BuySearchSelectObj.SetActive(false);
		m_BuySearchWindowObj.SetActive(false);
		m_BuyDetailWindow.gameObject.SetActive(false);
		CommonApiBase.AddDeleteUIObject(m_BuyDetailWindow.gameObject);

		if(m_isLevelLimit)
		{
			// The sell check window becomes current at once; here its Init runs on the manager,
			// unlike in ChangeSellCheckItem.
			StartCoroutine(m_SellItemCheckCom.Init());
			m_NowWindow = m_SellItemCheckCom.gameObject;
		}
		else
		{
			// hidden as the other windows are, its parts kept shown for ChangeSellCheckItem's SetActive
			m_SellItemCheckObj.SetActive(false);
		}
	}

	//全ウィンドウを破棄
	public void AllClose()
	{
		// Also reached from ConnectCancelAction during Start, before CreateWindow. The detail
		// window is reached through a component reference, so it is tested before its gameObject
		// is read.
		UIManager.MainUIVisible = true;

		Destroy(m_SelectObj);

		Destroy(m_SellItemCheckObj);
		Destroy(m_SellItemSelectObj);
		Destroy(m_SellInputObj);
		Destroy(m_SellConfirmObj);
		Destroy(m_SellCancelObj);

		Destroy(m_SellTypeSelectObj);

		Destroy(m_BuySearchSelectObj);
		Destroy(m_NameInputObj);

		Destroy(m_CategorySelectObj);
		Destroy(m_BuySearchWindowObj);

		if(m_BuyDetailWindow != null)
		{
			Destroy(m_BuyDetailWindow.gameObject);
		}

		// Clearing inst lets coroutines still waiting on the network see that the manager is gone.
		Destroy(gameObject);
		inst = null;
	}


	//出品確認へ
	public void ChangeSellCheckItem()
	{
		m_NowWindow.SetActive(false);
		m_SellItemCheckObj.SetActive(true);

		// Run on the sell check itself, so leaving it (its back button) while it still loads ends
		// the loading with it, rather than starting its later steps on the hidden window.
		m_SellItemCheckCom.StartCoroutine(m_SellItemCheckCom.Init());

		m_NowWindow = m_SellItemCheckObj;
	}

	public void ChangeSellTypeSelect()
	{
		m_NowWindow.SetActive(false);

		m_SellTypeSelectObj.SetActive(true);
		m_SellTypeSelectCom.Init();

		m_NowWindow = m_SellTypeSelectObj;
	}

	//最初の選択画面に移る動作
	public void ChangeFirstSelect()
	{
		m_NowWindow.SetActive(false);

		m_SelectObj.SetActive(true);

		m_NowWindow = m_SelectObj;
	}

	//出品器の選択画面
	public void ChangeSellSelect(bool isInit)
	{
		m_NowWindow.SetActive(false);

		m_SellItemSelectObj.SetActive(true);

		// true restarts the item list load as a coroutine; false keeps the loaded list and only
		// refreshes the bar and the focus.
		if(isInit == true)
		{
			StartCoroutine(m_SellItemSelectCom.Init());
		}
		else
		{
			m_SellItemSelectCom.UpdateBar();
			m_SellItemSelectCom.FocusReset();
		}
		
		m_NowWindow = m_SellItemSelectObj;
	}

	//出品画面入力へ
	public void ChangeSellInput(bool isBack, InventoryListResponsePacket.Bag bag)
	{
		m_NowWindow.SetActive(false);
		m_SellInputObj.SetActive(true);

		m_SellInputCom.Init(isBack, bag);

		m_NowWindow = m_SellInputObj;
	}

	//検索画面(値段チェックから来る)
	public void ChangeMarket(int itemID)
	{
		// Switches both the search and the detail window into price-check mode before showing
		// them; ChangeMarketToSellInput switches them back to normal mode.
		m_NowBuySearch = SerachSelect.MARKET;
		m_CheckMarketItemNo = itemID;

		m_BuySearchWindowCom.ChangeCheckMarketMode();

		m_BuyDetailWindow.ChangeCheckMarketMode();
		m_NowWindow.SetActive(false);
		m_BuySearchWindowObj.SetActive(true);

		m_BuyDetailWindow.gameObject.SetActive(true);

		// The name is read before m_NowWindow is replaced, so it tests the window being left. The
		// result list is reloaded by Init unless that window is the object named
		// "StreetStallDetailBuyWindow"; for that one, NoUpdateListInit keeps the list.
		if(m_NowWindow.name != "StreetStallDetailBuyWindow")
		{
			m_BuySearchWindowCom.Init();
		}
		else
		{
			m_BuySearchWindowCom.NoUpdateListInit();
		}

		m_NowWindow = m_BuySearchWindowObj;
	}

	public void ChangeMarketToSellInput()
	{
		// Returns to the input window without calling its Init, so the input window is not reset
		// here.
		m_NowWindow.SetActive(false);
		m_SellInputObj.SetActive(true);
		m_NowWindow = m_SellInputObj;

		m_BuySearchWindowCom.ChangeNormalMode();
		m_BuyDetailWindow.ChangeNormalMode();
	}

	public void ChangeSellConfirm(string pass, InventoryListResponsePacket.Bag bag, int price)
	{
		m_NowWindow.SetActive(false);
		m_SellConfirmObj.SetActive(true);

		// The password, item stack and price come from the earlier input step and are handed over
		// before the window becomes current.
		m_SellConfirmCom.Init(pass, bag, price);

		m_NowWindow = m_SellConfirmObj;

	}

	public void ChangeSellCancel(AuctionDisplayInfo auc_info)
	{
		m_NowWindow.SetActive(false);
		m_SellCancelObj.SetActive(true);

		m_SellCancelCom.Init(auc_info);

		m_NowWindow = m_SellCancelObj;
	}

	public void ChangeBuySearchSelect()
	{
		m_NowWindow.SetActive(false);
		m_BuySearchSelectObj.SetActive(true);

		m_NowWindow = m_BuySearchSelectObj;

	}

	public void ChangeCategorySelect()
	{
		m_NowWindow.SetActive(false);
		m_CategorySelectObj.SetActive(true);

		m_NowWindow = m_CategorySelectObj;
	}

	public void ChangeNameInput()
	{
		m_NowWindow.SetActive(false);
		m_NameInputObj.SetActive(true);

		m_NowWindow = m_NameInputObj;
	}

	//セレクトボタンを押したとき
	public void ChangeBuySearch(bool isUpdateList)
	{
		m_NowWindow.SetActive(false);

		//buywindow開く
		m_BuySearchWindowObj.SetActive(true);

		//detailwindow開く
		if(m_BuyDetailWindow.gameObject.activeSelf == false)
		{
			m_BuyDetailWindow.gameObject.SetActive(true);
		}

		//セレクトからの初期化
		if(m_NowWindow.name != "StreetStallSearch")
		{
			m_BuySearchWindowCom.Init();
		}
		else 
		{
			m_BuySearchWindowCom.NoUpdateListInit();
		}

		m_NowWindow = m_BuySearchWindowObj;
	}

	public Coroutine InitBuyDetatil(AuctionDisplayInfo auc_item)
	{
		// Runs the detail window's Init on the manager and returns the Coroutine, so a caller can
		// yield on it until the item is loaded.
		return StartCoroutine(m_BuyDetailWindow.Init(auc_item));
	}

	public void BuyDetailItemNone()
	{
		m_BuyDetailWindow.ItemNone();
	}

	public void BuyDetailVisible(bool isVisible)
	{
		if(m_BuyDetailWindow != null)
		{
			m_BuyDetailWindow.gameObject.SetActive(isVisible);
		}
	}

	/// <summary>
	/// Shows or hides results and detail together; the null checks cover windows already destroyed
	/// by AllClose.
	/// </summary>
	public void BuyWindowVisible(bool isVisible)
	{
		if(m_BuySearchWindowObj != null)
		{
			m_BuySearchWindowObj.SetActive(isVisible);
		}

		BuyDetailVisible(isVisible);
	}

	public void ChangeBuyBackKeyFlag(bool isFlag)
	{
	}

	public IEnumerator LoadPremiumTicketCount()
	{
		// Counts restart from zero on each call. The total sums itemCount over every ticket stack
		// in bag and garage, locked or not.
		m_PremiumTicketCount = 0;
		m_PremiumTicketUID = null;

		if(PremiumTicketItemNo.HasValue == false) yield break;

		yield return CommonApi.GetInventoryItemListStart(res => 
		{
			foreach(var bag in res.inBag)
			{
				// Only a locked stack can supply the UID, and only the first one found, since the
				// null test fails once the UID is set.
				if(m_PremiumTicketUID == null && bag.itemNo == PremiumTicketItemNo && bag.locked == true)
				{
					m_PremiumTicketUID = bag.itemUniqueNo;
					m_PremiumTicket_Bag = bag;
				}
				
				if(PremiumTicketItemNo == bag.itemNo)
				{
					m_PremiumTicketCount += bag.itemCount;
				}
			}

		});

		//プレミアム市場に出品するときはガレージも見る
		yield return CommonApi.ListupGarageStart((arg1,arg2) => 
			{
				// Garage stacks are scanned after the bag, so a locked garage stack supplies the
				// UID only when no locked bag stack did.
				foreach(var bag in arg1)
				{
					if(m_PremiumTicketUID == null && bag.itemNo == PremiumTicketItemNo && bag.locked == true)
					{
						m_PremiumTicketUID = bag.itemUniqueNo;
						m_PremiumTicket_Garage = bag;
					}

					if(PremiumTicketItemNo == bag.itemNo)
					{
						m_PremiumTicketCount += bag.itemCount;
					}
				}
			});

	}

	public void ScreenInOutItemBuyMenu(bool isIn)
	{
		// Moves both buy windows 5000 units along local X and toggles the detail preview camera.
		// Calls must come in pairs with opposite isIn to put the windows back where they were.
		if(isIn)
		{
			m_BuySearchWindowCom.transform.AddLocalPosX(5000);
			m_BuyDetailWindow.transform.AddLocalPosX(5000);
			m_BuyDetailWindow.PrevCameraActive = true;
		}
		else
		{
			m_BuySearchWindowCom.transform.AddLocalPosX(-5000);
			m_BuyDetailWindow.transform.AddLocalPosX(-5000);
			m_BuyDetailWindow.PrevCameraActive = false;
		}
	}

	public double GetCommissionPer(int price)
	{
		// Scans the ceilings in ascending order and takes the percent of the first one not below
		// the price. Example with rows (1000, 5), (10000, 3) and (-1, 2): price 800 gives 5, and
		// 5000 gives 3. Price 20000 passes every ceiling and falls back to key -1, giving 2.
		int commission_key = -1;
		foreach(KeyValuePair<int,int> pair in m_CommissionDic)
		{
			if(price <= pair.Key)
			{
				commission_key = pair.Value;
				break;
			}
		}

		if(commission_key == -1)
		{
			// Throws KeyNotFoundException when the table has no -1 row and the price exceeds every
			// ceiling.
			commission_key = m_CommissionDic[-1];
		}

		// Turns the percent into a fraction rounded to two places, so 5 becomes 0.05.
		double result = Math.Round((double)(commission_key)/100.0f, 2, MidpointRounding.AwayFromZero);

		return result;
	}

	public IEnumerator UpdateHaveMoney()
	{
		CommonUtilBase.CreateConnectDialog();

		// Reads the character status from the server to refresh HaveMoney; the connect dialog
		// covers the wait.
		yield return NetManager.inst.ExchangePacket(
			new System.Action<ChrStatResponsePacket>((obj) => 
				{
					m_haveMoney = obj.inHaveMoney;
				}
			) , 
			new ChrStatRequestPacket()
		);

		CommonUtilBase.DeleteConnectDialog();
	}

	public void ReqFocusBuyItemSelectWindow()
	{
		m_BuySearchWindowCom.ChangeFocus();
	}

	public bool IsBuyItemTaskExec
	{
		// Forwarded from windows built in CreateWindow, so valid only after it ran.
		get{ return m_BuyDetailWindow.IsBuyItemTaskExec; }
	}

	public bool IsUpdateSearchTask
	{
		get { return m_BuySearchWindowCom.IsUpdateTask; }
	}

	public InventoryListResponsePacket.Bag? PremiumTicket_Bag
	{
		get { return m_PremiumTicket_Bag; }
	}
	public InventoryListResponsePacket.Bag? PremiumTicket_Garage
	{
		get { return m_PremiumTicket_Garage; }
	}

	/// <summary>
	/// Reset to false in Awake; IgnoreSettingPassword keeps the default false.
	/// </summary>
	public bool IgnoreNeedTicketItem{ get ; set ; }

	public bool IgnoreSettingPassword{ get; set; }
};
