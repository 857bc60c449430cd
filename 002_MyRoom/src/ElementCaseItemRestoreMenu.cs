/*
 * Runs the crystal retrieval panel: it lists element-case items a page at a time, shows the chosen
 * item's details, and asks the server to move the chosen item back into the bag. InitInfo builds
 * m_infoItemMetaList from the full or filtered element list, clamps the page and runs
 * PageUpdateTask. PageUpdateTask fetches missing unique info, rebuilds the bars, reselects one and
 * rebuilds keyboard focus. ClickBar records the selection in m_selectItemInfo and m_selectIndex,
 * which ClickOK and later page rebuilds read. m_backEventSkip blocks the back key while a list
 * rebuild or server call is in flight, and ElementCaseManager state changes take over on close or
 * success.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
/*
==============================================================================
クリスタル回収画面
==============================================================================
*/
public class ElementCaseItemRestoreMenu : UiPanelControl {
	/*
	==========================================================================
	インスペクタ変数
	==========================================================================
	*/
	[SerializeField]	UILabel					m_leftTitleLabel;
	[SerializeField]	UILabel					m_rightTitleLabel;
	[SerializeField]	UILabel					m_closeButtonLabel;
	[SerializeField]	UILabel					m_okButtonLabel;
	[SerializeField]	UILabel					m_amountLabel;
	[SerializeField]	ItemDescPanel			m_itemDescPanel;
	[SerializeField]	ScrollBarPanel_lambda			m_ScrollBarPanel;			//!< スクロールバーパネル
	[SerializeField]	BarPageControl			m_BarPageCtrl;
	[SerializeField]	GameObject				m_itemBarBaseCreatePoint;
	[SerializeField]	PullDownListButton		m_PullDownListButton;		//!< 上部選択ボタン
	/*
	==========================================================================
	メンバ変数
	==========================================================================
	*/
	bool								m_backEventSkip;		//!< 裏画面に戻った時に　イベントを無視するフラグ
	/// <summary>
	/// Preview bar created in Awake under m_itemBarBaseCreatePoint; ClickBar fills it with the
	/// selected item and ClickNullBar switches it to no-item mode.
	/// </summary>
	ItemBarBase							m_itemBarBaseObject;
	/// <summary>
	/// Holds only the current page's bars, in creation order; PageUpdateTask clears it, and
	/// ClickBar maps a clicked bar back to its position here.
	/// </summary>
	List<ItemBarBase>					m_BarList = new List<ItemBarBase>();	// 表示できるタスク一覧
	/// <summary>
	/// Absolute index into m_infoItemMetaList, that is the page index times DISP_MAX plus the bar
	/// position; it stays -1 until a bar is clicked.
	/// </summary>
	int									m_selectIndex = -1;						// 選択しているバーのインデックス
	/// <summary>
	/// Item of the last clicked bar, null after ClickNullBar; ClickOK sends its bag unique number,
	/// and bar creation highlights the bar whose unique number matches it.
	/// </summary>
	ElementCaseManager.ElementCaseItemInfo	m_selectItemInfo;
	/// <summary>
	/// Typed as object so cost items and element items can share one list; PageUpdateTask branches
	/// on each entry's runtime type.
	/// </summary>
	List<object>						m_infoItemMetaList = new List<object>();
	/// <summary>
	/// SetFocus destroys the previous component before creating a new one, so only one focus
	/// component drives input at a time.
	/// </summary>
	UIFocusableComponent				m_focusCom;
	/// <summary>
	/// Stored sort/filter choice, reloaded in InitInfo when the new filter sort is on and returned
	/// by GetSortFilterSetting only for SORT_FILTER.
	/// </summary>
	ItemSortFilterWindow.SortFilterSettings m_crystalSortFilterSettings;
	/// <summary>
	/// GetSortFilterSetting maps this to filter settings, and InitInfo skips moving the selected
	/// item to the top while it is SORT_FILTER.
	/// </summary>
	ElementCaseManager.PullDownCategory	m_NowCategory;
	/*
	==========================================================================
	メソッド
	==========================================================================
	*/
	//----------------------------------------------------------------
	// プロトタイプウィンドウ生成
	//----------------------------------------------------------------
	public static ElementCaseItemRestoreMenu Create() {
		// Loads the panel prefab under the UI root by resource path and returns the component on
		// it.
		ElementCaseItemRestoreMenu ret =
				CommonApiBase.CreateUi(
						GameConstants.UI_ROOT_PATH,
						"ElementCase/ElementCaseItemRestoreMenu"
				).GetComponent<ElementCaseItemRestoreMenu>();
		return ret;
	}
	//----------------------------------------------------------------
	// 初期化
	//----------------------------------------------------------------
	protected override void	Awake() {
		base.Awake();
		// These titles are temporary; InitInfo overwrites the left and right titles and the OK
		// label with retrieval texts.
		m_leftTitleLabel .text = string.Format( Module.Get<string>(2689137323u), StringTable.GetStringTable( 58 ) + StringTable.GetStringTable( 4439 ) );
		m_rightTitleLabel.text = StringTable.GetStringTable( 5461 );
		m_closeButtonLabel.text = StringTable.GetStringTable( 2 );
		// バーCreate位置
		m_itemBarBaseObject = ItemBarBase.Create();
		// Parenting first and then zeroing local position and setting unit scale makes the preview
		// sit exactly at the create point whatever its prefab transform was.
		m_itemBarBaseObject	.transform.parent		= m_itemBarBaseCreatePoint.transform;
		m_itemBarBaseObject	.transform.localPosition	= Vector3.zero;
		m_itemBarBaseObject	.transform.localScale		= new Vector3(1.0f, 1.0f, 1.0f);
		// ボタンのコンポーネント追加
		m_closeButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_okButtonLabel.text = StringTable.GetStringTable(5461);
		m_okButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		// Page buttons call PageUpdate, which rebuilds the bars without holding the scroll
		// position.
		m_BarPageCtrl.UpdateFunc	= this.PageUpdate;

		// InitInfo later clamps NowPage to MaxPage, and WindowClose resets it to 1 through
		// PageReset.
		m_BarPageCtrl.NowPage		= 1;

		m_crystalSortFilterSettings = new ItemSortFilterWindow.SortFilterSettings();
		// ALL makes GetSortFilterSetting return a filter with everything switched on.
		m_NowCategory = ElementCaseManager.PullDownCategory.ALL;
	}
	//-------------------------------------------------------------------------
	// 初期化
	//-------------------------------------------------------------------------
	void Start() {
		// Entries follow the order of CatNameDic.Values; PullDownListButtonOnClick maps the chosen
		// text back to a key by matching these same strings.
		if (ElementCaseManager.inst.IsUseNewFilterSort) {
			List<string> categoryNameList = new List<string>();
			foreach (var name in ElementCaseManager.inst.CatNameDic.Values) {
				categoryNameList.Add( name );
			}
			m_PullDownListButton.Init( categoryNameList, this.PullDownListButtonOnClick );
			m_PullDownListButton.PermitSameSelect = true;
		}
	}
	//---------------------------------------------------------------------------------------
	// 初期化
	//---------------------------------------------------------------------------------------
	public IEnumerator InitInfo(bool isReInit) {
		m_amountLabel.text = StringTable.GetStringTable( 4435 );
		// The amount label is the fixed caption followed by the current element item count and the
		// case capacity, filled into a format string.
		m_amountLabel.text += string.Format(
				Module.Get<string>(2264253612u),
				ElementCaseManager.inst.ElementItemList.Length,
				ElementCaseManager.inst.ElementItemListCapacity);

		if (ElementCaseManager.inst.IsUseNewFilterSort) {
			// Reloaded on every call, so the SORT_FILTER category uses the stored settings rather
			// than the empty ones made in Awake.
			m_crystalSortFilterSettings = SortFilterUtil.LoadItemSortFilterSettings(SortFilterUtil.ItemSortFilterUI.ElementCase_Element);
		} else if (m_PullDownListButton != null) {
			// Without the new filter sort the pull-down is removed; Start, GetFocusObjList and the
			// label update below only touch it under IsUseNewFilterSort.
			Destroy(m_PullDownListButton.gameObject);
		}

		m_infoItemMetaList.Clear();

		List<ElementCaseManager.ElementItemInfo> infoItemMetaList;
		infoItemMetaList = new List<ElementCaseManager.ElementItemInfo>();
		bool moveSelectItem = true;
		// GetSortFilterSetting returns null for a category it has no case for, and that falls back
		// to the unfiltered list.
		if (ElementCaseManager.inst.IsUseNewFilterSort && GetSortFilterSetting() != null) {
			var filterList = ElementCaseManager.inst.CreateElementItemFilterList(GetSortFilterSetting());
			infoItemMetaList.AddRange(System.Array.ConvertAll(filterList, item => item));
			// When the user's own sort/filter is active, the pull-down shows a label built from
			// those settings, and the chosen order is kept instead of pulling the selected item to
			// the front.
			if (m_NowCategory == ElementCaseManager.PullDownCategory.SORT_FILTER) {
				m_PullDownListButton.ButtonLabel.text = SortFilterUtil.GetCategoryLabelText(m_crystalSortFilterSettings);
				moveSelectItem = false;
			}
		} else {
			infoItemMetaList.AddRange(System.Array.ConvertAll(ElementCaseManager.inst.ElementItemList, item => item));
		}

		if (moveSelectItem) {
			// 現在の回収したアイテムの位置からページ作成。
			var selectItem = infoItemMetaList.Find(obj => obj.itemUniqueNo == ElementCaseManager.inst.SelectElementItem.itemUniqueNo);
			if (selectItem != null) {
				infoItemMetaList.Remove(selectItem);
				infoItemMetaList.Insert(0, selectItem);
			}
		}
		m_infoItemMetaList.Clear();
		m_infoItemMetaList.AddRange(infoItemMetaList.ConvertAll<object>(item => item));

		m_rightTitleLabel.text = StringTable.GetStringTable( 4441 );
		m_okButtonLabel.text   = StringTable.GetStringTable( 4441 );
		m_leftTitleLabel.text  = string.Format( Module.Get<string>(2689137323u), StringTable.GetStringTable( 5460 ) );

		// The back key is ignored from here until the page rebuild has loaded its data.
		m_backEventSkip = true;
		// MaxPage comes from the entry count and DISP_MAX; the clamp keeps NowPage valid after the
		// list shrinks, for example after retrieving the only item on the last page.
		m_BarPageCtrl.CalcMaxPage(
				m_infoItemMetaList.Count,
				ElementCaseManager.DISP_MAX);
		if (m_BarPageCtrl.NowPage > m_BarPageCtrl.MaxPage) {
			m_BarPageCtrl.NowPage = m_BarPageCtrl.MaxPage;
		}

		// isReInit becomes scrollHold, so a rebuild after retrieval keeps the selection near its
		// old position and restores the scroll value.
		yield return StartCoroutine(PageUpdateTask( m_BarPageCtrl.NowPage, isReInit ));

		m_backEventSkip = false;
	}
	/// <summary>
	/// フィルタソートの初期化、セッティングデータを保存
	/// </summary>
	ItemSortFilterWindow.SortFilterSettings GetSortFilterSetting() {
		// Each fixed category gets fresh settings on every call; only SORT_FILTER returns the
		// stored object itself, so changes to the result also change m_crystalSortFilterSettings.
		// A category without a case yields null.
		ItemSortFilterWindow.SortFilterSettings filterSetting = null;

		switch(m_NowCategory) {
			case ElementCaseManager.PullDownCategory.ALL:
				filterSetting = new ItemSortFilterWindow.SortFilterSettings();
				filterSetting.SetFilterAllON();
				break;
			case ElementCaseManager.PullDownCategory.SORT_FILTER:
				filterSetting = this.m_crystalSortFilterSettings;
				break;
			// The fixed-element sort shows weapons and clothing together, ordered ascending by
			// FixElement.
			case ElementCaseManager.PullDownCategory.FIX_ELEMENT_SORT:
				filterSetting = new ItemSortFilterWindow.SortFilterSettings();
				filterSetting.SetFilterAllOFF();
				filterSetting.WeaponFilterFlg = true;
				filterSetting.ClothFilterFlg = true;
				filterSetting.SortMode = ItemSortFilterWindow.SortFilterSettings.SortKind.FixElement_Asc;
				break;
			case ElementCaseManager.PullDownCategory.WEAPON:
				filterSetting = new ItemSortFilterWindow.SortFilterSettings();
				filterSetting.SetFilterAllOFF();
				filterSetting.WeaponFilterFlg = true;
				break;
			case ElementCaseManager.PullDownCategory.ARMOR:
				filterSetting = new ItemSortFilterWindow.SortFilterSettings();
				filterSetting.SetFilterAllOFF();
				filterSetting.ClothFilterFlg = true;
				break;
		}
		return filterSetting;
	}
	//----------------------------------------------------------------
	// ページアップ次ページ
	//----------------------------------------------------------------
	void PageUpdate(int page) {
		// Started as a coroutine so that PageUpdateTask can wait on its unique-info requests.
		StartCoroutine(PageUpdateTask(page));
	}
	IEnumerator PageUpdateTask(int page, bool scrollHold = false) {
		// Index of the page's first entry; pages start at 1, so with DISP_MAX 10, page 3 covers
		// entries 20 to 29.
		int start				= (page - 1) * ElementCaseManager.DISP_MAX;

		// Captured before the bars are destroyed so it can be restored when scroll is held.
		float holdScrollValue	= m_ScrollBarPanel.ScrollBar.scrollValue;

		m_ScrollBarPanel.AllBarDestroy();
		m_BarList.Clear();
		// The connect dialog stays up while unique info is fetched below, one entry at a time.
		CommonUtilBase.CreateConnectDialog();

		// 表示するアイテムの固有情報を取得
		for (int i = 0;i < ElementCaseManager.DISP_MAX;++i) {
			int dataIdx = start + i;

			// Stops at the end of the list on a partly filled last page.
			if (m_infoItemMetaList.Count <= dataIdx) break;
			object item = m_infoItemMetaList[dataIdx];
			if (item is ElementCaseManager.CostItemInfo) {
				var costItemInfo = item as ElementCaseManager.CostItemInfo;
				// Skips empty bag slots and cost entries whose unique info is already filled, so
				// revisiting a page sends no repeat request.
				if (costItemInfo == null || costItemInfo.Bag.Value.itemNo == 0) continue;
				if (costItemInfo.WeaponInfo != null || costItemInfo.ClothInfo != null) continue;
				// Each request is awaited in turn; the info is stored on the entry only when the
				// callback reports success, otherwise the bar is built without it.
				yield return ElementCaseManager.inst.GetItemUniqueInfo((enable, wepPacket, clothPacket) => {
					if (enable) {
						costItemInfo.WeaponInfo = wepPacket;
						costItemInfo.ClothInfo = clothPacket;
					}
				}, costItemInfo.Bag.Value, null);
			} else if (item is ElementCaseManager.ElementItemInfo) {
				var crystalItemInfo = item as ElementCaseManager.ElementItemInfo;
				// Entries that already hold weapon or cloth info and item number 0 get no unique-info request.
				if (crystalItemInfo == null || !crystalItemInfo.isEmptyItemInfo || crystalItemInfo.ItemNo == 0) continue;
				yield return ElementCaseManager.inst.GetItemUniqueInfo((enable, wepPacket, clothPacket) => {
					if (enable) {
						crystalItemInfo.WeaponInfo = wepPacket;
						crystalItemInfo.ClothInfo = clothPacket;
					}
				}, crystalItemInfo.Bag.Value, null);
			}
		}

		// The back key is re-enabled once data is loaded, before the bars are built.
		m_backEventSkip = false;
		CommonUtilBase.DeleteConnectDialog();

		if (m_infoItemMetaList.Count > 0) {
			for (int i = 0;i < ElementCaseManager.DISP_MAX;++i) {
				int dataIdx = start + i;

				if (m_infoItemMetaList.Count <= dataIdx) break;
				// Only element entries become bars; the page slot i is passed along for the bar
				// name prefix.
				var itemInfo = m_infoItemMetaList[dataIdx] as ElementCaseManager.ElementItemInfo;
				if (itemInfo != null) {
					CreateElementBar(itemInfo, i);
				}
			}

			if (m_BarList.Count > 0) {
				if (scrollHold) {
					// 以前の選択位置に合わせる
					int selectPageIdx = m_selectIndex / ElementCaseManager.DISP_MAX;
					if (selectPageIdx != m_BarPageCtrl.NowPageAsIdx && m_selectIndex % ElementCaseManager.DISP_MAX == 0) {
						m_selectIndex = ElementCaseManager.DISP_MAX - 1;
					} else if (m_selectIndex >= m_infoItemMetaList.Count) {
						m_selectIndex = (m_selectIndex - 1) % ElementCaseManager.DISP_MAX;
					}
					ClickBar(m_BarList[m_selectIndex % ElementCaseManager.DISP_MAX]);

					// A bar size of 1 means the content fits without scrolling, so the held value
					// is dropped and the scroll goes back to 0.
					if(m_ScrollBarPanel.ScrollBar.barSize == 1f)
					{
						m_ScrollBarPanel.ScrollBar.scrollValue = 0;
					}
					else
					{
						m_ScrollBarPanel.ScrollBar.scrollValue = holdScrollValue;
					}
				} else {
					// A fresh list selects the first bar, which after InitInfo's reorder is the
					// manager's selected item when it is present.
					ClickBar(m_BarList[0]);
				}
			}
		} else {
			// An empty list clears the preview and description and hides the OK button.
			ClickNullBar();
		}

		// フォーカス位置設定
		SetFocus();
		m_ScrollBarPanel.ScrollBar.ForceUpdate();
	}

