/*
 * Builds a scrollable window that lists the items held in an item's slots, lets the player pick
 * one, and passes that choice to a confirmation window. Create instantiates the prefab and calls
 * Init, which stores the arguments and runs UpdateInfo to build the bars and then set focus. Each
 * bar stores its index in m_barList, and clicks on a bar go through ChangeSelectItem, which
 * refreshes the detail labels via SetItem. The enter button may first check bag weight in detach
 * mode and then opens SlotItemCheckExec, whose result is forwarded to the caller's callback before
 * this window is destroyed. The close button and the back key report Cancel instead.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SlotItemSelectExec : UiPanelControl {
	/// <summary> ウィンドウの左上のタイトルラベル </summary>
	[SerializeField] private UILabel m_leftTitleLabel;
	/// <summary> ウィンドウの右上のタイトルラベル </summary>
	[SerializeField] private UILabel m_rightTitleLabel;

	/// <summary> 閉じるボタンのラベル </summary>
	[SerializeField] private UILabel m_closeButtonLabel;
	/// <summary> 決定ボタンのラベル </summary>
	[SerializeField] private UILabel m_enterButtonLabel;

	/// <summary> メッセージラベル </summary>
	[SerializeField] private UILabel m_messageTextLabel;

	/// <summary> スロットアイテム表示部分のスクロールバーパネル </summary>
	[SerializeField] private ScrollBarPanel_lambda m_ScrollBarPanel;

	/// <summary> 選択中のアイテムの名前ラベル </summary>
	[SerializeField] private UILabel m_selectItemNameLabel;
	/// <summary> 選択中のアイテムの説明ラベル </summary>
	[SerializeField] private UILabel m_selectItemEffectLabel;

	/// <summary> 選択中のアイテムのテクスチャ </summary>
	[SerializeField] private UISprite m_selectItemTexture;
	/// <summary> 選択中のアイテムのフレームテクスチャ </summary>
	[SerializeField] private UISprite m_selectItemFrameTexture;

	/// <summary> スロットの説明ラベル </summary>
	[SerializeField] private UILabel m_slotItemInfoLabel;

	/// <summary>
	/// Bars in creation order. Each bar's stored index equals its position here, because it is
	/// given m_barList.Count just before it is added.
	/// </summary>
	List<SlotItemBar> m_barList;
	GameObject m_barPrefab;

	ItemInfo m_itemInfo;                                       //装備するアイテムの情報
	ItemElement m_element;                                     //装備するアイテムのマスターデータ
	ItemInfo m_slotItemInfo;                                   //スロット判定の説明があるもの
	int m_slotAttachCount;                                     //装着可能スロット数
	ItemInfo m_selectItemInfo;                                 //選択中のアイテムの情報
	InventoryListResponsePacket.Bag m_Bag;
	string m_elementIconPath;                                  // 属性アイコンパス情報
	/// <summary>
	/// Caller's callback. The close button, the back key, the overweight notice and the check
	/// window's result each invoke it and then destroy this window.
	/// </summary>
	Action<GameConstants.WindowResult> m_result = null;
	ItemDetailWindow.ItemDetailWindowMode m_windowMode;

	/// <summary> フォーカスのコンポーネント </summary>
	UIFocusableComponent m_FocusCom = null;

	/// <summary> ウィンドウ作成 </summary>
	public static SlotItemSelectExec Create(Action<GameConstants.WindowResult> res, ItemInfo slotItemInfo, ItemInfo itemInfo, ItemDetailWindow.ItemDetailWindowMode windowMode, string elementIconPath = null, InventoryListResponsePacket.Bag bag = default) {
		SlotItemSelectExec ret = CommonApiBase.CreateUi("UI/Item", "SlotItemSelect").GetComponent<SlotItemSelectExec>();
		// Init builds the bars from the stored item info, so it must run after the component
		// exists and before the window is used.
		ret.Init(res, slotItemInfo, itemInfo, windowMode, elementIconPath, bag);
		return ret;
	}

	private void Init(Action<GameConstants.WindowResult> res, ItemInfo slotItemInfo, ItemInfo itemInfo, ItemDetailWindow.ItemDetailWindowMode windowMode, string elementIconPath = null, InventoryListResponsePacket.Bag bag = default) {
		m_result = res;
		m_slotItemInfo = slotItemInfo;
		m_itemInfo = itemInfo;
		m_windowMode = windowMode;
		m_Bag = bag;
		m_elementIconPath = elementIconPath;
		UpdateInfo();
	}

	/// <summary> 初期化 </summary>
	 protected override void Awake() {
		base.Awake();

		m_leftTitleLabel.text = StringTable.GetStringTable((StringTable.TableData)363);// "スロット装着"
		m_messageTextLabel.text = StringTable.GetStringTable((StringTable.TableData)364);// "装着する項目を選んで下さい。"

		// Bars report clicks through this handler. A clicked object without a SlotItemBar
		// component is ignored.
		m_ScrollBarPanel.BarClickFunc = (bar) => {
			SlotItemBar slotItemBar = bar.GetComponent<SlotItemBar>();
			if (slotItemBar != null) {
				ChangeSelectItem(slotItemBar.GetBarIndex());
			}
		};

		m_enterButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)363);
		m_closeButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)2);// "戻る"
	}

	private void UpdateInfo() {
		CreateBar();
		SetFocus();
	}

	/// <summary> アイテム欄を作成 </summary>
	private void CreateBar() {
		m_barPrefab = Resources.Load("UI/Item/Prefab/SlotItemBar") as GameObject;
		m_barList = new List<SlotItemBar>();

		//アビリティスロット作成
		for (int element = 0; element < m_itemInfo.weoinResPacket.slot_item_no.Length; element++) {
			int itemNo = m_itemInfo.weoinResPacket.slot_item_no[element];
			if (itemNo > 0) {
				GameObject bar = CommonApiBase.CreatePreUI(m_barPrefab, m_ScrollBarPanel.BarRoot.transform);
				bar.AddComponent<UIDragPanelContents>().draggablePanel = m_ScrollBarPanel.draggablePanel;
				SlotItemBar slotItemBar = bar.GetComponent<SlotItemBar>();
				// The index is assigned before Add, so it matches the bar's position in m_barList
				// and can be passed straight to ChangeSelectItem.
				slotItemBar.SetSlotSelectExec(this, m_barList.Count);
				slotItemBar.SetItem(itemNo);
				m_barList.Add(slotItemBar);
				m_ScrollBarPanel.AddBar(bar);
			}
		}

		//守護精霊スロット作成
		if (m_itemInfo.m_itemKind == 3) {
			// These bars are appended after the ones from weoinResPacket, so their indexes
			// continue the same sequence.
			int[] slot_item = m_itemInfo.clothResPacket.slot_item_no;

			for (int element = 0; element < slot_item.Length; element++) {
				int itemNo = slot_item[element];
				if (itemNo > 0) {
					GameObject bar = CommonApiBase.CreatePreUI(m_barPrefab, m_ScrollBarPanel.BarRoot.transform);
					bar.AddComponent<UIDragPanelContents>().draggablePanel = m_ScrollBarPanel.draggablePanel;
					SlotItemBar slotItemBar = bar.GetComponent<SlotItemBar>();
					slotItemBar.SetSlotSelectExec(this, m_barList.Count);
					slotItemBar.SetItem(itemNo);
					m_barList.Add(slotItemBar);
					m_ScrollBarPanel.AddBar(bar);
				}
			}

		}

		// The first bar is selected by default. With no bars nothing is selected and
		// m_selectItemInfo stays null.
		if (m_barList.Count > 0) {
			ChangeSelectItem(0);
		}
		m_ScrollBarPanel.ScrollReset();
	}

	/// <summary>  選択中アイテム変更 </summary>
	public void ChangeSelectItem(int barIndex) {
		// Out-of-range indexes are ignored. Otherwise every bar is deselected and only the bar
		// whose index matches is reselected and shown.
		if(barIndex < 0) {
			return;
		}
		if (barIndex >= m_barList.Count) {
			return;
		}
		foreach (SlotItemBar bar in m_barList) {
			bar.ChangeSelected(false);
			if (bar.GetBarIndex() == barIndex) {
				bar.ChangeSelected(true);
				SetItem(bar.GetItemInfo());
			}
		}
	}
	/// <summary> アイテムのセット </summary>
	private void SetItem(ItemInfo itemInfo) {
		m_selectItemInfo = itemInfo;

		// The item name fills both the name label and the right-hand title.
		m_selectItemNameLabel.text = m_rightTitleLabel.text = m_selectItemInfo.m_itemName;

		AtlasResources.inst.SetItemSpriteAtlas(m_selectItemTexture, m_selectItemInfo.m_itemTexture);

		// The master item's generalValue1 is the key into the slot buff data. If there is no
		// master entry, the key falls back to 0.
		ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_selectItemInfo.m_itemNo);
		int buffNo;
		if (itemElement != null) {
			buffNo = itemElement.generalValue1;
		} else {
			buffNo = 0;
		}

		SlotBuffElement slotBuffElement = GlobalResources.GLOBAL_RESOURCES.slotBuffData.find(buffNo);
		string addBuffInfo;
		if (slotBuffElement != null) {
			// The buff text gets a leading newline. If there is no buff entry, the slot info label
			// is cleared.
			addBuffInfo = "\n" + slotBuffElement.buff_info_text;
		} else {
			addBuffInfo = string.Empty;
		}

		m_slotItemInfoLabel.text = addBuffInfo;
	}
	/// <summary> 可視化の切り替え </summary>
	public void Exec(bool in_active) {
		// Recursion runs only when the active state actually changes.
		if (this.gameObject.activeInHierarchy != in_active) {
			CommonUtilBase.SetActiveRecursively(this.gameObject, in_active);
		}
	}

	public override void OnChildClick(GameObject component) {
		string buttonName = component.name;
		if (buttonName != null) {
			if (buttonName.Equals("CloseButton")) {
				m_result(GameConstants.WindowResult.Cancel);
				UnityEngine.GameObject.Destroy(this.gameObject);
			} else if (buttonName.Equals("EnterButton")) {
				// In detach mode the enter button does nothing until an item has been selected.
				if (m_windowMode == ItemDetailWindow.ItemDetailWindowMode.SlotDetachItem && m_selectItemInfo == null) {
					return;
				}
				// The window is hidden rather than destroyed while the follow-up windows are open.
				// Their callbacks destroy it later.
				Exec(false);

				if (m_windowMode == ItemDetailWindow.ItemDetailWindowMode.SlotDetachItem) {
					ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_selectItemInfo.m_itemNo);
					ItemElement itemElement2 = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_slotItemInfo.m_itemNo);
					if (itemElement != null && itemElement2 != null) {
						// The weight passed is the selected item's weight minus the slot item's
						// weight, for example 5 - 2 = 3. If CheckItemOver returns false, an OK
						// notice is shown, and closing that notice reports Cancel.
						if (!ItemBagUIManager.m_inst.CheckItemOver(itemElement.weight - itemElement2.weight, 1)) {
							OkWindowExec.Create((res) => {
								m_result(GameConstants.WindowResult.Cancel);
								UnityEngine.GameObject.Destroy(this.gameObject);
							}, StringTable.GetStringTable(StringTable.TableData.ITEM_OVERWEIGHT_TEXT), StringTable.GetStringTable(StringTable.TableData.OK_BUTTON_TEXT));
							return;
						}
					}
				}

				// Forwards whatever result the check window produces, then destroys this hidden
				// window.
				Action<GameConstants.WindowResult> addAction_ = (result) => {
					m_result(result);
					UnityEngine.GameObject.Destroy(this.gameObject);
				};

				// The slot item info, the selected item and the equipped item (m_itemInfo) are
				// passed as three separate arguments to the check window.
				ItemInfo itemInfo = m_slotItemInfo;
				ItemInfo selectItemInfo = m_selectItemInfo;

				int monster_type;
				int? arousal_count;

				// m_Bag is read unconditionally; without a bag the defaults (no monster type, no
				// arousal count) are used.
				monster_type = m_Bag.monster_type;
				arousal_count = m_Bag.arousal_count;

				// The last argument is true only when the arousal count has a value above 0. For
				// example, null or 0 gives false and 2 gives true.
				SlotItemCheckExec.Create(addAction_, itemInfo, selectItemInfo, m_itemInfo, m_windowMode, m_elementIconPath, monster_type, arousal_count.HasValue && arousal_count.GetValueOrDefault() > 0);
			}
		}
	}

	/// <summary> リターンキーが押された処理 </summary>
	public override void OnBackKey() {
		// Behaves the same as the close button.
		m_result(GameConstants.WindowResult.Cancel);
		UnityEngine.GameObject.Destroy(this.gameObject);
	}

	/// <summary> ボタンにフォーカスを置く </summary>
	private void SetFocus() {
		// Vertical focus moves through the bars in order, then the close button, then the enter
		// button.
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.VERTICAL, this.gameObject);
	}

	/// <summary> フォーカスのリストを取得する </summary>
	public List<GameObject> GetFocusObjList() {
		List<GameObject> retList = new List<GameObject>();
		foreach (SlotItemBar slotItemBar in m_barList) {
			retList.Add(slotItemBar.gameObject);
		}
		// The buttons are taken as the parents of their labels.
		retList.Add(m_closeButtonLabel.transform.parent.gameObject);
		retList.Add(m_enterButtonLabel.transform.parent.gameObject);
		return retList;
	}
}
