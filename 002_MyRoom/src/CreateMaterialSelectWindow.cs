/*
 * Shows the material-selection step of crafting a recipe. The player picks an inventory item for
 * each material marked as changeable, sees fixed materials in a detail pane, reads the cost and
 * the possible products, and then confirms or cancels. Create builds the window, Awake sets up the
 * labels, the bag and detail companion windows and the focus component, and SetInfo reorders the
 * materials so changeable ones come first before building one bar per material. SelectExec and
 * MaterialSet keep barList, materials, SelectItemIdArray and the per-kind candidate arrays in
 * step, all indexed by that sorted bar position. On confirmation the chosen IDs are written back
 * into the caller's itemize list, ItemCreateExec sends them to the server, and the outcome reaches
 * the result callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System;


public class CreateMaterialSelectWindow : UiPanelControl {
    [SerializeField]
    private UILabel TitleLabel;			// タイトルラベル
    [SerializeField]
    private UILabel CostLabel;			// 制作費ラベル
    [SerializeField]
    private UILabel YesLabel;			// 製作するラベル
    [SerializeField]
    private UILabel NoLabel;			// 製作しないラベル
    [SerializeField]
    private UILabel CostTextLabel;		// 制作費テキスト
    [SerializeField]
    private UILabel UnitLabel;			// 制作費単位ラベル
    [SerializeField]
    private UILabel NeedMaterialTextLabel;	// 必要素材数テキストラベル
    [SerializeField]
    private UIGrid Grid;				// グリッド
    [SerializeField]
    private UIDraggablePanel parentDraggablePanel;		// 素材ドラックパネル
    [SerializeField]
    private UILabel ProductItemLabel;		// 鍛冶品名ラベル
    [SerializeField]
    private UILabel ProbabilityLabel;		// 製作確率ラベル
    [SerializeField]
    private UILabel ProductItemTextLabel;	// 鍛冶品名テキスト
    [SerializeField]
    private UILabel ProbabilityTextLabel;	// 製作確率テキスト
    [SerializeField]
    private GameObject ProductDetailWindow;		// 製作予測注釈ウィンドウ
    [SerializeField]
    private UILabel playerMoneyLabel;	// プレイヤーの所持金ラベル
    [SerializeField]
    private UILabel playerMoneyTextLabel;	// プレイヤーの所持金テキストラベル
    [SerializeField]
    private UILabel playerMoneyUnitLabel;	// プレイヤーの所持金単位ラベル

    /// <summary>
    /// Holds one entry per bar in sorted order, including a null entry if a bar failed to
    /// instantiate, so an index here matches the same index in materials.
    /// </summary>
    private List<CreateMaterialBar>		barList;					// 素材バーリスト
	/// <summary>
	/// Has one slot per changeable material, indexed by sorted bar position. A value of 0 means
	/// nothing has been chosen yet, and the Yes button rejects that.
	/// </summary>
	private long[] SelectItemIdArray;									// 素材で選択したアイテムのユニークID配列
	private GameObject MaterialBarPrefab;
	/// <summary>
	/// Sorted order: changeable materials first, then fixed ones, each group keeping its original
	/// order.
	/// </summary>
	private CreateItemDetailWindow.MaterialItemize[] materials;			// 必要素材(選択素材構造体)		
	private ClientRecipesElement m_recipe;
	private ItemElement[] productItems;
	/// <summary>
	/// Indexed by original material position; true means the player chooses the item for that
	/// material.
	/// </summary>
	private bool[] changeItemFlags;				// 素材表示用フラグ
	/// <summary>
	/// While true, OnBackKey does nothing. It is set after a failed creation and cleared after a
	/// successful one.
	/// </summary>
	private bool isBackKey;

	private readonly string SELECT_METHOD_NAME = "OnSelectButtonEvent";

	/// <summary>
	/// One candidate array per changeable weapon material, appended in bar order, so the n-th
	/// weapon bar uses entry n, as GetInfoCount computes.
	/// </summary>
	private List<WeaponItemInfo[]> WeaponItemInfoArrays;
	/// <summary>
	/// One candidate array per changeable armour material, appended in bar order and indexed the
	/// same way as the weapon arrays.
	/// </summary>
	private List<ArmorItemInfo[]> ArmorItemInfoArrays;

	private readonly float WINDOW_HALF_SIZE = 200.0f;

	/// <summary>
	/// The caller's list in original order. SetRecipeMaterialItemize writes the chosen IDs into it,
	/// and UsedMaterialID and ItemCreateExec read it back.
	/// </summary>
	private List<CreateItemDetailWindow.MaterialItemize> MaterialItemizeList;
	/// <summary>
	/// Maps each original material index to its sorted bar index; filled by SetInfo.
	/// </summary>
	private CompactDictionary<int, int> SortedIndexDict;

	private MaterialSelectItemBagWindow selectBagWindow;
	/// <summary>
	/// Callback given to Create. It receives YES or NO after a successful craft, None on a server
	/// failure, or Cancel.
	/// </summary>
	private System.Action<GameConstants.WindowResult> result;

	private CreateSelectedItemDetailWindow detailWindow;
	private UIFocusableComponent m_FocusCom;


	/// <summary>
	/// SetInfo uses the lists and companion windows built in Awake, so it relies on Awake having
	/// run while CreateUi built the object.
	/// </summary>
	public static CreateMaterialSelectWindow Create(System.Action<GameConstants.WindowResult> res, ClientRecipesElement recipeEle, List<CreateItemDetailWindow.MaterialItemize> materialItemize, ItemElement[] in_productItems, bool[] flags) {

		CreateMaterialSelectWindow window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "CreateMaterialSelectWindow").GetComponent<CreateMaterialSelectWindow>();
		window.result = res;
		window.SetInfo(recipeEle, materialItemize, in_productItems, flags);

		return window;
	}

	// Use this for initialization
	protected override void Awake() {

		base.Awake();

		TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.CreateSelectMaterialWindow_Title);
		ArmorItemInfoArrays = new List<ArmorItemInfo[]>();
		YesLabel.text = StringTable.GetStringTable(StringTable.TableData.YesButtonText);
		NoLabel.text = StringTable.GetStringTable(StringTable.TableData.NoButtonText);
		playerMoneyTextLabel.text = StringTable.GetStringTable(StringTable.TableData.Obtainment_Money);
		// Prefab for every material bar, loaded once here and instantiated per material by the two
		// bar-creation methods.
		MaterialBarPrefab = Resources.Load("UI/CommonUI/CreateMaterialBar") as GameObject;
		barList = new List<CreateMaterialBar>();
		NeedMaterialTextLabel.text = StringTable.GetStringTable(StringTable.TableData.CraftingMaterial_NeedMaterial);
		WeaponItemInfoArrays = new List<WeaponItemInfo[]>();
		ProductItemTextLabel.text = StringTable.GetStringTable(StringTable.TableData.ProductionPredictionWindow_FulfillmentProbabilityName);
		ProbabilityTextLabel.text = StringTable.GetStringTable(StringTable.TableData.ProductionPredictionWindow_CompletionProbabilityName);
		SortedIndexDict = new CompactDictionary<int, int>();

		// The bag and detail windows are separate objects, and this window destroys them together
		// with itself whenever it closes.
		selectBagWindow = MaterialSelectItemBagWindow.Create(this);

		MaterialItemizeList = new List<CreateItemDetailWindow.MaterialItemize>();
		detailWindow = CreateSelectedItemDetailWindow.Create();

		detailWindow.gameObject.SetActive(false);

		// Runs before SetInfo, so no bars are in the focus list yet. UpdateFocus adds them later
		// through SelectExec.
		SetFocus();
	}

	// 変更する素材を前に、変更しない素材を後ろに並べた時のインデックス
	private int GetMaterialDataAfterIndex(int in_index, bool[] flags)
	{
		// A changeable index decreases by the number of fixed materials before it, and a fixed
		// index increases by the number of changeable materials after it. With flags {F,T,F,T} the
		// mapping is 1→0, 3→1, 0→2 and 2→3, which is a stable partition.
		int after_index = in_index;
		if (flags[in_index])
		{
			for (int i = 0; i < flags.Length; ++i)
			{
				if (i < in_index && !flags[i])
				{
					after_index--;
				}
			}
		}
		else
		{
			for (int i = in_index; i < flags.Length; ++i)
			{
				if (flags[i])
				{
					after_index++;
				}
			}
		}

		return after_index;
	}

	public void SetInfo(ClientRecipesElement recipe, List<CreateItemDetailWindow.MaterialItemize> materialItemize, ItemElement[] in_productItems, bool[] flags) {

		// The player's money is read only to display it; nothing here compares it with the cost.
		PlayerController pc = SceneManager.fieldPlayerManager.GetMyPlayer().GetComponent<PlayerController>();
		int playerMoney = pc.playerStatus.money;

		YesLabel.text = StringTable.GetStringTable( StringTable.TableData.YesButtonText );

		playerMoneyLabel.text = CommonUtil.GetTextOfMoneyAmount( playerMoney, false );

		m_recipe = recipe;

		CostTextLabel.text = StringTable.GetStringTable( StringTable.TableData.CostText );
		UnitLabel.text = "Gil";

		CostLabel.text = CommonUtil.GetTextOfMoneyAmount( recipe.create_cost, false );

		// The two lists split the materials by flag, and joining them gives the sorted order that
		// all bar indices follow.
		List<CreateItemDetailWindow.MaterialItemize> sortedMaterialItemizeList = new List<CreateItemDetailWindow.MaterialItemize>();
		List<CreateItemDetailWindow.MaterialItemize> updatedMaterialItemizeList = new List<CreateItemDetailWindow.MaterialItemize>();
		List<long> notChangeIdList = new List<long>();

		MaterialItemizeList = materialItemize;
		changeItemFlags = flags;

		sortedMaterialItemizeList.Clear();

		for (int i = 0; i < changeItemFlags.Length; ++i) {

			int sortedIndex = GetMaterialDataAfterIndex(i, changeItemFlags);		// ソート後のインデックス

			if (changeItemFlags[i]) {										// 素材の表示を変更するのか
				sortedMaterialItemizeList.Add(MaterialItemizeList[i]);				// 変更する素材リストに追加
			}
			else {
				updatedMaterialItemizeList.Add(MaterialItemizeList[i]);				// 変更しない素材リストに追加
				// A fixed material is shown by the first unique ID in its materialInfos, so it
				// needs at least one entry.
				notChangeIdList.Add(MaterialItemizeList[i].materialInfos[0].uniqueID);
			}

			SortedIndexDict.Add(i, sortedIndex);
		}

		// generaCount, the number of changeable materials, is the boundary: bar indices below it
		// are changeable and those at or above it are fixed.
		int generaCount = sortedMaterialItemizeList.Count;
		sortedMaterialItemizeList.AddRange(updatedMaterialItemizeList);
		materials = sortedMaterialItemizeList.ToArray();

		updatedMaterialItemizeList.Clear();
		SelectItemIdArray = new long[generaCount];

		for (int i = 0; i < materials.Length; ++i) {
			if (i < generaCount) {
				// Changeable bars are created first, so MaterialInfoCreate appends the candidate
				// arrays in bar order.
				CreateChangeMaterialBar(materials[i].materialItemElement, i);
			}
			else {
				// notChangeIdList is in the same order as the fixed materials appended after the
				// changeable ones, so i - generaCount picks the matching ID.
				CreateNotChangeMaterialBar(materials[i].materialItemElement, materials[i].allNum, notChangeIdList[i - generaCount], i);
			}
		}

		Grid.Reposition();

		// Opens the first bar's pane at once. This needs at least one material, because
		// materials[0] is read.
		SelectExec(0);

		productItems = in_productItems;

		ProductItemLabel.text = string.Empty;
		ProbabilityLabel.text = string.Empty;
		// productItems must be assigned before this call, since SetProductLabels loops over it.
		SetProductLabels();
	}

	private void SetProductLabels() {				// 制作品名ラベルセット

		// Line count of the product label before this product's text is added; it moves up after
		// each product, so the rise over it shows how many lines that one name wrapped onto.
		int baseProductItemLabelLineNum = Mathf.FloorToInt(ProductItemLabel.relativeSize.y);
		ClientRecipesElement.CreateProductInfo resInfo = default(ClientRecipesElement.CreateProductInfo);

		for (int i = 0; i < productItems.Length; ++i) {

			// createProductInfos is indexed in step with productItems, so it needs at least as
			// many entries.
			resInfo = m_recipe.createProductInfos[i];
			string ability_string;
			// Equal bounds show a single number; otherwise both are shown, so a minimum of 2 and a
			// maximum of 5 give "2/5".
			if (resInfo.min_num == resInfo.max_num) {
				ability_string = resInfo.min_num.ToString();
			}
			else {
				ability_string = resInfo.min_num + "/" + resInfo.max_num;
			}

			ProductItemLabel.text += productItems[i].jpName + StringTable.GetStringTable(StringTable.TableData.ProductionPredictionWindow_FulfillmentProbabilityUnit) + ability_string + "\n";
			ProbabilityLabel.text += resInfo.probability + StringTable.GetStringTable(StringTable.TableData.ProductionPredictionWindow_CompletionProbabilityUnit);

			// 品名ラベルで増えた行数だけ確率ラベルに改行を足して行を揃える
			Vector2 productTextLabelSize = ProductItemLabel.relativeSize;
			int addLineNum = Mathf.FloorToInt(productTextLabelSize.y) - baseProductItemLabelLineNum;
			// A product whose text adds one line adds no newline to the probability label, while
			// one that adds three lines adds two.
			for( int j = 0; j < addLineNum - 1; ++j ) {
				ProbabilityLabel.text += "\n";
			}
			baseProductItemLabelLineNum = Mathf.FloorToInt(productTextLabelSize.y);
		}
		ProductDetailWindow.GetComponent<Collider>().enabled = false;
		ProductDetailWindow.GetComponent<Collider>().enabled = true;
	}

	// 変更する方
	private void CreateChangeMaterialBar(ItemElement ele, int index) {

		CreateMaterialBar materialBar = null;
		GameObject materialBarObj;
		// The bar is parented under the Grid, so Grid.Reposition in SetInfo lays it out.
		materialBarObj = CommonApiBase.CreatePreUI(MaterialBarPrefab, Grid.transform);

		if(materialBarObj != null) {
			materialBar = materialBarObj.GetComponent<CreateMaterialBar>();
			materialBar.SetInfo(this.gameObject, SELECT_METHOD_NAME, StringTable.GetStringTable(StringTable.TableData.CraftingMaterial_ChangeMaterialText), ele, index, WINDOW_HALF_SIZE);
			materialBar.isChangeItemFlg = true;

			// UIDragPanelContents links the bar to parentDraggablePanel, so dragging on a bar
			// scrolls the material list.
			UIDragPanelContents dragPanelContents = materialBarObj.AddComponent<UIDragPanelContents>();
			dragPanelContents.draggablePanel = parentDraggablePanel;
		}

		// The bar is added even when it is null, which keeps barList aligned with materials.
		barList.Add(materialBar);
		MaterialInfoCreate(ele, materialBar, index);
	}

	// 変更しない方
	private void CreateNotChangeMaterialBar(ItemElement ele, int possessionNum, long uniqueID, int index) {

		CreateMaterialBar materialBar = null;
		GameObject materialBarObj;
		// The shown need count comes from the recipe entry with the same item number, or 1 if no
		// entry matches.
		int needCount = GetMaterialNeedCount(ele);
		InventoryListResponsePacket.Bag? itemInfo = CreateWindowManager.m_inst.GetItemInfo(uniqueID);
		// An item with no inventory entry is treated as not enhanceable.
		bool canStrength = itemInfo.HasValue ? CommonUtil.GetItemTypeEnhanced(itemInfo.Value) : false;
		materialBarObj = CommonApiBase.CreatePreUI(MaterialBarPrefab, Grid.transform);

		if(materialBarObj != null) {
			materialBar = materialBarObj.GetComponent<CreateMaterialBar>();
			materialBar.SetInfo(this.gameObject, SELECT_METHOD_NAME, ele, index, needCount, possessionNum, WINDOW_HALF_SIZE, canStrength);
			materialBar.isChangeItemFlg = false;

			UIDragPanelContents dragPanelContents = materialBarObj.AddComponent<UIDragPanelContents>();
			dragPanelContents.draggablePanel = parentDraggablePanel;
		}

		barList.Add(materialBar);

		// Only kind 2 (weapon) and kind 3 (armour) get extra detail. Both branches read
		// itemInfo.Value, which throws if the unique ID had no inventory entry.
		if (ele.itemKind == 2)
		{
			WeaponItemInfo wii = new WeaponItemInfo();
			wii.bag = itemInfo.Value;
			wii.effect = CreateWindowManager.m_inst.GetWeaponUniqueInfo(uniqueID);
			materialBar.SetWeaponInfo(wii, ele, possessionNum);
		}
		else if (ele.itemKind == 3)
		{
			ArmorItemInfo aii = new ArmorItemInfo();
			aii.bag = itemInfo.Value;
			aii.effect = CreateWindowManager.m_inst.GetArmorUniqueInfo(uniqueID);
			materialBar.SetArmorInfo(aii , ele, possessionNum);
		}
	}

	private void MaterialInfoCreate(ItemElement material, CreateMaterialBar bar, int index) {

		// false only for the SKILL create type; the value is passed straight to GetMaterialItems.
		bool type = !(CreateWindowManager.m_inst.createType == CreateWindowManager.CreateType.SKILL);

		// Reverse lookup of SortedIndexDict, because recipe.createMaterialInfos is in original
		// order. If no entry matches, FirstOrDefault yields a default pair and idx becomes 0.
		int idx = SortedIndexDict.FirstOrDefault(x => x.Value == index).Key;

		InventoryListResponsePacket.Bag[] materialItemArray = CreateWindowManager.m_inst.GetMaterialItems(material.itemNo, m_recipe.createMaterialInfos[idx].item_level, type);

		if (material.itemKind == 2) {													// 武器なら

			List<WeaponItemInfo> list = new List<WeaponItemInfo>();

			for (int i = 0; i < materialItemArray.Length; ++i) {

				InventoryListResponsePacket.Bag mat = materialItemArray[i];

				// Items already held by any material's list are not offered as candidates.
				if (IsUsedMaterialItem(mat.itemUniqueNo)) {
					continue;
				}

				WeaponItemInfo info = new WeaponItemInfo();
				info.effect = CreateWindowManager.m_inst.GetWeaponUniqueInfo(mat.itemUniqueNo);
				info.bag = mat;
				list.Add(info);
			}

			// Arrays are appended in call order, which is bar order, giving the per-kind numbering
			// that GetInfoCount reproduces. Kinds other than 2 and 3 add no array.
			WeaponItemInfoArrays.Add(list.ToArray());
		} else if (material.itemKind == 3) {												// 胴鎧なら

			List<ArmorItemInfo> list = new List<ArmorItemInfo>();

			for (int i = 0; i < materialItemArray.Length; ++i) {

				InventoryListResponsePacket.Bag mat = materialItemArray[i];

				if (IsUsedMaterialItem(mat.itemUniqueNo)) {
					continue;
				}

				ArmorItemInfo info = new ArmorItemInfo();
				info.effect = CreateWindowManager.m_inst.GetArmorUniqueInfo(mat.itemUniqueNo);
				info.bag = mat;
				list.Add(info);
			}

			ArmorItemInfoArrays.Add(list.ToArray());
		}
		// Marks this slot as unselected; OnClickTask refuses to craft while any slot is 0 or less.
		SelectItemIdArray[index] = 0;
	}

	private bool IsUsedMaterialItem(long itemUniqueNo) {

		// Checks every itemize entry, not just the current material's.
		foreach (CreateItemDetailWindow.MaterialItemize itemize in MaterialItemizeList) {
			if (itemize.IsUsed(itemUniqueNo)) {
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// The manager's coroutine runs on this component, so it stops if this window is deactivated or
	/// destroyed. The caller can yield on the returned Coroutine.
	/// </summary>
	public Coroutine WeaponUniqueInfoGet(System.Action<ItemInfoWeaponResponsePacket> res, long uniqueID) {			// 武器のユニット情報を取得
		return StartCoroutine(CreateWindowManager.weaponUniqueInfoGet((ItemInfoWeaponResponsePacket in_res) => {
			res(in_res);
		}, uniqueID));
	}

	private Coroutine ArmorUniqueInfoGet(System.Action<ItemInfoClothingResponsePacket> res, long uniqueID) {		// 防具のユニット情報を取得
		return StartCoroutine(CreateWindowManager.armorUniqueInfoGet((ItemInfoClothingResponsePacket in_res) => {
			res(in_res);
		}, uniqueID));
	}

	public void SelectExec(int in_no) {

		// in_no is a sorted bar index, the same index used for materials, barList and
		// SelectItemIdArray.
		ItemElement ele = materials[in_no].materialItemElement;

		CreateMaterialBar selectMaterialBar = barList[in_no];
		int count;

		if (selectMaterialBar.isChangeItemFlg) {				// 変更する素材なら素材選択ウィンドウを表示する
			detailWindow.gameObject.SetActive(false);
			// Any kind other than 2 falls through to the armour branch.
			if( ele.itemKind == 2 ) {										// 武器なら
				// count is this bar's position among earlier bars of the same kind. For example,
				// with kinds {2,3,2}, bar 2 uses weapon array 1.
				count = GetInfoCount(in_no, MaterialSelectItemBagWindow.SelectType.Weapon);
				selectBagWindow.SetInfo(WeaponItemInfoArrays[count], in_no, SelectItemIdArray);
			}
			else {															// 胴鎧なら
				count = GetInfoCount(in_no, MaterialSelectItemBagWindow.SelectType.Armor);
				selectBagWindow.SetInfo(ArmorItemInfoArrays[count], in_no, SelectItemIdArray);
			}
			selectBagWindow.gameObject.SetActive(true);
		}
		else {													// 変更しない素材なら詳細ウィンドウを表示する
			selectBagWindow.gameObject.SetActive(false);
			detailWindow.gameObject.SetActive(true);
			detailWindow.SetInfo(ele);
		}

		foreach (CreateMaterialBar bar in barList) {
			bar.BackColorCheck(in_no);					// 最後に選択したインデックスより比較し、選択色処理を行う
		}

		// The visible pane has just changed, so the focus list is rebuilt from the companion
		// windows' current objects.
		UpdateFocus();
	}

	/// <summary>
	/// Counts materials before materialIndex whose kind matches type (2 for weapon, 3 for armour).
	/// Changeable bars come first and only they add arrays, so for a changeable bar this count
	/// equals its array index.
	/// </summary>
	private int GetInfoCount(int materialIndex, MaterialSelectItemBagWindow.SelectType type) {

		int index = 0;
		int num = 0;
		while (true) {

			if (num >= materialIndex) {
				break;
			}

			if (type == MaterialSelectItemBagWindow.SelectType.Weapon) {
				if (materials[num].materialItemElement.itemKind == 2) {
					index++;
				}
			}
			else {
				if (materials[num].materialItemElement.itemKind == 3) {
					index++;
				}
			}

			num++;
		}

		return index;
	}

	/// <summary>
	/// Stores the pick, refreshes the bar with the chosen item and the number of candidates, then
	/// re-runs SelectExec to redraw the pane. materialIndex must be below the changeable count,
	/// because SelectItemIdArray has no slots for fixed bars.
	/// </summary>
	public void MaterialSet(int materialIndex, long selectUniqueID, MaterialSelectItemBagWindow.SelectType type) {
		SelectItemIdArray[materialIndex] = selectUniqueID;

		CreateMaterialBar materialBar = barList[materialIndex];

		if (type == MaterialSelectItemBagWindow.SelectType.Weapon) {
			WeaponItemInfo? info = GetWeaponInfo(WeaponItemInfoArrays[GetInfoCount(materialIndex, type)], selectUniqueID);
			// If the ID is not among the candidates, the bar stays unchanged, but the ID is still
			// stored above.
			if (info != null) {
				materialBar.SetWeaponInfo(info.Value, materials[materialIndex].materialItemElement, WeaponItemInfoArrays[GetInfoCount(materialIndex, type)].Length);
			}
		}
		else {
			ArmorItemInfo? info = GetArmorInfo(ArmorItemInfoArrays[GetInfoCount(materialIndex, type)], selectUniqueID);
			if (info != null) {
				materialBar.SetArmorInfo(info.Value, materials[materialIndex].materialItemElement, ArmorItemInfoArrays[GetInfoCount(materialIndex, type)].Length);
			}
		}

		SelectExec(materialIndex);
	}

	private WeaponItemInfo? GetWeaponInfo(WeaponItemInfo[] array, long uniqueID) {

		foreach (WeaponItemInfo info in array) {
			if (info.bag.itemUniqueNo == uniqueID) {
				return info;
			}
		}

		return null;
	}

	private ArmorItemInfo? GetArmorInfo(ArmorItemInfo[] array, long uniqueID) {

		foreach (ArmorItemInfo info in array) {
			if (info.bag.itemUniqueNo == uniqueID) {
				return info;
			}
		}

		return null;
	}

	/// <summary>
	/// The first recipe entry with the same item number wins; returns 1 when none matches.
	/// </summary>
	private int GetMaterialNeedCount(ItemElement ele) {

		foreach (ClientRecipesElement.CreateMaterialInfo createMaterialInfo in m_recipe.createMaterialInfos) {
			if (createMaterialInfo.item_no == ele.itemNo) {
				return createMaterialInfo.need_count;
			}
		}

		return 1;
	}

	/// <summary>
	/// Writes each chosen ID back into the caller's original-order list, so it must run before
	/// ItemCreateExec reads that list.
	/// </summary>
	private void SetRecipeMaterialItemize() {

		for (int i = 0; i < MaterialItemizeList.Count; ++i) {

			if (MaterialItemizeList[i].materialInfos.Count <= 0) {
				continue;
			}

			// Converts the original index to its bar index, which is also its SelectItemIdArray
			// slot.
			int index = SortedIndexDict[i];

			// Fixed materials sort after all changeable ones, so their bar index is at least the
			// array length.
			if (index >= SelectItemIdArray.Length) {		// 変更しない素材はそのまま
				continue;
			}

			// Only the first entry is replaced; any further entries in materialInfos stay as they
			// were.
			MaterialItemizeList[i].materialInfos[0] = new CreateItemDetailWindow.MaterialInfo(1, SelectItemIdArray[index]);
		}
	}

	// ウィンドウのオンオフ制御
	private void WindowOnOff(bool enable) {
		// Toggles each direct child and its descendants, but not this GameObject itself.
		for (int i = 0; i < transform.childCount; ++i) {
			GameObject gameObj = transform.GetChild(i).gameObject;
			CommonUtilBase.SetActiveRecursively(gameObj, enable);
		}
	}

	/// <summary>
	/// Collects the unique IDs to send, material by material in original order. For each material
	/// it takes entries until their num values add up to that recipe entry's need_count. With a
	/// need_count of 3 and entries of 2, 2 and 5, the first two IDs are taken (running sums 2, then
	/// 4).
	/// </summary>
	private long[] UsedMaterialID() {

		List<long> idList = new List<long>();

		for (int i = 0; i < MaterialItemizeList.Count; ++i) {
			int count = 0;

			foreach (var materialInfo in MaterialItemizeList[i].materialInfos) {
				idList.Add(materialInfo.uniqueID);
				count += materialInfo.num;

				// createMaterialInfos is matched to MaterialItemizeList by index, so the two must
				// line up.
				if (count >= m_recipe.createMaterialInfos[i].need_count) {
					break;
				}
			}
		}

		return idList.ToArray();
	}

	/// <summary>制作品ロジック、制作されるアイテムIDと全ての制作に使用されたアイテムIDを取得
	/// </summary>
	private IEnumerator ItemCreateExec() {

		// 鍛冶制作ロジック
		CreationResponsePacket resPacket = null;
		ServerApiResult result;

		// Built after SetRecipeMaterialItemize has written the player's picks into
		// MaterialItemizeList.
		long[] usedIDArray = UsedMaterialID();

		// Sends the recipe number, the material IDs and an empty int array; resPacket is filled by
		// the callback and read once the call completes.
		yield return CommonApi.CreationStart(
			(res) => {
				resPacket = res;
			}, m_recipe.recipe_no,
			usedIDArray, new int[0]);

		result = resPacket.result;

		// Both storage-full results close this window and both companions after the player
		// dismisses the message. The second one uses the garage wording.
		if (result == ServerApiResult.GAMEAPIRESULT_INVENTRY_STACK_OVERFLOW) {
			CommonUtilBase.DeleteConnectDialog();

			yield return GuildManager.CreateOkWindowTask(StringTable.GetStringTable(StringTable.TableData.NotEnoughStorage_Title),
															StringTable.GetStringTable(StringTable.TableData.NotEnoughStorage_Message));
			this.result(GameConstants.WindowResult.None);
			Destroy(selectBagWindow.gameObject);
			Destroy(detailWindow.gameObject);
			Destroy(gameObject);
			yield break;

		} else if (result == ServerApiResult.GAMEAPIRESULT_INVENTRY_MAYBE_STACK_OVERFLOW) {
			CommonUtilBase.DeleteConnectDialog();

			yield return GuildManager.CreateOkWindowTask(StringTable.GetStringTable(StringTable.TableData.NotEnoughStorage_Title),
															StringTable.GetStringTable(StringTable.TableData.NotEnoughStorage_GarageMessage));
			this.result(GameConstants.WindowResult.None);
			Destroy(selectBagWindow.gameObject);
			Destroy(detailWindow.gameObject);
			Destroy(gameObject);
			yield break;

		}

		// Any other failure reports None but leaves the window open. It also sets isBackKey, so
		// the back key is ignored from then on.
		if (result != ServerApiResult.GAMEAPIRESULT_OK) {
			isBackKey = true;
			this.result(GameConstants.WindowResult.None);
			yield break;
		}

		ItemElement reqEle = GlobalResources.GLOBAL_RESOURCES.itemData.find(resPacket.item_no);

		List<long> idList = new List<long>();

		// Gathers every entry ID of the materials whose element has isShortCut equal to 1, so
		// ShortCutManager can update those shortcuts.
		foreach (CreateItemDetailWindow.MaterialItemize itemize in MaterialItemizeList) {

			if (itemize.materialItemElement.isShortCut != 1) {
				continue;
			}

			foreach (var materialInfo in itemize.materialInfos) {
				idList.Add(materialInfo.uniqueID);
			}
		}

		if (idList.Count > 0) {
			yield return ShortCutManager.m_inst.ItemShortCutUpdate(idList.ToArray());
		}

		// The manager is re-initialised only when the produced item is found in the item data.
		if (reqEle != null) {
			yield return CreateWindowManager.m_inst.InitExec();
		}

		bool checkMore = CreateWindowManager.m_inst.CheckOnMoreCreate(m_recipe);

		// The windows are hidden rather than destroyed, so the success window's callback can still
		// call result and destroy them.
		selectBagWindow.gameObject.SetActive(false);
		detailWindow.gameObject.SetActive(false);
		gameObject.SetActive(false);

		CreateSuccessWindow create = CreateSuccessWindow.Create((res) => {
			// MainReturn maps to NO; any other answer maps to YES.
			if (res == GameConstants.WindowResult.MainReturn) {
				this.result(GameConstants.WindowResult.NO);
			}
			else {
				this.result(GameConstants.WindowResult.YES);
			}

			Destroy(selectBagWindow.gameObject);
			Destroy(detailWindow.gameObject);
			Destroy(gameObject);
		});

		// Items created in the garage get an extra line in the completion message.
		if (resPacket.created_in_garage == false) {
			create.LabelSet(StringTable.GetStringTable(StringTable.TableData.CompleteCraftWindow_CompleteMessage_1),
							StringTable.GetStringTable(StringTable.TableData.CompleteCraftWindow_CompleteMessage_2), reqEle, resPacket.amount);
		}
		else {
			create.LabelSet(StringTable.GetStringTable(StringTable.TableData.CompleteCraftWindow_CompleteMessage_1),
							StringTable.GetStringTable(StringTable.TableData.CompleteCraftWindow_CompleteMessage_2) + "\n" + StringTable.GetStringTable(StringTable.TableData.CompleteCraftWindow_CompleteMessage_3), reqEle, resPacket.amount);
		}
		create.WindowReposition();

		if (!checkMore) {
			create.OneMoreButtonOff();
		}

		isBackKey = false;
	}

	// タップ後の処理
	public override void OnChildClick(GameObject component) {

		StartCoroutine(OnClickTask(component));
	}

	private IEnumerator OnClickTask(GameObject component)
	{
		// Buttons are recognised by the clicked child's name.
		if ((component.name == "YesButton/Background"))
		{
			foreach (long selectId in SelectItemIdArray)
			{
				// This also catches the 0 that MaterialInfoCreate leaves in untouched slots. With
				// no changeable materials the array is empty and the check passes.
				if (selectId <= 0)							// 未選択の素材がある
				{
					yield return GuildManager.CreateOkWindowTask(StringTable.GetStringTable(StringTable.TableData.CreateSelectMaterialWindow_NotSelectedTitle),
																	StringTable.GetStringTable(StringTable.TableData.CreateSelectMaterialWindow_NotSelectedMessage));
					yield break;
				}
			}

			SetRecipeMaterialItemize();
			yield return ItemCreateExec();
		}
		else if ((component.name == "NoButton/Background"))
		{
			string btnLabel = StringTable.GetStringTable(StringTable.TableData.FriendDeleteWindow_YesButton);
			string message = StringTable.GetStringTable(StringTable.TableData.CancelCraftMessage);

			bool yes_no_Flag = false;

			// Declining keeps the window open; confirming reports Cancel and destroys the window
			// with its companions.
			yield return GuildManager.CreateYesNoWindowTask((flag) => {
				yes_no_Flag = flag;
			}, btnLabel, message);
			if (!yes_no_Flag)
			{
				yield break;
			}
			else
			{
				result(GameConstants.WindowResult.Cancel);
				Destroy(selectBagWindow.gameObject);
				Destroy(detailWindow.gameObject);
				Destroy(gameObject);
			}
		}
	}

	public override void OnBackKey() {

		// Ignored while an overlay window is open or while isBackKey is set; otherwise it closes
		// like a confirmed cancel, but without asking.
		if (OverlayUiPanelControl.isExist) {
            return;
        }

		if (isBackKey) {
			return;
		}

		result(GameConstants.WindowResult.Cancel);
		Destroy(selectBagWindow.gameObject);
		Destroy(detailWindow.gameObject);
		Destroy(gameObject);
	}

	private void UpdateFocus() {
		// Replaces the parts of the component created in SetFocus rather than creating a new one.
		List<GameObject> listFocusObj = new List<GameObject>();

		listFocusObj.AddRange(GetFocusObjList());
		listFocusObj.AddRange(selectBagWindow.GetFocusObjList());
		listFocusObj.AddRange(detailWindow.GetFocusObjList());

		m_FocusCom.SetParts(listFocusObj, false);
	}

	private void SetFocus() {

		List<GameObject> listFocusObj = new List<GameObject>();

		listFocusObj.AddRange(GetFocusObjList());
		listFocusObj.AddRange(selectBagWindow.GetFocusObjList());
		listFocusObj.AddRange(detailWindow.GetFocusObjList());

		// Created once, in Awake, over this window's objects and those of both companions.
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(
			listFocusObj.ToArray(),
			UIFocusableComponent.OperationMode.NORMAL, this.gameObject);

		// Cancel moves focus onto the No button instead of closing, so closing still goes through
		// the confirmation in OnClickTask.
		m_FocusCom.onCancelKeyAction = () =>
		{
			m_FocusCom.SelectObject(NoLabel.transform.parent.gameObject);
		};
	}

	/// <summary>
	/// The order is the prediction window, then the bars in display order, then the Yes and No
	/// buttons, taken as the labels' parent objects.
	/// </summary>
	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> listObj = new List<GameObject>();

		listObj.Add(ProductDetailWindow);

		foreach( var view in barList)
		{
			listObj.Add(view.gameObject);
		}

		listObj.Add(YesLabel.transform.parent.gameObject);
		listObj.Add(NoLabel.transform.parent.gameObject);

		return listObj;
	}

	/// <summary>
	/// Pairs an inventory entry with the armour detail fetched for its unique ID.
	/// </summary>
	public struct ArmorItemInfo {
		public InventoryListResponsePacket.Bag bag;
		public ItemInfoClothingResponsePacket effect;
	}

	/// <summary>
	/// Pairs an inventory entry with the weapon detail fetched for its unique ID.
	/// </summary>
	public struct WeaponItemInfo {
		public InventoryListResponsePacket.Bag bag;
		public ItemInfoWeaponResponsePacket effect;
	}
}