	/// <summary>
	/// Builds one bar for a cost item, names it with the page slot, attaches the entry through
	/// ElementCaseCostItemInfoBar, and highlights it when its case item's bag unique number matches
	/// the selection. ClickBar reads only ElementItemInfoBar, so clicking such a bar does not
	/// change the selection.
	/// </summary>
	void CreateCostItemBar(ElementCaseManager.CostItemInfo costItemInfo, int bar_index) {
		m_ScrollBarPanel.CreateAndSetBar<ItemBarBase>(
			(bar, idx) => {
				bar.SetItem(costItemInfo.Bag.Value);
				if (costItemInfo.WeaponInfo != null) {
					bar.SetWeaponUniqueInfo(costItemInfo.Bag.Value, costItemInfo.WeaponInfo);
				}
				if (costItemInfo.ClothInfo != null) {
					bar.SetClothUniqueInfo(costItemInfo.Bag.Value, costItemInfo.ClothInfo);
				}
				bar.gameObject.AddComponent<ElementCaseCostItemInfoBar>().CostItemInfo = costItemInfo;
				bar.gameObject.name = bar_index + "_" + bar.gameObject.name;
				if (m_selectItemInfo != null) {
					var nowInventoryBagDeta = m_selectItemInfo.Bag;
					var inventoryBagDeta = costItemInfo.ElementCaseItemInfo.Bag;
					if (nowInventoryBagDeta.HasValue && inventoryBagDeta.Value.itemUniqueNo == nowInventoryBagDeta.Value.itemUniqueNo) {
						bar.ChangeSelectColor();
					}
				}
			},
			(list) => {
				// Created bars are appended, so successive calls build m_BarList in page order.
				m_BarList.AddRange(list.ToArray());
			}, 1, ItemBarBase.ResPath, this);
	}

