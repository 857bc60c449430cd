/*
 * Runs the equipment upgrade screen as a single live instance reachable through inst. It creates
 * its six windows from prefabs the first time each is needed, and shows one at a time by hiding
 * all the others first. On start it loads the bag, the warehouse, the equipped slots, the money
 * and the weapon and clothing detail per item. It then opens the target picker when the target's
 * unique number is 0, or the material picker otherwise. The windows read this shared state, and
 * public methods here switch windows and compute experience, levels and price from the item,
 * level, astra-stock and constant master tables.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 装備強化画面の管理.
/// 強化する装備(upgradeTargetItem)にバッグ・倉庫から選んだ素材を合成する画面で、強化する装備の選択・素材選択・
/// 個数・確認・結果のウインドウを切り替え、それらが読む所持品・装備・固有情報・所持金と、強化の経験値と料金の計算を持つ.
/// 強化メニューの強化ボタンが開き (強化する装備は選択ウインドウで選ぶ)、選択ウインドウを閉じると強化メニューへ戻る.
/// </summary>
public class EQUpgradeWindowManager : MonoBehaviour
{
	/// <summary>
	/// Set in Awake and cleared in OnDestroy only while it still points to the destroyed instance.
	/// When Create replaces a manager, the new Awake has already taken inst before the old
	/// OnDestroy runs, so the successor is not cleared.
	/// </summary>
	public static EQUpgradeWindowManager inst = null;

	/// <summary>
	/// Each member's default numeric value (0, 1, 2, ...) is its key in m_TextDict. LoadText
	/// depends on that numbering matching the order of Enum.GetNames. A new member needs an
	/// assignment in LoadText, or GetText returns the member's own name.
	/// </summary>
	public enum TEXT_KEY
	{
		SELECT_TITLE,
		SEL_WEAPON,
		SEL_HEAD,
		SEL_TOPS,
		SEL_BOTTOMS,
		SEL_EQ_NONE,
		SEL_CHK_NON_DET,
		SEL_CHK_CNT,
		SEL_CHK_EQ_ITEM,
		SEL_CHK_EQ_ITEM_DESC,

		SEL_UP_CONF_TITLE,

		SEL_UP_ERR_MSG_MAX,
		SEL_UP_ERR_MSG_CANNOT,

		CLOSE, // 閉じる
		OK, // 決定
		BACK, // 戻る
		CANCEL, // キャンセル

		MAT_RIGHT_TITLE_BAG, // バッグ内
		MAT_RIGHT_TITLE_WAREHOUSE, // 倉庫
		MAT_LEFT_TITLE, // option
		MAT_MSG, // 合成するともとに戻せません
		MAT_COST_NAME, // 所持ゴールド
		MAT_OK, // 取得するアイテム
		MAT_CAT_USE, // 使用アイテミ
		MAT_CAT_WEAPON, // 武器
		MAT_CAT_ARMOR, // 防具
		MAT_CAT_COLLECT, // コレクション
		MAT_CAT_ALL, // すべて
		MAT_CAT_AVA_WEAPON, // アバター武器
		MAT_CAT_AVA_ARMOR, // アバター防具
		MAT_ITEM_NONE, // 所持しているアイテムがありません
		MAT_SELECT, // 選択
		MAT_USE, // 使用
		MAT_EQUIP_MSG, // 装備中
		MAT_NOT_USE, // 使用不可
		MATD_TITLE, // アイテム詳細
		MAT_MAT_MAX, // これ以上素材を選択できません
		MAT_BAR_MSG_1, // 選択した素材にシンクロする数値を表示
		MAT_BAR_MSG_2, // もとの武器のレアにあわせて色がつく
		MAT_EXP_NAME, // 取得経験値
		MAT_CAT_NAME, // カテゴリ
		MAT_MSG2,
		MAT_BAG_NAME_1, // バッグ内の所持数
		MAT_BAG_NAME_2, // 倉庫内の所持数
		MAT_BAG, // 所持数
		MAT_HAVE_MONEY, // 所持金

		CNT_TITLE, // 取得するアイテム
		CNT_COUNT, // 取得数
		CNT_SELECT, // 選択
		CNT_CANCEL, // 取得しない
		CNT_DELETE, // 削除

		CONF_TITLE, // 合成の確認
		CONF_UPG_EQ, // 合成する素材
		CONF_UPG_ITEM, // 進化する素材
		CONF_UPG_COST, // 消費ゴールド
		CONF_UPG_PROB, // 合成成功確率
		CONF_MSG,
		CONF_UPGRADE, // 合成する
		CONF_CANCEL, // 合成しない

		SUCCESS_TITLE, // 合成の確認
		SUCCESS_MSG, // 合成に成功しました。
		FAIL_TITLE, // 合成に失敗しました。
		FAIL_MSG, // 合成するアイテムがありません。
		FAIL_ITEM_NONE, // 合成は失敗しました
		FAIL_MONEY_LOW, // ゴールドが足りません。

		BS_TITLE, // 売却
		BS_ITEM_BACK, // 売却する
		BS_WAREHOUSE, // 倉庫

		ITD_EQ_CAN_SEX, // 装備可能性別
		ITD_EQ_CAN_LV, // 装備可能レベル
		ITD_EQ_CAN_JOB, // 装備可能職業
		ITD_KIND, // アイテムカテゴリ
		ITD_WEAPON, // 武器
		ITD_ARMOR, // 防具
		ITD_HEAD, // 頭部
		ITD_TOPS, // 上半身
		ITD_BOTTOMS, // 下半身
		ITD_ACCESSARY, // アクセサリー
		ITD_USE, // 使用
		ITD_COLLECT, // コレクション
		ITD_QUEST, // クエスト
		ITD_AVATAR_WEAPON, // アバター武器
		ITD_AVATAR_ARMOR, // アバター防具
		ITD_MAN, // 男
		ITD_WOMAN, // 女
		ITD_MAX_STACK, // スタックMax
		ITD_WEIGHT, // 重量
		ITD_EXP, // 獲得経験値
		ITD_MAX_LV // 強化レベル上限
	}

	//==========================================================
	//定数定義
	//==========================================================
	const string PREFAB_ROOT = "EQUpgrade/";
	/// <summary>
	/// Prefab paths under the EQUpgrade/ root, which GetWindow passes to CreateUi the first time
	/// the matching window field is still null.
	/// </summary>
	const string SELECT_WINDOW_PATH = PREFAB_ROOT + "EQUpgradeSelectWindow";
	const string ITEM_SELECT_WINDOW_PATH = PREFAB_ROOT + "EQUpgradeItemSelectWindow";
	const string CHECK_WINDOW_PATH = PREFAB_ROOT + "EQUpgradeCheckWindow";
	const string COUNT_WINDOW_PATH = PREFAB_ROOT + "EQUpgradeCountWindow";
	const string COUNT_ONLY_WINDOW_PATH = PREFAB_ROOT + "EQUpgradeCountOnlyWindow";
	const string RESULT_WINDOW_PATH = PREFAB_ROOT + "EQUpgradeResultWindow";
	/// <summary>
	/// The menu prefab that ChangeUpgradeMenu creates just before this manager destroys itself.
	/// </summary>
	const string PREFAB_UPGRADE_MENU = "UpgradeUISelectMenu";

	// 覚醒1回ごとの次のLvまでの経験値の倍率.
	const float AROUSAL_EXP_RATE = 1.2f;

	//==========================================================
	//Inspecter設定項目
	//==========================================================
	[SerializeField] EQUpgradeSelectWindow m_SelectWindow;
	/// <summary>
	/// Each of the six window fields may be null until GetWindow fills it. HideWindows and
	/// OnDestroy skip null fields, so a window that was never opened is never touched.
	/// </summary>
	[SerializeField] EQUpgradeItemSelectWindow m_ItemSelectWindow;
	[SerializeField] EQUpgradeCheckWindow m_CheckWindow;
	[SerializeField] EQUpgradeCountWindow m_CountWindow;
	[SerializeField] EQUpgradeCountOnlyWindow m_CountOnlyWindow;
	[SerializeField] EQUpgradeResultWindow m_ResultWindow;

	//==========================================================
	//メンバ変数
	//==========================================================
	CompactDictionary<int, string> m_TextDict;

	/// <summary>強化する装備.</summary>
	public InventoryListResponsePacket.Bag upgradeTargetItem;
	/// <summary>強化する装備がクリスタル・属性ケースの中のアイテムか.</summary>
	public bool isTargetInCase;
	/// <summary>一括強化中か (確認から戻っても強化対象の選び直しに戻らない).</summary>
	public bool isBulkUpgrade;
	/// <summary>大失敗しうる強化でもそのまま送るか.</summary>
	public bool IsForcedUpgrade;

	/// <summary>素材を1つずつ個数ウインドウを通さずに入れるか (切なら追加・削除は毎回個数ウインドウ).</summary>
	public bool isDetCheck = false;
	/// <summary>重ねた素材は個数だけのウインドウで数を選ぶか.</summary>
	public bool isCntCheck = true;
	/// <summary>レア(3以上)の装備を素材の一覧から外すか.</summary>
	public bool isRareItemCheck = true;
	/// <summary>強化・属性・スロットのある装備を素材の一覧から外すか.</summary>
	public bool isEQItemCheck = true;

	/// <summary>バッグと倉庫の所持品.</summary>
	public List<InventoryListResponsePacket.Bag> bagList = new List<InventoryListResponsePacket.Bag>();
	/// <summary>
	/// LoadItemData replaces both lists with new ones on every load, so a reference to a list taken
	/// before a reload keeps showing the old contents.
	/// </summary>
	public List<InventoryListResponsePacket.Bag> warehouseList = new List<InventoryListResponsePacket.Bag>();
	/// <summary>装備枠ごとの装備中のアイテム (空き枠は空のアイテム).</summary>
	public List<InventoryListResponsePacket.Bag> m_EquipUpgradeItemInfo = new List<InventoryListResponsePacket.Bag>();
	/// <summary>装備中・アバター装備中のアイテム (素材にできない).</summary>
	public List<InventoryListResponsePacket.Bag> m_EquipAllItemList = new List<InventoryListResponsePacket.Bag>();
	/// <summary>バッグ・倉庫・強化対象の武器と防具の固有情報 (固有番号ごと).</summary>
	public CompactDictionary<long, ItemInfoWeaponResponsePacket> m_WeaponUniqueDict = new CompactDictionary<long, ItemInfoWeaponResponsePacket>();
	/// <summary>
	/// Both dictionaries are replaced as a whole by the unique-info callback and looked up by
	/// itemUniqueNo. When an item has no entry, the target is treated as level 1 with 0 experience,
	/// and a material as level 0 with 0 experience.
	/// </summary>
	public CompactDictionary<long, ItemInfoClothingResponsePacket> m_ClothUniqueDict = new CompactDictionary<long, ItemInfoClothingResponsePacket>();

	/// <summary>
	/// Read once in Awake, so the sort and filter choice stays fixed for the lifetime of this
	/// manager.
	/// </summary>
	bool m_useNewFilterSort;

	//==========================================================
	//プロパティ
	//==========================================================
	public EQUpgradeItemSelectWindow ItemSelectWindow { get { return m_ItemSelectWindow; } }
	/// <summary>所持金.</summary>
	public int HaveMoney { get; private set; }
	public bool IsUseNewFilterSort { get { return m_useNewFilterSort; } }

	//==========================================================
	//関数
	//==========================================================

	/// <summary>
	/// 装備強化画面を開く. 強化する装備を決めて、素材選択から始める.
	/// </summary>
	public static EQUpgradeWindowManager Create(InventoryListResponsePacket.Bag target, bool targetInCase)
	{
		// 表示中なら作り直す
		if (inst != null)
		{
			// Destroy takes effect later in the frame, so the old manager and its windows stay
			// alive until then. Its OnDestroy sees that inst already points to the new manager and
			// leaves it alone.
			Destroy(inst.gameObject);
		}
		GameObject obj = new GameObject("EQUpgradeWindowManager");
		// AddComponent runs Awake at once, so inst and the text table are ready before Create
		// returns. Start runs on a later frame, which is why the target set on the next lines is
		// what Init sees.
		EQUpgradeWindowManager manager = obj.AddComponent<EQUpgradeWindowManager>();
		manager.upgradeTargetItem = target;
		manager.isTargetInCase = targetInCase;
		return manager;
	}

	void Awake()
	{
		// Whichever manager woke most recently wins. This is the instance that the static inst
		// hands to the windows.
		inst = this;
		LoadText();
		// Taken once from the constant for the equipment upgrade screen and exposed through
		// IsUseNewFilterSort.
		m_useNewFilterSort = SortFilterUtil.IsEnableUseNewFilterSort(GameConstants.USE_NEW_SORT_FILTER_EQUIP_UPGRADE);
	}

	void Start()
	{
		// 所持品を読み込む間は何も見せない (開いたウインドウは Init が切り替える)
		HideWindows();
		// Windows are hidden before loading starts, so any window wired in the inspector does not
		// show stale data while the requests run.
		StartCoroutine(Init());
	}

	void OnDestroy()
	{
		// The windows are separate UI objects, so they go with the manager.
		DestroyWindow(m_SelectWindow);
		DestroyWindow(m_ItemSelectWindow);
		DestroyWindow(m_CheckWindow);
		DestroyWindow(m_CountWindow);
		DestroyWindow(m_CountOnlyWindow);
		DestroyWindow(m_ResultWindow);
		// Without this check, a manager replaced by Create would clear inst after the new one had
		// already set it.
		if (inst == this)
		{
			inst = null;
		}
	}

	static void DestroyWindow(Component window)
	{
		// The window is typed as Component, so Unity's overloaded null check also treats an
		// already destroyed window as null and skips it.
		if (window != null)
		{
			Destroy(window.gameObject);
		}
	}

	/// <summary>
	/// 所持品を読み込んで素材選択を開く. 強化する装備がまだ無ければ装備の選択を開く.
	/// </summary>
	IEnumerator Init()
	{
		// The load runs first, so upgradeTargetItem has been refreshed from the new inventory
		// before its unique number is checked.
		yield return LoadItemData();
		// A unique number of 0 means no target has been chosen yet, for example when Create got a
		// default Bag. In that case the target picker opens, and it also clears isBulkUpgrade.
		if (upgradeTargetItem.itemUniqueNo == 0)
		{
			ChangeUpgradeSelectWindow(false, false);
			yield break;
		}
		// The material window is made active before its Init is called, and only after all item
		// data has loaded.
		ChangeItemSelectWindow(false);
		m_ItemSelectWindow.Init();
	}

	/// <summary>
	/// 選択ウインドウで選んだ装備を強化する装備にして素材選択を開く.
	/// </summary>
	public void SelectUpgradeTarget(InventoryListResponsePacket.Bag target)
	{
		// A target picked here is always marked as not inside a case, whatever the caller passed
		// to Create.
		upgradeTargetItem = target;
		isTargetInCase = false;
		ChangeItemSelectWindow(false);
		m_ItemSelectWindow.Init();
	}

	/// <summary>
	/// バッグ・倉庫・装備・所持金と武器防具の固有情報を読み込む.
	/// </summary>
	IEnumerator LoadItemData()
	{
		// The connecting dialog stays up for the whole sequence of requests and is removed at the
		// end.
		CommonUtilBase.CreateConnectDialog();

		// The locals start as empty arrays, so a callback that does not set them leaves empty
		// lists rather than null.
		InventoryListResponsePacket.Bag[] bags = new InventoryListResponsePacket.Bag[0];
		InventoryListResponsePacket.Bag[] garage = new InventoryListResponsePacket.Bag[0];
		EquipListResponsePacket equipList = null;
		// Each request is yielded in turn, so they run one after another. The lambdas store their
		// results in the locals above.
		yield return CommonApi.GetInventoryItemListStart((InventoryListResponsePacket list) => { bags = list.inBag; });
		yield return CommonApi.ListupGarageStart((InventoryListResponsePacket.Bag[] list, int capacity) => { garage = list; });
		yield return CommonUtil.GetEquipList((EquipListResponsePacket list) => { equipList = list; });
		// HaveMoney changes only here, so it shows the money as of the last load.
		yield return NetManager.inst.ExchangePacket<ChrStatResponsePacket>((ChrStatResponsePacket stat) => { HaveMoney = stat.inHaveMoney; }, new ChrStatRequestPacket());

		bagList = new List<InventoryListResponsePacket.Bag>(bags);
		warehouseList = new List<InventoryListResponsePacket.Bag>(garage);
		// 素材選択・強化の計算はアイテムのマスタ情報を所持品から読む
		SetItemElements(bagList);
		SetItemElements(warehouseList);

		// 強化対象は最新の所持品の値にする (強化後は経験値・強化値が変わる)
		int targetIndex = bagList.FindIndex((it) => { return it.itemUniqueNo == upgradeTargetItem.itemUniqueNo; });
		if (targetIndex >= 0)
		{
			upgradeTargetItem = bagList[targetIndex];
		}
		else
		{
			targetIndex = warehouseList.FindIndex((it) => { return it.itemUniqueNo == upgradeTargetItem.itemUniqueNo; });
			if (targetIndex >= 0)
			{
				upgradeTargetItem = warehouseList[targetIndex];
			}
		}

		// 装備枠ごとの装備中アイテムと、装備中・アバター装備中のアイテム
		m_EquipUpgradeItemInfo.Clear();
		m_EquipAllItemList.Clear();
		if (equipList != null)
		{
			// One entry is added per equipment slot even when the item is not found, so entry i of
			// m_EquipUpgradeItemInfo always belongs to slot i. For example, slots holding 101 and
			// 305, where only 101 is in the bag, give [item 101, empty Bag].
			for (int slot = 0; slot < equipList.inEquipItemList.Length; slot++)
			{
				long uniqueNo = equipList.inEquipItemList[slot];
				// Only the bag is searched, so an equipped number that matches nothing in the bag
				// also yields an empty Bag for that slot.
				int index = bagList.FindIndex((it) => { return it.itemUniqueNo == uniqueNo; });
				m_EquipUpgradeItemInfo.Add(index >= 0 ? bagList[index] : new InventoryListResponsePacket.Bag());
			}
			foreach (InventoryListResponsePacket.Bag item in bagList)
			{
				// A bag item goes into this list when its unique number appears in either the
				// normal equip list or the avatar equip list.
				if (Array.IndexOf(equipList.inEquipItemList, item.itemUniqueNo) >= 0 || Array.IndexOf(equipList.avatarItemList, item.itemUniqueNo) >= 0)
				{
					m_EquipAllItemList.Add(item);
				}
			}
		}

		// 武器・防具の固有情報 (強化対象を含む)
		List<InventoryListResponsePacket.Bag> uniqueTargets = new List<InventoryListResponsePacket.Bag>(bagList);
		uniqueTargets.AddRange(warehouseList);
		uniqueTargets.Add(upgradeTargetItem);
		CommonUtil.GetEquipItemUniqueInfo((CompactDictionary<long, ItemInfoWeaponResponsePacket> weapons, CompactDictionary<long, ItemInfoClothingResponsePacket> cloths) =>
		{
			m_WeaponUniqueDict = weapons;
			m_ClothUniqueDict = cloths;
		}, uniqueTargets);

		CommonUtilBase.DeleteConnectDialog();
	}

	/// <summary>
	/// Looks up the master ItemElement for each entry by itemNo and writes the element back into
	/// the list at the same index.
	/// </summary>
	static void SetItemElements(List<InventoryListResponsePacket.Bag> items)
	{
		for (int i = 0; i < items.Count; i++)
		{
			InventoryListResponsePacket.Bag item = items[i];
			item.itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(item.itemNo);
			items[i] = item;
		}
	}

	/// <summary>
	/// 素材選択ウインドウに切り替える.
	/// </summary>
	/// <param name="isUpdate">素材が変わったので表示を更新する.</param>
	public void ChangeItemSelectWindow(bool isUpdate)
	{
		// Hides everything, then creates the window if needed and shows it. With isUpdate false
		// the window is only shown, as Init and SelectUpgradeTarget do before calling its Init
		// themselves.
		HideWindows();
		GetWindow(ref m_ItemSelectWindow, ITEM_SELECT_WINDOW_PATH).gameObject.SetActive(true);
		if (isUpdate)
		{
			m_ItemSelectWindow.WindowUpdate();
		}
	}

	/// <summary>
	/// 素材選択から出る. isItemSelect なら素材選択へ戻り、そうでなければ強化する装備の選択へ戻る.
	/// </summary>
	/// <param name="isItemSelect">素材選択へ戻るか.</param>
	/// <param name="isKeepMaterial">選んだ素材をそのまま残すか (偽なら所持品を読み直して素材を選び直す).</param>
	public void ChangeUpgradeSelectWindow(bool isItemSelect, bool isKeepMaterial)
	{
		// (false, any) goes to the target picker, (true, true) reopens the material picker with
		// the current selection, and (true, false) reloads everything and restarts through Init.
		if (!isItemSelect)
		{
			// 強化する装備の選択へ戻る
			isBulkUpgrade = false;
			HideWindows();
			GetWindow(ref m_SelectWindow, SELECT_WINDOW_PATH).gameObject.SetActive(true);
			m_SelectWindow.Init();
			return;
		}

		if (isKeepMaterial)
		{
			ChangeItemSelectWindow(false);
			return;
		}

		// 強化の後: 所持品・経験値・所持金が変わっているので読み直す
		HideWindows();
		// Init reloads the inventory, money and detail and refreshes the target. It then calls the
		// material window's Init again, or opens the target picker when the target's unique number
		// is 0.
		StartCoroutine(Init());
	}

	/// <summary>
	/// 強化メニューへ戻る (強化画面を閉じる).
	/// </summary>
	public void ChangeUpgradeMenu()
	{
		// The menu is created before this object is destroyed. OnDestroy then removes all six
		// windows, so nothing from this screen stays behind.
		CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, PREFAB_UPGRADE_MENU);
		Destroy(gameObject);
	}

	/// <summary>
	/// 個数ウインドウを開く (素材の追加・削除の個数を選ぶ).
	/// </summary>
	public void ChangeCountWindow(EQUpgradeItemBar bar, int count, EQUpgradeCountWindow.WINDOW_MODE mode)
	{
		HideWindows();
		EQUpgradeCountWindow window = GetWindow(ref m_CountWindow, COUNT_WINDOW_PATH);
		window.gameObject.SetActive(true);
		// ItemBar and MaxCnt are set before Init(mode), so the window can read them while it sets
		// itself up.
		window.ItemBar = bar;
		window.MaxCnt = count;
		window.Init(mode);
	}

	/// <summary>
	/// 個数だけのウインドウを開く (重ねた素材の個数を選ぶ).
	/// </summary>
	public void ChangeCountOnlyWindow(EQUpgradeItemBar bar, int count, EQUpgradeCountOnlyWindow.WINDOW_MODE mode)
	{
		HideWindows();
		EQUpgradeCountOnlyWindow window = GetWindow(ref m_CountOnlyWindow, COUNT_ONLY_WINDOW_PATH);
		window.gameObject.SetActive(true);
		window.ItemBar = bar;
		window.MaxCnt = count;
		// Set up in the same order as the count window: bar and maximum first, then Init with the
		// mode.
		window.Init(mode);
	}

	/// <summary>
	/// 確認ウインドウを開く.
	/// </summary>
	public void ChangeUpgradeCheckWindow(int price, int exp)
	{
		HideWindows();
		EQUpgradeCheckWindow window = GetWindow(ref m_CheckWindow, CHECK_WINDOW_PATH);
		window.gameObject.SetActive(true);
		// price and exp are passed straight through, so the check window shows the values the
		// caller computed with PriceCalc and CalcurateUpgradeExp.
		window.Init(price, exp);
	}

	/// <summary>
	/// 強化の結果ウインドウを開く.
	/// </summary>
	public void ChangeUpgradeResultWindow(bool isGreatSuccess)
	{
		HideWindows();
		EQUpgradeResultWindow window = GetWindow(ref m_ResultWindow, RESULT_WINDOW_PATH);
		window.gameObject.SetActive(true);
		// The result window's Init runs as a coroutine on this manager, so destroying the manager
		// stops it.
		StartCoroutine(window.Init(isGreatSuccess));
	}

	void HideWindows()
	{
		// The array is rebuilt on each call from the current fields, so windows created since the
		// last call are hidden as well.
		Component[] windows = { m_SelectWindow, m_ItemSelectWindow, m_CheckWindow, m_CountWindow, m_CountOnlyWindow, m_ResultWindow };
		foreach (Component window in windows)
		{
			if (window != null)
			{
				window.gameObject.SetActive(false);
			}
		}
	}

	T GetWindow<T>(ref T window, string path) where T : Component
	{
		if (window == null)
		{
			// The created UI is stored back through ref, so later calls reuse the same window
			// instead of creating another.
			window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, path).GetComponent<T>();
		}
		return window;
	}

	/// <summary>
	/// 強化対象の固有情報を返す (武器なら防具は null、その逆も同じ).
	/// </summary>
	public void GetupgradeTargetUniqueInfo(Action<ItemInfoWeaponResponsePacket, ItemInfoClothingResponsePacket> ret)
	{
		ItemInfoWeaponResponsePacket weapon = null;
		ItemInfoClothingResponsePacket cloth = null;
		// Both dictionaries are checked. If neither has the target, both values passed to ret are
		// null. ret is called before the method returns, so callers can copy the results into
		// locals.
		m_WeaponUniqueDict.TryGetValue(upgradeTargetItem.itemUniqueNo, out weapon);
		m_ClothUniqueDict.TryGetValue(upgradeTargetItem.itemUniqueNo, out cloth);
		ret(weapon, cloth);
	}

	/// <summary>
	/// 強化対象の強化値(Lv)と、そのLvで貯まっている経験値.
	/// </summary>
	void GetTargetLevel(out int upgradeCnt, out int exp)
	{
		ItemInfoWeaponResponsePacket weapon = null;
		ItemInfoClothingResponsePacket cloth = null;
		GetupgradeTargetUniqueInfo((w, c) => { weapon = w; cloth = c; });
		// Weapon detail takes priority over clothing detail. With no detail at all the target
		// counts as level 1 with 0 experience.
		upgradeCnt = weapon != null ? weapon.inUpgradeCount : (cloth != null ? cloth.inUpgradeCount : 1);
		exp = weapon != null ? weapon.Exp : (cloth != null ? cloth.Exp : 0);
	}

	/// <summary>
	/// 強化対象を表示バーに出す. upgradeExp を加えた強化後のLvも出し、result へ強化後のLvとそのLvに残る経験値を返す.
	/// </summary>
	public void SetUpgradeItemInfoDispBar(EQUpgradeDispItemBar bar, int upgradeExp, Action<int, int> result = null)
	{
		InventoryListResponsePacket.Bag item = upgradeTargetItem;
		ItemElement elem = GlobalResources.GLOBAL_RESOURCES.itemData.find(item.itemNo);
		// A null arousal_count counts as 0, which means no arousal multiplier.
		byte arousal_count = item.arousal_count ?? 0;

		ItemInfoWeaponResponsePacket weapon = null;
		ItemInfoClothingResponsePacket cloth = null;
		GetupgradeTargetUniqueInfo((w, c) => { weapon = w; cloth = c; });

		// Base item info is set first, then weapon or clothing detail if there is any. Nothing
		// beyond the base is set when neither is found.
		bar.SetItemInfo(elem, item);
		if (weapon != null)
		{
			bar.SetWeaponUniInfo(item, weapon);
		}
		else if (cloth != null)
		{
			bar.SetClothUniInfo(item, cloth);
		}

		int upgradeCnt;
		int exp;
		GetTargetLevel(out upgradeCnt, out exp);
		// The gauge shows the share of the current level's step already filled, computed by
		// GetExpRatio with the same arousal count.
		bar.SetExp(upgradeCnt, GetExpRatio(upgradeCnt, exp, elem, arousal_count));
		bar.SetUpgradeExp(upgradeCnt, exp, upgradeExp, item.itemNo, arousal_count);

		if (result != null)
		{
			int remainder;
			// Experience is added to what the target already holds at its level. For example, 30
			// held plus 250 from materials makes 280 for CalcLevelAfterExp.
			int afterLv = CalcLevelAfterExp(elem, upgradeCnt, exp + upgradeExp, arousal_count, out remainder);
			result(afterLv, remainder);
		}
	}

	/// <summary>
	/// Lv lv から次のLvまでの経験値 (覚醒1回ごとに1.2倍). 表に次のLvが無ければ -1.
	/// </summary>
	static int ExpToNextLevel(int lv, byte arousal_count)
	{
		// Level rows store cumulative experience, so one step is the difference between the rows
		// for lv+1 and lv.
		ItemLevelElement current = GlobalResources.GLOBAL_RESOURCES.itemLevelData.find(lv);
		ItemLevelElement next = GlobalResources.GLOBAL_RESOURCES.itemLevelData.find(lv + 1);
		if (current == null || next == null)
		{
			return -1;
		}
		// Each arousal multiplies the step by 1.2. For example, rows at 100 and 250 with two
		// arousals give 150 × 1.44 = 216, truncated by the int cast.
		float rate = arousal_count > 0 ? Mathf.Pow(AROUSAL_EXP_RATE, arousal_count) : 1.0f;
		return (int)((next.exp - current.exp) * rate);
	}

	/// <summary>
	/// Lv upgradeCnt に exp 貯まった装備の到達Lvと、そのLvに残る経験値. Lvは upgMaxLv で止まる.
	/// </summary>
	static int CalcLevelAfterExp(ItemElement elem, int upgradeCnt, int exp, byte arousal_count, out int remainder)
	{
		// Climbs one level at a time while the remaining experience covers the next step. For
		// example, with lv 3, maximum 5, steps of 100 and 120 and exp 250, it reaches lv 4 with
		// 150 left, then lv 5 with 30 left and stops at the maximum. Those 30 stay in remainder.
		int lv = upgradeCnt;
		remainder = exp;
		while (lv < elem.upgMaxLv)
		{
			int step = ExpToNextLevel(lv, arousal_count);
			// A step of -1, when a level row is missing, stops the climb at the current level
			// instead of looping forever.
			if (step <= 0 || remainder < step)
			{
				break;
			}
			remainder -= step;
			lv++;
		}
		return lv;
	}

	/// <summary>
	/// 次のLvまでの経験値の何%貯まっているか (0〜99). 最大Lvではアストラの貯蔵の%, それ以外は0.
	/// </summary>
	public static int GetExpRatio(int upgradeCnt, int exp, ItemElement elem, byte arousal_count)
	{
		if (elem == null)
		{
			return 0;
		}
		if (elem.upgMaxLv <= upgradeCnt)
		{
			// At or above the maximum level, only astra items show a value, taken from the stock
			// table for the item's itemLv. Other items show 0.
			return elem.isAstra ? GlobalResources.GLOBAL_RESOURCES.itemAstraStockExpData.GetStockExpPercent(elem.itemLv, exp) : 0;
		}
		int step = ExpToNextLevel(upgradeCnt, arousal_count);
		if (step <= 0)
		{
			return 0;
		}
		// The result is floored and capped at 99, so a full step never reads 100. For example, exp
		// 75 with a step of 100 gives 75, and exp 100 gives 99.
		return Mathf.Clamp(Mathf.FloorToInt((float)exp / step * 100f), 0, 99);
	}

	/// <summary>
	/// Lv baseLv から最大Lvまでに要る経験値 (今のLvに貯まっている分を引く). アストラは最大Lvの後の貯蔵分も足す.
	/// </summary>
	public int CalcExpToMax(int itemNo, int arousal_count, int baseLv)
	{
		ItemElement elem = GlobalResources.GLOBAL_RESOURCES.itemData.find(itemNo);
		int upgradeCnt;
		int exp;
		// exp is the target's own experience at its current level. It is read here whatever baseLv
		// is passed.
		GetTargetLevel(out upgradeCnt, out exp);

		int total = 0;
		// Sums the steps from baseLv up to the maximum. For example, baseLv 3, maximum 5 and steps
		// of 100 and 120 give 220, and 30 already held makes the result 190.
		for (int lv = baseLv; lv < elem.upgMaxLv; lv++)
		{
			int step = ExpToNextLevel(lv, (byte)arousal_count);
			if (step <= 0)
			{
				break;
			}
			total += step;
		}
		// Astra items also need their full stock, exp_max for the item's itemLv, on top of
		// reaching the maximum level.
		if (elem.isAstra)
		{
			ItemAstraStockExpElement stock = GlobalResources.GLOBAL_RESOURCES.itemAstraStockExpData.find(elem.itemLv);
			if (stock != null)
			{
				total += stock.exp_max;
			}
		}
		// Never negative, so a target that already holds more than it needs reports 0.
		return Mathf.Max(total - exp, 0);
	}

	/// <summary>
	/// 素材1つが強化対象に与える経験値. 武器・防具の素材は強化対象と同じ種類・部位なら1.5倍、別の種類なら1.25倍で、
	/// 素材自身に貯まった経験値の1/3も加わる.
	/// </summary>
	public int CalcurateUpgradeExp(InventoryListResponsePacket.Bag material)
	{
		ItemElement target = GlobalResources.GLOBAL_RESOURCES.itemData.find(upgradeTargetItem.itemNo);
		ItemElement elem = GlobalResources.GLOBAL_RESOURCES.itemData.find(material.itemNo);
		int exp = elem.upgExp;
		// Only materials of itemKind 2 or 3 get a bonus or a share of their own experience. Any
		// other kind gives its plain upgExp.
		if (elem.itemKind != 2 && elem.itemKind != 3)
		{
			return exp;
		}
		// A different kind from the target multiplies by 1.25. The same kind with the same
		// itemsubKind multiplies by 1.5, and the same kind with a different subkind keeps the
		// base. With upgExp 30 these give 37, 45 and 30.
		if (target.itemKind != elem.itemKind)
		{
			exp = Mathf.FloorToInt(exp * 1.25f);
		}
		else if (target.itemsubKind == elem.itemsubKind)
		{
			exp = Mathf.FloorToInt(exp * 1.5f);
		}

		int ownUpgradeCnt = 0;
		int ownExp = 0;
		ItemInfoWeaponResponsePacket weapon;
		ItemInfoClothingResponsePacket cloth;
		// Weapon detail is checked before clothing detail. A material with neither counts as level
		// 0 with 0 experience.
		if (m_WeaponUniqueDict.TryGetValue(material.itemUniqueNo, out weapon))
		{
			ownUpgradeCnt = weapon.inUpgradeCount;
			ownExp = weapon.Exp;
		}
		else if (m_ClothUniqueDict.TryGetValue(material.itemUniqueNo, out cloth))
		{
			ownUpgradeCnt = cloth.inUpgradeCount;
			ownExp = cloth.Exp;
		}
		ItemLevelElement level = GlobalResources.GLOBAL_RESOURCES.itemLevelData.find(ownUpgradeCnt);
		// Adds a third of the material's cumulative experience, meaning its level row plus what it
		// holds, floored. For example, a row at 300 and 60 held add 120.
		exp += Mathf.FloorToInt((ownExp + (level != null ? level.exp : 0)) / 3f);
		return exp;
	}

	/// <summary>
	/// 素材の経験値(補正前)に対する強化の料金: 経験値1あたりの料金は定数マスタ EquipUpgradePriceRate (無ければ1).
	/// </summary>
	public int PriceCalc(int materialExp)
	{
		// The rate defaults to 1 when the constant row is missing. int.TryParse sets rate to 0
		// when the first value does not parse, which makes the price 0.
		int rate = 1;
		ConstElement constElem = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.EQUIP_UPGRADE_PRICE_RATE);
		if (constElem != null)
		{
			int.TryParse(constElem.value[0], out rate);
		}
		// For example, 450 experience at a rate of 10 costs 4500.
		return materialExp * rate;
	}

	//テキストをロードする
	void LoadText()
	{
		//テキストをロード
		m_TextDict = new CompactDictionary<int, string>();
		// First every key gets its own enum name as text, so a key that is not assigned below
		// still returns something from GetText.
		int count = -1;
		foreach (string text in Enum.GetNames(typeof(TEXT_KEY)))
		{
			count++;
			// This bound stops the loop at the number of names, since on iOS Enum.GetNames could
			// return fewer items than expected.
			if (count >= Enum.GetNames(typeof(TEXT_KEY)).Length) //iosでType.GetNames()が4件しか取れないことの対策
			{
				break;
			}

			// Each key first maps to its own enum name, so any key not set below still has text.
			m_TextDict.Add(count, text);
		}

		// The indexer overwrites entries that already exist, and every key was added by the loop
		// above.
		m_TextDict[(int)TEXT_KEY.SELECT_TITLE] = StringTable.GetStringTable(StringTable.TableData.SELECT_TITLE);
		m_TextDict[(int)TEXT_KEY.SEL_WEAPON] = StringTable.GetStringTable(StringTable.TableData.SEL_WEAPON);
		m_TextDict[(int)TEXT_KEY.SEL_HEAD] = StringTable.GetStringTable(StringTable.TableData.SEL_HEAD);
		m_TextDict[(int)TEXT_KEY.SEL_TOPS] = StringTable.GetStringTable(StringTable.TableData.SEL_TOPS);
		m_TextDict[(int)TEXT_KEY.SEL_BOTTOMS] = StringTable.GetStringTable(StringTable.TableData.SEL_BOTTOMS);
		m_TextDict[(int)TEXT_KEY.SEL_EQ_NONE] = StringTable.GetStringTable(StringTable.TableData.SEL_EQ_NONE);
		m_TextDict[(int)TEXT_KEY.SEL_CHK_NON_DET] = StringTable.GetStringTable(StringTable.TableData.SEL_CHK_NON_DET);
		m_TextDict[(int)TEXT_KEY.SEL_CHK_CNT] = StringTable.GetStringTable(StringTable.TableData.SEL_CHK_CNT);
		m_TextDict[(int)TEXT_KEY.SEL_CHK_EQ_ITEM] = StringTable.GetStringTable(StringTable.TableData.SEL_CHK_EQ_ITEM);
		m_TextDict[(int)TEXT_KEY.SEL_CHK_EQ_ITEM_DESC] = StringTable.GetStringTable(StringTable.TableData.SEL_CHK_EQ_ITEM_DESC);

		m_TextDict[(int)TEXT_KEY.SEL_UP_CONF_TITLE] = StringTable.GetStringTable(StringTable.TableData.SEL_UP_CONF_TITLE);

		m_TextDict[(int)TEXT_KEY.SEL_UP_ERR_MSG_MAX] = StringTable.GetStringTable(StringTable.TableData.SEL_UP_ERR_MSG_MAX);
		m_TextDict[(int)TEXT_KEY.SEL_UP_ERR_MSG_CANNOT] = StringTable.GetStringTable(StringTable.TableData.SEL_UP_ERR_MSG_CANNOT);

		m_TextDict[(int) TEXT_KEY.CLOSE] = StringTable.GetStringTable(StringTable.TableData.CLOSE);
		m_TextDict[(int) TEXT_KEY.OK] = StringTable.GetStringTable(StringTable.TableData.OK);
		m_TextDict[(int) TEXT_KEY.BACK] = StringTable.GetStringTable(StringTable.TableData.BACK);
		m_TextDict[(int) TEXT_KEY.CANCEL] = StringTable.GetStringTable(StringTable.TableData.CANCEL);

		m_TextDict[(int) TEXT_KEY.MAT_RIGHT_TITLE_BAG] = StringTable.GetStringTable(StringTable.TableData.MAT_RIGHT_TITLE_BAG);
		// The warehouse title uses the bag string entry.
		m_TextDict[(int) TEXT_KEY.MAT_RIGHT_TITLE_WAREHOUSE] = StringTable.GetStringTable(StringTable.TableData.MAT_RIGHT_TITLE_BAG);
		m_TextDict[(int) TEXT_KEY.MAT_LEFT_TITLE] = StringTable.GetStringTable(StringTable.TableData.MAT_LEFT_TITLE);
		m_TextDict[(int) TEXT_KEY.MAT_MSG] = StringTable.GetStringTable(StringTable.TableData.MAT_MSG);

		m_TextDict[(int) TEXT_KEY.MAT_COST_NAME] = StringTable.GetStringTable(StringTable.TableData.MAT_COST_NAME);
		m_TextDict[(int) TEXT_KEY.MAT_OK] = StringTable.GetStringTable(StringTable.TableData.MAT_OK);
		m_TextDict[(int) TEXT_KEY.MAT_CAT_USE] = StringTable.GetStringTable(StringTable.TableData.MAT_CAT_USE);
		m_TextDict[(int) TEXT_KEY.MAT_CAT_WEAPON] = StringTable.GetStringTable(StringTable.TableData.MAT_CAT_WEAPON);
		m_TextDict[(int) TEXT_KEY.MAT_CAT_ARMOR] = StringTable.GetStringTable(StringTable.TableData.MAT_CAT_ARMOR);
		m_TextDict[(int) TEXT_KEY.MAT_CAT_COLLECT] = StringTable.GetStringTable(StringTable.TableData.MAT_CAT_COLLECT);
		m_TextDict[(int) TEXT_KEY.MAT_CAT_ALL] = StringTable.GetStringTable(StringTable.TableData.MAT_CAT_ALL);
		m_TextDict[(int) TEXT_KEY.MAT_CAT_AVA_WEAPON] = StringTable.GetStringTable(StringTable.TableData.MAT_CAT_AVA_WEAPON);
		m_TextDict[(int) TEXT_KEY.MAT_CAT_AVA_ARMOR] = StringTable.GetStringTable(StringTable.TableData.MAT_CAT_AVA_ARMOR);
		m_TextDict[(int) TEXT_KEY.MAT_ITEM_NONE] = StringTable.GetStringTable(StringTable.TableData.MAT_ITEM_NONE);
		m_TextDict[(int) TEXT_KEY.MAT_SELECT] = StringTable.GetStringTable(StringTable.TableData.MAT_SELECT);
		m_TextDict[(int) TEXT_KEY.MAT_USE] = StringTable.GetStringTable(StringTable.TableData.MAT_USE);
		m_TextDict[(int) TEXT_KEY.MAT_EQUIP_MSG] = StringTable.GetStringTable(StringTable.TableData.MAT_EQUIP_MSG);
		m_TextDict[(int) TEXT_KEY.MAT_NOT_USE] = StringTable.GetStringTable(StringTable.TableData.MAT_NOT_USE);
		// The detail title reads the same string entry as MAT_LEFT_TITLE.
		m_TextDict[(int) TEXT_KEY.MATD_TITLE] = StringTable.GetStringTable(StringTable.TableData.MAT_LEFT_TITLE);

		m_TextDict[(int) TEXT_KEY.MAT_MAT_MAX] = StringTable.GetStringTable(StringTable.TableData.MAT_MAT_MAX);

		m_TextDict[(int) TEXT_KEY.MAT_BAR_MSG_1] = StringTable.GetStringTable(StringTable.TableData.MAT_BAR_MSG_1);
		m_TextDict[(int) TEXT_KEY.MAT_BAR_MSG_2] = StringTable.GetStringTable(StringTable.TableData.MAT_BAR_MSG_2);
		m_TextDict[(int) TEXT_KEY.MAT_EXP_NAME] = StringTable.GetStringTable(StringTable.TableData.MAT_EXP_NAME);
		m_TextDict[(int) TEXT_KEY.MAT_CAT_NAME] = StringTable.GetStringTable(StringTable.TableData.MAT_CAT_NAME);
		m_TextDict[(int) TEXT_KEY.MAT_MSG2] = StringTable.GetStringTable(StringTable.TableData.MAT_MSG2);

		m_TextDict[(int) TEXT_KEY.MAT_BAG] = StringTable.GetStringTable(StringTable.TableData.MAT_BAG);
		m_TextDict[(int) TEXT_KEY.MAT_BAG_NAME_1] = StringTable.GetStringTable(StringTable.TableData.MAT_BAG_NAME_1);
		m_TextDict[(int) TEXT_KEY.MAT_BAG_NAME_2] = StringTable.GetStringTable(StringTable.TableData.MAT_BAG_NAME_2);
		m_TextDict[(int) TEXT_KEY.MAT_HAVE_MONEY] = StringTable.GetStringTable(StringTable.TableData.MAT_HAVE_MONEY);

		m_TextDict[(int) TEXT_KEY.CNT_TITLE] = StringTable.GetStringTable(StringTable.TableData.CNT_TITLE);
		m_TextDict[(int) TEXT_KEY.CNT_COUNT] = StringTable.GetStringTable(StringTable.TableData.CNT_COUNT);
		// The count window's select label reads the same string entry as MAT_SELECT.
		m_TextDict[(int) TEXT_KEY.CNT_SELECT] = StringTable.GetStringTable(StringTable.TableData.MAT_SELECT);
		m_TextDict[(int) TEXT_KEY.CNT_CANCEL] = StringTable.GetStringTable(StringTable.TableData.CNT_CANCEL);
		m_TextDict[(int) TEXT_KEY.CNT_DELETE] = StringTable.GetStringTable(StringTable.TableData.CNT_DELETE);

		m_TextDict[(int) TEXT_KEY.CONF_TITLE] = StringTable.GetStringTable(StringTable.TableData.CONF_TITLE);
		m_TextDict[(int) TEXT_KEY.CONF_UPG_EQ] = StringTable.GetStringTable(StringTable.TableData.CONF_UPG_EQ);
		m_TextDict[(int) TEXT_KEY.CONF_UPG_ITEM] = StringTable.GetStringTable(StringTable.TableData.CONF_UPG_ITEM);
		// The cost label in the check window reads the same entry as MAT_COST_NAME, and CONF_MSG
		// below reads the same entry as MAT_MSG.
		m_TextDict[(int) TEXT_KEY.CONF_UPG_COST] = StringTable.GetStringTable(StringTable.TableData.MAT_COST_NAME);
		m_TextDict[(int) TEXT_KEY.CONF_UPG_PROB] = StringTable.GetStringTable(StringTable.TableData.CONF_UPG_PROB);
		m_TextDict[(int) TEXT_KEY.CONF_MSG] = StringTable.GetStringTable(StringTable.TableData.MAT_MSG);
		m_TextDict[(int) TEXT_KEY.CONF_UPGRADE] = StringTable.GetStringTable(StringTable.TableData.CONF_UPGRADE);
		m_TextDict[(int) TEXT_KEY.CONF_CANCEL] = StringTable.GetStringTable(StringTable.TableData.CONF_CANCEL);

		m_TextDict[(int) TEXT_KEY.SUCCESS_TITLE] = StringTable.GetStringTable(StringTable.TableData.SUCCESS_TITLE);
		m_TextDict[(int) TEXT_KEY.SUCCESS_MSG] = StringTable.GetStringTable(StringTable.TableData.SUCCESS_MSG);

		m_TextDict[(int) TEXT_KEY.FAIL_TITLE] = StringTable.GetStringTable(StringTable.TableData.FAIL_TITLE);
		m_TextDict[(int) TEXT_KEY.FAIL_MSG] = StringTable.GetStringTable(StringTable.TableData.FAIL_MSG);
		m_TextDict[(int) TEXT_KEY.FAIL_ITEM_NONE] = StringTable.GetStringTable(StringTable.TableData.FAIL_ITEM_NONE);
		m_TextDict[(int) TEXT_KEY.FAIL_MONEY_LOW] = StringTable.GetStringTable(StringTable.TableData.FAIL_MONEY_LOW);

		// BS_TITLE also reads the MAT_LEFT_TITLE entry.
		m_TextDict[(int) TEXT_KEY.BS_TITLE] = StringTable.GetStringTable(StringTable.TableData.MAT_LEFT_TITLE);
		m_TextDict[(int) TEXT_KEY.BS_ITEM_BACK] = StringTable.GetStringTable(StringTable.TableData.BS_ITEM_BACK);
		m_TextDict[(int) TEXT_KEY.BS_WAREHOUSE] = StringTable.GetStringTable(StringTable.TableData.BS_WAREHOUSE);

		m_TextDict[(int) TEXT_KEY.ITD_EQ_CAN_SEX] = StringTable.GetStringTable(StringTable.TableData.ITD_EQ_CAN_SEX);
		m_TextDict[(int) TEXT_KEY.ITD_EQ_CAN_LV] = StringTable.GetStringTable(StringTable.TableData.ITD_EQ_CAN_LV);
		m_TextDict[(int) TEXT_KEY.ITD_EQ_CAN_JOB] = StringTable.GetStringTable(StringTable.TableData.ITD_EQ_CAN_JOB);
		m_TextDict[(int) TEXT_KEY.ITD_KIND] = StringTable.GetStringTable(StringTable.TableData.ITD_KIND);
		m_TextDict[(int) TEXT_KEY.ITD_WEAPON] = StringTable.GetStringTable(StringTable.TableData.ITD_WEAPON);
		m_TextDict[(int) TEXT_KEY.ITD_ARMOR] = StringTable.GetStringTable(StringTable.TableData.ITD_ARMOR);
		m_TextDict[(int) TEXT_KEY.ITD_HEAD] = StringTable.GetStringTable(StringTable.TableData.ITD_HEAD);
		m_TextDict[(int) TEXT_KEY.ITD_TOPS] = StringTable.GetStringTable(StringTable.TableData.ITD_TOPS);
		m_TextDict[(int) TEXT_KEY.ITD_BOTTOMS] = StringTable.GetStringTable(StringTable.TableData.ITD_BOTTOMS);
		m_TextDict[(int) TEXT_KEY.ITD_ACCESSARY] = StringTable.GetStringTable(StringTable.TableData.ITD_ACCESSARY);
		m_TextDict[(int) TEXT_KEY.ITD_USE] = StringTable.GetStringTable(StringTable.TableData.ITD_USE);
		m_TextDict[(int) TEXT_KEY.ITD_COLLECT] = StringTable.GetStringTable(StringTable.TableData.ITD_COLLECT);
		m_TextDict[(int) TEXT_KEY.ITD_QUEST] = StringTable.GetStringTable(StringTable.TableData.ITD_QUEST);

		m_TextDict[(int) TEXT_KEY.ITD_AVATAR_WEAPON] = StringTable.GetStringTable(StringTable.TableData.ITD_AVATAR_WEAPON);
		m_TextDict[(int) TEXT_KEY.ITD_AVATAR_ARMOR] = StringTable.GetStringTable(StringTable.TableData.ITD_AVATAR_ARMOR);

		m_TextDict[(int) TEXT_KEY.ITD_MAN] = StringTable.GetStringTable(StringTable.TableData.ITD_MAN);
		m_TextDict[(int) TEXT_KEY.ITD_WOMAN] = StringTable.GetStringTable(StringTable.TableData.ITD_WOMAN);
		m_TextDict[(int) TEXT_KEY.ITD_MAX_STACK] = StringTable.GetStringTable(StringTable.TableData.ITD_MAX_STACK);
		m_TextDict[(int) TEXT_KEY.ITD_WEIGHT] = StringTable.GetStringTable(StringTable.TableData.ITD_WEIGHT);
		m_TextDict[(int) TEXT_KEY.ITD_EXP] = StringTable.GetStringTable(StringTable.TableData.ITD_EXP);
		m_TextDict[(int) TEXT_KEY.ITD_MAX_LV] = StringTable.GetStringTable(StringTable.TableData.ITD_MAX_LV);
	}

	/// <summary>
	/// テキスト取得
	/// </summary>
	public string GetText(TEXT_KEY key)
	{
		// Every TEXT_KEY value has an entry once LoadText has run in Awake, so lookups by a
		// declared member always find text.
		return m_TextDict[(int)key];
	}

}
