/*
 * Runs a shop screen for buying back items the player sold earlier. On start it shows a connecting
 * dialog, loads money, weight, bag usage and the sell history from the server, and builds a
 * category select window and a hidden main list window. The main window shows the history
 * filtered, then sorted, in a scrolling list of reused bars; clicking a bar fills the detail,
 * price and preview panes. Buying back asks for confirmation, sends the request, shows the result
 * and, on success, reloads everything. CloseTask destroys both windows and this object and sets
 * the flag read by IsFinish.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BuybackShopController : MonoBehaviour
{
	/// <summary>
	/// Filter choices in pull-down order; selectFilterIndex indexes this array and starts at 0, the
	/// "all items" entry.
	/// </summary>
	private Filter[] filterList;
	private int selectFilterIndex;
	/// <summary>
	/// Sort choices in pull-down order; selectSortIndex starts at 0, the category sort.
	/// </summary>
	private Sort[] sortList;
	private int selectSortIndex;

	/// <summary>
	/// Header totals and the full, unfiltered sell history from the last load; GetSellHistoryInfo
	/// replaces it with a new instance.
	/// </summary>
	private BuybackInfo info;

	private BuybackSelectWindow selectWin;
	private BuybackMainWindow mainWin;
	private ScrollBarList<ShopItemBar> itemBarList;

	/// <summary>
	/// The history entries currently listed, after the selected filter and sort; bar N on screen
	/// shows currentBags[topIndex + N].
	/// </summary>
	private InventoryListResponsePacket.Bag[] currentBags;

	/// <summary>
	/// History entry of the clicked bar, or null when none is chosen; the buyback, detail and
	/// preview handlers do nothing while it is null.
	/// </summary>
	private InventoryListResponsePacket.Bag? selectedItem;

	// 説明表示
	private HelpBookElement helpBookElement;

	//==================================================
	// function
	//==================================================
	public static BuybackShopController Create()
	{
		// Creates a bare GameObject to host the controller; Unity then runs Start on it, which
		// builds the windows.
		var gameobj = new GameObject();
		var comp = gameobj.AddComponent<BuybackShopController>();
		return comp;
	}

	private bool isFinish = false;

	/// <summary>The shop has been closed (its windows destroyed).</summary>
	public bool IsFinish()
	{
		return isFinish;
	}

	// Use this for initialization
	void Awake()
	{
	}

	/// <summary>
	/// Order matters: the windows are filled from info, so both are built only after all server
	/// data has arrived. The main window is hidden so the select window is shown first.
	/// </summary>
	private IEnumerator Start()
	{
		CommonUtil.CreateConnectDialog();
		yield return StartCoroutine(GetSellHistoryInfo());
		InitSelectWin();
		InitMainWin();
		this.mainWin.gameObject.SetActive(false);
		CommonUtil.DeleteConnectDialog();
	}

	/// <summary>
	/// Creates all three requests before waiting on any of them, then yields on each in turn; the
	/// callbacks write into the new info and currentBags.
	/// </summary>
	private IEnumerator GetSellHistoryInfo()
	{
		this.info = new BuybackInfo();
		var coroutines = new List<Coroutine>();
		{
			// 所持金、重量取得
			coroutines.Add(NetManager.inst.ExchangePacket<ChrStatResponsePacket>(dst =>
			{
				this.info.weightCapacity = dst.inMaxWeight;
				this.info.haveMoney = dst.inHaveMoney;
			}, new ChrStatRequestPacket()));
			// インベントリ情報ゲット
			coroutines.Add(CommonApi.GetInventoryItemListStart(obj =>
			{
				info.bagItemCount = obj.inBagItemCount;
				// Carried weight is the sum of count times unit weight, for example 3 items of
				// weight 5 and 1 of weight 20 give 35; item numbers not found in itemData add
				// nothing.
				var weight = 0;

				for (var i = 0; i < obj.inBag.Length; i++)
				{
					var item = GlobalResources.GLOBAL_RESOURCES.itemData.find(obj.inBag[i].itemNo);
					if (item != null)
						weight += obj.inBag[i].itemCount * item.weight;
				}

				this.info.weight = weight;
				this.info.bagFrameCapacity = obj.inBagFrameCount;
			}));
			// 売却履歴情報取得
			coroutines.Add(CommonApi.ListupItemSellHistoryStart(res =>
			{
				this.info.sellHistoryInfo = res;
				// Starts the list as the whole history; DoFiltering later narrows it from
				// info.sellHistoryInfo.dataS.
				currentBags = this.info.sellHistoryInfo.dataS;
			}));
		}

		for (var i = 0; i < coroutines.Count; i++)
		{
			var coroutine = coroutines[i];
			yield return coroutine;
		}
	}

	/// <summary>
	/// Unity's Destroy takes effect at the end of the frame, so this method still finishes and sets
	/// isFinish for callers polling IsFinish.
	/// </summary>
	private void CloseTask()
	{
		if (selectWin)
			Destroy(selectWin.gameObject);
		if (mainWin)
			Destroy(mainWin.gameObject);
		Destroy(this.gameObject);
		isFinish = true;
	}

	private void InitSelectWin()
	{
		var go = CommonApi.CreateUi(GameConstants.UI_ROOT_PATH, "BuybackSelectWindow");
		this.selectWin = go.GetComponent<BuybackSelectWindow>();
		{
			//ヘルプ
			{
				// The help button stays visible only when the content entry for this screen
				// exists, is enabled and names a help book found in helpBookData.
				this.helpBookElement = null;
				var contentElement = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(UiWindowNameEnum.BuybackShop);
				if (contentElement.HasValue && contentElement.Value.isEnable)
				{
					this.helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(contentElement.Value.help_book_id);
				}
				if (helpBookElement == null)
				{
					selectWin.helpBookButton.SetActive(false);
				}
			}

			// テキスト
			selectWin.titleLabel.text = StringTable.GetStringTable(StringTable.TableData.BUYBACK_SELECT_TITLE);
			selectWin.closeButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_BTN_CLOSE);
			selectWin.buttonLabel.text = StringTable.GetStringTable(StringTable.TableData.ITEM_BUYBACK);

			// ボタン押下時
			selectWin.onClickButton += OnClickCategorySelectTask;
			selectWin.onClickCloseButton += CloseTask;
			selectWin.onClickHelpBookButton += OnClickHelpBookButtonTask;
		}
	}

	/// <summary>
	/// The category button only switches to the main window; the list it shows was already built in
	/// InitMainWin.
	/// </summary>
	private void OnClickCategorySelectTask()
	{
		this.selectWin.gameObject.SetActive(false);
		this.mainWin.gameObject.SetActive(true);
	}

	private void OnClickHelpBookButtonTask()
	{
		if (helpBookElement == null)
			return;
		// The select window is hidden while the help content is open and shown again from its
		// callback.
		this.selectWin.gameObject.SetActive(false);
		HelpContentExec.Create((res) =>
		{
			this.selectWin.gameObject.SetActive(true);
		}, helpBookElement);
	}

	private void InitMainWin()
	{
		var go = CommonApi.CreateUi(GameConstants.UI_ROOT_PATH, "BuybackMainWindow");
		this.mainWin = go.GetComponent<BuybackMainWindow>();
		{
			itemBarList = new ScrollBarList<ShopItemBar>();
			itemBarList.Initialize(this.mainWin.scrollPanel);

			// When the preview page has a Model/PreviewPage child, its local position and scale
			// set the preview camera; otherwise the camera setting is left unchanged.
			var previewPage = mainWin.previewPage.transform.Find("Model/PreviewPage");
			if (previewPage)
			{
				mainWin.previewer.SetPreviewCameraSetting(previewPage.localPosition, previewPage.localScale);
			}

			// ボタン
			mainWin.onClickCloseButton += this.OnCloseMainWinTasK;
			mainWin.onClickBuybackButton += this.OnClickBuybackButton;
			itemBarList.BarClickFunc = OnBarClick;

			mainWin.scrollPanel.BarScrollFunc = UpdateBagPanel;
			mainWin.onClickDetailButton += OnClickDetailButton;
			mainWin.onClickPreviewButton += OnClickPreviewButton;

			// Sort and filter tables must exist before DoFiltering, which reads
			// filterList[selectFilterIndex] and then sortList[selectSortIndex].
			InitSortData();
			InitFilterData();
			SetMainWinText();

			CreateSellHistoryBarList();
			DoFiltering(selectFilterIndex);
		}
		UpdateBagPanel(mainWin.scrollPanel.BarRoot.topIndex);
	}

	private void InitSortData()
	{
		var sortNames = new List<string>
		{
			StringTable.GetStringTable(StringTable.TableData.ITEM_SORT_CATEGORY),
			StringTable.GetStringTable(StringTable.TableData.BUYBACK_SELL_LIMIT_DAY_SORT),
		};

		// The same strings fill the pull-down and name the Sort entries; OnSortChange maps a
		// chosen label back to an index by this name, so the first match wins if two labels are
		// equal.
		mainWin.sortPullDownButton.Init(sortNames, OnSortChange);
		sortList = new[]
		{
			new Sort(sortNames[0], SortFilterUtil.BuybackSortKind.CATEGORY),
			new Sort(sortNames[1], SortFilterUtil.BuybackSortKind.LIMIT_TIME)
		};
	}

	private void InitFilterData()
	{
		var filterNames = new List<string>
		{
			StringTable.GetStringTable(StringTable.TableData.ITEM_NAME_ALL),
			StringTable.GetStringTable(StringTable.TableData.ITEM_NAME_USE),
			StringTable.GetStringTable(StringTable.TableData.ITEM_NAME_WEAPON),
			StringTable.GetStringTable(StringTable.TableData.ITEM_NAME_ARMOR),
			StringTable.GetStringTable(StringTable.TableData.AVATAR_NAME_WEAPON),
			StringTable.GetStringTable(StringTable.TableData.AVATAR_NAME_ARMOR),
			StringTable.GetStringTable(StringTable.TableData.ITEM_NAME_COLLECT),
		};

		mainWin.filterPullDownButton.Init(filterNames, OnFilterChange);
		// Entries must stay in the same order as filterNames, since the pull-down label is looked
		// up by name and its index picks the predicate.
		filterList = new[]
		{
			new Filter(filterNames[0], IsAllItem),
			new Filter(filterNames[1], IsUseItem),
			new Filter(filterNames[2], IsWeaponItem),
			new Filter(filterNames[3], IsArmorItem),
			new Filter(filterNames[4], IsAvatarWeaponItem),
			new Filter(filterNames[5], IsAvatarArmorItem),
			new Filter(filterNames[6], IsCollectItem),
		};
	}

	/// <summary>
	/// Fills every static label and the header values from info; it runs again after a buyback so
	/// weight, money and bag counts show the reloaded values.
	/// </summary>
	private void SetMainWinText()
	{
		mainWin.leftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_ITEM_LIST);
		mainWin.rightTitleLabel.text = string.Empty;

		mainWin.weightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.LABEL_WEIGHT);
		// Shown as carried over capacity, for example "35 / 500".
		mainWin.weightValueLabel.text = string.Format("{0} / {1}", info.weight, info.weightCapacity);

		mainWin.haveMoneyTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.LABEL_HAVE_MONEY);
		mainWin.haveMoneyLabel.text = string.Format("{0}", CommonUtil.GetTextOfMoneyAmount(this.info.haveMoney, false));

		mainWin.bagFrameTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.LABEL_BAG);
		mainWin.bagFrameValueLabel.text = string.Format("{0} / {1}", info.bagItemCount, info.bagFrameCapacity);

		mainWin.filterTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.ITEM_CHOICE);
		mainWin.sortTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.ITEM_CATEGORY);

		mainWin.priceTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.BUYBACK_PRICE);
		mainWin.priceLabel.text = string.Format("{0}", 0);

		mainWin.buyButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.USE_ITEM_CATEGORY_BUY);
		mainWin.noEquipLabel.text = StringTable.GetStringTable(StringTable.TableData.ITEM_NO_EQUIP);

		mainWin.closeButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_MENU_BTN_CLOSE);
		mainWin.detailButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ITEM_DETAIL);
		mainWin.previewButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ITEM_PREVIEW);
	}

	/// <summary>
	/// Sizes the bar list to the current entries, scrolls to the top and fills the visible bars.
	/// </summary>
	private void CreateSellHistoryBarList()
	{
		this.itemBarList.SetBarSpaceSize("ShopItemBar", currentBags.Length);
		mainWin.scrollPanel.ScrollReset();
		UpdateBagPanel(mainWin.scrollPanel.BarRoot.topIndex);
	}

	/// <summary>
	/// Also the scroll callback: each bar in list order gets the entry at startIndex plus its
	/// position, and is highlighted when its history index equals the selected one.
	/// </summary>
	public void UpdateBagPanel(int startIndex)
	{
		foreach (var itemBar in itemBarList.list)
		{
			SerBarInfo(itemBar, startIndex);
			var isSelected = selectedItem.HasValue && itemBar.m_ItemStack.HasValue && selectedItem.Value.sellHistoryData.historyIndex == itemBar.m_ItemStack.Value.sellHistoryData.historyIndex;
			itemBar.Select(isSelected);
			++startIndex;
		}
	}

	/// <summary>
	/// Sets the bar's common item data, then copies weapon or armor stats from the history entry
	/// into the packet type that SetWeaponUniqueInfo or SetClothingUniqueInfo takes; other kinds
	/// get no extra data.
	/// </summary>
	private void SerBarInfo(ShopItemBar itemBar, int index)
	{
		var currentBag = currentBags[index];
		// アイテム情報登録
		itemBar.SetItemInfo(currentBag, currentBag.itemNo, currentBag.itemUniqueNo, currentBag.itemCount, false, 0.0f, currentBag.released_character_no, currentBag.uneven_reduce);

		// 特殊情報登録
		var itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(currentBag.itemNo);
		if (itemElement.isWeapon)
		{
			var dst = new ItemInfoWeaponResponsePacket();
			dst.Exp = currentBag.exp;
			dst.slot_cnt = currentBag.slot_cnt;
			dst.weapon_type = currentBag.weapon_type;
			dst.inUniqueNo = currentBag.itemUniqueNo;
			dst.inUpgradeCount = currentBag.upgrade_count;
			dst.inMinATK = currentBag.min_atk;
			dst.inMaxATK = currentBag.max_atk;
			dst.inMinMATK = currentBag.min_magatk;
			dst.inMaxMATK = currentBag.max_magatk;
			dst.adjusted_exp = currentBag.adjusted_exp;
			dst.element_no = currentBag.element;
			dst.slot_cap = currentBag.slot_cap;
			dst.slot_item_no = currentBag.slot_item_no;
			itemBar.SetWeaponUniqueInfo(itemElement, dst);
		}
		else if (itemElement.isArmor)
		{
			var dst = new ItemInfoClothingResponsePacket();
			dst.Exp = currentBag.exp;
			dst.slot_cnt = currentBag.slot_cnt;
			dst.inUniqueNo = currentBag.itemUniqueNo;
			dst.inUpgradeCount = currentBag.upgrade_count;
			dst.inDEF = currentBag.def;
			dst.inMDEF = currentBag.magdef;
			dst.adjusted_exp = currentBag.adjusted_exp;
			dst.element_no = currentBag.element;
			dst.slot_cap = currentBag.slot_cap;
			dst.slot_item_no = currentBag.slot_item_no;
			itemBar.SetClothingUniqueInfo(itemElement, dst);
		}
	}

	/// <summary>
	/// Returns to the select window; the list, filter and sort state are kept for the next time the
	/// main window opens.
	/// </summary>
	private void OnCloseMainWinTasK()
	{
		this.mainWin.gameObject.SetActive(false);
		this.selectWin.gameObject.SetActive(true);
	}

	//========== ---------=========== ---------=========== ---------=========== ---------==========

	private void OnFilterChange(string _name)
	{
		// Unknown labels and choosing the filter already in use are ignored, so the list is not
		// rebuilt needlessly.
		var index = Array.FindIndex(filterList, task => task.filterName == _name);
		if (index < 0)
			return;
		if (index == selectFilterIndex)
			return;
		selectFilterIndex = index;
		DoFiltering(selectFilterIndex);
	}

	/// <summary>
	/// Always filters from the full history in info, not from currentBags, so changing filters
	/// never narrows an already filtered list.
	/// </summary>
	private void DoFiltering(int index)
	{
		// 選択しているフィルタを動かす
		this.currentBags = Array.FindAll(info.sellHistoryInfo.dataS, filterList[index].match);

		itemBarList.SetBarSpaceSize("ShopItemBar", currentBags.Length);
		mainWin.scrollPanel.ScrollReset();
		UpdateBagPanel(mainWin.scrollPanel.BarRoot.topIndex);
		// 検索の次に、ソートを実行する
		DoSort(this.selectSortIndex);
		mainWin.SetFocus(this.itemBarList);

		// With entries, the first bar is clicked so its details fill the panes; with none, the
		// item pane and description are cleared.
		if (itemBarList.listCount > 0)
		{
			// 先頭を選択状態にする
			OnBarClick(this.itemBarList.list[0].gameObject);
		}
		else
		{
			this.mainWin.dispItembar.ItemNone();
			this.mainWin.descriptionLabel.text = string.Empty;
		}

		// These resets run after the first-bar click above, so the price, count and title end
		// cleared, selectedItem ends null, and the detail page is shown with the preview and
		// detail buttons hidden.
		mainWin.priceLabel.text = string.Format("{0}", 0);
		this.mainWin.itemCountLabel.text = "";
		mainWin.rightTitleLabel.text = string.Empty;

		this.selectedItem = null;

		this.mainWin.previewButtonLabel.transform.parent.gameObject.SetActive(false);
		this.mainWin.detailButtonLabel.transform.parent.gameObject.SetActive(false);
		var isPrev = false;
		this.mainWin.previewPage.SetActive(isPrev);
		this.mainWin.previewer.ModelDisp = isPrev;
		this.mainWin.detailInfoPage.SetActive(!isPrev);
	}

	/// <summary>
	/// The "all" filter accepts every entry.
	/// </summary>
	private bool IsAllItem(InventoryListResponsePacket.Bag item)
	{
		return true;
	}

	/// <summary>
	/// Looks up the item data only when the entry has none yet; the lookup fills this predicate's
	/// own copy of the bag, so the flag read after it has an element.
	/// </summary>
	private void SetItemElement(ref InventoryListResponsePacket.Bag item)
	{
		if (item.itemElement == null)
		{
			item.itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(item.itemNo);
		}
	}
	
	private bool IsUseItem(InventoryListResponsePacket.Bag item)
	{
		SetItemElement(ref item);

		return item.itemElement.isUseItem;
	}
	private bool IsCollectItem(InventoryListResponsePacket.Bag item)
	{
		SetItemElement(ref item);

		return item.itemElement.isCollectItem;
	}
	private bool IsWeaponItem(InventoryListResponsePacket.Bag item)
	{
		SetItemElement(ref item);

		return item.itemElement.isWeapon;
	}

	private bool IsArmorItem(InventoryListResponsePacket.Bag item)
	{
		SetItemElement(ref item);

		return item.itemElement.isArmor;
	}

	private bool IsAvatarWeaponItem(InventoryListResponsePacket.Bag item)
	{
		SetItemElement(ref item);

		return item.itemElement.isAvatarWeapon;
	}

	private bool IsAvatarArmorItem(InventoryListResponsePacket.Bag item)
	{
		SetItemElement(ref item);

		return item.itemElement.isAvatarArmor;
	}

	/// <summary>
	/// Unknown labels and choosing the sort already in use are ignored.
	/// </summary>
	private void OnSortChange(string _name)
	{
		var index = Array.FindIndex(sortList, task => task.sortName == _name);
		if (index < 0)
			return;
		if (index == this.selectSortIndex)
			return;
		this.selectSortIndex = index;
		DoSort(this.selectSortIndex);
	}

	/// <summary>
	/// ExecSortItem takes the array by ref and may replace it; the scroll then returns to the top
	/// and the visible bars are refilled in the new order.
	/// </summary>
	private void DoSort(int _index)
	{
		// どのソートをするのか
		SortFilterUtil.ExecSortItem(ref this.currentBags, sortList[_index].kind);

		mainWin.scrollPanel.ScrollReset();
		UpdateBagPanel(mainWin.scrollPanel.BarRoot.topIndex);
	}

	private void OnClickDetailButton()
	{
		if (selectedItem == null)
			return;
		// Returns early instead of hiding the preview when the detail page is already active and
		// the previewPage reference is null.
		if (this.mainWin.detailInfoPage.activeSelf && !this.mainWin.previewPage)
			return;
		this.mainWin.detailInfoPage.SetActive(true);
		this.mainWin.previewPage.SetActive(false);
		this.mainWin.previewer.PreviewEnd();
	}

	/// <summary>
	/// Switches from the detail page to the preview page when needed, then starts the model
	/// preview, using the entry's cached item data or looking it up by item number.
	/// </summary>
	private void OnClickPreviewButton()
	{
		if (selectedItem == null)
			return;
		// プレビュー
		if (this.mainWin.detailInfoPage.activeSelf || !this.mainWin.previewPage)
		{
			this.mainWin.detailInfoPage.SetActive(false);
			this.mainWin.previewPage.SetActive(true);
		}
		ItemElement item = selectedItem.Value.itemElement;
		if (item == null)
			item = GlobalResources.GLOBAL_RESOURCES.itemData.find(selectedItem.Value.itemNo);
		this.mainWin.previewer.PreviewStart(item);
	}

	// バーが選択された.
	private void OnBarClick(GameObject barObject)
	{
		var itembar = barObject.GetComponent<ShopItemBar>();
		if (!itembar)
			return;

		if (this.itemBarList.listCount > 0)
		{
			this.itemBarList.list.ForEach(bar =>
			{
				bar.Select(false);
			});
		}

		this.selectedItem = itembar.m_ItemStack;
		itembar.Select(true);

		SetItemDetailInfo();
	}

	private void SetItemDetailInfo()
	{
		if (selectedItem == null)
		{
			mainWin.dispItembar.ItemNone();
			mainWin.descriptionLabel.text = string.Empty;
			return;
		}

		InventoryListResponsePacket.Bag baginfo = selectedItem.Value;
		ItemElement item = baginfo.itemElement;
		if (item == null)
			item = GlobalResources.GLOBAL_RESOURCES.itemData.find(selectedItem.Value.itemNo);

		// ここは購入と同じで行こう
		var canSell = item.isPrev;
		this.mainWin.previewButtonLabel.transform.parent.gameObject.SetActive(canSell);
		this.mainWin.detailButtonLabel.transform.parent.gameObject.SetActive(canSell);
		var isPrev = this.mainWin.previewPage.activeSelf && item.isPrev;
		this.mainWin.previewPage.SetActive(isPrev);
		this.mainWin.previewer.ModelDisp = isPrev;
		this.mainWin.detailInfoPage.SetActive(!isPrev);
		if (isPrev)
		{
			// Ending and restarting the preview swaps the shown model to the newly selected item.
			this.mainWin.previewer.PreviewEnd();
			this.mainWin.previewer.PreviewStart(item);
		}

		// アイテム説明
		mainWin.dispItembar.SetItemInfo(selectedItem.Value);

		// The price shown is the entry's recorded total sell price.
		this.mainWin.priceLabel.text = string.Format("{0}", CommonUtil.GetTextOfMoneyAmount(selectedItem.Value.sellHistoryData.sellTotalPrice, false));
		// 所持数
		mainWin.itemCountLabel.text = selectedItem.Value.itemCount.ToString();

		mainWin.rightTitleLabel.text = item.jpName;
		// The description and the equip check arrive from a coroutine, so they may update after
		// this method returns.
		StartCoroutine(ItemDescription.SetDescription(res =>
		{
			mainWin.descriptionLabel.text = res.desc;
			//装備可能か
			mainWin.noEquipLabel.enabled = !res.isEquip;
		}, selectedItem.Value));
	}

	/// <summary>
	/// The main window is hidden during confirmation; a refusal shows it again, and an acceptance
	/// runs DoBuybackTask, which shows it at its end.
	/// </summary>
	private void OnClickBuybackButton()
	{
		if (selectedItem == null)
			return;

		mainWin.gameObject.SetActive(false);
		StartCoroutine(IsDoBuyback(res =>
		{
			if (res == false)
			{
				mainWin.gameObject.SetActive(true);
				return;
			}
			StartCoroutine(DoBuybackTask());
		}));
	}

	/// <summary>
	/// Builds a confirmation window from the selected entry and the texts already shown in the item
	/// pane, then waits until that window is destroyed; the result callback is handed to the
	/// window. The local selectedItem hides the field of the same name.
	/// </summary>
	private IEnumerator IsDoBuyback(Action<bool> result)
	{
		// ここから購入画面
		ItemElement itemElement = this.selectedItem.Value.itemElement;
		var selectedItem = this.selectedItem.Value;

		if (selectedItem.itemElement == null)
		{
			itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(selectedItem.itemNo);
		}

		var confirmWin = StStallBuyConfirmWindow.Create();
		var priceText = CommonUtil.GetTextOfMoneyAmount(this.selectedItem.Value.sellHistoryData.sellTotalPrice, false);

		confirmWin.Init(result, itemElement, priceText + StringTable.GetStringTable(StringTable.TableData.UNIT_MONEY), mainWin.dispItembar.ParamLabel.text, mainWin.dispItembar.ItemCountLabel.text, selectedItem.slot_cnt);
		confirmWin.titleLabel.text = StringTable.GetStringTable(StringTable.TableData.BUYBACK_CONFIRM_TITLE);
		confirmWin.messageLabel.text = StringTable.GetStringTable(StringTable.TableData.BUYBACK_CONFIRM);
		// Unity's null comparison turns true once the window object has been destroyed, which ends
		// the wait.
		yield return new WaitWhile(() => confirmWin != null);
	}

	/// <summary>
	/// Sends the buyback for the selected history entry while a connecting dialog is shown, picks
	/// the message for the result, waits for the player to close the result window and, on success,
	/// reloads and rebuilds the screen.
	/// </summary>
	private IEnumerator DoBuybackTask()
	{
		InventoryListResponsePacket.Bag baginfo = selectedItem.Value;
		var isBuyback = false;
		string buybackMessage = null;

		CommonUtil.CreateConnectDialog();

		// Starts as a failure, so the result stays a failure when the callback never sets it; a
		// result not listed below leaves buybackMessage null and isBuyback false.
		var result = ServerApiResult.GAMEAPIRESULT_FAIL;
		yield return CommonApi.ItemSellHistoryBuyback(res =>
		{
			result = res.result;
		}, baginfo.sellHistoryData.historyIndex, baginfo.itemUniqueNo, baginfo.itemNo);

		ItemElement item = GlobalResources.GLOBAL_RESOURCES.itemData.find(baginfo.itemNo);

		switch (result)
		{
			case ServerApiResult.GAMEAPIRESULT_NO_SUCH_ITEMSTACK:
				buybackMessage = StringTable.GetStringTable(StringTable.TableData.ERROR_BUYBACK_ITEM_NOT_FOUND);
				break;
			case ServerApiResult.GAMEAPIRESULT_ITEM_SELL_HISTORY_LACK:
				buybackMessage = StringTable.GetStringTable(StringTable.TableData.ERROR_BUYBACK_SELL_HISTORY_LACK);
				break;
			case ServerApiResult.GAMEAPIRESULT_ITEM_BUYBACK_OVER_LIMIT_TIME:
				buybackMessage = StringTable.GetStringTable(StringTable.TableData.ERROR_BUYBACK_OVER_LIMIT_TIME);
				break;
			case ServerApiResult.GAMEAPIRESULT_TOO_MANY_AMOUNT:
				buybackMessage = StringTable.GetStringTable(StringTable.TableData.ERROR_BUYBACK_ITEM_COUNT_OVER);
				break;
			case ServerApiResult.GAMEAPIRESULT_INVENTRY_WEIGHT_OVER:
				buybackMessage = StringTable.GetStringTable(StringTable.TableData.ERROR_BUYBACK_WEIGHT_OVER);
				break;
			// On success the quest progress is given the item and count, a sound plays and, for
			// use items, the shortcut update is awaited before the dialog closes.
			case ServerApiResult.GAMEAPIRESULT_OK:
				isBuyback = true;
				buybackMessage = string.Format(StringTable.GetStringTable(StringTable.TableData.BUYBACK_COMPLETE), item.jpName, baginfo.itemCount);
				SceneManager.questProgressManager.SetTargetItemInfo(item.itemNo, baginfo.itemCount);
				UISoundManager.PlaySound(UISoundManager.SoundType.Buy);
				if (item.isUseItem)
				{
					yield return StartCoroutine(ShortCutManager.m_inst.ItemShortCutUpdate(item.itemNo));
				}
				break;
		}

		CommonUtil.DeleteConnectDialog();

		// ここから結果
		var resultWin = OkWindowExec.Create(res => { }, StringTable.GetStringTable(StringTable.TableData.BUYBACK_CONFIRM_TITLE), buybackMessage, false, true);
		yield return new WaitWhile(() => resultWin != null);

		// After a buyback the history, totals and list are reloaded; DoFiltering keeps the chosen
		// filter and sort and clears the selection.
		if (isBuyback)
		{
			CommonUtil.CreateConnectDialog();
			yield return StartCoroutine(GetSellHistoryInfo());
			CreateSellHistoryBarList();
			SetMainWinText();
			DoFiltering(selectFilterIndex);
			CommonUtil.DeleteConnectDialog();
		}

		mainWin.gameObject.SetActive(true);
		mainWin.scrollPanel.ScrollReset();
	}

	/// <summary>
	/// A pull-down entry: its label, also the lookup key, and the predicate DoFiltering passes to
	/// Array.FindAll.
	/// </summary>
	private class Filter
	{
		public Filter(string _name, Predicate<InventoryListResponsePacket.Bag> _match)
		{
			this.filterName = _name;
			this.match = _match;
		}

		public string filterName;
		public Predicate<InventoryListResponsePacket.Bag> match;
	}

	/// <summary>
	/// A pull-down entry: its label, also the lookup key, and the sort kind handed to
	/// SortFilterUtil.
	/// </summary>
	private class Sort
	{
		public Sort(string _name, SortFilterUtil.BuybackSortKind _kind)
		{
			sortName = _name;
			kind = _kind;
		}

		public string sortName { get; private set; }
		public SortFilterUtil.BuybackSortKind kind { get; private set; }
	}


	//========== 内部データ ==========
	private class BuybackInfo
	{
		public BuybackInfo()
		{
		}

		public int weight { get; set; }
		public int weightCapacity { get; set; }
		public int bagItemCount { get; set; }
		public int bagFrameCapacity { get; set; }
		public int haveMoney { get; set; }
		public ItemSellHistoryListResponsePacket sellHistoryInfo { get; set; }
	}

}