	void CreateElementBar(ElementCaseManager.ElementItemInfo elementItemInfo, int bar_index) {
		m_ScrollBarPanel.CreateAndSetBar<ItemBarBase>(
			(bar, idx) => {
				bar.SetItem(elementItemInfo.Bag.Value);
				if (elementItemInfo.WeaponInfo != null) {
					bar.SetWeaponUniqueInfo(elementItemInfo.Bag.Value, elementItemInfo.WeaponInfo);
				}
				if (elementItemInfo.ClothInfo != null) {
					bar.SetClothUniqueInfo(elementItemInfo.Bag.Value, elementItemInfo.ClothInfo);
				}
				// ClickBar finds the bar's item through this component.
				var itemInfoBar = bar.gameObject.AddComponent<ElementItemInfoBar>();
				itemInfoBar.ElementItemInfo = elementItemInfo;
				ElementCaseUtil.ChangeElementBar(bar, elementItemInfo.ElementCaseItemInfo);
				bar.gameObject.name = bar_index + "_" + bar.gameObject.name;

				// 明示的に選択しているアイテムは色を変える
				if (m_selectItemInfo != null) {
					var nowInventoryBagDeta = m_selectItemInfo.Bag;
					// Keeps the selected item highlighted after a page rebuild; ClickBar repaints
					// all colors when it runs.
					if (nowInventoryBagDeta.HasValue && elementItemInfo.itemUniqueNo == nowInventoryBagDeta.Value.itemUniqueNo) {
						bar.ChangeSelectColor();
					}
				}
			},
			(list) => {
				m_BarList.AddRange(list.ToArray());
			}, 1, ItemBarBase.ResPath, this);
	}

