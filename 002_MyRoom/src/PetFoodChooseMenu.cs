/*
 * Runs a Unity panel where the player picks food items to feed a pet: owned candidates are listed
 * on the left, chosen ones on the right, and the panel shows the experience they would add. Init
 * stores the callback and pet, then the InitTask coroutine fetches equip and garage data. It keeps
 * only garage items the pet can eat and only bag items that are unlocked and unequipped, caches
 * weapon and armor packets, and builds both scroll lists and the category pulldown. After the left
 * list is built, each selection change goes through UpdateInfo, which rebuilds the visible list,
 * recalculates experience and refreshes both panels, the counter, the decide button and focus. The
 * decide button opens a confirmation menu, and its result is passed back through the stored
 * callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Both scroll lists share one PetFoodBar prefab; placeholder bars stand in for an empty left or
/// right list.
/// </summary>
public class PetFoodChooseMenu
	: UiPanelControl
{
	#region UI･メンバ変数
#pragma warning disable 0649
	[SerializeField] private UILabel labelRightTitle = null;			// "強化ペットパネル"
	[SerializeField] private UILabel labelEnhancePet = null;			// "強化ペット"
	[SerializeField] private SynthesisPetBar barEnhancePet = null;
#pragma warning restore 0649
	#region 外部渡し￫パネルデータ
	/// <summary>
	/// Total experience of the current selection, summed by CalcExp and handed to the confirmation
	/// menu.
	/// </summary>
	private int addExp;
	/// <summary>
	/// Taken from PetData.pet_no; used to look up the foods this pet can eat and each food's
	/// experience value.
	/// </summary>
	private int petId;
	#endregion
#pragma warning disable 0649
	[SerializeField] private UILabel labelSelectItem = null;			// "選択中アイテム"
	[SerializeField] private ScrollBarPanelInfo m_RightBarPabel = null;		// 選択素材スクロールバーパネル
#pragma warning restore 0649
	/// <summary>
	/// Each bar is a slot that UpdateMaterialPanel fills from m_SelectItemList, starting at the
	/// scroll position.
	/// </summary>
	private ScrollBarList<PetFoodBar> m_RightScrollBarList = new ScrollBarList<PetFoodBar>();	// 選択素材スクロールバーリスト
	/// <summary>
	/// While this is non-null the right panel shows the "nothing selected" bar, and
	/// UpdateMaterialPanel does nothing.
	/// </summary>
	private PetFoodBar m_BarNotSelectedFood = null;		// 素材未選択バー
#pragma warning disable 0649
	[SerializeField] private UILabel valueLabelSelectCount = null;		// 選択アイテム数
#pragma warning restore 0649
#pragma warning disable 0649
	[SerializeField] private UILabel labelRestExp = null;				// 次のレベルまで
	[SerializeField] private UILabel labelExp = null;					// 獲得経験値
	[SerializeField] private UILabel valueLabelExp = null;				// 値：獲得経験値
	[SerializeField] private UIButton buttonDecide = null;				// 決定ボタン
	[SerializeField] private UILabel buttonLabelDecide = null;			// ボタンラベル：決定
	[SerializeField] private BoxCollider boxcolDecideButton = null;		// 決定ボタンコライダー
	[SerializeField] private UISprite spriteDecideButton = null;		// 決定ボタン画像
	[SerializeField] private UILabel buttonLabelCancel = null;			// ボタンラベル：キャンセル
#pragma warning restore 0649
	#region 左パネル
#pragma warning disable 0649
	[SerializeField] private UILabel labelLeftTitle = null;				// "所持アイテム一覧"
	[SerializeField] private UILabel labelBagGarage = null;				//「バッグ倉庫：」
	[SerializeField] private UILabel buttonLabelBagGarage = null;		// ボタンラベル：バッグ倉庫 "バッグに変更"
	[SerializeField] private UILabel labelCategory = null;				// "表示カテゴリ"
	[SerializeField] private PullDownListButton m_PullDownList = null;		// プルダウンリスト
#pragma warning restore 0649
	/// <summary>
	/// Maps each category to its display label; the pulldown shows the Values, and a picked label
	/// is mapped back to its key by comparing strings.
	/// </summary>
	private CompactDictionary<ItemElementBase.NewItemKind, string> m_CatNameDic = new CompactDictionary<ItemElementBase.NewItemKind, string>();
	#endregion
	#region 左パネル
	/// <summary>
	/// ALL turns the category filter in UpdateCurrentItemList off.
	/// </summary>
	private ItemElementBase.NewItemKind m_NowDispKind = ItemElementBase.NewItemKind.ALL;
#pragma warning disable 0649
	[SerializeField] private UILabel buttonLabelCategory = null;			// ボタンラベル：カテゴリ "種類を変更"
#pragma warning restore 0649
	#region 装備特殊効果
#pragma warning disable 0649
	[SerializeField] private UILabel labelEquipInfo = null;				// "装備特殊効果"
	[SerializeField] private UILabel buttonLabelEquipInfo = null;		// ボタンラベル：装備特殊効果 "OFF"
#pragma warning restore 0649
	// 装備特殊効果情報表示
	private bool isEquipStatusInfo = false;
	#endregion
#pragma warning disable 0649
	[SerializeField] private UICheckbox checkboxOpenDetail = null;			// チェックボックス：詳細開いておく
	[SerializeField] private UILabel checkboxLabelOpenDetail = null;		// チェックボックスラベル：詳細開いておく
#pragma warning restore 0649
#pragma warning disable 0649
	[SerializeField] private ScrollBarPanelInfo m_LeftBarPabel = null;		// 所持素材スクロールバーパネル
#pragma warning restore 0649
	private ScrollBarList<PetFoodBar> m_LeftScrollBarList = new ScrollBarList<PetFoodBar>();	// 所持素材スクロールバーリスト
	/// <summary>
	/// While this is non-null the left panel shows the "none owned" bar, and UpdatePetPanel does
	/// nothing.
	/// </summary>
	private PetFoodBar m_BarNotExistFood = null;		// 素材所持数：0個バー
	#endregion
	#region 本体
	// 初期化 Init()
	private System.Action<GameConstants.WindowResult> callBack = null;
	// 倉庫アイテムリスト
	private List<InventoryListResponsePacket.Bag> m_GarageItemList = new List<InventoryListResponsePacket.Bag>();
	// バッグアイテムリスト
	private List<InventoryListResponsePacket.Bag> m_BagItemList = new List<InventoryListResponsePacket.Bag>();
	// 武器固有情報パケットディクショナリー
	private CompactDictionary<long, ItemInfoWeaponResponsePacket> m_UniqueWeaponInfo = new CompactDictionary<long, ItemInfoWeaponResponsePacket>();
	// 防具固有情報パケットディクショナリー
	private CompactDictionary<long, ItemInfoClothingResponsePacket> m_UniqueArmorInfo = new CompactDictionary<long, ItemInfoClothingResponsePacket>();
	// 現在表示アイテムリスト
	private List<InventoryListResponsePacket.Bag> m_CurrentItemList = new List<InventoryListResponsePacket.Bag>();
	/// <summary>
	/// Visible count recorded by the last UpdateInfo or SwitchItemList; UpdateInfo compares it with
	/// the new count to decide whether to resize the left bar space.
	/// </summary>
	private int prevCurrentItemCount = 0;
	// 選択アイテムリスト
	private List<InventoryListResponsePacket.Bag> m_SelectItemList = new List<InventoryListResponsePacket.Bag>();
	/// <summary>
	/// Bar slot that UpdateFocus should refocus after a move; -1 means no refocus.
	/// </summary>
	private int rightSelectBarIndex = -1;		// 右側選択バーのインデックス
	/// <summary>
	/// Caps the number of entries in m_SelectItemList, not the summed item counts.
	/// </summary>
	private int MATERIAL_MAX = 50;			// 素材上限
	/// <summary>
	/// true lists bag items on the left, false lists garage items.
	/// </summary>
	private bool isBagList = true;
	#endregion
	// フォーカス
	private UIFocusableComponent m_FocusCom = null;
	/// <summary>
	/// Left counterpart of rightSelectBarIndex; at most one of the two is set by a move.
	/// </summary>
	private int leftSelectBarIndex = -1;		// 左側選択バーのインデックス
	#endregion 本体
	#region Unity･標準メソッド
	// Awake メソッド
	protected override void Awake()
	{
		base.Awake();
		#region アイテムカテゴリー代入
		{
			{
				// すべて
				ItemElementBase.NewItemKind kindAll = ItemElementBase.NewItemKind.ALL;
				// The ALL entry uses the PANEL string as its label.
				m_CatNameDic.Add(kindAll, StringTable.GetStringTable(StringTable.TableData.PANEL));
			}
			{
				ItemElementBase.NewItemKind kindDisguiseCoat = ItemElementBase.NewItemKind.DISGUISECOAT;
				m_CatNameDic.Add(kindDisguiseCoat, StringTable.GetStringTable(StringTable.TableData.DETAIL_CATEGORY_005));
			}
			{
				// 武器
				ItemElementBase.NewItemKind kindWepon = ItemElementBase.NewItemKind.WEAPON;
				m_CatNameDic.Add(kindWepon, StringTable.GetStringTable(StringTable.TableData.DETAIL_CATEGORY_001));
			}
			{
				// 防具
				ItemElementBase.NewItemKind kindArmor = ItemElementBase.NewItemKind.ARMOR;
				m_CatNameDic.Add(kindArmor, StringTable.GetStringTable(StringTable.TableData.DETAIL_CATEGORY_002));
			}
			{
				// 外見変更
				ItemElementBase.NewItemKind kindChangeClothes = ItemElementBase.NewItemKind.DISGUISECHANGECLOTHES;
				m_CatNameDic.Add(kindChangeClothes, StringTable.GetStringTable(StringTable.TableData.DETAIL_CATEGORY_006));
			}
			{
				ItemElementBase.NewItemKind kindStaff = ItemElementBase.NewItemKind.STAFF;
				m_CatNameDic.Add(kindStaff, StringTable.GetStringTable(StringTable.TableData.DETAIL_CATEGORY_003));
			}
			{
				// アイテム
				ItemElementBase.NewItemKind kindItem = ItemElementBase.NewItemKind.USE;
				m_CatNameDic.Add(kindItem, StringTable.GetStringTable(StringTable.TableData.DETAIL_CATEGORY_004));
			}
		}
		#endregion
		#region 左側スクロールバーパネル
		// Both lists are initialized here so that InitTask can create bars in them later.
		m_LeftScrollBarList.Initialize(m_LeftBarPabel);
		#endregion
		#region 右側スクロールバーパネル
		{
			m_RightScrollBarList.Initialize(m_RightBarPabel);
		}
		#endregion
		m_NowDispKind = ItemElementBase.NewItemKind.ALL;
		#region ボタン
		// Each button's parent gets a UiComponentControl pointing back at this panel; OnChildClick
		// then dispatches on the clicked object's name.
		buttonLabelDecide.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		buttonLabelCancel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		buttonLabelBagGarage.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		buttonLabelEquipInfo.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		#endregion
	}
	#endregion
	#region 外部渡し
	// 生成
	static public PetFoodChooseMenu Create(System.Action<GameConstants.WindowResult> callBack,
		List<InventoryListResponsePacket.Bag> itemList, PetData petData)
	{
		// Instantiates the panel prefab under the UI root and runs Init on it straight away.
		var menu = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "PetFoodChooseMenu").GetComponent<PetFoodChooseMenu>();
		menu.Init(callBack, itemList, petData);
		return menu;
	}
	#endregion
	#region ローカルメソッド
	// 初期化
	public void Init(System.Action<GameConstants.WindowResult> _callBack,
		List<InventoryListResponsePacket.Bag> itemList, PetData petData)
	{
		// SetText runs at once, but the item lists are filled asynchronously by InitTask, so the
		// lists stay empty until that coroutine finishes.
		callBack = _callBack;
		petId = petData.pet_no;
		barEnhancePet.PetData = petData;			// 強化ペットパネル
		SetText();
		StartCoroutine(InitTask(itemList));
	}
	// 初期化タスク
	IEnumerator InitTask(List<InventoryListResponsePacket.Bag> itemList)
	{
		#region 装備者情報取得
		// Equip data is needed below so that equipped bag items can be left out.
		EquipListResponsePacket eqRes = null;
		// 接続中ダイアログの表示
		CommonUtilBase.CreateConnectDialog();
		// Each yield waits for its request coroutine to finish before the next one starts.
		yield return CommonApi.GetEquipInfoListStart(res => {
			eqRes = res;
		});
		#endregion
		#region 倉庫所持アイテム一覧取得
		// Starts as an empty array, so the filter loop below simply adds nothing if the callback
		// never assigns it.
		InventoryListResponsePacket.Bag[] garageItems = new InventoryListResponsePacket.Bag[0];
		yield return CommonApi.ListupGarageStart((obj, cap) => {
			garageItems = obj;
		});
		#endregion
		// ペットが食べられるアイテムのみ倉庫リストに入れる
		List<int> foodNumbers = GlobalResources.GLOBAL_RESOURCES.petFoodItemData.GetUseFoodList(petId);
		// Only garage items whose itemNo is in this pet's food list are kept; bag items are not
		// filtered by food.
		m_GarageItemList.Clear();
		for (var i = 0; i < garageItems.Length; i++)
		{
			if (foodNumbers.Contains(garageItems[i].itemNo))
				{m_GarageItemList.Add(garageItems[i]);}
		}
		// バッグアイテム編集
		foreach (var item in itemList)
		{
			#region ロック所持品除去
			// Locked items are skipped and cannot be offered as food.
			if (true == item.locked) {continue;}
			#endregion
			#region 装備中アイテム除去
			// Items currently equipped, according to eqRes, are skipped as well.
			if (CommonUtil.CheckEquip(eqRes, item.itemUniqueNo)) {continue;}
			#endregion
			m_BagItemList.Add(item);
		}
		#region 武器・防具固有情報パケット取得
		// Both caches are keyed by itemUniqueNo and are filled for weapon and armor items from the
		// bag and the garage lists.
		m_UniqueWeaponInfo.Clear();
		m_UniqueArmorInfo.Clear();
		foreach (var it in m_BagItemList)
		{
			ItemElement element = GlobalResources.GLOBAL_RESOURCES.itemData.find(it.itemNo);
			if (element.itemKind == (int)ItemElementBase.NewItemKind.WEAPON)
				{m_UniqueWeaponInfo.Add(it.itemUniqueNo, CommonUtil.GetDisguiseWeaponUniquePacket(it));}
			else if (element.itemKind == (int)ItemElementBase.NewItemKind.ARMOR)
				{m_UniqueArmorInfo.Add(it.itemUniqueNo, CommonUtil.GetDisguiseClothUniquePacket(it));}
		}
		// 接続中ダイアログの削除
		CommonUtilBase.DeleteConnectDialog();
		// The garage items are cached in the same way; both sources are needed because
		// SwitchItemList can show either one.
		foreach (var it in m_GarageItemList)
		{
			ItemElement element = GlobalResources.GLOBAL_RESOURCES.itemData.find(it.itemNo);
			if (element.itemKind == (int)ItemElementBase.NewItemKind.WEAPON)
				{m_UniqueWeaponInfo.Add(it.itemUniqueNo, CommonUtil.GetDisguiseWeaponUniquePacket(it));}
			else if (element.itemKind == (int)ItemElementBase.NewItemKind.ARMOR)
				{m_UniqueArmorInfo.Add(it.itemUniqueNo, CommonUtil.GetDisguiseClothUniquePacket(it));}
		}
		#endregion
		#region 左パネルスクロールバーの生成
		// Clicking a bar moves its item between the panels; scrolling refills the visible slots
		// from the lists.
		m_LeftScrollBarList.BarClickFunc = (bar) => {ClickLeftBar(bar);};
		m_LeftBarPabel.BarScrollFunc = UpdatePetPanel;
		// Creates one empty bar per bag item; their contents are filled later by UpdatePetPanel
		// through UpdateInfo.
		m_LeftScrollBarList.CreateAndSetBar((bar, index) => {
		}, m_BagItemList.Count, PetFoodBar.resPath);
		#endregion
		#region 右パネルスクロールバーの生成
		m_RightScrollBarList.BarClickFunc = (bar) => {ClickRightBar(bar);};
		m_RightBarPabel.BarScrollFunc = UpdateMaterialPanel;
		// The right panel starts empty, so it shows the "nothing selected" placeholder.
		CreateNoSelectedBar();
		#endregion
		// SetFocus must run before UpdateInfo, because UpdateInfo ends in UpdateFocus, which uses
		// m_FocusCom.
		SetFocus();
		// Set to the bag count so that UpdateInfo resizes only if filtering changes the count by 2
		// or more; with 10 bag items and 10 shown, nothing is rebuilt.
		prevCurrentItemCount = m_BagItemList.Count;
		UpdateInfo();
		#region プルダウンリスト作成
		{
			List<string> categoryList = new List<string>();
			foreach (var cat in m_CatNameDic.Values)
				{categoryList.Add(cat);}
			// A label that matches no entry leaves dispKind at ALL; with duplicate labels the
			// first match wins.
			m_PullDownList.Init(categoryList, (str) => {
				#region 選択種類検索
				{
					ItemElementBase.NewItemKind dispKind = ItemElementBase.NewItemKind.ALL;
					foreach (var kvp in m_CatNameDic.GetEnumerable())
					{
						if (kvp.Value == str)
							{dispKind = kvp.Key;break;}
					}
					ChangeCategory(dispKind);
				}
				#endregion
			});
		}
		#endregion
		// The decide button stays disabled until UpdateInfo sees at least one selected item.
		enableDecideButton(false);
	}
	#region 固有情報取得
	// CreateWindowManager - ItemInfoWeaponResponsePacketの取得
	private Coroutine WeaponUniqueInfoGet(long uniqueID)
	{
		// Runs the shared weapon-info request and stores the answer in m_UniqueWeaponInfo under
		// uniqueID.
		return StartCoroutine(CreateWindowManager.weaponUniqueInfoGet(( ItemInfoWeaponResponsePacket in_res ) =>
		{
			m_UniqueWeaponInfo.Add(uniqueID, in_res);
		}, uniqueID));
	}
	// CreateWindowManager - ItemInfoClothingResponsePacketの取得
	private Coroutine ArmorUniqueInfoGet(long uniqueID)
	{
		// The armor counterpart, storing into m_UniqueArmorInfo.
		return StartCoroutine(CreateWindowManager.armorUniqueInfoGet(( ItemInfoClothingResponsePacket in_res ) =>
		{
			m_UniqueArmorInfo.Add(uniqueID, in_res);
		}, uniqueID));
	}
	#endregion
	// 文字列
	private void SetText()
	{
		labelLeftTitle.text = StringTable.GetStringTable(StringTable.TableData.TEXT_4020);
		labelBagGarage.text = StringTable.GetStringTable(StringTable.TableData.TEXT_1626);
		buttonLabelBagGarage.text = StringTable.GetStringTable(StringTable.TableData.TEXT_1624);
		labelCategory.text = StringTable.GetStringTable(StringTable.TableData.TEXT_1690);
		#region
		labelRightTitle.text = StringTable.GetStringTable(StringTable.TableData.TEXT_4021);
		labelEnhancePet.text = StringTable.GetStringTable(StringTable.TableData.TEXT_3995);
		labelSelectItem.text = StringTable.GetStringTable(StringTable.TableData.TEXT_3610);
		// The counter starts as 0 of MATERIAL_MAX; UpdateInfo rewrites it with the real count.
		valueLabelSelectCount.text = string.Format(StringTable.GetStringTable(StringTable.TableData.TEXT_1703), 0, MATERIAL_MAX);
		#endregion
		#region
		labelExp.text = StringTable.GetStringTable(StringTable.TableData.TEXT_3993);
		buttonLabelDecide.text = StringTable.GetStringTable(StringTable.TableData.TEXT_4015);
		buttonLabelCancel.text = StringTable.GetStringTable(StringTable.TableData.TEXT_1);
		labelEquipInfo.text = StringTable.GetStringTable(StringTable.TableData.TEXT_1700);
		buttonLabelEquipInfo.text = StringTable.GetStringTable(StringTable.TableData.TEXT_1701);
		#endregion
		checkboxLabelOpenDetail.text = StringTable.GetStringTable(StringTable.TableData.TEXT_3968);
	}
	// 子クリック処理
	public override void OnChildClick(GameObject component)
	{
		// Clearing both indices stops UpdateFocus from pulling focus back onto a bar after a
		// button action.
		leftSelectBarIndex = -1;
		rightSelectBarIndex = -1;
		var name = component.name;
		if (name == "Decide1")
		{
			ClickOKButton();
		}
		else if (name == "Cancel")
		{
			ClickCancelButton();
		}
		else if (name == "ButtonBagGarage")
		{
			ClickBagOrGrageButton();
		}
		else if (name == "ButtonEquipInfo")
		{
			ClickEquipInfoButton();
		}
	}
	// 戻るキー処理
	public override void OnBackKey()
	{
		// The back key is ignored while a connecting dialog is shown, for example during
		// InitTask's requests.
		if (ConnectingDialogBase.IsExist)
			{return;}
		ClickCancelButton();
	}
	// OKボタンクリック
	private void ClickOKButton()
	{
		// This panel is hidden while the confirmation menu is open. OK and NO destroy that menu
		// and forward the result; Cancel destroys it and shows this panel again with the selection
		// intact.
		this.gameObject.SetActive(false);
		PetFoodUseConfirmMenu menu = null;
		menu = PetFoodUseConfirmMenu.Create((res) => {
			if (res == GameConstants.WindowResult.OK)
			{
				// OK
				Destroy(menu.gameObject);
				callBack(GameConstants.WindowResult.OK);
			}
			else if (res == GameConstants.WindowResult.Cancel)
			{
				Destroy(menu.gameObject);
				this.gameObject.SetActive(true);
			}
			else if (res == GameConstants.WindowResult.NO)
			{
				// NO
				Destroy(menu.gameObject);
				callBack(res);
			}
		}, PetFoodUseConfirmMenu.Mode.NormalConfirm, m_SelectItemList, barEnhancePet.PetData, addExp);
	}
	// キャンセルボタンクリック
	private void ClickCancelButton()
	{
		// Reports Cancel to the caller; closing the panel is left to the callback.
		callBack(GameConstants.WindowResult.Cancel);
	}
	// バッグ・倉庫チェンジボタンクリック
	private void ClickBagOrGrageButton()
	{
		// Flips between bag and garage and relabels the button. The selection is kept, so items
		// from both sources can be selected together.
		isBagList = !isBagList;
		if (isBagList)
		{
			buttonLabelBagGarage.text = StringTable.GetStringTable(StringTable.TableData.TEXT_1624);
		}
		else
		{
			buttonLabelBagGarage.text = StringTable.GetStringTable(StringTable.TableData.TEXT_1625);
		}
		SwitchItemList();
	}
	// 装備特殊効果ボタンクリック
	private void ClickEquipInfoButton()
	{
		// Flips the equip-effect display and applies it to every existing bar on both sides;
		// UpdatePetPanel and UpdateMaterialPanel also reapply it on each refresh.
		isEquipStatusInfo = !isEquipStatusInfo;
		if (isEquipStatusInfo)
		{
			buttonLabelEquipInfo.text = StringTable.GetStringTable(StringTable.TableData.TEXT_1702);
		}
		else
		{
			buttonLabelEquipInfo.text = StringTable.GetStringTable(StringTable.TableData.TEXT_1701);
		}
		for (var i = 0; i < m_LeftScrollBarList.list.Count; i++)
			{m_LeftScrollBarList.list[i].EnableStatusInfo(isEquipStatusInfo);}
		for (var i = 0; i < m_RightScrollBarList.list.Count; i++)
			{m_RightScrollBarList.list[i].EnableStatusInfo(isEquipStatusInfo);}
	}
	// 左側バークリック処理
	private void ClickLeftBar(GameObject bar)
	{
		// 素材数上限に達している場合は反応しない
		if (m_SelectItemList.Count >= MATERIAL_MAX)
			{return;}
		if (m_CurrentItemList.Count <= 0)
			{return;}
		if (barEnhancePet.isLvMax)
		{
			// なにも反応しない（選択リストに入らない）
			return;
		}
		var selectBar = bar.GetComponent<PetFoodBar>();
		// With the detail checkbox on, a preview window asks for a count. Without it, the whole
		// stack is moved at once.
		if (checkboxOpenDetail.isChecked)
		{
			this.gameObject.SetActive(false);
			ItemDetailPreviewWindow menu = null;
			menu = ItemDetailPreviewWindow.Create((str, cnt) => {
				this.gameObject.SetActive(true);
				if (str == "Decide1")
				{
					// When the whole stack is picked, it is moved as a new entry, or added to an
					// existing selected entry with the same itemUniqueNo, and the left bar is
					// destroyed.
					if (cnt == selectBar.ItemInfo.itemCount)
					{	// 所持数をすべて選択
						var idx = m_SelectItemList.FindIndex(it => it.itemUniqueNo == selectBar.ItemInfo.itemUniqueNo);
						if (idx < 0)
						{
							AddFoodToRightPanel(selectBar);
						}
						else
						{
							var item = m_SelectItemList[idx];
							item.itemCount += cnt;
							m_SelectItemList[idx] = item;
							m_LeftScrollBarList.DestroyBar(selectBar);
						}
					}
					else
					{	// 一部のみ選択
						// Partial pick, for example 2 of a stack of 5: the right entry becomes 2,
						// or grows by 2, and the left entry drops to 3.
						var item = selectBar.ItemInfo;
						var idx = m_SelectItemList.FindIndex(it => it.itemUniqueNo == item.itemUniqueNo);
						if (idx >= 0)
						{
							item = m_SelectItemList[idx];
							item.itemCount += cnt;
							m_SelectItemList[idx] = item;
						}
						else
						{
							DestroyNoSelectedBar();
							item.itemCount = cnt;
							var addBar = m_RightScrollBarList.CreateAddBar(PetFoodBar.resPath);
							m_RightScrollBarList.RepositionBottom();
							addBar.SetItemInfo(item, petId);
							m_SelectItemList.Add(item);
						}
						// 左側アイテム個数調節
						var index = m_CurrentItemList.FindIndex(it => it.itemUniqueNo == item.itemUniqueNo);
						item = m_CurrentItemList[index];
						item.itemCount -= cnt;
						m_CurrentItemList[index] = item;
					}
					UpdateInfo();
				}
				Destroy(menu.gameObject);
			}, selectBar.ItemInfo, null);
			menu.TitleLabelText = StringTable.GetStringTable(StringTable.TableData.TEXT_216);
		}
		else
		{
			// Moves the whole stack to the right panel, then UpdateInfo refreshes everything.
			AddFoodToRightPanel(selectBar);
			UpdateInfo();
		}
	}
	// 右側バークリック処理
	private void ClickRightBar(GameObject bar)
	{
		// A click on the right side does nothing while nothing is selected, which is when the
		// placeholder bar is shown.
		if (m_SelectItemList.Count <= 0)
			{return;}
		var selectBar = bar.GetComponent<PetFoodBar>();
		AddFoodToLeftPanel(selectBar);
		UpdateInfo();
	}
	// 左側バー表示更新
	private void UpdatePetPanel(int startIndex)
	{
		// Clamps startIndex so the bar window fits the list: with 12 items, 8 bars and a start of
		// 6, 12 <= 14 gives a start of 4, so bars show items 4 to 11.
		if (m_BarNotExistFood != null)
			{return;}
		if (startIndex < 0)
			{startIndex = 0;}
		if (m_CurrentItemList.Count <= startIndex + m_LeftScrollBarList.listCount)
			{startIndex = m_CurrentItemList.Count - m_LeftScrollBarList.listCount;}
		// At the cap, or at max pet level, every left bar is disabled and shows the matching
		// message; otherwise every bar is selectable.
		bool isMax = m_SelectItemList.Count >= MATERIAL_MAX;
		for (var i = 0; i < m_LeftScrollBarList.listCount; i++)
		{
			var element = m_CurrentItemList[startIndex];
			m_LeftScrollBarList.list[i].SetItemInfo(element, petId);
			// The cached weapon or armor packet, if any, is applied after the basic item info.
			if (m_UniqueWeaponInfo.ContainsKey(element.itemUniqueNo))
				{m_LeftScrollBarList.list[i].SetWeaponInfo(element, m_UniqueWeaponInfo[element.itemUniqueNo]);}
			if (m_UniqueArmorInfo.ContainsKey(element.itemUniqueNo))
				{m_LeftScrollBarList.list[i].SetArmorInfo(element, m_UniqueArmorInfo[element.itemUniqueNo]);}
			#region 素材選択ステータス制御
			if (isMax)
			{
				m_LeftScrollBarList.list[i].DisableSelect(StringTable.GetStringTable(StringTable.TableData.TEXT_343));
			}
			else if (barEnhancePet.isLvMax)
			{
				m_LeftScrollBarList.list[i].DisableSelect(StringTable.GetStringTable(StringTable.TableData.TEXT_1643));
			}
			else
			{
				m_LeftScrollBarList.list[i].EnableSelect();
			}
			#endregion
			m_LeftScrollBarList.list[i].EnableStatusInfo(isEquipStatusInfo);
			startIndex += 1;
		}
	}
	// 右側バー表示更新
	private void UpdateMaterialPanel(int startIndex)
	{
		// Same windowing as UpdatePetPanel, applied to the selected list; right bars are never
		// disabled.
		if (m_BarNotSelectedFood != null)
			{return;}
		if (startIndex < 0)
			{startIndex = 0;}
		if (m_SelectItemList.Count <= startIndex + m_RightScrollBarList.listCount)
			{startIndex = m_SelectItemList.Count - m_RightScrollBarList.listCount;}
		for (var i = 0; i < m_RightScrollBarList.listCount; i++)
		{
			var element = m_SelectItemList[startIndex];
			m_RightScrollBarList.list[i].SetItemInfo(element, petId);
			if (m_UniqueWeaponInfo.ContainsKey(element.itemUniqueNo))
				{m_RightScrollBarList.list[i].SetWeaponInfo(element, m_UniqueWeaponInfo[element.itemUniqueNo]);}
			if (m_UniqueArmorInfo.ContainsKey(element.itemUniqueNo))
				{m_RightScrollBarList.list[i].SetArmorInfo(element, m_UniqueArmorInfo[element.itemUniqueNo]);}
			m_RightScrollBarList.list[i].EnableStatusInfo(isEquipStatusInfo);
			startIndex += 1;
		}
	}
	// 素材追加：左側から右側へ
	private void AddFoodToRightPanel(PetFoodBar selectBar)
	{
		// Remembers the left slot for refocus and removes the right placeholder before the right
		// list can grow.
		rightSelectBarIndex = -1;
		leftSelectBarIndex = m_LeftScrollBarList.FindIndex(selectBar);
		DestroyNoSelectedBar();
		// List.Remove finds the entry by equality, so the bar's ItemInfo must match an entry in
		// m_CurrentItemList.
		m_CurrentItemList.Remove(selectBar.ItemInfo);	// 左側にあった素材を消す
		// When fewer items remain than bars can be viewed, the clicked bar itself is destroyed;
		// otherwise one bar's space is removed and the content shifts.
		if (m_LeftScrollBarList.ViewMax > m_CurrentItemList.Count)
		{
			// 左側のバーを削除
			m_LeftScrollBarList.DestroyBar(selectBar);
		}
		else
		{
			m_LeftScrollBarList.RemoveBarSpace();
		}
		// 選択アイテム検索
		var index = m_SelectItemList.FindIndex(item => item.itemUniqueNo == selectBar.ItemInfo.itemUniqueNo);
		// If the item is already selected, its count is merged into that entry and the method
		// returns early, so no new right bar is created and the left scroll is not repositioned.
		if (index >= 0)	// 有る
		{
			var item = m_SelectItemList[index];
			item.itemCount += selectBar.ItemInfo.itemCount;	// 数を足す
			m_SelectItemList[index] = item;
			return;
		}
		m_SelectItemList.Add(selectBar.ItemInfo);	// 選択リストに足す
		m_RightScrollBarList.CreateAddBar(PetFoodBar.resPath);
		m_RightScrollBarList.RepositionBottom();
		// 末尾じゃないバーを消したら真ん中が空くので調整
		m_LeftScrollBarList.RepositionHoldScroll();
	}
	// 素材取り外し：右側から左側へ
	private void AddFoodToLeftPanel(PetFoodBar selectBar)
	{
		// Mirrors AddFoodToRightPanel. If the right list becomes empty, the "nothing selected" bar
		// is shown again.
		leftSelectBarIndex = -1;
		rightSelectBarIndex = m_RightScrollBarList.FindIndex(selectBar);
		DestroyNotExistBar();
		m_SelectItemList.Remove(selectBar.ItemInfo);	// 選択リストにあった素材を消す
		if (m_RightScrollBarList.ViewMax > m_SelectItemList.Count)
		{
			// 右側のバーを削除
			m_RightScrollBarList.DestroyBar(selectBar);
			if (m_SelectItemList.Count <= 0)
				{CreateNoSelectedBar();}
		}
		else
		{
			m_RightScrollBarList.RemoveBarSpace();
		}
		// 表示中の「バッグ・倉庫」から選択アイテム検索
		var index = -1;
		// The item goes back to the left only if it belongs to the source being shown; an item
		// from the bag that is removed while the garage is shown just leaves the selection.
		if (isBagList)
			{index = m_BagItemList.FindIndex(item => item.itemUniqueNo == selectBar.ItemInfo.itemUniqueNo);}
		else
			{index = m_GarageItemList.FindIndex(item => item.itemUniqueNo == selectBar.ItemInfo.itemUniqueNo);}
		if (index < 0)
			{return;}
		// 左に既にあるかチェック
		var currentIdx = m_CurrentItemList.FindIndex(item => item.itemUniqueNo == selectBar.ItemInfo.itemUniqueNo);
		// If part of the stack is still on the left, the counts are merged rather than a second
		// entry being added.
		if (currentIdx >= 0)
		{
			var item = m_CurrentItemList[currentIdx];
			item.itemCount += selectBar.ItemInfo.itemCount;	// 数を足す
			m_CurrentItemList[currentIdx] = item;
			return;
		}
		m_CurrentItemList.Add(selectBar.ItemInfo);
		m_LeftScrollBarList.CreateAddBar(PetFoodBar.resPath);
		m_LeftScrollBarList.RepositionHoldScroll();
		m_RightScrollBarList.RepositionHoldScroll();
	}
	// 「所持素材なし」バー生成
	private void CreateNotExistBar()
	{
		// Clears every left bar first. The placeholder is created only once and reused until
		// DestroyNotExistBar clears the reference.
		m_LeftScrollBarList.AllBarDestroy();
		if (m_BarNotExistFood == null)
		{
			m_BarNotExistFood = CommonApiBase.CreateUi(m_LeftScrollBarList.BarRoot.name, PetFoodBar.resPath, true).GetComponent<PetFoodBar>();
			m_BarNotExistFood.gameObject.name = "BarNotExistFood";
			m_LeftScrollBarList.AddBar(m_BarNotExistFood);
			// Z is set to 0 and the scroll is reset so the placeholder sits at the top of the
			// list.
			m_BarNotExistFood.transform.SetLocalPosZ(0.0f);
		}
		m_BarNotExistFood.SetNotExist(StringTable.GetStringTable(StringTable.TableData.TEXT_345));
		m_BarNotExistFood.gameObject.SetActive(true);
		m_LeftScrollBarList.ScrollReset();
	}
	// 「所持素材なし」バー削除
	private void DestroyNotExistBar()
	{
		if (m_BarNotExistFood != null)
		{
			// Nulling the reference lets UpdatePetPanel run again.
			m_LeftScrollBarList.DestroyBar(m_BarNotExistFood);
			m_BarNotExistFood = null;
		}
	}
	// 「素材未選択」バー生成
	private void CreateNoSelectedBar()
	{
		// Same pattern as CreateNotExistBar, applied to the right list with the "nothing selected"
		// text.
		m_RightScrollBarList.AllBarDestroy();
		if (m_BarNotSelectedFood == null)
		{
			m_BarNotSelectedFood = CommonApiBase.CreateUi(m_RightScrollBarList.BarRoot.name, PetFoodBar.resPath, true).GetComponent<PetFoodBar>();
			m_BarNotSelectedFood.gameObject.name = "BarNotSelectedFood";
			m_RightScrollBarList.AddBar(m_BarNotSelectedFood);
			m_BarNotSelectedFood.transform.SetLocalPosZ(0.0f);
		}
		m_BarNotSelectedFood.SetNotExist(StringTable.GetStringTable(StringTable.TableData.TEXT_344));
		m_BarNotSelectedFood.gameObject.SetActive(true);
		m_RightScrollBarList.ScrollReset();
	}
	// 「素材未選択」バー削除
	private void DestroyNoSelectedBar()
	{
		if (m_BarNotSelectedFood != null)
		{
			// Nulling the reference lets UpdateMaterialPanel run again.
			m_RightScrollBarList.DestroyBar(m_BarNotSelectedFood);
			m_BarNotSelectedFood = null;
		}
	}
	// 情報表示更新
	private void UpdateInfo()
	{
		// Rebuilds the visible list first, so the count comparison, the experience total and both
		// panels all use the current selection.
		UpdateCurrentItemList();
		if (m_CurrentItemList.Count > 0)
		{
			// A resize happens on a jump of 2 or more, when going from empty to one item, or when
			// fewer items remain than there are bars.
			// Single-step changes are handled by the bar destroy/shrink in the move methods.
			// Example: 10 to 9 gives no resize, while 10 to 7 after a category change rebuilds 7
			// slots.
			if (Mathf.Abs(prevCurrentItemCount - m_CurrentItemList.Count) >= 2
				|| (prevCurrentItemCount == 0 && m_CurrentItemList.Count == 1)
				|| m_CurrentItemList.Count < m_LeftScrollBarList.listCount)
			{
				DestroyNotExistBar();
				m_LeftScrollBarList.SetBarSpaceSize(PetFoodBar.resPath, m_CurrentItemList.Count);
			}
		}
		else
			{CreateNotExistBar();}
		// CalcExp calls barEnhancePet.CalculateSynthesisLv before UpdatePetPanel reads
		// barEnhancePet.isLvMax.
		prevCurrentItemCount = m_CurrentItemList.Count;
		CalcExp();
		UpdatePetPanel(m_LeftScrollBarList.topIndex);
		UpdateMaterialPanel(m_RightScrollBarList.topIndex);
		// 選択アイテム数
		valueLabelSelectCount.text = string.Format(StringTable.GetStringTable(StringTable.TableData.TEXT_1703), m_SelectItemList.Count, MATERIAL_MAX);
		// The counter turns red at the cap, matching the disabled left bars.
		valueLabelSelectCount.color = (m_SelectItemList.Count >= MATERIAL_MAX) ? Color.red : Color.white;
		// 決定ボタンが押せるかどうか
		enableDecideButton(m_SelectItemList.Count > 0);
		// フォーカスリンク更新
		UpdateFocus();
	}
	// 現在表示用アイテムリスト更新
	private void UpdateCurrentItemList()
	{
		// The shown count is the owned count minus the selected count: owning 5 with 2 selected
		// shows 3, and with all 5 selected the item is hidden.
		List<InventoryListResponsePacket.Bag> itemList = null;
		m_CurrentItemList.Clear();
		if (isBagList)
		{
			itemList = m_BagItemList;
		}
		else
		{
			itemList = m_GarageItemList;
		}
		foreach (var item in itemList)
		{
			ItemElement element = GlobalResources.GLOBAL_RESOURCES.itemData.find(item.itemNo);
			// 表示カテゴリ判定
			if (m_NowDispKind != ItemElementBase.NewItemKind.ALL && element.itemKind != (int)m_NowDispKind)
				{continue;}
			// まずSelectに一致があるか調べる
			var idx = m_SelectItemList.FindIndex(it => it.itemUniqueNo == item.itemUniqueNo);
			if (idx >= 0)
			{
				var selectItem = m_SelectItemList[idx];
				// 一致があり、所持数が同じなら表示しない
				if (selectItem.itemCount == item.itemCount)
					{continue;}
				var newItem = item;
				newItem.itemCount -= selectItem.itemCount;	// 選択済みの数を減らす
				m_CurrentItemList.Add(newItem);
			}
			else
			{
				m_CurrentItemList.Add(item);
			}
		}
	}
	#region
	// バッグ・倉庫切り替え
	private void SwitchItemList()
	{
		// Unlike UpdateInfo, this always resizes the left bar space, because a switch replaces the
		// whole list. Experience is not recalculated, since the selection has not changed.
		UpdateCurrentItemList();
		if (m_CurrentItemList.Count > 0)
		{
			DestroyNotExistBar();
			m_LeftScrollBarList.SetBarSpaceSize(PetFoodBar.resPath, m_CurrentItemList.Count);
		}
		else
			{CreateNotExistBar();}
		prevCurrentItemCount = m_CurrentItemList.Count;
		UpdatePetPanel(m_LeftScrollBarList.topIndex);
		// フォーカスリンク更新
		UpdateFocus();
	}
	#endregion
	// 経験値計算
	private void CalcExp()
	{
		// Each selected entry adds its food exp times its count: exp 30 with count 4 adds 120.
		// Entries with no food data for this pet add nothing.
		InventoryListResponsePacket.Bag item;
		PetFoodItemElement element;
		addExp = 0;
		foreach (var bag in m_SelectItemList)
		{
			item = bag;
			element = GlobalResources.GLOBAL_RESOURCES.petFoodItemData.Find(item.itemNo, petId);
			if (element != null)
			{
				addExp += element.exp * item.itemCount;
			}
		}
		valueLabelExp.text = "+" + addExp;
		barEnhancePet.CalculateSynthesisLv(addExp);
		// barEnhancePet works out the remaining experience to the next level from addExp, and it
		// is shown through GetTextOfMoneyAmount.
		labelRestExp.text = string.Format(StringTable.GetStringTable(StringTable.TableData.TEXT_4004), CommonUtil.GetTextOfMoneyAmount(barEnhancePet.restNextExp, false));
	}
	// 決定ボタン有効無効チェンジ
	private void enableDecideButton(bool _enable)
	{
		// Switching the collider off blocks clicks, and the gray tint shows the disabled state.
		if (_enable)
		{
			boxcolDecideButton.enabled = true;
			buttonLabelDecide.color = Color.white;
			spriteDecideButton.color = Color.white;
		}
		else
		{
			boxcolDecideButton.enabled = false;
			buttonLabelDecide.color = Color.gray;
			spriteDecideButton.color = Color.gray;
		}
	}
	// カテゴリー変更
	private void ChangeCategory(ItemElementBase.NewItemKind dispKind)
	{
		// The "none owned" bar is removed before UpdateInfo, because UpdatePetPanel returns early
		// while it exists and UpdateInfo removes it only when it resizes.
		m_NowDispKind = dispKind;
		DestroyNotExistBar();
		UpdateInfo();
	}
	#endregion 本体
	#region フォーカス
	// フォーカス初期化
	private void SetFocus()
	{
		// Uses horizontal navigation. The cancel key moves focus onto the cancel button instead of
		// closing the panel; both scroll lists get the focus component for their move actions.
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(),
		    UIFocusableComponent.OperationMode.HORIZONTAL, this.gameObject);
		m_FocusCom.onCancelKeyAction = () =>
		{	// キャンセルキーでキャンセルボタンを選択
			m_FocusCom.SelectObject(buttonLabelCancel.transform.parent.gameObject, false);
		};
		m_LeftScrollBarList.SetFocusMoveAction(m_FocusCom);
		m_RightScrollBarList.SetFocusMoveAction(m_FocusCom);
	}
	// フォーカス更新（フォーカスを設定した要素数が変化した場合に呼び出して下さい）
	private void UpdateFocus()
	{
		// Keeps the current focus unless a move recorded a bar index. The index is clamped to the
		// last bar, so index 7 with 7 bars becomes 6; a right index overrides a left one.
		GameObject selectObj = m_FocusCom.selectedObject;
		m_FocusCom.SetParts(GetFocusObjList(), true);
		// 再選択
		if (leftSelectBarIndex >= 0)
		{
			if (leftSelectBarIndex >= m_LeftScrollBarList.listCount)
				{leftSelectBarIndex = m_LeftScrollBarList.listCount - 1;}
			selectObj = m_LeftScrollBarList.GetBarObject(leftSelectBarIndex);
		}
		if (rightSelectBarIndex >= 0)
		{
			if (rightSelectBarIndex >= m_RightScrollBarList.listCount)
				{rightSelectBarIndex = m_RightScrollBarList.listCount - 1;}
			selectObj = m_RightScrollBarList.GetBarObject(rightSelectBarIndex);
		}
		if (selectObj != null)
			{m_FocusCom.SelectObject(selectObj, false);}
		// フォーカスリンク更新
		UpdateFocusLink();
	}
	// フォーカスリンク更新
	private void UpdateFocusLink()
	{
		// Rebuilds the explicit focus links. The bag, equip and category buttons each set the
		// checkbox in the same link slot, and the checkbox sets the bag button in its first slot.
		// Both scroll lists link to the checkbox and the decide button.
		m_FocusCom.ResetItemLinkElem();
		// ボタンラベル：バッグ倉庫
		var elemBag = new UIFocusableItemLinkElem(buttonLabelBagGarage.transform.parent.gameObject,
			null, checkboxOpenDetail.gameObject, null, null);
		m_FocusCom.AddItemLinkElem(elemBag);
		{
			// ボタンラベル：装備特殊効果
			var elemEquip = new UIFocusableItemLinkElem(buttonLabelEquipInfo.transform.parent.gameObject,
				null, checkboxOpenDetail.gameObject, null, null);
			m_FocusCom.AddItemLinkElem(elemEquip);
		}
		{
			// チェックボックス：詳細開いておく
			var elemDetail = new UIFocusableItemLinkElem(checkboxOpenDetail.gameObject,
				buttonLabelBagGarage.transform.parent.gameObject, null, null, null);
			m_FocusCom.AddItemLinkElem(elemDetail);
		}
		{
			// ボタンラベル：カテゴリ
			var elemCategory = new UIFocusableItemLinkElem(buttonLabelCategory.transform.parent.gameObject,
				null, checkboxOpenDetail.gameObject, null, null);
			m_FocusCom.AddItemLinkElem(elemCategory);
		}
		#region 左側のスクロールリンク
		{
			m_LeftScrollBarList.SetFocusLink(m_FocusCom, checkboxOpenDetail.gameObject, buttonLabelDecide.transform.parent.gameObject);
		}
		#endregion
		#region 右側のスクロールリンク
		{
			m_RightScrollBarList.SetFocusLink(m_FocusCom, checkboxOpenDetail.gameObject, buttonLabelDecide.transform.parent.gameObject);
		}
		#endregion
	}
	// フォーカス対象オブジェクトのリストを取得
	private List<GameObject> GetFocusObjList()
	{
		// Order: bag button, pulldown items, equip button, checkbox, left bars, right bars, then
		// decide and cancel. UpdateFocus calls this again so that new or destroyed bars are
		// included.
		var list = new List<GameObject>();
		#region バッグ倉庫
		list.Add(buttonLabelBagGarage.transform.parent.gameObject);
		#endregion
		#region プルダウンリスト
		list.AddRange(m_PullDownList.GetFocusObjList());
		#endregion
		#region 装備特殊効果
		list.Add(buttonLabelEquipInfo.transform.parent.gameObject);
		#endregion
		#region 詳細開いておくチェックボックス
		list.Add(checkboxOpenDetail.gameObject);
		#endregion
		#region 所持素材
		// 左スクロール内のオブジェクト
		list.AddRange(m_LeftScrollBarList.GetFocusList());
		#endregion
		#region 選択素材
		// 右スクロール内のオブジェクト
		list.AddRange(m_RightScrollBarList.GetFocusList());
		#endregion
		#region ボタン
		// ボタンラベル：決定
		list.Add(buttonLabelDecide.transform.parent.gameObject);
		// ボタンラベル：キャンセル
		list.Add(buttonLabelCancel.transform.parent.gameObject);
		#endregion

		return list;
	}
	#endregion フォーカス
}
