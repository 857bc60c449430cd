/*
 * Shows the room chat log as a scrolling list of rows, one per stored chat entry, and lets the
 * player filter them by chat type, open a help book, or pick another player's row to open a menu.
 * Awake sets up labels, the help button and keyboard focus, and Start builds the rows and runs the
 * first filter. FilterLog is the hub: it shows or hides rows by the shared display bit mask, lays
 * out the grid, and rebuilds the focus list and links in that order. The isOpenChildWindow flag
 * blocks clicks while the category list animates or a child window is open.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DetailChatExec : UiPanelControl
{
	[SerializeField]
	private UILabel titleLabel;

	[SerializeField]
	private UILabel DispButtonLabel;

	[SerializeField]
	private UILabel CloseButtonLabel;

	[SerializeField]
	private TweenScale m_TweenScale;

	[SerializeField]
	private UIGrid m_Grid;

	[SerializeField]
	private UIDraggablePanel parentDraggablePanel;

	[SerializeField]
	private GameObject DispButtonObj;

	private List<ChatLogBar> m_barList;

	private bool m_dispListOpenFlag;

	[SerializeField]
	private GameObject m_helpBookButton;

	private bool firstEnableFlag;

	public static DetailChatExec m_instance;

	private UIFocusableComponent m_FocusCom;

	private UIFocusableComponent m_CatFocus;

	private HelpBookElement helpBookElement;

	private readonly Vector3 DEFAULT_PANEL_POS = new Vector3(-15f, 50f, 0f);

	private readonly Vector4 DEFAULT_PANEL_CLIPRANGE = new Vector4(0f, 0f, 600f, 450f);

	private readonly int BAR_SIZE = 90;

	private readonly int DISP_BAR_MAX = 5;

	private int bar_list_count = -1;

	private List<GameObject> barFocusList;

	private bool isOpenChildWindow
	{
		get; set;
	}

	/// <summary>
	/// Hides the main UI until Delete restores it. SetFocus runs before Start creates any rows, so
	/// its first focus list holds only the two buttons until FilterLog refreshes it.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		DetailChatExec.m_instance = this;
		this.m_barList = new List<ChatLogBar>();
		Chat.SetLabelButtonList(this.m_TweenScale.GetComponentsInChildren<UILabel>(true));
		titleLabel.text = StringTable.GetStringTable(StringTable.TableData.ROOM_CHAT_LOG_TITLE);
		DispButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ROOM_CHAT_CAT_TITLE);
		CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CLOSE_BUTTON);
		ContentInviteElement? contentInviteElement = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(UiWindowNameEnum.DetailChatExec);
		bool hasInvite = contentInviteElement.HasValue;
		if (hasInvite)
		{
			ContentInviteElement invite = contentInviteElement.Value;
			this.helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(invite.help_book_id);
			bool hasHelpBook = this.helpBookElement != null;
			// The help button is hidden only when a help book was found and the invite is
			// disabled; with no invite or no book it stays visible, and OnClickHelpBook then does
			// nothing.
			if (hasHelpBook && !invite.isEnable)
			{
				this.m_helpBookButton.SetActive(false);
			}
		}
		UIManager.MainUIVisible = false;
		this.SetFocus();
	}

	private void Start()
	{
		this.DispButtonReset();
		this.CreateLogBar();
		this.FilterLog();
		// Any later change to the display types re-filters the already created rows through
		// OnDispTypeChanged.
		GameSystem.inst.chatDatas.onChatDispTypeChanged.AddListener(new UnityEngine.Events.UnityAction<ChatType,bool>(this.OnDispTypeChanged));
	}

	/// <summary>
	/// The first enable is skipped because Start lays out the grid; later enables, after a child
	/// window reactivates this object, lay out the rows again.
	/// </summary>
	private void OnEnable()
	{
		bool enabledBefore = this.firstEnableFlag;
		if (!enabledBefore)
		{
			this.firstEnableFlag = true;
		}
		else
		{
			bool hasBars = this.m_barList.Count > 0;
			if (hasBars)
			{
				this.m_Grid.Reposition();
			}
		}
	}

	private void OnDestroy()
	{
		GameSystem.inst.chatDatas.onChatDispTypeChanged.RemoveListener(new UnityEngine.Events.UnityAction<ChatType,bool>(this.OnDispTypeChanged));
	}

	private void Delete()
	{
		UIManager.MainUIVisible = true;
		UnityEngine.Object.Destroy(base.gameObject);
	}

	/// <summary>
	/// Collapses the category list at once: children hidden if it was open, category focus off, and
	/// the tween stopped at zero height.
	/// </summary>
	private void DispButtonReset()
	{
		bool flag = this.m_dispListOpenFlag;
		if (flag)
		{
			this.DispButtonEnable(false);
			this.m_dispListOpenFlag = false;
			this.m_CatFocus.enabled = false;
		}
		this.m_TweenScale.enabled = false;
		this.m_TweenScale.scale = new Vector3(1f, 0f, 1f);
		this.m_TweenScale.Reset(false);
	}

	private void DispButtonEnable(bool enable)
	{
		Transform transform = this.m_TweenScale.transform;
		int childCount = transform.childCount;
		for (int i = 0; i < childCount; i++)
		{
			CommonUtilBase.SetActiveRecursively(transform.GetChild(i).gameObject, enable);
		}
	}

	private void DispListOpen()
	{
		this.DispButtonEnable(true);
		this.m_TweenScale.Toggle();
		this.m_dispListOpenFlag = true;
		this.m_CatFocus.enabled = true;
	}

	public void DispListClose()
	{
		bool activeInHierarchy = this.m_TweenScale.gameObject.activeInHierarchy;
		if (activeInHierarchy)
		{
			this.m_TweenScale.Toggle();
		}
		this.m_dispListOpenFlag = false;
		this.m_CatFocus.enabled = false;
	}

	/// <summary>
	/// Run as a coroutine: it toggles the category list and waits for the tween, keeping clicks out
	/// through isOpenChildWindow and the button's collider until the animation ends.
	/// </summary>
	public IEnumerator DispListPopUp()
	{
		this.isOpenChildWindow = true;
		this.DispButtonObj.GetComponent<Collider>().enabled = false;
		bool wasClosed = !this.m_dispListOpenFlag;
		if (wasClosed)
		{
			this.DispListOpen();
		}
		else
		{
			this.DispListClose();
		}
		while (this.m_TweenScale.enabled)
		{
			// A destroyed tween compares as false, so the loop also stops if the component is
			// gone.
			bool isDone = !this.m_TweenScale;
			if (isDone)
			{
				break;
			}
			yield return null;
		}
		bool isClosed = !this.m_dispListOpenFlag;
		if (isClosed)
		{
			// Children are hidden only after the closing animation, so they stay visible while the
			// list shrinks.
			this.DispButtonEnable(false);
		}
		this.DispButtonObj.GetComponent<Collider>().enabled = true;
		this.isOpenChildWindow = false;
		yield break;
	}

	/// <summary>
	/// Creates one row per entry in allLogDatas, in array order; every row is added to m_barList
	/// and starts visible until FilterLog runs.
	/// </summary>
	private void CreateLogBar()
	{
		GameObject original = (GameObject)Resources.Load("Retention/prefabs/chat_log_bar");
		ChatElement[] allLogDatas = GameSystem.inst.chatDatas.allLogDatas;
		int logIndex = 0;
		while (logIndex < allLogDatas.Length)
		{
			ChatElement c = allLogDatas[logIndex];
			GameObject barObj = CommonApiBase.CreatePreUI(original, this.m_Grid.transform);
			if (barObj != null)
			{
				UIDragPanelContents uIDragPanelContents = barObj.AddComponent<UIDragPanelContents>();
				uIDragPanelContents.draggablePanel = this.parentDraggablePanel;
				ChatLogBar component = barObj.GetComponent<ChatLogBar>();
				component.SetData(c.name, c.message, c.chat_type.type, c.character_id, c.name, "");
				barObj.AddComponent<UiComponentControl>().panelControll = this;
				this.m_barList.Add(component);
			}
			logIndex++;
		}
	}

	private void OnDispTypeChanged(ChatType type, bool enable)
	{
		this.FilterLog();
	}

	/// <summary>
	/// A row is shown when its type bit is set in displayBitMask. With more than DISP_BAR_MAX rows
	/// shown the panel moves up and its clip range down by the overflow times BAR_SIZE: for 7 shown
	/// rows, overflow is 2, y becomes 50 + 180 = 230 and the clip y becomes 0 - 180 = -180.
	/// </summary>
	public void FilterLog()
	{
		int displayBitMask = GameSystem.inst.chatDatas.displayBitMask;
		int shownCount = 0;
		for (int i = 0; i < this.m_barList.Count; i++)
		{
			ChatLogBar chatLogBar = this.m_barList[i];
			bool active = (displayBitMask & chatLogBar.chatType.maslBit) > 0;
			chatLogBar.gameObject.SetActive(active);
			bool shown = chatLogBar.gameObject.activeSelf;
			if (shown)
			{
				shownCount++;
			}
		}
		this.m_Grid.Reposition();
		// GetFocusObjList also refreshes bar_list_count and barFocusList, which
		// update_bar_focus_items_link reads, so it must run first.
		this.m_FocusCom.SetParts(this.GetFocusObjList(), true);
		int overflowCount = shownCount - this.DISP_BAR_MAX;
		this.parentDraggablePanel.transform.localPosition = this.DEFAULT_PANEL_POS;
		this.parentDraggablePanel.panel.clipRange = this.DEFAULT_PANEL_CLIPRANGE;
		bool overflows = shownCount > this.DISP_BAR_MAX;
		if (overflows)
		{
			this.parentDraggablePanel.transform.localPosition = new Vector3(this.DEFAULT_PANEL_POS.x, this.DEFAULT_PANEL_POS.y + (float)overflowCount * (float)this.BAR_SIZE, 0f);
			this.parentDraggablePanel.panel.clipRange = new Vector4(this.DEFAULT_PANEL_CLIPRANGE.x, this.DEFAULT_PANEL_CLIPRANGE.y - (float)overflowCount * (float)this.BAR_SIZE, this.DEFAULT_PANEL_CLIPRANGE.z, this.DEFAULT_PANEL_CLIPRANGE.w);
		}
		this.update_bar_focus_items_link();
	}

	public override void OnChildClick(GameObject component)
	{
		base.StartCoroutine(this.OnClickTask(component));
	}

	/// <summary>
	/// Clicks are dropped while a child window or the category animation is active. The help button
	/// is matched by reference, the two buttons by name, and anything else only if it carries a
	/// ChatLogBar.
	/// </summary>
	private IEnumerator OnClickTask(GameObject component)
	{
		bool isOpen = this.isOpenChildWindow;
		if (isOpen)
		{
			yield break;
		}
		string clickedName = component.name;
		bool noName = clickedName == null;
		if (!noName)
		{
			bool isCancel = clickedName == "cancel_button";
			if (isCancel)
			{
				this.Delete();
			}
			else
			{
				bool isSetting = clickedName == "setting_button";
				if (isSetting)
				{
					yield return this.DispListPopUp();
				}
				else
				{
					bool isHelpBook = component == this.m_helpBookButton;
					if (isHelpBook)
					{
						this.OnClickHelpBook();
					}
					else
					{
						bool isLogBar = component.GetComponent<ChatLogBar>() != null;
						if (isLogBar)
						{
							this.ClickLogBar(component);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Hides this window while the help content is shown; the callback shows it again and lifts the
	/// click block.
	/// </summary>
	private void OnClickHelpBook()
	{
		bool noHelpBook = this.helpBookElement == null;
		if (!noHelpBook)
		{
			this.isOpenChildWindow = true;
			base.gameObject.SetActive(false);
			HelpContentExec.Create(delegate(bool res)
			{
				this.gameObject.SetActive(true);
				this.isOpenChildWindow = false;
			}, this.helpBookElement);
		}
	}

	/// <summary>
	/// Rows whose name contains either marker string, rows with CharNo 0, and the player's own rows
	/// open nothing. Other rows open the menu window, and its close callback restores this window
	/// and collapses the category list.
	/// </summary>
	private void ClickLogBar(GameObject component)
	{
		ChatLogBar logBar = component.GetComponent<ChatLogBar>();
		bool isNotice = logBar.CharName.Contains("おしらせ");
		if (!isNotice)
		{
			bool isTest = logBar.CharName.Contains("試験");
			if (!isTest)
			{
				bool noCharNo = logBar.CharNo == 0;
				if (!noCharNo)
				{
					bool isOwnRow = logBar.CharNo == PlayerController.inst.fieldPlayer.playerNo;
					if (!isOwnRow)
					{
						GameObject menuObj = CommonApiBase.CreateUi("Chat/ChatLogMenuWindow", "ChatLogMenuWindow");
						ChatLogMenuWindow menuWindow = menuObj.GetComponent<ChatLogMenuWindow>();
						this.isOpenChildWindow = true;
						base.gameObject.SetActive(false);
						menuWindow.Init(logBar.CharNo, logBar.CharName, logBar.Msg, delegate()
						{
							this.gameObject.SetActive(true);
							this.isOpenChildWindow = false;
							this.DispButtonReset();
						});
					}
				}
			}
		}
	}

	public override void OnBackKey()
	{
		this.Delete();
	}

	private void SetFocus()
	{
		// Only the setting button gets extra submit handling: it passes key input to the category
		// focus.
		this.m_FocusCom = UIFocusableComponent.CreateAndSetFocus(this.GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, base.gameObject);
		this.m_FocusCom.onSubmitKeyAction = delegate(GameObject obj)
		{
			bool hasObj = obj != null;
			if (hasObj)
			{
				bool isSetting = obj.name == "setting_button";
				if (isSetting)
				{
					this.m_CatFocus.enabled = true;
				}
			}
		};
		this.m_FocusCom.disableDefaultLRMove = true;
		this.m_FocusCom.SetCancelButtonChange(this.CloseButtonLabel.transform.parent.gameObject);
		// Default movement is skipped when no rows are visible or the selection sits at or past
		// bar_list_count, which are the two trailing buttons, so the explicit links set in
		// update_bar_focus_items_link apply there instead.
		this.m_FocusCom.defaultMoveIgnoreCond = ((GameObject _selobj) => this.bar_list_count <= 0 || this.bar_list_count <= this.barFocusList.IndexOf(_selobj));
		this.m_CatFocus = UIFocusableComponent.CreateAndSetFocus(this.GetCatFocusObjList(), UIFocusableComponent.OperationMode.NORMAL, base.gameObject);
		this.m_CatFocus.onCancelKeyAction = delegate()
		{
			this.m_CatFocus.enabled = false;
			base.StartCoroutine(this.DispListPopUp());
		};
		this.m_CatFocus.disableDefaultLRMove = true;
		// Chat log: the category list starts closed, so its focus takes keys only while DispListOpen has it open.
		this.m_CatFocus.enabled = false;
	}

	/// <summary>
	/// Links the two buttons to the first and last visible rows and back; with no visible rows both
	/// row ends are null. Existing links are cleared first, so each FilterLog rebuilds them from
	/// scratch.
	/// </summary>
	private void update_bar_focus_items_link()
	{
		GameObject firstBar = null;
		GameObject lastBar = null;
		bool hasBars = this.barFocusList != null && this.bar_list_count > 0;
		if (hasBars)
		{
			// The links use the first and last visible rows, which fill the first bar_list_count
			// slots of the focus list.
			firstBar = this.barFocusList[0];
			lastBar = this.barFocusList[this.bar_list_count - 1];
		}
		this.m_FocusCom.ResetItemLinkElem();
		this.m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(this.DispButtonObj, lastBar, firstBar, this.CloseButtonLabel.transform.parent.gameObject, null));
		this.m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(this.CloseButtonLabel.transform.parent.gameObject, lastBar, firstBar, null, this.DispButtonObj));
		this.m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(firstBar, this.CloseButtonLabel.transform.parent.gameObject, null, null, null));
		this.m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(lastBar, null, this.CloseButtonLabel.transform.parent.gameObject, null, null));
	}

	/// <summary>
	/// Visible rows come first in m_barList order, then the setting button and the close button;
	/// bar_list_count records where the rows end.
	/// </summary>
	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		using (List<ChatLogBar>.Enumerator enumerator = this.m_barList.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				ChatLogBar chatLogBar = enumerator.Current;
				bool flag = !chatLogBar.gameObject.activeSelf;
				if (!flag)
				{
					list.Add(chatLogBar.gameObject);
				}
			}
		}
		this.bar_list_count = list.Count;
		list.Add(this.DispButtonObj);
		list.Add(this.CloseButtonLabel.transform.parent.gameObject);
		this.barFocusList = list;
		return list;
	}

	/// <summary>
	/// Each of the seven named children must exist under this object, since a failed Find returns
	/// null and reading gameObject on it throws.
	/// </summary>
	private GameObject[] GetCatFocusObjList()
	{
		return new GameObject[]
		{
			base.transform.Find("friend_list_tab_button").gameObject,
			base.transform.Find("prof_setting_list_tab_button").gameObject,
			base.transform.Find("help_tab_button").gameObject,
			base.transform.Find("guild_list_tab_button").gameObject,
			base.transform.Find("equip_tab_button").gameObject,
			base.transform.Find("cha_content_search_tab_button").gameObject,
			base.transform.Find("collection_tab_button").gameObject
		};
	}
}