	void ClickBar(ItemBarBase selectBar) {
		// Bars without an ElementItemInfoBar, such as the no-item placeholder and cost item bars,
		// leave the selection unchanged.
		if (selectBar == null) {
			return;
		}
		ElementCaseManager.ElementCaseItemInfo item = null;
		var itemInfoBar						= selectBar.GetComponent<ElementItemInfoBar>();
		if (itemInfoBar != null) {
			item = itemInfoBar.ElementItemInfo.ElementCaseItemInfo;
		}
		if (item == null) {
			return;
		}
		var selectItemId			= selectBar.GetInstanceID();
		// Resets every bar's color and finds the clicked bar by instance ID to store its absolute
		// index; for example bar 3 on page index 2 with DISP_MAX 10 gives 23.
		for (int i = 0;i < m_BarList.Count;++i) {
			m_BarList[i].ChangeNormalColor();
			if (m_BarList[i].GetInstanceID() == selectItemId) {
				m_selectIndex = i + m_BarPageCtrl.NowPageAsIdx * ElementCaseManager.DISP_MAX;
			}
		}
		selectBar.ChangeSelectColor();
		m_itemBarBaseObject.NormalMode();
		m_itemBarBaseObject.SetItem(item.Bag.Value);
		if (item.WeaponInfo != null) {
			m_itemBarBaseObject.SetWeaponUniqueInfo(item.Bag.Value, item.WeaponInfo);
		}
		if (item.ClothInfo != null) {
			m_itemBarBaseObject.SetClothUniqueInfo(item.Bag.Value, item.ClothInfo);
		}
		m_selectItemInfo = item;
		// The OK button is shown only while an item is selected; ClickNullBar hides it.
		m_okButtonLabel.transform.parent.gameObject.SetActive(true);

		ElementCaseUtil.ChangeElementBar(m_itemBarBaseObject, item);
		// The description is built from the full item together with the manager's character and
		// item status packets.
		ItemDescription.ItemDescInfo descInfo = ItemDescription.CreateDescription(item.ToFullItem(), ElementCaseManager.inst.ChrStatPacket, ElementCaseManager.inst.ItemStatusListPacket, true);

		m_itemDescPanel.DescText = descInfo.desc + "\n";
	}

