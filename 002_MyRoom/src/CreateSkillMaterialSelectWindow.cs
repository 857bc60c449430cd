/*
 * Shows a crafting window where the player picks a specific bag item for each recipe material,
 * then sends the creation request to the server. Create instantiates the window and sets the
 * callback. Awake fills the fixed labels, builds the collections and creates the companion bag
 * window. SetInfo reorders the materials so flagged ones come first, builds one bar per material
 * and opens the bag list for the first bar. SortedIndexDict links each material's position in the
 * caller's list to its position in that reordered order, which barList, the info-array lists and
 * SelectItemIdArray all follow. Picks come back through MaterialSet; Yes writes them into the
 * caller's material list and posts the request, while No and the back key cancel.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Only OnChildClick and OnBackKey are overridden from UiPanelControl; both end by calling result
/// and destroying this window and its bag window.
/// </summary>
public class CreateSkillMaterialSelectWindow : UiPanelControl
{
	[SerializeField]
	private UILabel TitleLabel;
	[SerializeField]
	private UILabel YesLabel;
	[SerializeField]
	private UILabel NoLabel;
	[SerializeField] 
	private UILabel NeedMaterialTextLabel;
	[SerializeField]
	private UIGrid Grid;
	[SerializeField]
	private UIDraggablePanel parentDraggablePanel;
	[SerializeField]
	private UILabel ProductItemLabel;
	[SerializeField]
	private UILabel ProbabilityLabel;
	[SerializeField] 
	private UILabel ProductItemTextLabel;
	[SerializeField] 
	private UILabel ProbabilityTextLabel;
	/// <summary>
	/// Placed first in the focus order ahead of every bar.
	/// </summary>
	[SerializeField]
	private GameObject ProductDetailWindow;

	/// <summary>
	/// Selectable bars are added first, so index i here matches materials[i] and
	/// SelectItemIdArray[i]; non-selectable bars follow.
	/// </summary>
	private List<CreateMaterialBar> barList;
	/// <summary>
	/// One chosen bag unique ID per selectable material; MaterialInfoCreate resets each slot to 0
	/// until MaterialSet stores a pick.
	/// </summary>
	private long[] SelectItemIdArray;

	private GameObject MaterialBarPrefab;
	/// <summary>
	/// Passed with this window's GameObject to every bar.
	/// </summary>
	private readonly string SELECT_METHOD_NAME = "MatSelect";
	private readonly float WINDOW_HALF_SIZE = 200f;

    /// <summary>
    /// Reordered copy of MaterialItemizeList: flagged entries first, then unflagged ones, each
    /// group in the caller's order.
    /// </summary>
    private CreateItemDetailWindow.MaterialItemize[] materials;
	private ClientRecipesElement m_recipe;
	private ItemElement[] productItems;
	private List<CreateItemDetailWindow.MaterialItemize> MaterialItemizeList;

	/// <summary>
	/// Key is a material's index in MaterialItemizeList, value its position in materials.
	/// </summary>
	private CompactDictionary<int, int> SortedIndexDict;
    
	/// <summary>
	/// One array per weapon-kind selectable bar, appended in bar order, so GetInfoCount can find a
	/// bar's array by counting earlier weapon bars; the armor list works the same way.
	/// </summary>
	private List<CreateMaterialSelectWindow.WeaponItemInfo[]> WeaponItemInfoArrays;
	private List<CreateMaterialSelectWindow.ArmorItemInfo[]> ArmorItemInfoArrays;

	/// <summary>
	/// Flag true means the player chooses the item; false means the material is shown as a fixed,
	/// non-selectable bar.
	/// </summary>
	private bool[] changeItemFlags;
	/// <summary>
	/// True while a Yes-triggered creation is running, which makes OnBackKey ignore the key;
	/// ItemCreateExec resets it to false on an inventory failure.
	/// </summary>
	private bool isBackKey;

	/// <summary>
	/// Created in Awake as a separate window, so every close path destroys it explicitly.
	/// </summary>
	private MaterialSelectItemBagWindow selectBagWindow;

	private Action<GameConstants.WindowResult> result;
	
	private UIFocusableComponent m_FocusCom;
	
	/// <summary>
	/// SetInfo runs right after CreateUi and depends on the lists that Awake creates.
	/// </summary>
	public static CreateSkillMaterialSelectWindow Create(
		Action<GameConstants.WindowResult> res,
		ClientRecipesElement recipeEle,
		List<CreateItemDetailWindow.MaterialItemize> materialItemize,
		ItemElement[] productItems,
		bool[] flags
	)
    {
        var window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "CreateSkillMaterialSelectWindow").GetComponent<CreateSkillMaterialSelectWindow>();
        window.result = res;
        window.SetInfo(recipeEle, materialItemize, productItems, flags);
		return window;
    }
    
	protected override void Awake()
	{
		base.Awake();
		TitleLabel.text   = StringTable.GetStringTable(StringTable.TableData.kCreatePacket_SelectMaterialWindowTitle);
		YesLabel.text     = StringTable.GetStringTable(StringTable.TableData.kId_2257);
		NoLabel.text      = StringTable.GetStringTable(StringTable.TableData.kId_2258);
        ProductItemTextLabel.text = StringTable.GetStringTable(StringTable.TableData.kId_2272);
        ProbabilityTextLabel.text = StringTable.GetStringTable(StringTable.TableData.kId_2273);
        NeedMaterialTextLabel.text = StringTable.GetStringTable(StringTable.TableData.kCreatePacket_SelectMaterialWindowMaterialList);

        // Every material bar, selectable or not, is instantiated from this one prefab.
        MaterialBarPrefab = (GameObject)Resources.Load(GameConstants.UI_PREFAB_PATH + "CreateMaterialDashedBar");
		
		barList = new List<CreateMaterialBar>();
		SortedIndexDict = new CompactDictionary<int, int>();	

		WeaponItemInfoArrays = new List<CreateMaterialSelectWindow.WeaponItemInfo[]>();
		ArmorItemInfoArrays = new List<CreateMaterialSelectWindow.ArmorItemInfo[]>();
		
		MaterialItemizeList = new List<CreateItemDetailWindow.MaterialItemize>();

		// Must exist before SetFocus, which adds the bag window's focus objects to this window's
		// list.
		selectBagWindow = MaterialSelectItemBagWindow.Create(this);
		
		SetFocus();
	}

	/// <summary>
	/// Returns where the material at in_index lands once flagged entries are moved ahead of
	/// unflagged ones. For flags [false, true, false, true]: index 0 gives 0 plus two flags set
	/// from there on, so 2; index 1 gives 1 minus one unflagged entry before it, so 0; index 3
	/// gives 1; index 2 gives 3, matching the order [1, 3, 0, 2].
	/// </summary>
	private int GetMaterialDataAfterIndex(int in_index, bool[] flags)
	{
		int index = in_index;
		if (flags[in_index] == false)
		{
			// An unflagged entry moves right by the number of flagged entries at or after it.
			for (int i = in_index; i < MaterialItemizeList.Count; i++)
			{
				if (flags[i])
					index++;
			}
		}
		else
		{
			// A flagged entry moves left by the number of unflagged entries before it.
			for (int i = 0; i < MaterialItemizeList.Count; i++)
			{
				if (in_index <= i)
					continue;
				if (flags[i] == false)
					index--;
			}
		}
		return index;
	}
    /// <summary>
    /// データセット
    /// </summary>
    /// <param name="recipe">CreateRecipeMaster</param>
    public void SetInfo(ClientRecipesElement recipe, List<CreateItemDetailWindow.MaterialItemize> materialItemize, ItemElement[] in_productItems, bool[] flags)
    {
		// The loops below index flags and MaterialItemizeList together, so flags needs one entry
		// per material in the caller's list.
		m_recipe = recipe;
		productItems = in_productItems;

		ProductItemLabel.text = string.Empty;
		ProbabilityLabel.text = string.Empty;
		SetProductLabels();
		changeItemFlags = flags;

		MaterialItemizeList = materialItemize;

        // Unique IDs of the unflagged materials, in the same order they take after the flagged
        // ones in materials.
        List<long> materialInfos = new List<long>();
		for (int i = 0;i < changeItemFlags.Length;i++)
		{
			//相違条件
			int m_iUsableData = GetMaterialDataAfterIndex(i, changeItemFlags);
			//Add
			SortedIndexDict.Add(i, m_iUsableData);

			// Only the first material info of each unflagged entry is read; its unique ID feeds
			// that entry's non-selectable bar.
			if (changeItemFlags[i] == false)
				materialInfos.Add(MaterialItemizeList[i].materialInfos[0].uniqueID);
        }   
		
		//ソート作成
		List<CreateItemDetailWindow.MaterialItemize> materialItemizesFlag = new List<CreateItemDetailWindow.MaterialItemize>();
		List<CreateItemDetailWindow.MaterialItemize> flagItemizes = new List<CreateItemDetailWindow.MaterialItemize>();
		int AllMaterialLength = 0;
		// Splits into flagged and unflagged lists, then concatenates them to build materials.
		for (int i = 0; i < changeItemFlags.Length; i++)
		{
			if (changeItemFlags[i])
			{
				materialItemizesFlag.Add(MaterialItemizeList[i]);
			}
			else
			{
				flagItemizes.Add(MaterialItemizeList[i]);
			}
		}
		AllMaterialLength = materialItemizesFlag.Count;
		materialItemizesFlag.AddRange(flagItemizes);
		materials = materialItemizesFlag.ToArray();
		materialItemizesFlag.Clear();
		flagItemizes.Clear();
		// Sized to the flagged count, since only selectable bars store a pick.
		SelectItemIdArray = new long[AllMaterialLength];
		
		//バー作成
		for (int i = 0;i < AllMaterialLength; i++)
			CreateMaterialBar(materials[i].materialItemElement, i);
        //同じ素材のバーを作成
		for (int i = AllMaterialLength;i < materials.Length; i++)
			CreateNonSelectMaterialBar(materials[i].materialItemElement, materials[i].allNum, materialInfos[i - AllMaterialLength]);
		Grid.Reposition();

    	// Opens the bag list for the first selectable bar and highlights that bar.
    	SelectExec(0);
	}
    /// <summary>
    /// 確率表示
    /// </summary>
	private void SetProductLabels()
    {
        // Reads m_recipe.createProductInfos[i] beside productItems[i], so the two must be in the
        // same order and the recipe must have at least as many entries.
        for (var i = 0; i < productItems.Length; i++)
        {
            //リサイズされる前の値
            var productLabelPos = Mathf.FloorToInt(ProductItemLabel.relativeSize.y);

            var m_createProductInfo = m_recipe.createProductInfos[i];
            
            ProductItemLabel.text += productItems[i].jpName;
            ProductItemLabel.text += "（";
            ProductItemLabel.text += m_createProductInfo.min_num == m_createProductInfo.max_num ? m_createProductInfo.min_num.ToString() :  m_createProductInfo.min_num +"～" + m_createProductInfo.max_num;
            ProductItemLabel.text += "）";
            
            ProbabilityLabel.text += m_createProductInfo.probability + "%";

            // Counts how many lines this product's text added to ProductItemLabel, so
            // ProbabilityLabel can be padded to keep each probability on its product's row; a
            // product taking three lines gets two newlines.
            var numLines = Mathf.FloorToInt(ProductItemLabel.relativeSize.y) - productLabelPos;
            for (var n = 0; n < numLines - 1; n++)
                ProbabilityLabel.text += "\n";
        }

        // Xが子供のサイズからはみ出るので一時的にColliderを切る
        ProductDetailWindow.GetComponent<Collider>().enabled = false;

        // Xを元に戻す
        ProductDetailWindow.GetComponent<Collider>().enabled = true;
    }
    
    /// <summary>
    /// バー作成
    /// </summary>
    /// <param name="ele">素材アイテム情報</param>
    /// <param name="index">素材アイテム 0 - 所持数 </param>
	private void CreateMaterialBar( ItemElement ele, int index )
    {
        // Bars are parented under Grid, which SetInfo repositions once every bar has been added.
        var bar = CommonApiBase.CreatePreUI(this.MaterialBarPrefab, this.Grid.transform);
        if (bar == null)
            return;
        // Links the bar to the scroll panel so dragging a bar also scrolls the list.
        var dragPanel = bar.AddComponent<UIDragPanelContents>();
        dragPanel.draggablePanel = this.parentDraggablePanel;
        var materialBar = bar.GetComponent<CreateMaterialBar>();
        materialBar.SetInfo(this.gameObject, this.SELECT_METHOD_NAME, StringTable.GetStringTable(StringTable.TableData.kId_2261), ele, index, this.WINDOW_HALF_SIZE);
        this.barList.Add(materialBar );
		// Builds this bar's candidate list after the bar is added, keeping barList and the
		// info-array lists in the same order.
		MaterialInfoCreate(ele, materialBar, index);
	}
    /// <summary>
    /// 選択できないバー作成
    /// </summary>
    /// <param name="ele">素材アイテム情報</param>
    /// <param name="haveItemNum">持ってるアイテムの数</param>
    /// <param name="uniqueID">ユニークのナンバー</param>
    private void CreateNonSelectMaterialBar(ItemElement ele, int haveItemNum, long uniqueID)
	{
		var bar = CommonApiBase.CreatePreUI(this.MaterialBarPrefab, this.Grid.transform);
        if (bar == null)
            return;
        var dragPanel = bar.AddComponent<UIDragPanelContents>();
        dragPanel.draggablePanel = this.parentDraggablePanel;
        
        var materialBar = bar.GetComponent<CreateMaterialBar>();
		// Need count comes from the recipe entry with the same item number, or 1 if none matches.
		int needCount = GetMaterialNeedCount(ele);
        var bagInfo = CreateWindowManager.m_inst.GetItemInfo(uniqueID);
        // The flag is set only when the bag entry exists and either the unlock-character lookup
        // returns text or the item counts as enhanced.
        var verifyFlag = bagInfo.HasValue 
		                 && (CommonUtil.GetUnlockEquipLvItemCharaName( bagInfo.Value ) != string.Empty
		                     || CommonUtil.GetItemTypeEnhanced(bagInfo.Value));
        if (bagInfo.HasValue)
		{
			// Kind 2 takes weapon detail data and kind 3 takes armor detail data; any other kind
			// shows only the generic info from SetInfo below.
			if (ele.itemKind == 2)
			{
				var weaponItemInfo = new CreateMaterialSelectWindow.WeaponItemInfo();
				weaponItemInfo.bag = bagInfo.Value;
				weaponItemInfo.effect = CreateWindowManager.m_inst.GetWeaponUniqueInfo(uniqueID);
				materialBar.SetWeaponInfo(weaponItemInfo, ele, haveItemNum);
			}
			else if (ele.itemKind == 3)
			{
				var armorItemInfo = new CreateMaterialSelectWindow.ArmorItemInfo();
				armorItemInfo.bag = bagInfo.Value;
				armorItemInfo.effect = CreateWindowManager.m_inst.GetArmorUniqueInfo(uniqueID);
				materialBar.SetArmorInfo(armorItemInfo, ele, haveItemNum);
			}
		}
		// An index of -1 marks this bar as not tied to any selectable slot.
		materialBar.SetInfo(this.gameObject, this.SELECT_METHOD_NAME, ele, -1, needCount, haveItemNum, this.WINDOW_HALF_SIZE, verifyFlag);
		barList.Add(materialBar );
	}

	private void MaterialInfoCreate(ItemElement material, CreateMaterialBar bar, int index)
	{
		// Passes true for every create type except SKILL.
		bool isSkill = CreateWindowManager.m_inst.createType == CreateWindowManager.CreateType.SKILL ? false : true;
		// Reverse lookup: finds the original index whose reordered position equals this bar's
		// index. With flags [false, true, false, true], bar 1 maps back to original index 3, whose
		// recipe entry supplies the item level.
		var index_data = SortedIndexDict.FirstOrDefault(x => x.Value == index);
		var Lv = index_data.Key;
		//バック
		var bags = CreateWindowManager.m_inst.GetMaterialItems ( material.itemNo, m_recipe.createMaterialInfos[Lv].item_level , isSkill, false);

		//情報作成
		if (material.itemKind == 2)
		{
			List<CreateMaterialSelectWindow.WeaponItemInfo> weaponInfoList = new List<CreateMaterialSelectWindow.WeaponItemInfo>();
			//バックの素材#分
			foreach (var bag in bags)
			{
				//#個目の素材
				if (IsUsedMaterialItem(bag.itemUniqueNo) == false)
				{
					var weaponItemInfo = new CreateMaterialSelectWindow.WeaponItemInfo();
					weaponItemInfo.bag = bag;
					weaponItemInfo.effect = CreateWindowManager.m_inst.GetWeaponUniqueInfo(bag.itemUniqueNo);
					weaponInfoList.Add(weaponItemInfo);
				}
			}
			// Appends even when every bag item was filtered out, so the array count still matches
			// the weapon-bar count.
			WeaponItemInfoArrays.Add(weaponInfoList.ToArray());
		}
		else if (material.itemKind == 3)
		{
			List<CreateMaterialSelectWindow.ArmorItemInfo> armorInfoList = new List<CreateMaterialSelectWindow.ArmorItemInfo>();
			//バックの素材#分
			foreach (var bag in bags)
			{
				//#個目の素材
				if (IsUsedMaterialItem(bag.itemUniqueNo) == false)
				{
					var armorItemInfo = new CreateMaterialSelectWindow.ArmorItemInfo();
					armorItemInfo.bag = bag;
					armorItemInfo.effect = CreateWindowManager.m_inst.GetArmorUniqueInfo(bag.itemUniqueNo);
					armorInfoList.Add(armorItemInfo);
				}
			}
			ArmorItemInfoArrays.Add(armorInfoList.ToArray());
		}
		// Zero marks the slot as having no pick yet.
		SelectItemIdArray[index] = 0;
	}

	/// <summary>
	/// Scans every material, flagged or not, so an item already assigned anywhere is left out of
	/// the candidate lists.
	/// </summary>
	private bool IsUsedMaterialItem(long itemUniqueNo)
	{
		foreach (var materialItemize in MaterialItemizeList)
		{
			if (materialItemize.IsUsed(itemUniqueNo))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The coroutine runs on this component, so the caller can yield on the returned Coroutine.
	/// </summary>
	public Coroutine WeaponUniqueInfoGet(Action<ItemInfoWeaponResponsePacket> res, long uniqueID)
	{
		 return StartCoroutine(CreateWindowManager.weaponUniqueInfoGet(
			in_res =>
			{
				res(in_res);
			},uniqueID));
	}

	private Coroutine ArmorUniqueInfoGet(Action<ItemInfoClothingResponsePacket> res, long uniqueID)
	{
		 return StartCoroutine(CreateWindowManager.armorUniqueInfoGet(
			in_res =>
			{
				res(in_res);
			},uniqueID));
	}
	/// <summary>
	/// 素材選択ウィンドウ表示
	/// </summary>
	public void SelectExec(int in_no)
	{
		// in_no is a position in materials and barList, not in the caller's list.
		var item = materials[in_no].materialItemElement;

        // 武器・防具のバッグを開く
        int weaponInfoIndex = this.GetInfoCount (in_no, MaterialSelectItemBagWindow.SelectType.Weapon);
        int armorInfoIndex = this.GetInfoCount (in_no, MaterialSelectItemBagWindow.SelectType.Armor);
		// Kind 2 opens the weapon list; any other kind opens the armor list. SelectItemIdArray is
		// passed as the same array, so the bag window sees picks made so far.
		if (item.itemKind == 2)
		selectBagWindow.SetInfo (this.WeaponItemInfoArrays [weaponInfoIndex], in_no, SelectItemIdArray);
		else
		selectBagWindow.SetInfo (this.ArmorItemInfoArrays [armorInfoIndex], in_no, SelectItemIdArray);

		// バーの色変更（選択中の素材のみ変色）
		foreach( var bar in barList )
			bar.BackColorCheck(in_no);
		//ボタン管理
		UpdateFocus();

	}
    /// <summary>
    /// タップした素材が素材選択リストの何番目にいるのかを調べる
    /// </summary>
    /// <param name="materialIndex">素材選択リストの番号</param>
    /// <param name="type">武器または防具</param>
	private int GetInfoCount(int materialIndex, MaterialSelectItemBagWindow.SelectType type)
    {
        // Counts earlier selectable materials of the requested kind. For kinds [2, 3, 2] and index
        // 2, Weapon gives 1, so the third bar uses WeaponItemInfoArrays[1].
        int totalIndexCount = 0;
        int materialInfoIndex = 0;


        while (materialInfoIndex < materialIndex)
        {
            // Weapon counts kind 2; every other type counts kind 3.
            if (type == MaterialSelectItemBagWindow.SelectType.Weapon)
            {
                if (materials[materialInfoIndex].materialItemElement.itemKind == 2)
                    ++totalIndexCount;
                ++materialInfoIndex;
                continue;
            }

            if (materials[materialInfoIndex].materialItemElement.itemKind == 3)
                ++totalIndexCount;
            ++materialInfoIndex;
        }

        return totalIndexCount;
    }

    public void MaterialSet(int materialIndex, long selectUniqueID, MaterialSelectItemBagWindow.SelectType type)
    {
        // 選択したユニークIDを登録
		SelectItemIdArray[materialIndex] = selectUniqueID;

		// Valid only for selectable indexes, since those bars fill the front of barList.
		var bar = barList[materialIndex];

        // If the ID is not in the candidate array, the pick is still stored above but the bar
        // keeps its previous display.
        if (type == MaterialSelectItemBagWindow.SelectType.Weapon)
        {
			var weaponInfo = GetWeaponInfo(WeaponItemInfoArrays[GetInfoCount(materialIndex, type)], selectUniqueID);
			if (weaponInfo.HasValue)
				bar.SetWeaponInfo(weaponInfo.Value, materials[materialIndex].materialItemElement, this.WeaponItemInfoArrays[GetInfoCount(materialIndex, type)].Length );
        }
		else
        {
			var armorInfo = GetArmorInfo(ArmorItemInfoArrays[GetInfoCount(materialIndex, type)], selectUniqueID);
			if (armorInfo.HasValue)
				bar.SetArmorInfo(armorInfo.Value, materials[materialIndex].materialItemElement, this.ArmorItemInfoArrays[GetInfoCount(materialIndex, type)].Length );
        }
		// Re-opens the bag list for the same material so the list, bar colors and focus reflect
		// the new pick.
		this.SelectExec(materialIndex);
    }

	/// <summary>
	/// Linear search returning the first entry with the given unique ID, or null when none matches.
	/// </summary>
	private CreateMaterialSelectWindow.WeaponItemInfo? GetWeaponInfo(CreateMaterialSelectWindow.WeaponItemInfo[] array, long uniqueID)
	{
		foreach (var weaponInfo in array)
		{
			if (weaponInfo.bag.itemUniqueNo == uniqueID)
			{
				return weaponInfo;
			}
		}
		return null;
	}
	private CreateMaterialSelectWindow.ArmorItemInfo? GetArmorInfo(CreateMaterialSelectWindow.ArmorItemInfo[] array, long uniqueID)
	{
		foreach (var armorInfo in array)
		{
			if (armorInfo.bag.itemUniqueNo == uniqueID)
			{
				return armorInfo;
			}
		}
		return null;
	}

	/// <summary>
	/// With duplicate recipe entries for one item number, the first one wins.
	/// </summary>
	private int GetMaterialNeedCount(ItemElement ele)
	{
		foreach (var createMaterialInfo in m_recipe.createMaterialInfos)
		{
			if (createMaterialInfo.item_no != ele.itemNo)
				continue;

			return createMaterialInfo.need_count;
		}

		return 1;
	}

	/// <summary>
	/// Replaces the single material info of each selectable weapon, armor or kind 6 or 7 entry with
	/// the player's pick at a count of 1; entries with zero or several infos are left alone.
	/// Running it twice writes the same IDs.
	/// </summary>
	private void SetRecipeMaterialItemize()
    {
        for(int i = 0; i < MaterialItemizeList.Count; i++)
        {
			if(MaterialItemizeList[i].materialItemElement.itemKind != 2
			   && MaterialItemizeList[i].materialItemElement.itemKind != 3
			   && MaterialItemizeList[i].materialItemElement.itemKind != 6
			   && MaterialItemizeList[i].materialItemElement.itemKind != 7)
				continue;

			if (MaterialItemizeList[i].materialInfos.Count <= 0)
				continue;

			if (MaterialItemizeList[i].materialInfos.Count > 1)
				continue;

			// 素材情報のUniqueIDを書き換え
			var tmp = SortedIndexDict[i];
			// Flagged entries hold positions below the selectable count, so this check skips every
			// unflagged entry; an unpicked slot writes ID 0.
			if(tmp < SelectItemIdArray.Length)
				MaterialItemizeList[i].materialInfos[0] = new CreateItemDetailWindow.MaterialInfo(1, SelectItemIdArray[tmp]);
			
        }                
    }

    /// <summary>
    /// Shows or hides every bar under Grid, including its children.
    /// </summary>
    private void WindowOnOff(bool enable)
    {
        for (var n = 0; n < this.Grid.transform.childCount; n++)
            CommonUtilBase.SetActiveRecursively(this.Grid.transform.GetChild(n).gameObject, enable);
    }
    
    /// <summary>
    /// Collects unique IDs per material until the summed counts reach that recipe entry's
    /// need_count. With need_count 3 and counts [2, 2, 1], the first two IDs are added and the
    /// third is skipped, so the total may exceed the need.
    /// </summary>
    private long[] UsedMaterialID()
    {  
        var materialUniqueID_list  = new List<long>();
        
		for (int materialInfoIndex = 0; materialInfoIndex < MaterialItemizeList.Count; ++materialInfoIndex)
        {
            var materialNum = 0;

            foreach(var materialInfo in MaterialItemizeList[materialInfoIndex].materialInfos)
            {
                // Indexes the recipe's material list by position in MaterialItemizeList, so both
                // must be in the same order.
                if (materialNum >= m_recipe.createMaterialInfos[materialInfoIndex].need_count)
                    break;
				
                materialNum += materialInfo.num;
                materialUniqueID_list.Add(materialInfo.uniqueID);
				
            }
        }
        
        return materialUniqueID_list.ToArray();
    }        
    
    /// <summary>
    /// アイテムを作成する（サーバ通信）
    /// </summary>
    /// <returns> IEnumerator </returns>
	private IEnumerator ItemCreateExec()
    {
		CreationResponsePacket resPacket = null;
	    // Built from MaterialItemizeList after SetRecipeMaterialItemize writes in the picks.
	    SetRecipeMaterialItemize();
	    var uniqueUsages = UsedMaterialID();
	    // CreationStart sets resPacket through the callback before the code below reads it.
	    yield return (CommonApi.CreationStart((res) =>
            {
                resPacket = res;
            }, false
                , m_recipe.recipe_no, uniqueUsages));
        
        // Stack overflow and weight over leave the window open: isBackKey goes back to false,
        // which OnClickTask checks before closing.
        if( resPacket.result == ServerApiResult.GAMEAPIRESULT_INVENTRY_STACK_OVERFLOW ) {
        	yield return this.StartCoroutine ( GuildManager.CreateOkWindowTask (
					StringTable.GetStringTable ( StringTable.TableData.kId_2254 ),
					StringTable.GetStringTable ( StringTable.TableData.kId_2271 ) ));
	        this.isBackKey = false;
	        yield break;
        }

        if (resPacket.result == ServerApiResult.GAMEAPIRESULT_INVENTRY_WEIGHT_OVER)
        {
            yield return StartCoroutine(
                GuildManager.CreateOkWindowTask(
                    StringTable.GetStringTable(StringTable.TableData.kId_2254),
                    StringTable.GetStringTable(StringTable.TableData.kId_1164)));
            this.isBackKey = false;
            yield break;
        }
        // The system chat message is posted only when the created item number is found in the item
        // data.
        var item = GlobalResources.GLOBAL_RESOURCES.itemData.find(resPacket.item_no);

        if (item != null)
            Chat.AddSystemMessage(string.Format(StringTable.GetStringTable(StringTable.TableData.kId_2269), item.jpName));
		
		var collectMaterialIDList = new List<long>();
		//Collect use material UniqueIDs
		
		foreach(CreateItemDetailWindow.MaterialItemize materialItemize in MaterialItemizeList)
		{
			// Only materials flagged as shortcut items contribute, and every one of their infos is
			// collected, not only those counted in UsedMaterialID.
			if(materialItemize.materialItemElement.isShortCut != 1)
				continue;
			
			foreach(CreateItemDetailWindow.MaterialInfo materialInfo in materialItemize.materialInfos)
			{
				collectMaterialIDList.Add(materialInfo.uniqueID);
			}
		}
		
		// Skips the shortcut update entirely when no shortcut material was involved.
		if(collectMaterialIDList.Count != 0)
		{
			yield return this.StartCoroutine(ShortCutManager.m_inst.ItemShortCutUpdate(collectMaterialIDList.ToArray()));
		}
		
    }

	public override void OnChildClick(GameObject component)
	{
		// Each click runs as a coroutine so confirmation dialogs and the server call can be
		// awaited.
		StartCoroutine(this.OnClickTask(component));
    }

	private IEnumerator OnClickTask(GameObject component)
	{
		// yes ボタンを押したとき
		if (this.YesLabel.transform.parent.gameObject == component)
        {
        	// 選択している素材でよろしいですか？
	        bool yes_no_Flag = false;
	        // Waits for the dialog; the lambda stores the chosen answer in yes_no_Flag.
	        yield return StartCoroutine ( GuildManager.CreateYesNoWindowTask ( flag => yes_no_Flag = flag,
						StringTable.GetStringTable ( StringTable.TableData.kId_2256 ), // 技カード作成
						StringTable.GetStringTable ( StringTable.TableData.kId_2265 ) )); // 選択している配残留でよろしいですか
			if( !yes_no_Flag ) yield break;	// いいえ
	        
			// 素材を消費して確認ウィンドウから戻る

			isBackKey = true;

			// isBackKey was set just above so the back key cannot close the window while the
			// request is pending.
			yield return StartCoroutine(ItemCreateExec());
			// False here means an inventory error dialog was shown, so the window stays open for
			// another try.
			if (!isBackKey) yield break;

			// 素材データセット
			SetRecipeMaterialItemize();
			
			// 確認ウィンドウ表示
       		result( GameConstants.WindowResult.kScene000 );
  			Destroy ( this.selectBagWindow.gameObject );
  			// The craft is done, so this window closes along with its bag window.
  			Destroy ( this.gameObject );
	        yield break;
        }
		
		// no ボタンを押したとき
		if (this.NoLabel.transform.parent.gameObject == component)
		{
			// 素材選択ウィンドウを破棄
			this.result(GameConstants.WindowResult.Cancel);
			// Cancel closes both windows without sending anything.
			Destroy(this.selectBagWindow.gameObject);
            Destroy(this.gameObject);
        }
	}
			
	public override void OnBackKey()
	{
		// The back key is ignored while an overlay panel exists or while a creation started by Yes
		// is still running.
		if (OverlayUiPanelControl.isExist)
			return;

		if (isBackKey)
			return;

		result(GameConstants.WindowResult.Cancel);
		Destroy(selectBagWindow.gameObject);
		Destroy(gameObject);
	}

	/// <summary>
	/// Rebuilds the focus targets because the bag window's items change each time a material is
	/// selected.
	/// </summary>
	private void UpdateFocus()
	{
		var Objs = new List<GameObject>();
		Objs.AddRange(GetFocusObjList());
		Objs.AddRange(selectBagWindow.GetFocusObjList());
		m_FocusCom.SetParts(Objs, false);
	}

	private void SetFocus()
	{
		var Objs = new List<GameObject>();
		Objs.AddRange(GetFocusObjList());
		Objs.AddRange(selectBagWindow.GetFocusObjList());
		// Runs in Awake, before any bar exists, so at first only the product panel, buttons and
		// bag-window objects are focusable.
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(Objs.ToArray(), UIFocusableComponent.OperationMode.NORMAL, gameObject);

		// The cancel key only moves focus to the No button; pressing it is left to the user.
		m_FocusCom.onCancelKeyAction = () => m_FocusCom.SelectObject(NoLabel.transform.parent.gameObject, false);
	}

	/// <summary>
	/// Order is the product panel, every bar in barList order, Yes, then No.
	/// </summary>
	private List<GameObject> GetFocusObjList()
	{
		var goList = new List<GameObject>();
		goList.Add(ProductDetailWindow);
		foreach (var temp in barList)
		{
			goList.Add(temp.gameObject);
		}
		goList.Add(YesLabel.transform.parent.gameObject);
		goList.Add(NoLabel.transform.parent.gameObject);
		return goList;
    }
}
