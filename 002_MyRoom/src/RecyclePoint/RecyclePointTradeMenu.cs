/*
 * Runs a paged shop screen where recycle points are traded for items. Awake loads the shop
 * elements for the default sort and builds the bar list. Start wires up the quantity input and the
 * viewers, then selects the first bar. UpdateBar fills up to ten bars for the current page from
 * choiceShopElementArray, and ClickBar makes one bar the selection, loading its description,
 * quantity limits and point totals. User actions are serialized through the shared isClickTask
 * flag, and the right pane switches between a text detail view and a 3D preview (avatar, pet or
 * furniture), tracked by isDetailMode.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

namespace RecyclePoint
{
	/// <summary>
	/// Button clicks reach this panel through OnChildClick, while bar and page clicks come through
	/// delegates installed in InitScrollBarPanel.
	/// </summary>
	public class RecyclePointTradeMenu : UiPanelControl
	{
		private const string CHECK_BOX_CLICK_FNC_NAME = "ClickCheckBox";

		private const string BAR_PREFAB_PATH = "ui/RecyclePoint/RecyclePointBar";

		private const int MAX_BAR_NUM = 10;

		[SerializeField]
		private UILabel leftTitleLabel;

		[SerializeField]
		private UILabel rightTitleLabel;

		[SerializeField]
		private UILabel closeButtonText;

		[SerializeField]
		private UILabel okButtonText;

		[SerializeField]
		private UILabel notTradeDispText;

		[SerializeField]
		private UILabel sortText;

		[SerializeField]
		private UILabel useRecyclePointText;

		[SerializeField]
		private UILabel useRecyclePointUnitText;

		[SerializeField]
		private UILabel useRecyclePointNumLabel;

		[SerializeField]
		private UILabel possessionRecyclePointText;

		[SerializeField]
		private UILabel possessionRecyclePointUnitText;

		[SerializeField]
		private UILabel possessionRecyclePointNumLabel;

		[SerializeField]
		private UILabel detailButtonText;

		[SerializeField]
		private UILabel previewButtonText;

		[SerializeField]
		private GameObject okButton;

		[SerializeField]
		private GameObject closeButton;

		[SerializeField]
		private GameObject dispDontBuyItemButton;

		[SerializeField]
		private GameObject previewButton;

		[SerializeField]
		private GameObject detailButton;

		[SerializeField]
		private UICheckbox notTradeUnDispItemCheckBox;

		[SerializeField]
		private PullDownListButton changeSortPullDownButton;

		[SerializeField]
		private UISprite previewButtonSprite;

		[SerializeField]
		private UISprite detailButtonSprite;

		[SerializeField]
		private UISprite okButtonSprite;

		[SerializeField]
		private Collider okButtonCollider;

		[SerializeField]
		private Collider previewButtonCollider;

		[SerializeField]
		private GameObject previewRootObj;

		[SerializeField]
		private GameObject detailRootObj;

		[SerializeField]
		private ScrollBarPanel_lambda scrollBarPanel;

		[SerializeField]
		private BarPageControl barPageControl;

		[SerializeField]
		private DispItemBarBase dispItemBar;

		[SerializeField]
		private ItemDescPanel itemDescPanel;

		[SerializeField]
		private CountInput tradeNumInput;

		[SerializeField]
		private GameObject avatarPreviewObject;

		[SerializeField]
		private AvatarPreview avatarPreview;

		[SerializeField]
		private Camera prevCamera;

		[SerializeField]
		private GameObject previewBack;

		[SerializeField]
		private PetViewer petViewer;

		[SerializeField]
		private Transform leftTop;

		[SerializeField]
		private Transform rightButtom;

		[SerializeField]
		private GameObject furnitureCollider;

		/// <summary>
		/// Created in InitViewers, which runs from Start, so it is null until Start has run.
		/// </summary>
		private ModelViewer furnitureViewer;

		/// <summary>
		/// True while an action is in progress; button, bar, page and back-key input are ignored
		/// until the coroutine handling the action clears it.
		/// </summary>
		private bool isClickTask = false;

		/// <summary>
		/// True when the right pane shows the text detail, false when it shows a 3D preview;
		/// InitViewers starts it at true.
		/// </summary>
		private bool isDetailMode = false;

		/// <summary>
		/// Mirrors the checkbox; when set, elements whose needPoint exceeds the possessed points
		/// are hidden from the list and from the page count.
		/// </summary>
		private bool isUnDispNotTradeItem;

		private RecyclePointManager.TradeSortKind nowSortKind;

		private List<string> sortNameList;

		private List<RecyclePointBar> barList;

		/// <summary>
		/// The elements the list is built from; replaced when the sort kind changes or a filter is
		/// applied.
		/// </summary>
		private RecycleShopElement[] choiceShopElementArray;

		/// <summary>
		/// Compared against the clicked bar so that re-clicking the current selection does nothing;
		/// null while nothing is listed.
		/// </summary>
		private GameObject selectedBarObj;

		private RecyclePointBar selectedBar;

		/// <summary>
		/// Server-time snapshot used to decide which elements are buyable, so the page count and
		/// the bar filling judge against the same instant; refreshed in Start and after a trade.
		/// </summary>
		private DateTime dispComparTime;

		/// <summary>
		/// Handed back to the filter window so it reopens with the previous choices.
		/// </summary>
		private ItemSortFilterWindow.SortFilterSettings filterSetting;

		private UIFocusableComponent focus;

		public RecyclePointTradeMenu()
		{
		}

		public static GameObject Create()
		{
			GameObject obj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/RecyclePoint/RecyclePointTradeMenu");
			return obj;
		}

		/// <summary>
		/// Order matters: the element array must be loaded before the bars are built, and CreateBar
		/// fills barList through its callback. The checkbox calls ClickCheckBox by its name string,
		/// so renaming that method breaks the checkbox.
		/// </summary>
		protected override void Awake()
		{
			base.Awake();
			AddRedirectCom();
			notTradeUnDispItemCheckBox.eventReceiver = gameObject;
			notTradeUnDispItemCheckBox.functionName = "ClickCheckBox";
			notTradeUnDispItemCheckBox.isChecked = false;
			nowSortKind = RecyclePointManager.TradeSortKind.Default;
			choiceShopElementArray = RecyclePointManager.instance.GetShopElement(nowSortKind);
			SetText();
			InitScrollBarPanel();
			CreateBar();
		}

		/// <summary>
		/// Quantity is fixed at 1..1 until a bar is selected, and every quantity change recomputes
		/// the cost. isClickTask is set before the first ClickBar so input during that selection is
		/// ignored; ClickBar clears it. SetFocus runs last because it needs the finished barList.
		/// </summary>
		private void Start()
		{
			dispComparTime = SceneManager.serverTimeManager.SeverTime;
			InitChangeSortPullDown();
			scrollBarPanel.ScrollReset();
			tradeNumInput.MaxCnt = 1;
			tradeNumInput.NowCnt = 1;
			tradeNumInput.MinCnt = 1;
			tradeNumInput.CountChangeFunc = delegate (int num)
			{
				UpdateRecyclePointText();
			};
			InitViewers();
			UpdateBar();
			isClickTask = true;
			StartCoroutine(ClickBar(barList[0].gameObject));
			SetFocus();
		}

		private void SetText()
		{
			string stringTable = StringTable.GetStringTable((StringTable.TableData)5517);
			notTradeDispText.text = stringTable;
			string stringTable2 = StringTable.GetStringTable((StringTable.TableData)5510);
			okButtonText.text = stringTable2;
			string stringTable3 = StringTable.GetStringTable((StringTable.TableData)1);
			closeButtonText.text = stringTable3;
			string stringTable4 = StringTable.GetStringTable((StringTable.TableData)5525);
			useRecyclePointText.text = stringTable4;
			string stringTable5 = StringTable.GetStringTable((StringTable.TableData)5506);
			// One unit string serves both the possessed and the used point labels.
			possessionRecyclePointUnitText.text = stringTable5;
			useRecyclePointUnitText.text = stringTable5;
			string stringTable6 = StringTable.GetStringTable((StringTable.TableData)5505);
			possessionRecyclePointText.text = stringTable6;
			string stringTable7 = StringTable.GetStringTable((StringTable.TableData)5515);
			leftTitleLabel.text = stringTable7;
			string stringTable8 = StringTable.GetStringTable((StringTable.TableData)5516);
			rightTitleLabel.text = stringTable8;
			string stringTable9 = StringTable.GetStringTable((StringTable.TableData)5523);
			detailButtonText.text = stringTable9;
			string stringTable10 = StringTable.GetStringTable((StringTable.TableData)5524);
			previewButtonText.text = stringTable10;
		}

		private void AddRedirectCom()
		{
			// Attaches UiComponentControl, pointing back at this panel, to the detail and preview
			// buttons so their clicks are handled here.
			detailButton.AddComponent<UiComponentControl>().panelControll = this;
			previewButton.AddComponent<UiComponentControl>().panelControll = this;
		}

		private void InitChangeSortPullDown()
		{
			RecyclePointManager instance = RecyclePointManager.instance;
			// The pulldown shows the manager's sort names, and the chosen name is forwarded to
			// ChageSort.
			changeSortPullDownButton.Init(instance.GetTradeSortNameList(), delegate (string name)
			{
				ChageSort(ref name);
			});
		}

		public override void OnChildClick(GameObject component)
		{
			if (!isClickTask)
			{
				isClickTask = true;
				StartCoroutine(ClickTask(component));
			}
		}

		[DebuggerHidden]
		private IEnumerator ClickTask(GameObject button)
		{
			// Buttons are told apart by GameObject name, so the four buttons need distinct names.
			// Each handled branch clears isClickTask inside the routine it calls; an unknown
			// button clears it here.
			string buttonName = button.name;
			if (buttonName == closeButton.name)
			{
				ClickCloseButton();
			}
			else if (buttonName == okButton.name)
			{
				yield return CommonUtilBase.StartCoroutine(ClickTradeButton());
			}
			else if (buttonName == previewButton.name)
			{
				yield return CommonUtilBase.StartCoroutine(ClickPreviewButton());
			}
			else if (buttonName == detailButton.name)
			{
				yield return CommonUtilBase.StartCoroutine(ClickDetailButton());
			}
			else
			{
				isClickTask = false;
			}
		}

		public override void OnBackKey()
		{
			// Closing is ignored while another action is running.
			if (!isClickTask)
			{
				ClickCloseButton();
			}
		}

		private void ClickCloseButton()
		{
			// Unity destroys the object at the end of the frame, and OnDestroy then tears down the
			// viewers.
			Destroy(gameObject);
			isClickTask = false;
		}

		[DebuggerHidden]
		private IEnumerator ClickTradeButton()
		{
			// The panel and avatar preview are hidden while the trade runs. The callback restores
			// them, takes a new time snapshot and rebuilds the bars, since point totals and
			// buyability may have changed. It also resets the quantity for the still-selected bar
			// and reloads its preview when in preview mode.
			gameObject.SetActive(false);
			if (!isDetailMode)
			{
				avatarPreviewObject.SetActive(false);
			}
			yield return CommonUtilBase.StartCoroutine(RecyclePointExec.TradePointExec(delegate
			{
				UpdateRecyclePointText();
				gameObject.SetActive(true);
				dispComparTime = SceneManager.serverTimeManager.SeverTime;
				UpdateBar();
				if (selectedBar != null)
				{
					SetNumInputInfo(ref selectedBar);
					if (!isDetailMode)
					{
						SetViewer(selectedBar.item);
					}
				}
			}, selectedBar.ShopElement, tradeNumInput.NowCnt, selectedBar.item));
			isClickTask = false;
		}

		[DebuggerHidden]
		private IEnumerator ClickPreviewButton()
		{
			// Does nothing if already in preview mode. isDetailMode becomes false before the item
			// check, and the pane switches only for items that are avatar-previewable, furniture
			// or pets.
			if (!isDetailMode)
			{
				isClickTask = false;
				yield break;
			}
			isDetailMode = false;
			if (selectedBar.item.isPrev || selectedBar.item.isFurniture || selectedBar.item.isPet)
			{
				CommonUtilBase.SetActiveRecursively(previewRootObj, true);
				ChangeButtonState(false, true);
				CommonUtilBase.SetActiveRecursively(detailRootObj, false);
				SetViewer(selectedBar.item);
			}
			isClickTask = false;
		}

		[DebuggerHidden]
		private IEnumerator ClickDetailButton()
		{
			// Does nothing if already in detail mode. Otherwise it hides all three viewers and
			// shows the detail pane, and the preview button stays enabled only when the selected
			// item has something to preview.
			if (isDetailMode)
			{
				isClickTask = false;
				yield break;
			}
			isDetailMode = true;
			previewRootObj.SetActive(false);
			avatarPreviewObject.SetActive(false);
			petViewer.gameObject.SetActive(false);
			furnitureViewer.is_enabled_preview = false;
			detailRootObj.SetActive(true);
			if (selectedBar != null)
			{
				ChangeButtonState(true, selectedBar.item.isPrev || selectedBar.item.isPet || selectedBar.item.isFurniture);
			}
			isClickTask = false;
		}

		/// <summary>
		/// Reached by name from the checkbox. It rebuilds the bars for the current page, which
		/// UpdateBar clamps if the page no longer exists, and selects the first bar.
		/// </summary>
		private void ClickCheckBox()
		{
			isClickTask = true;
			isUnDispNotTradeItem = notTradeUnDispItemCheckBox.isChecked;
			UpdateBar();
			scrollBarPanel.ScrollReset();
			StartCoroutine(ClickBar(barList[0].gameObject));
		}

		/// <summary>
		/// The parameter shadows the field of the same name. Only the detail branch changes whether
		/// the preview button is enabled.
		/// </summary>
		private void ChangeButtonState(bool isDetailMode, bool isEnablePrev)
		{
			if (isDetailMode)
			{
				detailButtonSprite.spriteName = RecyclePointManager.instance.selectButtonSpriteName;
				detailButtonSprite.color = RecyclePointManager.instance.selectButtonColor;
				previewButtonSprite.spriteName = RecyclePointManager.instance.noneSelectButtonSpriteName;
				previewButtonSprite.color = RecyclePointManager.instance.noneSelectButtonColor;
				SetPreviewButtonEnabel(isEnablePrev);
			}
			else
			{
				detailButtonSprite.spriteName = RecyclePointManager.instance.noneSelectButtonSpriteName;
				detailButtonSprite.color = RecyclePointManager.instance.noneSelectButtonColor;
				previewButtonSprite.spriteName = RecyclePointManager.instance.selectButtonSpriteName;
				previewButtonSprite.color = RecyclePointManager.instance.selectButtonColor;
			}
		}

		private void SetPreviewButtonEnabel(bool isEnabel)
		{
			// A disabled button gets the disabled colour and loses its collider, so it cannot be
			// clicked.
			Color color = ((!isEnabel) ? RecyclePointManager.instance.desableButtonColor : RecyclePointManager.instance.noneSelectButtonColor);
			previewButtonCollider.enabled = isEnabel;
			previewButtonSprite.color = color;
			previewButtonText.color = color;
		}

		private void CreateBar()
		{
			// Builds ten bars from the bar prefab. The per-bar setup delegate is empty, and the
			// completed list is stored in barList.
			scrollBarPanel.CreateAndSetBar<RecyclePointBar>(delegate (RecyclePointBar bar, int idx)
			{
			}, delegate (List<RecyclePointBar> list)
			{
				barList = list;
			}, 10, "ui/RecyclePoint/RecyclePointBar");
		}

		private void InitScrollBarPanel()
		{
			// Bar clicks are ignored while an action runs or when the bar is already selected.
			scrollBarPanel.BarClickFunc = delegate (GameObject bar)
			{
				if (!isClickTask && bar != selectedBarObj)
				{
					isClickTask = true;
					CommonUtilBase.StartCoroutine(ClickBar(bar));
				}
			};
			// A page change rebuilds the bars for the new page, scrolls to the top and selects its
			// first bar.
			barPageControl.UpdateFunc = delegate (int idx)
			{
				if (!isClickTask)
				{
					isClickTask = true;
					UpdateBar();
					scrollBarPanel.ScrollReset();
					CommonUtilBase.StartCoroutine(ClickBar(barList[0].gameObject));
				}
			};
		}

		/// <summary>
		/// Walks the elements once with a cursor that carries over from bar to bar. Each visible
		/// element either counts toward skipNum or fills the next bar. For example, on the second
		/// page startIdx is 10: the first ten visible elements only raise skipNum, the eleventh
		/// fills bar 0, and later ones fill bars 1 onward. Bars left without an element are hidden.
		/// </summary>
		private void UpdateBar()
		{
			if (choiceShopElementArray.Length > 0)
			{
				DateTime nowTime = SceneManager.serverTimeManager.SeverTime;
				int num = GetBuyItemNum(ref dispComparTime);
				barPageControl.CalcMaxPage(num, 10);
				// Clamps the page after the visible count shrinks, such as after a trade or
				// ticking the checkbox.
				if (barPageControl.NowPage > barPageControl.MaxPage)
				{
					barPageControl.NowPage = barPageControl.MaxPage;
				}
				int elementIdx = 0;
				int dispNum = 0;
				int skipNum = 0;
				int startIdx = barPageControl.NowPageAsIdx * 10;
				for (int i = 0; i < barList.Count; i++)
				{
					barList[i].ChangeNormal();
					barList[i].ChangeNormalColor();
					bool isSet = false;
					while (elementIdx < choiceShopElementArray.Length)
					{
						RecycleShopElement element = choiceShopElementArray[elementIdx];
						elementIdx++;
						// The visibility test must match the one in GetBuyItemNum, or the page
						// count will not match the bars that get filled. This loop checks
						// itemID != 0 the way the count does.
						if (!element.CheckBuy(ref dispComparTime) || element.itemID == 0)
						{
							continue;
						}
						if (isUnDispNotTradeItem && element.needPoint > RecyclePointManager.instance.PossessionRecyclePoint)
						{
							continue;
						}
						// Once skipNum reaches startIdx it stops growing, so every later visible
						// element fills a bar.
						if (startIdx <= skipNum)
						{
							barList[i].gameObject.SetActive(true);
							barList[i].NormalMode();
							barList[i].SetProductInfo(ref element, RecyclePointManager.instance.PossessionRecyclePoint, ref nowTime);
							dispNum++;
							isSet = true;
							break;
						}
						skipNum++;
					}
					if (!isSet)
					{
						barList[i].gameObject.SetActive(false);
					}
				}
				// The page has no visible elements, so the screen switches to the empty state.
				if (dispNum <= 0)
				{
					barListNoneItemState();
				}
				// ChangeNormalColor above cleared every highlight, so the selection is highlighted
				// again; the same bar object may now hold a different element.
				if (selectedBar != null)
				{
					selectedBar.ChangeSelectColor();
				}
			}
			else
			{
				barListNoneItemState();
				scrollBarPanel.ScrollReset();
			}
		}

		/// <summary>
		/// Shows a single "no item" entry on the first bar and clears the selection and
		/// description. It sets the page to 1 of 1 and the quantity range to 0..0, disables
		/// trading, and forces the detail view.
		/// </summary>
		private void barListNoneItemState()
		{
			barList[0].gameObject.SetActive(true);
			barList[0].ChangeNormalColor();
			barList[0].NoItemMode();
			for (int i = 1; i < barList.Count; i++)
			{
				barList[i].gameObject.SetActive(false);
			}
			selectedBar = null;
			selectedBarObj = null;
			dispItemBar.ItemNone();
			itemDescPanel.DescText = string.Empty;
			barPageControl.NowPage = 1;
			barPageControl.MaxPage = 1;
			tradeNumInput.MaxCnt = 0;
			tradeNumInput.NowCnt = 0;
			tradeNumInput.MinCnt = 0;
			ChangeButtonState(true, false);
			SetEnableTradeButton(false);
			if (avatarPreviewObject.activeSelf || !isDetailMode)
			{
				avatarPreview.PreviewEnd();
				avatarPreviewObject.SetActive(false);
				furnitureViewer.is_enabled_preview = false;
				petViewer.gameObject.SetActive(false);
			}
			UpdateRecyclePointText();
			CommonUtilBase.StartCoroutine(ClickDetailButton());
		}

		[DebuggerHidden]
		private IEnumerator ClickBar(GameObject clickBar)
		{
			if (selectedBar != null)
			{
				selectedBar.ChangeNormalColor();
			}
			RecyclePointBar bar = clickBar.GetComponent<RecyclePointBar>();
			if (bar.IsNoneBar)
			{
				isClickTask = false;
				ChangeButtonState(true, false);
				yield break;
			}
			selectedBar = bar;
			selectedBarObj = clickBar;
			selectedBar.ChangeSelectColor();
			if (!isDetailMode && (selectedBar.item.isPrev || selectedBar.item.isPet || selectedBar.item.isFurniture))
			{
				SetViewer(selectedBar.item);
			}
			else
			{
				// The pet viewer is not hidden on this branch.
				avatarPreviewObject.SetActive(false);
				furnitureViewer.is_enabled_preview = false;
			}
			DateTime nowTime = SceneManager.serverTimeManager.SeverTime;
			// Limited-time labels on every filled bar are refreshed on each click, so countdowns
			// stay current without a timer.
			for (int i = 0; i < barList.Count; i++)
			{
				if (barList[i].ShopElement != null && barList[i].ShopElement.isLimitedTime)
				{
					barList[i].UpdateLimitedLabel(nowTime);
				}
			}
			yield return CommonUtilBase.StartCoroutine(UpdateDetailInfo(selectedBar));
			SetNumInputInfo(ref selectedBar);
			yield return CommonUtilBase.StartCoroutine(CheckChangeDispState(selectedBar.item));
			UpdateRecyclePointText();
			isClickTask = false;
		}

		/// <summary>
		/// Counts the elements UpdateBar would show, using the same three tests: buyable at the
		/// given time, nonzero itemID, and affordable when the checkbox is set. The result drives
		/// the page count.
		/// </summary>
		private int GetBuyItemNum(ref DateTime nowTime)
		{
			int num = 0;
			for (int i = 0; i < choiceShopElementArray.Length; i++)
			{
				if (choiceShopElementArray[i].CheckBuy(ref nowTime) && choiceShopElementArray[i].itemID != 0 && (!isUnDispNotTradeItem || choiceShopElementArray[i].needPoint <= RecyclePointManager.instance.PossessionRecyclePoint))
				{
					num++;
				}
			}
			return num;
		}

		/// <summary>
		/// Cost is needPoint times quantity. For example, 120 points × 3 = 360 against 300
		/// possessed turns the possessed figure red and disables trading. The `!selectedBar` test
		/// uses Unity's object truth check, which treats a destroyed bar like null.
		/// </summary>
		private void UpdateRecyclePointText()
		{
			int num = 0;
			possessionRecyclePointNumLabel.text = string.Format(StringTable.GetStringTable((StringTable.TableData)5497), RecyclePointManager.instance.PossessionRecyclePoint);
			if (!selectedBar)
			{
				useRecyclePointNumLabel.text = string.Format(StringTable.GetStringTable((StringTable.TableData)5497), num);
				possessionRecyclePointNumLabel.color = Color.white;
				SetEnableTradeButton(false);
			}
			else
			{
				num = selectedBar.needPoint * tradeNumInput.NowCnt;
				useRecyclePointNumLabel.text = string.Format(StringTable.GetStringTable((StringTable.TableData)5497), num);
				bool flag = num <= RecyclePointManager.instance.PossessionRecyclePoint;
				possessionRecyclePointNumLabel.color = ((!flag) ? Color.red : Color.white);
				SetEnableTradeButton(flag);
			}
		}

		/// <summary>
		/// The trade button uses the same enable and disable colouring as the preview button.
		/// </summary>
		private void SetEnableTradeButton(bool isEnable)
		{
			Color color = ((!isEnable) ? RecyclePointManager.instance.desableButtonColor : RecyclePointManager.instance.noneSelectButtonColor);
			okButtonSprite.color = color;
			okButtonText.color = color;
			okButtonCollider.enabled = isEnable;
		}

		[DebuggerHidden]
		private IEnumerator CheckChangeDispState(ItemElement item)
		{
			ChangeButtonState(isDetailMode, item.isPrev || item.isPet || item.isFurniture);
			if (!isDetailMode && !item.isPrev && !item.isPet && !item.isFurniture)
			{
				yield return CommonUtilBase.StartCoroutine(ClickDetailButton());
			}
		}

		[DebuggerHidden]
		private IEnumerator UpdateDetailInfo(RecyclePointBar selectBar)
		{
			// A bag carrying only the item number is built so the shared description routine can
			// be reused for a shop item.
			InventoryListResponsePacket.Bag bag = default(InventoryListResponsePacket.Bag);
			bag.itemNo = selectBar.item.itemNo;
			bag.uneven_reduce = 1;
			yield return ItemDescription.SetDescription(bag, 0, delegate (ItemDescription.ItemDescInfo desc)
			{
				itemDescPanel.DescText = string.Empty;
				// For limited-time elements, the end-date text is placed ahead of the item
				// description.
				if (selectBar.ShopElement.isLimitedTime)
				{
					itemDescPanel.DescText = GetLimitedTimeText(selectBar.ShopElement);
				}
				itemDescPanel.DescText = itemDescPanel.DescText + desc.desc;
				dispItemBar.SetItemDescInfo(desc, selectBar.item);
			}, false, false, false);
			// The name and slot icon are set after the description wait finishes.
			dispItemBar.NameLabel.text = selectBar.item.jpName;
			if (selectBar.item.isEquipUniqueInfo)
			{
				dispItemBar.CommonParts.SetSlotIcon(selectBar.item.slot_cap, 0);
			}
		}

		private string GetLimitedTimeText(RecycleShopElement ele)
		{
			// Fills the string-table format with the element's end year, month, day, hour and
			// minute.
			return string.Format(StringTable.GetStringTable((StringTable.TableData)5491), ele.endDateTime.Year, ele.endDateTime.Month, ele.endDateTime.Day, ele.endDateTime.Hour, ele.endDateTime.Minute);
		}

		private void ChageSort(ref string name)
		{
			// Choosing Filtering always opens the filter window, even if filtering is already
			// active, because it returns before the same-kind check. Reselecting the current sort
			// does nothing. A new sort keeps the current page, and UpdateBar clamps it.
			RecyclePointManager.TradeSortKind tradeSortKind = RecyclePointManager.instance.StringToTradeSortKind(ref name);
			if (tradeSortKind == RecyclePointManager.TradeSortKind.Filtering)
			{
				ClickFilter();
				return;
			}
			if (nowSortKind == tradeSortKind)
			{
				return;
			}
			choiceShopElementArray = RecyclePointManager.instance.GetShopElement(tradeSortKind);
			nowSortKind = tradeSortKind;
			UpdateBar();
			scrollBarPanel.ScrollReset();
			StartCoroutine(ClickBar(barList[0].gameObject));
		}

		private void ClickFilter()
		{
			// The panel and any preview are hidden while the filter window is open. Its callback
			// restores them, stores the settings, loads the filtered elements and marks the sort
			// kind as Filtering.
			gameObject.SetActive(false);
			if (!isDetailMode)
			{
				previewRootObj.SetActive(false);
				avatarPreviewObject.SetActive(false);
				furnitureViewer.is_enabled_preview = false;
			}
			ItemSortFilterWindow.CreateNameSearch(delegate (ItemSortFilterWindow.SortFilterSettings settingData)
			{
				gameObject.SetActive(true);
				scrollBarPanel.ScrollReset();
				previewRootObj.SetActive(!isDetailMode);
				filterSetting = settingData;
				choiceShopElementArray = RecyclePointManager.instance.GetFilteringShopElementList(filterSetting);
				nowSortKind = RecyclePointManager.TradeSortKind.Filtering;
				UpdateBar();
				StartCoroutine(ClickBar(barList[0].gameObject));
			}, filterSetting, SortFilterUtil.ItemSortFilterUI.None);
		}

		private void InitViewers()
		{
			// The preview camera is placed at the sum of the local positions of the panel, the
			// preview root and the backdrop, and sized by the backdrop's scale.
			Vector3 previewPos = transform.localPosition + previewRootObj.transform.localPosition + previewBack.transform.localPosition;
			CommonUtil.SetPreviewCameraSetting(prevCamera, previewPos, previewBack.transform.localScale);
			isDetailMode = true;
			previewRootObj.SetActive(false);
			detailRootObj.SetActive(true);
			ChangeButtonState(isDetailMode, false);
			petViewer.transform.localPosition = Vector3.zero;
			furnitureViewer = ModelViewer.Create(previewRootObj, leftTop, rightButtom, furnitureCollider);
		}

		/// <summary>
		/// Shows exactly one viewer, checking in the order furniture, then pet, then avatar, and
		/// hides the other two. The avatar preview is ended before being restarted with the new
		/// item.
		/// </summary>
		private void SetViewer(ItemElement element)
		{
			if (!element.isFurniture)
			{
				if (!element.isPet)
				{
					petViewer.gameObject.SetActive(false);
					furnitureViewer.is_enabled_preview = false;
					avatarPreviewObject.SetActive(true);
					avatarPreview.PreviewEnd();
					avatarPreview.PreviewStart(element);
					return;
				}
				furnitureViewer.is_enabled_preview = false;
				avatarPreviewObject.SetActive(false);
				petViewer.gameObject.SetActive(true);
				// The pet data is looked up by the item's generalValue1.
				PetsElement pete = GlobalResources.GLOBAL_RESOURCES.petsData.find(element.generalValue1);
				petViewer.Init(pete);
			}
			else
			{
				petViewer.gameObject.SetActive(false);
				avatarPreviewObject.SetActive(false);
				furnitureViewer.is_enabled_preview = true;
				// The furniture preview is built from the item number and the manager's room size.
				MyRoomFurnitureStatusPreveiwInfo myRoomFurnitureStatusPreveiwInfo = new MyRoomFurnitureStatusPreveiwInfo(element.itemNo, RecyclePointManager.instance.MyRoomSize);
				furnitureViewer.PreviewStart(myRoomFurnitureStatusPreveiwInfo.preview_starter);
			}
		}

		/// <summary>
		/// Ends the avatar preview, then destroys its object; the pet viewer releases its model.
		/// </summary>
		private void DestroyViewer()
		{
			if (avatarPreviewObject != null)
			{
				avatarPreview.PreviewEnd();
				avatarPreview = null;
				Destroy(avatarPreviewObject);
			}
			if (petViewer != null)
			{
				petViewer.DestroyModel();
			}
		}

		/// <summary>
		/// The maximum falls back to 1 when the possible count is 0 or less. For example, a count
		/// of 0 gives 1..1, and a count of 5 gives 1..5. The quantity always restarts at 1.
		/// </summary>
		private void SetNumInputInfo(ref RecyclePointBar bar)
		{
			int possibleTradeNum = RecyclePointManager.instance.GetPossibleTradeNum(bar.item);
			tradeNumInput.MaxCnt = ((possibleTradeNum > 0) ? possibleTradeNum : 1);
			tradeNumInput.NowCnt = 1;
			tradeNumInput.MinCnt = 1;
		}

		private void OnDestroy()
		{
			DestroyViewer();
		}

		private void SetFocus()
		{
			// Needs barList, so it must run after CreateBar.
			focus = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, gameObject);
		}

		private List<GameObject> GetFocusObjList()
		{
			List<GameObject> list = new List<GameObject>();
			list.Add(notTradeUnDispItemCheckBox.gameObject);
			list.AddRange(changeSortPullDownButton.GetFocusObjList());
			// All ten bars are added, including hidden ones.
			for (int i = 0; i < barList.Count; i++)
			{
				list.Add(barList[i].gameObject);
			}
			list.Add(barPageControl.LeftArrowObject);
			list.Add(barPageControl.PageInputObject);
			list.Add(barPageControl.RightArrowObject);
			list.Add(detailButton);
			list.Add(previewButton);
			list.Add(tradeNumInput.UpArrowObj);
			list.Add(tradeNumInput.DownArrowObj);
			list.Add(okButton);
			list.Add(closeButton);
			return list;
		}
	}
}