	void ClickNullBar() {
		// Puts the panel into its empty state: it clears the preview, description and selection,
		// adds one placeholder bar with the no-items text and resets the scroll.
		m_itemBarBaseObject.NoItemMode();
		m_itemDescPanel.DescText = string.Empty;
		m_selectItemInfo = null;
		m_ScrollBarPanel.CreateAndSetBar<ItemBarBase>(
			(bar, idx) => {
				return;
			},
			(list) => {
				if (list.Count > 0) {
					list[0].NoItemModeAndSetText(StringTable.GetStringTable( 1699 ));
				}
				m_ScrollBarPanel.ScrollReset(false);
			}, 1, ItemBarBase.ResPath, this);

		m_okButtonLabel.transform.parent.gameObject.SetActive(false);
	}

	IEnumerator ClickOK() {
		// 確認ダイアログ作成
		string okStr;
		string cancelStr;

		// There is nothing to retrieve without a selection.
		if (m_selectItemInfo == null) {
			yield break;
		}
		InventoryListResponsePacket.Bag selectBagData = m_selectItemInfo.Bag.Value;
		// Hiding the panel and blocking the back key keep input away while the request runs.
		m_backEventSkip = true;
		this.gameObject.SetActive(false);
		CommonUtilBase.CreateConnectDialog();
		ServerApiResult result = ServerApiResult.None;
		// 拠点エレメント回収
		yield return CommonApi.ElementCaseOutStart((arg1) => {
			result = arg1;
		}, selectBagData.itemUniqueNo, 1, InventoryType.BAG);
		CommonUtilBase.DeleteConnectDialog();

		okStr = StringTable.GetStringTable( 4441 );
		cancelStr = StringTable.GetStringTable( 4443 );
		// On failure, a stack-limit result gets its own message and any other result gets a
		// generic one; closing that window shows the panel and re-enables the back key.
		if (result != ServerApiResult.GAMEAPIRESULT_OK) {
			// 上限数なら回収 出来ないメッセージを出す
			if (result == ServerApiResult.GAMEAPIRESULT_INVENTRY_STACK_TOO_MANY || result == ServerApiResult.GAMEAPIRESULT_INVENTRY_STACK_OVERFLOW) {
				cancelStr = StringTable.GetStringTable( 2576 );
			} else {
				cancelStr = StringTable.SystemUI1;
			}
			OkWindowExec.Create( (_ret) => {
				m_backEventSkip = false;
				this.gameObject.SetActive( true );
			}, okStr, cancelStr );
			yield break;
		}

		// On success the notice shows cancelStr, still the text set above, and the panel stays
		// hidden while the manager moves to the re-init state.
		UGUI.InformTextWindow.ShowText( cancelStr, true );
		// インベントリを更新
		CommonUtilBase.StartCoroutine(ShortCutManager.m_inst.AllItemShortCutUpdate());
		this.gameObject.SetActive(false);
		// クエストの更新
		SceneManager.questProgressManager.SetTargetItemInfo(m_selectItemInfo.Bag.Value.itemNo, m_selectItemInfo.Bag.Value.itemCount);

		ReInitNpcRestoreWindow();
	}

