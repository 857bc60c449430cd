/*
 * Lists the evolution recipes for one selected equipment item, ten per page, and shows the chosen
 * recipe's materials, cost and feasibility on the right side. It then passes a built request to
 * EquipEvolutionMenuManager. Assigning selected_item loads the matching recipes and their
 * candidate materials, so it has to happen before Init, which needs the recipe count to size the
 * pages. Init merges bag and garage, fetches bonus and money data behind a connect dialog, and
 * then UpdateBar fills the bars and selects the first one through UpdateRightWindow.
 * UpdateRightWindow counts owned materials with GetItemCount, which also fills
 * selectedAdditionalWeaponItems; those lists and isWeaponMaterialDeplicate travel with the request
 * when an evolve button is clicked.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class EquipEvolutionMenu : UiPanelControl {

	[SerializeField]
	private EquipEvolutionDispBar m_DispBar;

	[SerializeField]
	private BarPageControl m_BarPageCtrl;

	[SerializeField]
	private ScrollBarPanel_lambda m_ScrollBarPanel;

	[SerializeField]
	private EquipEvolutionMatDisp m_ItemMatPanel;

	[SerializeField]
	private UILabel m_LeftTitleLabel;

	[SerializeField]
	private UILabel m_LeftMessageLabel;

	[SerializeField]
	private UILabel m_LeftExplanationLabel;

	[SerializeField]
	private UILabel m_RightTitleLabel;

	[SerializeField]
	private UILabel m_CloseButtonLabel;

	[SerializeField]
	private UILabel m_ShopButtonLabel;

	[SerializeField]
	private UILabel m_EvolutionButtonLabel;

	[SerializeField]
	private UISprite m_EvolutionButtonSprite;

	[SerializeField]
	private UILabel m_CostLabel;

	[SerializeField]
	private UILabel m_CostValLabel;

	[SerializeField]
	private UILabel m_MatInfoLabel;

	[SerializeField]
	private UILabel m_haveCountLabel;

	[SerializeField]
	private UILabel m_EvolutionStateLabel;

	[SerializeField]
	private CountInput m_CountInput;

	[SerializeField]
	private UILabel m_LevelSaveItemNameLabel;

	[SerializeField]
	private UILabel m_CompEvoLabel;

	[SerializeField]
	private UISprite m_CompEvoSprite;

	/// <summary>
	/// Fixed pool of PAGE_BAR_NUM bars, created once and reused for every page.
	/// </summary>
	List<ItemBarBase> m_ItemBarList;
	/// <summary>
	/// Bag and garage contents combined, bag first; rebuilt on every Init and searched for
	/// materials and the level save item.
	/// </summary>
	List<InventoryListResponsePacket.Bag> m_AllItemList;
	/// <summary>
	/// Money read from the character status in Init; compared with each recipe's create_cost.
	/// </summary>
	int m_MyMoney;
	/// <summary>
	/// Highlighted bar. CreateBar sets it to the first bar, so it is non-null before any click or
	/// UpdateBar recolours it.
	/// </summary>
	ItemBarBase m_NowSelectBar;
	/// <summary>
	/// Recipes whose first material is the selected item. It starts as an empty array so that
	/// Length reads 0 before any item is assigned.
	/// </summary>
	ClientRecipesElement[] m_recipe_elements = new ClientRecipesElement[]{};
	/// <summary>
	/// Parallel to m_recipe_elements: entry i holds the equipment candidates for recipe i's
	/// materials.
	/// </summary>
	List<ItemElement[]> m_item_elements = new List<ItemElement[]>();
	static readonly int PAGE_BAR_NUM = 10;
	/// <summary>
	/// Seconds since Init. It is subtracted from the bonus rest time that was fetched at Init.
	/// </summary>
	float m_DeltaTime;
	/// <summary>
	/// Cleared while Init waits on the network, so the back key does nothing until loading ends.
	/// </summary>
	bool m_isBackKey;
	bool m_IsBonusTime;
	int m_RemainingBonusTime;
	/// <summary>
	/// Creation bonus info keyed by recipe_no; refilled on every Init.
	/// </summary>
	CompactDictionary<int, CreationBonusInfo> m_BonusDict;
	int m_LevelSaveItemNo;
	/// <summary>
	/// Owned count of the level save item; caps the count input in UpdateRightWindow.
	/// </summary>
	int m_LevelSaveItemCnt;
	/// <summary>
	/// The left group covers bars, page controls and buttons; the right group covers the material
	/// panel, count input and evolve buttons, and is disabled by default.
	/// </summary>
	UIFocusableComponent m_FocusCom;
	UIFocusableComponent m_RightFocusCom;
	
	EquipEvolutionEquipSelectBar.BarMetaData m_selected_item;

	/// <summary>
	/// Assigning reloads recipes and candidates at once, but bars are only refreshed by Init or a
	/// page change.
	/// </summary>
	public EquipEvolutionEquipSelectBar.BarMetaData selected_item {
		set {
			m_selected_item = value;
			LoadRecipeItemData();
		}
	}

	private void LoadRecipeItemData() {
		// A recipe matches when its first material's item_no equals the selected item's number;
		// recipes with no materials are skipped.
		m_recipe_elements = GlobalResources.GLOBAL_RESOURCES.clientRecipesData.FindAll(e => e.createMaterialInfos.Length > 0 && e.createMaterialInfos[0].item_no == m_selected_item.item_info.itemNo).ToArray();
		ItemData itemData = GlobalResources.GLOBAL_RESOURCES.itemData;
		m_item_elements.Clear ();
		foreach (var recipe_element in m_recipe_elements) {
			var itemList = new List<ItemElement>();
			// Starts at 1 because slot 0 is the item being evolved; slots with item_no 0 are
			// empty.
			for (int i = 1; i < recipe_element.createMaterialInfos.Length; i++) {
				if (recipe_element.createMaterialInfos [i].item_no == 0) {
					continue;
				}
				var target_item = itemData.find (recipe_element.createMaterialInfos [i].item_no);
				// Non-equipment materials add no candidates; GetItemCount counts them by item_no
				// instead.
				if (!target_item.isWeapon && !target_item.isArmor) {
					continue;
				}
				// Every item sharing the material's name at its item level or above is gathered as
				// a candidate. GetItemCount later narrows these by display name.
				var sameMatWeapons = itemData.FindAll (e => e.jpName == target_item.jpName && e.itemLv >= target_item.itemLv);
				itemList.AddRange (sameMatWeapons);
			}
			// Added for every recipe, even when empty, so indexes stay aligned with
			// m_recipe_elements.
			m_item_elements.Add (itemList.ToArray ());
			itemList.Clear ();
		}
	}

    /// <summary>
    /// One list per non-empty material of the shown recipe, in slot order, appended by GetItemCount
    /// and cleared at the start of UpdateRightWindow.
    /// </summary>
    private List<List<InventoryListResponsePacket.Bag>> selectedAdditionalWeaponItems = new List<List<InventoryListResponsePacket.Bag>>();


	/// <summary>
	/// Stores the item number and shows its name; an unknown number leaves the label empty.
	/// </summary>
	public int level_save_item_no {
		set {
			m_LevelSaveItemNo = value;
			ItemElement level_save_item_element = GlobalResources.GLOBAL_RESOURCES.itemData.find (value);
			string level_save_item_name = string.Empty;
			if (level_save_item_element != null) {
				level_save_item_name = level_save_item_element.jpName;
			}
			m_LevelSaveItemNameLabel.text = level_save_item_name;
		}
	}

	/// <summary>
	/// Each button's parent receives a UiComponentControl so that its clicks reach OnChildClick.
	/// When the AC shop is disabled, the shop button is destroyed and its label nulled, so the
	/// focus list skips it. SetFocus runs after that step, while no bars exist yet; Init later
	/// resets the focus parts once the bars are there.
	/// </summary>
	protected override void Awake() {
		base.Awake();
		m_ItemBarList = new List<ItemBarBase>();
		m_AllItemList = new List<InventoryListResponsePacket.Bag>();
		m_CloseButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_ShopButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_EvolutionButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_CompEvoLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_DeltaTime = 0f;
		m_isBackKey = true;
		m_BonusDict = new CompactDictionary<int, CreationBonusInfo>();
		SetText();
		if (TorrelixSetting.Instance.GetDataOnPlatform().IgnoreACShop || AcShopManager.ignore_ac_shop) {
			GameObject shopButton = m_ShopButtonLabel.transform.parent.gameObject;
			if (shopButton != null) {
				Destroy(shopButton);
				m_ShopButtonLabel = null;
			}
		}
		SetFocus();
	}

	private void SetText() {
		m_LeftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.UI_STRING_TABLE_EQUIP_RESONANCE_TITLE);
		m_LeftMessageLabel.text = StringTable.GetStringTable(StringTable.TableData.UI_STRING_TABLE_EQUIP_RESONANCE_DISP_HAVE_ITEMS);
		m_LeftExplanationLabel.text = StringTable.GetStringTable(StringTable.TableData.UI_STRING_TABLE_EQUIP_RESONANCE_EXPLANATION_LIMIT_IN_BAG);
		m_CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.UI_STRING_TABLE_MENU_BACK);
		if (m_ShopButtonLabel != null) {
			m_ShopButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.UI_STRING_TABLE_CONNECT_DIALOG_ACSHOP_CONNECT);
		}
		m_EvolutionButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.UI_STRING_TABLE_EQUIP_RESONANCE_YES);
		m_CostLabel.text = StringTable.GetStringTable(StringTable.TableData.UI_STRING_TABLE_EQUIP_RESONANCE_LABEL_COST);
		m_MatInfoLabel.text = StringTable.GetStringTable(StringTable.TableData.UI_STRING_TABLE_EQUIP_RESONANCE_LABEL_MAT_HAVING);
		m_haveCountLabel.text = StringTable.GetStringTable(StringTable.TableData.UI_STRING_TABLE_EQUIP_RESONANCE_HAVE_COUNT);
		m_CompEvoLabel.text = StringTable.GetStringTable(StringTable.TableData.UI_STRING_TABLE_EQUIP_RESONANCE_COMP_EVO_2);
	}

	/// <summary>
	/// Each bar gets a ClientRecipeContainer up front so ClickItemBar and UpdateBar can read or
	/// fill it.
	/// </summary>
	private void CreateBar() {
		ItemBarBase bar = null;
		for (int i = 0; i < PAGE_BAR_NUM; i++) {
			bar = CommonApiBase.CreateUi (GameConstants.UI_ROOT_PATH, GameConstants.ITEM_BAR_EQUIP_EVOLUTION_PREF_PATH, true).GetComponent<ItemBarBase> ();
			m_ItemBarList.Add (bar);
			m_ScrollBarPanel.AddBar (bar.gameObject, this);
			bar.ItemCountLabel.enabled = false;
			bar.gameObject.AddComponent<ClientRecipeContainer>();
		}
		m_NowSelectBar = m_ItemBarList[0];
		// Scroll position is reset after the bars are added so the list starts at the top.
		m_ScrollBarPanel.ScrollReset (false);
	}

	/// <summary>
	/// Time is accumulated every frame so the bonus countdown label can tick without a server call.
	/// </summary>
	private void Update() {
		m_DeltaTime += Time.deltaTime;
		CalcBonusTime ();
	}

	private void CalcBonusTime() {
		if (!m_IsBonusTime) {
			return;
		}
		// Worked example: rest time 120 and elapsed 30.4 gives floor 30, so 90 seconds shows as
		// 00:01:30; values below zero are held at 0.
		int remainingSeconds = m_RemainingBonusTime - Mathf.FloorToInt (m_DeltaTime);
		if (remainingSeconds < 0) {
			remainingSeconds = 0;
		}
		string timeText = new System.TimeSpan(0, 0, remainingSeconds).ToString ();
		// The formatted table string sits right after "<color=#", so it has to begin with the
		// colour value and closing bracket for the markup to parse.
		m_EvolutionStateLabel.text = "<color=#" + string.Format (StringTable.GetStringTable (StringTable.TableData.UI_STRING_TABLE_EQUIP_RESONANCE_LABEL_TIMER), timeText) + "</color>";
	}

	/// <summary>
	/// The back key is blocked and a connect dialog is shown while data loads. Bonus data and money
	/// are fetched before UpdateBar, because the first UpdateRightWindow call uses both for the
	/// timer and for feasibility.
	/// </summary>
	public IEnumerator Init(int level_save_item_count, List<InventoryListResponsePacket.Bag> baglist, List<InventoryListResponsePacket.Bag> garagelist, bool isInCase) {
		m_LevelSaveItemCnt = level_save_item_count;
		if (m_AllItemList == null) {
			m_AllItemList = new List<InventoryListResponsePacket.Bag>();
		} else {
			m_AllItemList.Clear();
		}
		// Bag entries come before garage entries, which sets the order in which CreateEquipEvoInfo
		// consumes stacks.
		m_AllItemList.AddRange(baglist);
		m_AllItemList.AddRange(garagelist);
		// Bars are created only on the first Init; later calls reuse the same pool.
		if(m_ItemBarList.Count == 0)
			CreateBar();
		m_DeltaTime = 0f;
		m_CountInput.MinCnt = 0;
		CommonUtilBase.CreateConnectDialog();
		m_isBackKey = false;
		yield return CommonApi.GetCreationBonusListStart_WaitDialog(delegate(CreationBonusInfo[] arg1) {
			m_BonusDict.Clear();
			CreationBonusInfo[] list = arg1;
			for (int i = 0; i < list.Length; i++) {
				CreationBonusInfo tmp = list[i];
				m_BonusDict.Add(tmp.recipe_no, tmp);
			}
		}, EquipEvolutionMenuManager.Inst.ConnectCancelAction);
		yield return CommonApi.GetCharaStatusStart_WaitDialog(delegate(ChrStatResponsePacket obj) {
			m_MyMoney = obj.inHaveMoney;
		}, EquipEvolutionMenuManager.Inst.ConnectCancelAction);
		m_BarPageCtrl.NowPage = 1;
		int itemMaxCount = m_recipe_elements.Length;
		// Page count is rounded up: 25 recipes give 25/10+1 = 3 pages, 20 give 2, and 0 still
		// gives 1 page.
		if (itemMaxCount % PAGE_BAR_NUM == 0 && itemMaxCount != 0)
			m_BarPageCtrl.MaxPage = itemMaxCount / PAGE_BAR_NUM;
		else
			m_BarPageCtrl.MaxPage = itemMaxCount / PAGE_BAR_NUM + 1;
		// Every page change refills the bars and reselects the first bar on the new page.
		m_BarPageCtrl.UpdateFunc = delegate(int arg1) {
			UpdateBar ();
		};
		UpdateBar ();
		CommonUtilBase.DeleteConnectDialog();
		m_isBackKey = true;
		// Focus parts are reset here because the bars did not exist when SetFocus ran in Awake.
		m_FocusCom.SetParts(GetFocusObjList(), true);
	}


	/// <summary>
	/// Dispatch is by GameObject name. The evolve buttons check their collider because
	/// UpdateRightWindow disables it when a recipe cannot be used.
	/// </summary>
	public override void OnChildClick (GameObject component)
	{
		string compName = component.name;
		if (compName == "EvolveButton") {
			if (m_EvolutionButtonLabel.transform.parent.GetComponent<Collider>().enabled) {
				ClickEvolutionButton (true);
			}
		} else if (compName == "CompEvoButton") {
			if (m_CompEvoLabel.transform.parent.GetComponent<Collider>().enabled) {
				ClickEvolutionButton (false);
			}
		} else if (compName == "ItemBar") {
			ClickItemBar (component);
		} else if (compName == "Cancel") {
			ClickCloseButton ();
		}else if (compName == "BuyAcShopButton") {
			StartCoroutine(ClickShopButton());
		}
	}

	public override void OnBackKey ()
	{
		if (m_isBackKey) {
			ClickCloseButton ();
		}
	}

	private void ClickCloseButton() {
		EquipEvolutionMenuManager.Inst.ChangeSelectWindow ();
	}

	/// <summary>
	/// The panel is moved 5000 units sideways while the shop is open. The loop waits until Unity
	/// reports the shop object destroyed, then restores the position and hides the main UI.
	/// </summary>
	private IEnumerator ClickShopButton() {
		if (TorrelixSetting.Instance.GetDataOnPlatform().IgnoreACShop || AcShopManager.ignore_ac_shop) {
			yield break;
		}
		Vector3 pos = gameObject.transform.localPosition;
		Vector3 nextPos = pos;
		nextPos.x += 5000;
		gameObject.transform.localPosition = nextPos;
		GameObject acShop = AcShopManager.Create(delegate(GameConstants.WindowResult res) {}, AcShopTopWindow.AcShopCategory.ITEM_GACHA_ID, TorrelixSetting.Instance.GetDataOnPlatform().ACShopGachaIdEquipEvolution).gameObject;
		while (acShop != null) {
			yield return null;
		}
		gameObject.transform.localPosition = pos;
		UIManager.MainUIVisible = false;
	}


	/// <summary>
	/// isNormal is true for the Evolve button and false for the CompEvo button. Recipes with
	/// equipment materials first go to material selection, with the candidate lists gathered by
	/// GetItemCount; other recipes go straight to the confirm menu or the success item menu.
	/// </summary>
	private void ClickEvolutionButton(bool isNormal) {
        var emi = CreateEquipEvoInfo();
        if (isNormal)
        {
            if (EquipEvolutionMenuManager.Inst.IsMaterialInEquipItem(emi.ele))
            {
                EquipEvolutionMenuManager.Inst.ChangeMatEquipItemSelect(emi, false, emi.ele, m_NowSelectBar.ItemInfo, selectedAdditionalWeaponItems, isWeaponMaterialDeplicate);
            }
            else
            {
                EquipEvolutionMenuManager.Inst.ChangeConfirmMenu(emi, false);
            }
        }
        else
        {
            if (EquipEvolutionMenuManager.Inst.IsMaterialInEquipItem(emi.ele))
            {
                EquipEvolutionMenuManager.Inst.ChangeMatEquipItemSelect(emi, true, emi.ele, m_NowSelectBar.ItemInfo, selectedAdditionalWeaponItems, isWeaponMaterialDeplicate);
            }
            else
            {
                EquipEvolutionMenuManager.Inst.ChangeSuccessItemMenu(emi);
            }
        }
    }
    /// <summary>
    /// Bundle handed to EquipEvolutionMenuManager describing the chosen recipe, the item, the
    /// displayed labels and the item's slots.
    /// </summary>
    public struct EvolutionRecipeInfo {
		public InventoryListResponsePacket.Bag item;
		public ClientRecipesElement ele;
		public List<InventoryListResponsePacket.Bag> allItemList;
		public string nameLabel;
		public string paramLabel;
		public List<MinimumItemInfo> bonusItemList;
		public int type;
		public string attIconName;
		public int slotCap;
		public int slotCnt;
		public List<int> slotList;
	}

	/// <summary>
	/// Takes NowCnt units of the level save item from unlocked stacks, in m_AllItemList order.
	/// Example: with a need of 5 and stacks of 3 and 4, the entries get amounts 3 and 2. With a
	/// need of 0 the list stays empty.
	/// </summary>
	private EquipEvolutionMenu.EvolutionRecipeInfo CreateEquipEvoInfo() {
		var evoinfo = new EvolutionRecipeInfo ();
		ClientRecipesElement recipe_ele = m_NowSelectBar.GetComponent<ClientRecipeContainer> ().recipe_element;
		var items = new List<MinimumItemInfo> ();
		int need_count = m_CountInput.NowCnt;
		int usedCount = 0;
        foreach (var item in m_AllItemList)
        {
            if (need_count == 0)
            {
                break;
            }
            if (item.locked || item.itemNo != m_LevelSaveItemNo)
            {
                continue;
            }
            int amount = 0;
            for (int currentCount = 0; currentCount < item.itemCount; currentCount++)
            {
                if (need_count <= usedCount)
                {
                    break;
                }
                usedCount++;
                amount++;
            }

            var itemInfo = new MinimumItemInfo();
            itemInfo.item_no = item.itemNo;
            itemInfo.item_uid = item.itemUniqueNo;
            itemInfo.item_amount = amount;
            items.Add(itemInfo);

            if (need_count <= usedCount)
            {
                break;
            }
        }
        evoinfo.item = m_NowSelectBar.ItemInfo;
		evoinfo.ele = recipe_ele;
		evoinfo.allItemList = m_AllItemList;
		evoinfo.nameLabel = m_DispBar.NameLabel.text;
		evoinfo.paramLabel = m_DispBar.ParamLabel.text;
		evoinfo.bonusItemList = items;
		evoinfo.attIconName = string.Empty;
		// Kind 2 reads slots and element from the weapon info, and kind 3 (except subkinds 4 and
		// 42) from the clothing info; every other item gets an empty slot list and no element
		// icon.
		ItemElement cloth_item_in_db = GlobalResources.GLOBAL_RESOURCES.itemData.find (evoinfo.item.itemNo);
		if (cloth_item_in_db.itemKind == 2) {
			evoinfo.type = m_NowSelectBar.ItemInfo.uneven_reduce;
			evoinfo.slotCap = m_NowSelectBar.WeaponUniqueInfo.slot_cap;
			evoinfo.slotCnt = m_NowSelectBar.WeaponUniqueInfo.slot_cnt;
			evoinfo.slotList = new List<int> ();
			int[] slotItemNo = m_NowSelectBar.WeaponUniqueInfo.slot_item_no;
			for (int slotAdd = 0; slotAdd < slotItemNo.Length; slotAdd++) {
				int slotNo = slotItemNo [slotAdd];
				evoinfo.slotList.Add (slotNo);
			}
			evoinfo.attIconName = GetElementSpriteName (cloth_item_in_db, m_NowSelectBar.WeaponUniqueInfo.element_no);
		} else if (cloth_item_in_db.itemKind == 3 && cloth_item_in_db.itemsubKind != 4 && cloth_item_in_db.itemsubKind != 42) {
			evoinfo.attIconName = GetElementSpriteName (cloth_item_in_db, m_NowSelectBar.ClothUniqueInfo.element_no);
			evoinfo.slotCap = m_NowSelectBar.ClothUniqueInfo.slot_cap;
			evoinfo.slotCnt = m_NowSelectBar.ClothUniqueInfo.slot_cnt;
			evoinfo.slotList = new List<int> ();
			int[] slot_item_no = m_NowSelectBar.ClothUniqueInfo.slot_item_no;
			int i = 0;
			while (i < slot_item_no.Length) {
				int slot_no = slot_item_no [i];
				evoinfo.slotList.Add (slot_no);
				i++;
			}
		} else {
			evoinfo.slotCap = 0;
			evoinfo.slotCnt = 0;
			evoinfo.slotList = new List<int> ();
		}
		return evoinfo;
	}

	/// <summary>
	/// An element fixed on the item takes priority over the per-item element number;
	/// ElementType.None yields an empty name.
	/// </summary>
	private string GetElementSpriteName(ItemElement itemEle, int elemetNo) {
		var elementFixEquipElt = itemEle.GetElementFixEquipElement ();

		if (elementFixEquipElt != null) {
			return elementFixEquipElt.GetElementIconPath ();
		} else {

			ElementType element = CommonUtil.GetElemntType (elemetNo);
			if (element != ElementType.None) {
				return CommonUtil.GetElementIconName (element);
			}
		}

		return string.Empty;
	}

	/// <summary>
	/// Only a bar that holds a ClientRecipeContainer for a listed recipe refreshes the right window. Otherwise, just
	/// the highlight changes.
	/// </summary>
	private void ClickItemBar(GameObject component) {
		ItemBarBase newSelectBar = component.GetComponent<ItemBarBase>();
		m_NowSelectBar.ChangeNormalColor();
		m_NowSelectBar = newSelectBar;
		m_NowSelectBar.ChangeSelectColor();
		var data = component.GetComponent<ClientRecipeContainer> ();
		if (data != null && data.Index < m_recipe_elements.Length) {
			UpdateRightWindow (m_selected_item, data.recipe_element, data.Index);
		}
    }

	/// <summary>
	/// The first bar shows recipe NowPageAsIdx*10, so page index 1 covers recipes 10 to 19. Each
	/// active bar shows the same selected item with a different recipe stored in its container, and
	/// bars past the end are hidden.
	/// </summary>
	private void UpdateBar() {
		int barIndex = m_BarPageCtrl.NowPageAsIdx * PAGE_BAR_NUM;
		bool isFirstBar = true;
		bool itemSelect = EquipEvolutionMenuManager.Inst.selectItemInCase;
		foreach (var itemBar in m_ItemBarList) {
			if (barIndex < m_recipe_elements.Length) {
				itemBar.gameObject.SetActive (true);
				itemBar.SetItem (m_selected_item.item_info);
				if (m_selected_item.weapon_info != null) {
					itemBar.SetWeaponUniqueInfo (m_selected_item.item_info, m_selected_item.weapon_info);
				} else if (m_selected_item.clothing_info != null) {
					itemBar.SetClothUniqueInfo (m_selected_item.item_info, m_selected_item.clothing_info);
				}
				// The E mark shows when the manager reports this unique item as equipped.
				itemBar.Emark.enabled = EquipEvolutionMenuManager.Inst.CheckEquipItem (m_selected_item.item_info.itemUniqueNo);
				if (itemSelect) {
					itemBar.SetItemIconPath (GameConstants.BG_COLOR_GRAY);
				}
				var recipeContainer = itemBar.gameObject.GetComponent<ClientRecipeContainer> ();
				if (recipeContainer == null) {
					recipeContainer = itemBar.gameObject.AddComponent<ClientRecipeContainer> ();
				}
				recipeContainer.recipe_element = m_recipe_elements [barIndex];
				recipeContainer.Index = barIndex;
				// The previous selection is reverted to normal colour before the first bar on this
				// page takes over and drives the right window.
				if (isFirstBar) {
					itemBar.ChangeSelectColor ();
					m_NowSelectBar.ChangeNormalColor ();
					m_NowSelectBar = itemBar;
					m_NowSelectBar.ChangeSelectColor ();
					UpdateRightWindow (m_selected_item, m_recipe_elements [barIndex], barIndex);
					isFirstBar = false;
				} else {
					itemBar.ChangeNormalColor ();
				}
			} else {
				itemBar.gameObject.SetActive (false);
			}
			barIndex++;
		}
		// With no recipes the loop has hidden every bar, so bar 0 is shown again in no-item mode
		// and both evolve buttons are disabled.
		if (m_recipe_elements.Length == 0) {
			m_ItemBarList [0].gameObject.SetActive (true);
			m_ItemBarList [0].NoItemMode ();
			m_ItemBarList [0].ChangeNormalColor ();
			m_EvolutionButtonLabel.color = Color.gray;
			m_EvolutionButtonSprite.color = Color.gray;
			m_EvolutionButtonLabel.transform.parent.GetComponent<Collider> ().enabled = false;
			m_CompEvoLabel.transform.parent.GetComponent<Collider> ().enabled = false;
			SetNoneItemInfo ();
			m_CompEvoLabel.color = Color.gray;
			m_CompEvoSprite.color = Color.gray;
		} else {
			m_ScrollBarPanel.ScrollReset (false);
		}
	}

	/// <summary>
	/// Set by UpdateRightWindow for the shown recipe and passed to the manager when an evolve
	/// button is clicked.
	/// </summary>
	private bool isWeaponMaterialDeplicate = false;
	/// <summary>
	/// Rebuilds the right side for one recipe: item display, material text, owned counts,
	/// feasibility of cost and materials, CompEvo availability, bonus timer and the count input
	/// range.
	/// </summary>
	private void UpdateRightWindow(EquipEvolutionEquipSelectBar.BarMetaData item, ClientRecipesElement recipe_element, int index) {
		ItemElement ele = GlobalResources.GLOBAL_RESOURCES.itemData.find (item.item_info.itemNo);
		m_RightTitleLabel.text = ele.jpName;
		m_DispBar.SetItem (item.item_info);
		if (item.weapon_info != null) {
			m_DispBar.SetWeaponUniqueInfo (item.item_info, item.weapon_info);
		} else if (item.clothing_info != null) {
			m_DispBar.SetClothUniqueInfo (item.item_info, item.clothing_info);
		}
		UILabel nameLabel = m_DispBar.NameLabel;
		string nameText = nameLabel.text;
		string levelSuffix;
		if (ele.isAccessory) {
			levelSuffix = string.Empty;
		} else {
			// Example: upgMaxLv 50 appends "Lv50" to the name; accessories get no suffix.
			levelSuffix = "Lv" + ele.upgMaxLv;
		}
		nameLabel.text = nameText + levelSuffix;
		m_DispBar.ItemCountLabel.text = string.Empty;
		if (EquipEvolutionMenuManager.Inst.selectItemInCase) {
			m_DispBar.SetItemIconPath (GameConstants.BG_COLOR_GRAY);
		}
		bool feasible = true;
		string costText = string.Empty;
		string ownCountText = string.Empty;
		// The per-material lists are emptied first because GetItemCount below appends one list per
		// material, and ClickEvolutionButton passes them on.
		for (int n = 0; n < selectedAdditionalWeaponItems.Count; n++) {
			selectedAdditionalWeaponItems [n].Clear ();
		}
		selectedAdditionalWeaponItems.Clear();
		int duplicateItemNo = 0;
		int duplicateCount = 0;
		isWeaponMaterialDeplicate = false;
		// When isMaterialDuplicate reports true, it also fills the item number and the count
		// required for that material.
		isWeaponMaterialDeplicate = recipe_element.isMaterialDuplicate (ref duplicateItemNo, ref duplicateCount);
		for (int k = 1; k < recipe_element.createMaterialInfos.Length; k++) {
			var matinfo = recipe_element.createMaterialInfos [k];
			if (matinfo.item_no == 0) {
				continue;
			}
			var itemMat = GlobalResources.GLOBAL_RESOURCES.itemData.find (matinfo.item_no);
			if (matinfo.item_level != 0) {
				// item_level is shown divided by ten with integer division, so 150 displays as 15.
				costText += string.Format (StringTable.GetStringTable (StringTable.TableData.UI_STRING_TABLE_EQUIP_RESONANCE_LABEL_MATI_LV), itemMat.jpName, matinfo.item_level / 10, matinfo.need_count);
			} else {
				costText += string.Format (StringTable.GetStringTable (StringTable.TableData.UI_STRING_TABLE_EQUIP_RESONANCE_LABEL_MATI), itemMat.jpName, matinfo.need_count);
			}
			// index is the recipe's overall index, which selects its entry in the parallel
			// candidate list.
			int ownCount = GetItemCount (matinfo, index, m_item_elements[index]);
			ownCountText += string.Format ("<color=#c13037>({0})</color>", ownCount);
			if (ownCount < matinfo.need_count) {
				feasible = false;
				// A shortfall already makes the recipe infeasible, so the duplicate check is
				// skipped.
				continue;
			}
			// When one material repeats across slots, owning enough for a single slot is not
			// enough; the owned count must reach the combined count as well.
			if (isWeaponMaterialDeplicate && duplicateItemNo == matinfo.item_no && ownCount < duplicateCount) {
				feasible = false;
			}
		}
		m_ItemMatPanel.DescText = costText;
		m_ItemMatPanel.CountLabel.text = ownCountText;
		m_CostValLabel.text = string.Format ("{0}", CommonUtil.GetTextOfMoneyAmount (recipe_element.create_cost, false));
		if (m_MyMoney < recipe_element.create_cost) {
			feasible = false;
		}
		// The infeasible branch greys CompEvo, but the lines after it set CompEvo's state again
		// from CheckSuccessItem alone.
		if (feasible) {
			m_EvolutionButtonLabel.transform.parent.GetComponent<Collider> ().enabled = true;
			m_EvolutionButtonSprite.color = Color.white;
			m_EvolutionButtonLabel.color = Color.white;
			m_EvolutionStateLabel.text = StringTable.GetStringTable (StringTable.TableData.UI_STRING_TABLE_EQUIP_RESONANCE_CAN_EVO);
		} else {
			m_EvolutionButtonLabel.transform.parent.GetComponent<Collider> ().enabled = false;
			m_EvolutionButtonSprite.color = Color.gray;
			m_EvolutionButtonLabel.color = Color.gray;
			m_EvolutionStateLabel.text = StringTable.GetStringTable (StringTable.TableData.UI_STRING_TABLE_EQUIP_RESONANCE_CANT_EVO_2);
			m_CompEvoLabel.color = Color.gray;
			m_CompEvoSprite.color = Color.gray;
			m_CompEvoLabel.transform.parent.GetComponent<Collider> ().enabled = false;
		}
		bool isSuccessItem = EquipEvolutionMenuManager.Inst.CheckSuccessItem (item.item_info.itemNo);
		Color compEvoColor = isSuccessItem ? Color.white : Color.gray;
		m_CompEvoLabel.color = compEvoColor;
		m_CompEvoSprite.color = compEvoColor;
		m_CompEvoLabel.transform.parent.GetComponent<Collider> ().enabled = isSuccessItem;
		// The callback runs synchronously inside IsBonusTime, so both fields are set before the
		// check below.
		IsBonusTime(new System.Action<bool, int>((arg1, arg2) => {
			m_IsBonusTime = arg1;
			m_RemainingBonusTime = arg2;
		}), recipe_element.recipe_no);
		// Same countdown as CalcBonusTime, so the timer text replaces the feasibility text
		// immediately rather than on the next frame.
		if (m_IsBonusTime) {
			int remainingSeconds = m_RemainingBonusTime - Mathf.FloorToInt (m_DeltaTime);
			if (remainingSeconds < 0) {
				remainingSeconds = 0;
			}
			string timeText = new System.TimeSpan (0, 0, remainingSeconds).ToString ();
			m_EvolutionStateLabel.text = "<color=#" + string.Format (StringTable.GetStringTable (StringTable.TableData.UI_STRING_TABLE_EQUIP_RESONANCE_LABEL_TIMER), timeText) + "</color>";
		}
		m_CountInput.MinCnt = 0;
		m_CountInput.NowCnt = 0;
		// Example: item level 5 with 10 owned gives a maximum of 4; item level 5 with 3 owned
		// gives 3. The count always restarts at 0.
		int maxCnt = item.item_level;
		if (maxCnt > m_LevelSaveItemCnt) {
			m_CountInput.MaxCnt = m_LevelSaveItemCnt;
		} else {
			m_CountInput.MaxCnt = item.item_level - 1;
		}
	}

	/// <summary>
	/// Recipes without a bonus entry report false and 0; rest_time is truncated to whole seconds.
	/// </summary>
	private void IsBonusTime(System.Action<bool, int> dst, int recipe_no) {
		int tmpRestSec = 0;
		bool isBonusTime = false;
		if (m_BonusDict.ContainsKey(recipe_no)) {
			var creBonusInfo = m_BonusDict[recipe_no];
			tmpRestSec = (int)creBonusInfo.rest_time.TotalSeconds;
			isBonusTime = true;
		}
		dst (isBonusTime, tmpRestSec);
	}

	private struct materialExtraction {
		public int originIndex;
        public ItemElement material;
        public materialExtraction(int _originIndex,ItemElement _material) {
			this.originIndex = _originIndex;
			this.material = _material;	
		}
	}

	/// <summary>
	/// Blanks the right side when the selected item has no recipes.
	/// </summary>
	private void SetNoneItemInfo() {
		m_RightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.UI_STRING_TABLE_NONE);
		m_DispBar.NameLabel.text = StringTable.GetStringTable(StringTable.TableData.UI_STRING_TABLE_NONE);
		m_DispBar.ParamLabel.text = string.Empty;
		m_DispBar.ItemCountLabel.text = string.Empty;
		m_DispBar.CommonParts.Reset();
		m_CountInput.MinCnt = 0;
		m_CountInput.MaxCnt = 0;
		m_EvolutionStateLabel.text = string.Empty;
		m_CostValLabel.text = string.Empty;
		m_ItemMatPanel.DescText = string.Empty;
		m_ItemMatPanel.CountLabel.text = string.Empty;
	}


	/// <summary>
	/// Equipment materials count owned stacks that are unlocked, not awakened, with monster_type 0,
	/// at or above the required level, and not the item being evolved. Their itemNo must also be
	/// one of the same-named candidates. Other materials count stacks whose itemNo matches. The
	/// matching equipment bags are also appended to selectedAdditionalWeaponItems; for other
	/// materials an empty list is appended, keeping one entry per material.
	/// </summary>
	private int GetItemCount(ClientRecipesElement.CreateMaterialInfo matinfo,int index,ItemElement[] matWeapons) {
		int count = 0;
		var itemArray = new List<InventoryListResponsePacket.Bag>();
		var itemMat = GlobalResources.GLOBAL_RESOURCES.itemData.find(matinfo.item_no);
		List<ItemElement> sameMatWeapons = new List<ItemElement>();

		for (int i = 0; i < matWeapons.Length; i++) {
			// The candidate array mixes every equipment material of the recipe, so only the
			// entries sharing this material's name are kept.
			if (matWeapons [i].jpName != itemMat.jpName) {
				continue;
			}
			sameMatWeapons.Add (matWeapons [i]);
		}

        foreach (var t in m_AllItemList)
        {
            InventoryListResponsePacket.Bag item = t;

            if (itemMat.isWeapon || itemMat.isArmor)
            {
                if (item.locked) continue;

                if (item.arousal_count.HasValue && item.arousal_count.Value > 0) continue;

                if (item.monster_type != 0) continue;

                //素材武器が持つ武器レベルよりも武器進化素材のレベルが高い場合は進化素材にできない
                if (matinfo.item_level != 0 && EquipEvolutionMenuManager.Inst.GetItemLevel(item.itemUniqueNo) < matinfo.item_level) continue;

                // The item being evolved can never count as its own material.
                if (item.itemUniqueNo == m_NowSelectBar.ItemInfo.itemUniqueNo) continue;

                bool isMatWeapons = false;
                for(int i = 0;i< sameMatWeapons.Count;i++) {
                    if (item.itemNo != sameMatWeapons[i].itemNo) continue;
                    isMatWeapons = true;
                    itemArray.Add(item);
                    break;
                }
                if (!isMatWeapons) continue;
            }
            else
            {
                if (item.itemNo != matinfo.item_no) continue;
            }

            count += item.itemCount;
        }

        if (itemArray.Count != 0)
        {
            // Candidate bags are sorted by ascending itemNo before being handed on.
            itemArray.Sort(delegate (InventoryListResponsePacket.Bag a, InventoryListResponsePacket.Bag b)
            {
                return a.itemNo - b.itemNo;
            });
        }

         selectedAdditionalWeaponItems.Add(itemArray);

        return count;
	}

	/// <summary>
	/// Two focus groups are created, with the left one active. Submitting on "BackButton" enables
	/// the right group and resets its selection, and cancelling in the right group disables it
	/// again.
	/// </summary>
	private void SetFocus() {
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, gameObject);
		m_FocusCom.onSubmitKeyAction = delegate(GameObject obj) {
			if (obj != null) {
				var name = obj.name;
				if(name == "BackButton") {
					m_RightFocusCom.enabled = true;
					m_RightFocusCom.SelectReset();
				}
			}
		};
		m_RightFocusCom = UIFocusableComponent.CreateAndSetFocus(GetRightFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, gameObject);
		m_RightFocusCom.onCancelKeyAction = delegate() {
			m_RightFocusCom.enabled = false;
		};
		m_RightFocusCom.enabled = false;
	}

	/// <summary>
	/// Order: bars, page controls, the shop button when it still exists, then close.
	/// </summary>
	private List<GameObject> GetFocusObjList() {
		List<GameObject> list = new List<GameObject>();
		foreach (ItemBarBase item in m_ItemBarList) {
			list.Add(item.gameObject);
		}
		list.AddRange(m_BarPageCtrl.GetFocusObjList());
		if (m_ShopButtonLabel != null) {
			list.Add(m_ShopButtonLabel.transform.parent.gameObject);
		}
		list.Add(m_CloseButtonLabel.transform.parent.gameObject);
		return list;
	}

	/// <summary>
	/// Order: material info, count input parts, Evolve, then CompEvo.
	/// </summary>
	private List<GameObject> GetRightFocusObjList() {
		List<GameObject> list = new List<GameObject>();
		list.Add(m_ItemMatPanel.transform.Find("NowMaterialsInfo").gameObject);
		list.AddRange(m_CountInput.GetFocusObjList());
		list.Add(m_EvolutionButtonLabel.transform.parent.gameObject);
		list.Add(m_CompEvoLabel.transform.parent.gameObject);
		return list;
	}
}
