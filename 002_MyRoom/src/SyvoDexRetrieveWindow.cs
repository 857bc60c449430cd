/*
 * Shows SyvoDex entries as a paged list drawn into a fixed pool of ten reusable bars, shows the
 * picked entry's item name and description, and sends a retrieve request for the picked entry.
 * Create builds the window and attaches the manager and result callback. Awake fills the labels,
 * builds the bar pool and hooks page changes and bar clicks. Start runs Init, which refreshes
 * player status over the network, reloads the list and redraws the bars, and then sets up focus
 * navigation. Button clicks go through OnChildClick into the OnClickTask coroutine. isTaskRun and
 * manager.IsWait stop new clicks while either is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SyvoDexRetrieveWindow : UiPanelControl
{
	//=========================================================================
	//メンバ変数宣言

	private SyvoDexUIManager manager;

	[SerializeField]
	private UILabel leftTitleLabel;

	[SerializeField]
	private UILabel rightTtitleLabel;

	[SerializeField]
	private UILabel closeButtonLabel;

	[SerializeField]
	private UILabel retieveButtonLabel;

	[SerializeField]
	private UILabel retieveDescLabel;

	[SerializeField]
	private GameObject retrieveButtonObj;

	[SerializeField]
	private GameObject closeButtonObj;

	[SerializeField]
	private BarPageControl barPageCtrl;

	[SerializeField]
	private ItemDescPanel itemDescPanel;

	[SerializeField]
	private ScrollBarPanel_lambda scrollBarPanel;

	[SerializeField]
	private UIViewport draggableCamera;

	private List<SyvoDexInfoBar> barList;
	private GameObject m_BarPrefab;
	/// <summary>
	/// MAX_BAR_COUNT is both the size of the bar pool and the number of entries on one page. Drag
	/// scrolling is turned on only when at least DRAGGABLE_BAR_COUNT entries remain from the start
	/// of the current page.
	/// </summary>
	private readonly int MAX_BAR_COUNT = 10;
	private readonly int DRAGGABLE_BAR_COUNT = 4;
	private readonly string CREATE_BAR_PREFAB_NAME = "CreateSyvoDexBar";

	private List<SyvoDexUIManager.SyvoDexData> selectList;

	private List<GameObject> focusList;
    private List<GameObject> itemDetailList;
    private GameObject[] a_page_ctrl;
    /// <summary>
    /// These hold the index range of the bars inside focusList. GetFocusObjList sets them, and they
    /// stay -1 until it runs.
    /// </summary>
    private int barListCountStart = -1;
	private int barListCountEnd = -1;

    private SyvoDexInfoBar selectBar;
    private SyvoDexUIManager.SyvoDexData? selectBag;
	/// <summary>
	/// Holds the absolute index in selectList of the last clicked bar. For example, page 2 with bar
	/// slot 3 gives 13. UpdateBar(true) reads it to restore the selection after a reload.
	/// </summary>
	private int selectBagPegeNum;

    private System.Action<GameConstants.WindowResult> result;
	private UIFocusableComponent focusCom;
	private UIFocusableComponent detailFocusCom;

	private bool isUpdateInfo = false;
    /// <summary>
    /// Set while OnClickTask runs. OnChildClick and ClickBar return early while it is true.
    /// </summary>
    private bool isTaskRun = false;

    //=========================================================================
    // static (生成)メソッド

    public static SyvoDexRetrieveWindow Create(System.Action<GameConstants.WindowResult> res)
	{
		SyvoDexRetrieveWindow com =
			CommonApiBase.CreateUi("Windows_SyvoDex", "SyvoDexRetrieveWindow").GetComponent<SyvoDexRetrieveWindow>();

        // Init uses manager and Close uses result, so both are set here before Start runs.
        com.manager = SyvoDexUIManager.inst;
        com.result = res;

		CommonApiBase.AddDeleteUIObject(com.gameObject);
		return com;
	}

	protected override void Awake()
	{
		base.Awake();

		//============================================
		//UI初期化

		leftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.STR_MARKET_TITLE);
		rightTtitleLabel.text = StringTable.GetStringTable(StringTable.TableData.STR_MARKET_TITLE);
		closeButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.STR_COMMON_CLOSE);
		retieveButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.STR_MARKET_BONUS_GET_BONUS);
		retieveDescLabel.text = StringTable.GetStringTable(StringTable.TableData.STR_MARKET_DESCRIPTION);

		// Looks up the close button by name in the scene, then its child camera, and makes the
		// drag viewport follow that camera. If either is missing, the viewport keeps its
		// serialized settings.
		GameObject _closeBtn = GameObject.Find("closeButton");
		if (_closeBtn != null)
		{
			Transform _baseTransform = _closeBtn.transform;
			Transform _cameraTransform = _baseTransform.Find("UICamera");
			if (_cameraTransform != null)
			{
				Camera _cameraComponent =
					_cameraTransform.gameObject.GetComponent<Camera>();
				draggableCamera.sourceCamera = _cameraComponent;

				//Campera の設定を Dragable Panel の親である canmera と同じにしてやる
				draggableCamera.fullSize = _cameraComponent.orthographicSize / _cameraComponent.rect.height;
			}
		}

		barList = new List<SyvoDexInfoBar>();
		m_BarPrefab = Resources.Load(CREATE_BAR_PREFAB_NAME) as GameObject;
		CreateBar();

		// A page change clears the selection first. UpdateBar without scrollHold then picks the
		// first bar of the new page and resets the scroll.
		barPageCtrl.UpdateFunc = (page) =>
		{
			if (selectBar != null)
			{
				selectBar.ChangeColor(false);
			}
			selectBar = null;
			selectBag = null;
			UpdateBar();
		};

		// Bar clicks are ignored while Init is reloading the list.
		scrollBarPanel.BarClickFunc = (bar) =>
		{
			if (isUpdateInfo == true)
			{
				return;
			}
			ClickBar(bar);
		};
	}

	//通信待機用たち
	private IEnumerator Start()
	{
		//アイテム情報を初期化
		yield return StartCoroutine(Init());


		//フォーカス情報を設定
		SetFocus();

		// On the first run detailFocusCom is created by SetFocus after Init, so Init's own check
		// finds null. This line disables the detail focus once it exists, and it stays off until a
		// bar is submitted.
		if (detailFocusCom != null)
		{
			detailFocusCom.enabled = false;
		}
	}

	public IEnumerator Init()
	{
		if (detailFocusCom != null)
		{
			detailFocusCom.enabled = false;
		}

		if (selectBar != null)
		{
			selectBar.ChangeColor(false);
		}
		selectBar = null;
		selectBag = null;

		// isUpdateInfo blocks bar clicks through BarClickFunc for the whole reload, including the
		// network wait.
		isUpdateInfo = true;

		//アイテム情報を更新
		CommonUtilBase.CreateConnectDialog();
		yield return NetManager.inst.ExchangePacket<ChrStatResponsePacket>(obj => PlayerController.inst.playerStatus.UpdateStatus(obj), new ChrStatRequestPacket());

		selectList = manager.GetSyvoDexData();
		barPageCtrl.CalcMaxPage(selectList.Count, MAX_BAR_COUNT);
		// If the list got shorter, the current page may now be past the last page, so it is pulled
		// back.
		if (barPageCtrl.NowPage > barPageCtrl.MaxPage)
		{
			barPageCtrl.NowPage = barPageCtrl.MaxPage;
		}
		UpdateBar(true);

		CommonUtilBase.DeleteConnectDialog();

		isUpdateInfo = false;
	}

	/// <summary>
	/// Runs once. It creates MAX_BAR_COUNT bars under the scroll root, makes each one draggable and
	/// hides it. UpdateBar later shows and fills them for each page.
	/// </summary>
	private void CreateBar()
	{
		SyvoDexInfoBar itemComponent;
		for (int j = 0; j < MAX_BAR_COUNT; j++)
		{
			itemComponent = CommonApiBase.CreatePreUI(m_BarPrefab, scrollBarPanel.BarRoot.transform).GetComponent<SyvoDexInfoBar>();

			//孫の名称を分かりやすくしとく
			itemComponent.gameObject.name = "SyvoDex Bar [" + j + "]";

			//ドラッグパネルに設定しておく
			UIDragPanelContents barDragComponent =
				itemComponent.gameObject.AddComponent<UIDragPanelContents>();
			barDragComponent.draggablePanel = scrollBarPanel.draggablePanel;

			//アイテムリストにこれを追加しておく
			scrollBarPanel.AddBar(itemComponent.gameObject);

			//非アクティベートしとく
			itemComponent.gameObject.SetActive(false);

			barList.Add(itemComponent);
		}

		scrollBarPanel.BarRoot.Reposition();
	}


	private void UpdateBar(bool scrollHold = false)
	{
		// Page 3 gives topBagNum 20. With 23 entries, 3 remain, so isOn is false and
		// enableBarCount is 3.
		int topBagNum = (barPageCtrl.NowPage - 1) * MAX_BAR_COUNT;

		bool isOn = (this.selectList.Count - topBagNum) >= DRAGGABLE_BAR_COUNT;

		int enableBarCount =
			Mathf.Clamp(this.selectList.Count - topBagNum, 0, MAX_BAR_COUNT);

		barPageCtrl.CalcMaxPage(this.selectList.Count, MAX_BAR_COUNT);


		for (int i = 0; i < MAX_BAR_COUNT; i++)
		{
			int bagNum = topBagNum + i;

			barList[i].GetComponent<UIDragPanelContents>().enabled = isOn;

			if (bagNum >= this.selectList.Count)
			{
				// When the list is empty on the first page, bar 0 stays visible in off mode, which
				// ClickBar ignores, and the other bars are hidden.
				if (bagNum == 0)
				{
					barList[i].gameObject.SetActive(true);
					barList[i].SetOffMode();
				}
				else
				{
					barList[i].gameObject.SetActive(false);
				}
				continue;
			}
			barList[i].gameObject.SetActive(true);

			ItemData _itemData = GlobalResources.GLOBAL_RESOURCES.itemData;
			ItemElement _itemElement;

			_itemElement = _itemData.find(this.selectList[bagNum].bag.itemNo);
			if (_itemElement == null)
			{
				// If the item master data has no entry for itemNo, the bar stays active but keeps
				// whatever it showed before.
				continue;
			}

			barList[i].SetBag(this.selectList[bagNum].bag);
			barList[i].SerialCode = this.selectList[bagNum].serialCode;
			barList[i].SetLabel(_itemElement.JpNameWithColor, string.Empty);
			barList[i].SetEquipMark(false, string.Empty, Color.white, Color.white);
		}


		update_button_link();

		// By default the first bar is picked and the scroll is set to 0.001. With scrollHold and a
		// non-empty list, the earlier slot is picked again. If that index is now past the end, the
		// last enabled bar is picked instead. For example, index 10 with 10 entries left: the page
		// is clamped to 1 and the slot is 0, so the scroll goes to 1 and bar 9 is picked.
		int selectBarPos = 0;
		float scrollValue = 0.001f;
		if (scrollHold == true && this.selectList.Count > 0)
		{
			if (isOn)
			{
				scrollValue = scrollBarPanel.ScrollBar.scrollValue;
			}

			selectBarPos = this.selectBagPegeNum % MAX_BAR_COUNT;

			if (this.selectList.Count - 1 < this.selectBagPegeNum)
			{
				if (selectBarPos == 0)
				{
					scrollValue = 1f;
				}
				selectBarPos = enableBarCount - 1;
			}
		}

		// This ClickBar call does nothing while isTaskRun is set. That is why OnClickTask clears
		// the flag around its UpdateBar call.
		ClickBar(barList[selectBarPos].gameObject);
		scrollBarPanel.ScrollReset();
		scrollBarPanel.ScrollBar.scrollValue = scrollValue;
	}

	/// <summary>
	/// Selects a bar. It returns early while the manager is waiting, while a task runs, for
	/// off-mode bars, and for items missing from the master data. Otherwise it highlights the bar,
	/// stores a copy of its bag and serial code as selectBag, and fills the right-hand panel.
	/// </summary>
	private void ClickBar(GameObject obj)
	{
		if (manager.IsWait)
		{
			return;
		}
		if (isTaskRun == true)
		{
			return;
		}

		SyvoDexInfoBar bar = obj.GetComponent<SyvoDexInfoBar>();
		if (bar == null)
		{
			return;
		}

		if (bar.IsOffMode)
		{
			return;
		}

		//bag 情報
		InventoryListResponsePacket.Bag _nowBag = bar.Bag;

		//item マスターデータ
		ItemElement _itemElement;
		ItemData _itemData = GlobalResources.GLOBAL_RESOURCES.itemData;

		_itemElement = _itemData.find(_nowBag.itemNo);
		if (_itemElement == null)
		{
			return;
		}

		manager.IsWait = true;

		if (selectBar != null)
		{
			selectBar.ChangeColor(false);
		}
		bar.ChangeColor(true);

		SyvoDexUIManager.SyvoDexData _marketData = new SyvoDexUIManager.SyvoDexData();
		_marketData.bag = bar.Bag;
		_marketData.serialCode = bar.SerialCode;
		selectBag = _marketData;

		selectBar = bar;

		for (int i = 0; i < MAX_BAR_COUNT; i++)
		{
			if (bar != barList[i])
			{
				continue;
			}

			// The absolute index is found from the bar's slot in the pool. For example, page 2 and
			// slot 4 give 14.
			selectBagPegeNum = ((barPageCtrl.NowPage - 1) * MAX_BAR_COUNT) + i;
			break;
		}

		rightTtitleLabel.text = _itemElement.jpName;
		itemDescPanel.DescText = _itemElement.jpDescription +
								 StringTable.GetStringTable(StringTable.TableData.STR_COMMON_NEWLINE) +
								 ItemBagUIManager.ItemStatusText(_itemElement, null, null, null, null);

		manager.IsWait = false;
	}

	/// <summary>
	/// A click counts only if the clicked object has an enabled Collider. isTaskRun is set before
	/// the coroutine starts, and the callback sets it back to the value OnClickTask passes.
	/// </summary>
	public override void OnChildClick(GameObject component)
	{
		if (isTaskRun == true)
		{
			return;
		}
		if (manager.IsWait)
		{
			return;
		}

		//コライダーを持っていなければ何もしない
		if (!component.GetComponent<Collider>().enabled)
		{
			return;
		}

		isTaskRun = true;
		StartCoroutine(OnClickTask((bool result) => {
			isTaskRun = result;
		}, component));
	}

	//Closeボタンの処理
	private void Close()
	{
		CommonUtilBase.DeleteConnectDialog();

		//通知の開始
		CommonApi.ActionInspectionNotifyStart();
		//ウィンドウを消す
		result.Invoke(GameConstants.WindowResult.Cancel);

		// The result callback has already run by this point, because the window is destroyed right
		// away.
		Object.DestroyImmediate(this.gameObject);
	}

	public override void OnBackKey()
	{
		Close();
	}

	/// <summary>
	/// Builds two focus sets: the main set over the description panel, retrieve button, bars, page
	/// controls and close button, and a detail set. GetDetailFocusObjList calls GetFocusObjList
	/// again, which reassigns focusList, a_page_ctrl and the bar index range.
	/// </summary>
	private void SetFocus()
	{
		focusCom =
			UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(),
												   UIFocusableComponent.OperationMode.NORMAL,
												   this.gameObject);

		focusCom.onSubmitKeyAction = delegate (GameObject obj)
		{
			// Submitting on a bar moves focus into the description panel, which is otherwise
			// kept disabled.
			if (obj != null && obj.GetComponent<SyvoDexInfoBar>() != null)
			{
				detailFocusCom.enabled = true;
				detailFocusCom.SelectReset();
				// itemDetailList[1] is the second entry of the full focus list, which starts with
				// the description panel's focus objects.
				detailFocusCom.SelectObjectWithCheck(itemDetailList[1]);
			}
		};

		focusCom.disableDefaultLRMove = true;
		this.focusCom.SetCancelButtonChange(closeButtonObj);

		focusCom.defaultMoveIgnoreCond = (GameObject _selobj) =>
		{
			// Default movement is skipped for objects placed after the bars, that is the page
			// controls and the close button. Those use the explicit links built in
			// update_button_link.
			int index = focusList.IndexOf(_selobj);
			return barListCountEnd <= index;
		};
		// Earlier UpdateBar calls ran while focusCom was still null, so the links are built here
		// for the first time.
		update_button_link();

		detailFocusCom =
			UIFocusableComponent.CreateAndSetFocus(GetDetailFocusObjList().ToArray(),
												   UIFocusableComponent.OperationMode.NORMAL,
												   this.gameObject);

		detailFocusCom.disableDefaultMove = true;
		detailFocusCom.enableDisabledColMove = true;
		// The two links send every direction from each of the first two detail entries to the
		// other one.
		detailFocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(itemDetailList[0], itemDetailList[1], itemDetailList[1], itemDetailList[1], itemDetailList[1]));
		detailFocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(itemDetailList[1], itemDetailList[0], itemDetailList[0], itemDetailList[0], itemDetailList[0]));

		detailFocusCom.onCancelKeyAction = () =>
		{
			detailFocusCom.enabled = false;
		};
	}

	/// <summary>
	/// Rebuilds the explicit focus links after each redraw. The loop leaves obj on the first active
	/// bar and target on the last one. The last bar and the middle page control are handed to
	/// FormatPageCtrl, and extra links join that control, bar 0 and the close button.
	/// </summary>
	private void update_button_link()
	{
		if (focusCom == null)
		{
			return;
		}

		focusCom.ResetItemLinkElem();

		GameObject obj = null;

		GameObject target = null;

		foreach (SyvoDexInfoBar bar in barList)
		{
			if (bar != null && bar.gameObject.activeInHierarchy)
			{
				if (obj == null)
				{
					target = obj = bar.gameObject;
				}
				else
				{
					target = bar.gameObject;
				}
			}
		}


		UIFocusableItemLinkUtility.FormatPageCtrl(focusCom, target, a_page_ctrl[1], a_page_ctrl);
		focusCom.AddItemLinkElem(new UIFocusableItemLinkElem(a_page_ctrl[1], a_page_ctrl[1], barList[0].gameObject, a_page_ctrl[1], null));
		focusCom.AddItemLinkElem(new UIFocusableItemLinkElem(a_page_ctrl[1], a_page_ctrl[1], barList[0].gameObject, null, a_page_ctrl[1]));
		focusCom.AddItemLinkElem(new UIFocusableItemLinkElem(closeButtonObj, a_page_ctrl[1], a_page_ctrl[1], null, a_page_ctrl[1]));
    }

	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> focusObjList = new List<GameObject>();

		focusObjList.AddRange(itemDescPanel.GetFocusObjList());
		focusObjList.Add(retrieveButtonObj);

		// Bars start at this index, just after the description panel objects and the retrieve
		// button.
		barListCountStart = focusObjList.Count;

		foreach (SyvoDexInfoBar bar in barList)
		{
			if (bar is SyvoDexInfoBar)
			{
				focusObjList.Add(bar.gameObject);
			}
		}
		barListCountEnd = focusObjList.Count;

		List<GameObject> pageControl = barPageCtrl.GetFocusObjList();
		focusObjList.AddRange(pageControl);
		focusObjList.Add(closeButtonObj);

		a_page_ctrl = pageControl.ToArray();

		focusList = focusObjList;

		return focusObjList;
	}

	private List<GameObject> GetDetailFocusObjList()
	{
		List<GameObject> focusObjList = new List<GameObject>();

		itemDetailList = GetFocusObjList();

		focusObjList.AddRange(itemDetailList);

		return focusObjList;
	}

	private void OnDisable()
	{
		StopCoroutine("OnClickTask");
	}

	/// <summary>
	/// Chooses the action by the clicked object's name. For close, result(false) runs before Close
	/// because Close destroys the window.
	/// </summary>
	private IEnumerator OnClickTask(System.Action<bool> result, GameObject component)
	{
		// 戻るボタン
		if (component.name == "closeButton")
		{
			result(false);

			Close();
		}
		else if (component.name == "retrieveButton")
		{
			// Without a selected entry, retrieve does nothing but release the task flag.
			if (selectBag.HasValue)
			{
				SyvoDexUIManager.SyvoDexData _data = selectBag.Value;

				// The callback reloads the list, clamps the page and clears the selection. It
				// clears isTaskRun around UpdateBar so the automatic ClickBar can run, then sets
				// it again so the task stays guarded until result(false).
				yield return StartCoroutine(manager.ItemRetrieveTask(_data.serialCode, () => {
					selectList = manager.GetSyvoDexData();
					barPageCtrl.CalcMaxPage(selectList.Count, MAX_BAR_COUNT);
					if (barPageCtrl.NowPage > barPageCtrl.MaxPage)
					{
						barPageCtrl.NowPage = barPageCtrl.MaxPage;
					}

					if (selectBar != null)
					{
						selectBar.ChangeColor(false);
					}
					selectBar = null;
					selectBag = null;

					isTaskRun = false;
					UpdateBar();
					isTaskRun = true;
				}));
			}

			result(false);
		}
		else
		{
			result(false);
		}
	}
}