	void WindowClose() {
		PageReset();
		ElementCaseManager.inst.ChangeState(ElementCaseManager.State.NpcMain);
	}

	// 初期化表示
	void ReInitNpcRestoreWindow() {
		// Hands control to ElementCaseManager's re-init state for the restore item selection.
		ElementCaseManager.inst.ChangeState(ElementCaseManager.State.ReInitNpcRestoreItemSelect);
	}

	//---------------------------------------------------------------------------------------
	// クリック時の処理
	//---------------------------------------------------------------------------------------
	public override void OnChildClick(GameObject component) {
		StartCoroutine(OnClickTask(component));
	}
	IEnumerator	OnClickTask(GameObject component) {
		string name = component.name;
		// Children are told apart by GameObject name: AOk closes and BOk retrieves, while any
		// other child is tried as an item bar.
		if (name == "AOk") {
			WindowClose();
		} else if (name == "BOk") {
			// ClickOK deactivates this panel, and Unity stops coroutines on a GameObject when it
			// is deactivated, so ClickOK runs on CommonUtilBase instead.
			CommonUtilBase.StartCoroutine(ClickOK());
		} else {
			ItemBarBase itemBar = component.GetComponent<ItemBarBase>();
			if (itemBar != null) {
				ClickBar(itemBar);
			}
		}
		yield break;
	}

	// プルダウン選択
	void PullDownListButtonOnClick(string str) {
		// Maps the chosen label back to its category by value; a label matching no entry leaves
		// ALL, and with duplicate names the first match wins.
		ElementCaseManager.PullDownCategory category = ElementCaseManager.PullDownCategory.ALL;
		foreach (var pair in GenericDictionaryExtention.GetEnumerable<ElementCaseManager.PullDownCategory, string>(ElementCaseManager.inst.CatNameDic)) {
			if (pair.Value == str) {
				category = pair.Key;
				break;
			}
		}
		m_NowCategory = category;
		// SORT_FILTER opens the sort/filter window first; other categories rebuild the list at
		// once without holding scroll.
		if (m_NowCategory == ElementCaseManager.PullDownCategory.SORT_FILTER) {
			SortFilterClick();
		} else {
			StartCoroutine(InitInfo(false));
		}
	}

	// フィルタソートクリック
	public void SortFilterClick() {
		ItemSortFilterWindow.SortFilterSettings filterSetting = this.m_crystalSortFilterSettings;
		SortFilterUtil.ItemSortFilterUI fromUI = SortFilterUtil.ItemSortFilterUI.ElementCase_Element;
		// The panel is hidden while the window is open; the callback shows it again and rebuilds
		// the list.
		this.gameObject.SetActive(false);
		ItemSortFilterWindow.CreateCrystalCase( (ItemSortFilterWindow.SortFilterSettings ret) => {
			this.gameObject.SetActive(true);
			ChangeSortFilter(ret);
		}, filterSetting, fromUI);
	}

	// フィルタソート更新
	void ChangeSortFilter(ItemSortFilterWindow.SortFilterSettings settings) {
		// Rebuilds through InitInfo, which reloads the stored sort/filter settings.
		StartCoroutine(InitInfo(false));
	}

	public void PageReset() {
		m_BarPageCtrl.NowPage = 1;
	}

	//-----------------------------------
	// 戻るキー
	//-----------------------------------
	public override void OnBackKey() {
		// The back key does nothing while a rebuild or retrieval is in flight.
		if (m_backEventSkip) return;
		WindowClose();
	}
	// 配下のフォーカス必須オブジェクトリストを返す
	public	GameObject[]	GetFocusObjList() {
		// The list runs pull-down, bars, page controls, description, close, then OK; the bars
		// change with each page, so the list is rebuilt on every SetFocus call.
		List<GameObject>	list = new List<GameObject>();
		if (ElementCaseManager.inst.IsUseNewFilterSort) {
			// ソート選択部
			list.AddRange( m_PullDownListButton.GetFocusObjList() );
		}
		// バー部分はfor文で作成するので不定
		foreach (var bar in m_BarList) {
			list.Add(bar.gameObject);
		}
		// ページ制御ボタン
		list.AddRange( m_BarPageCtrl.GetFocusObjList() );
		// 選択バー詳細
		list.AddRange( m_itemDescPanel.GetFocusObjList() );
		// 閉じるボタン
		list.Add(m_closeButtonLabel.transform.parent.gameObject);
		// OKボタン
		list.Add(m_okButtonLabel.transform.parent.gameObject);

		return list.ToArray();
	}
	// フォーカス位置設定
	void SetFocus() {
		// 以前のコンポネートを除去
		if (m_focusCom != null) {
			// Destroying the old component first keeps a single focus handler after each page
			// rebuild.
			GameObject.Destroy(m_focusCom.gameObject);
		}
		m_focusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList(), UIFocusableComponent.OperationMode.VERTICAL, this.gameObject);
		// Submit on an item bar moves focus to the OK button; submit on any other object is left
		// to the component.
		m_focusCom.onSubmitKeyAction = (GameObject obj) => {
			if (obj != null) {
				// バーならOK
				if (obj.GetComponent<ItemBarBase>() != null) {
					m_focusCom.SelectObject(m_okButtonLabel.transform.parent.gameObject, false);
				}
			}
		};
	}
}
