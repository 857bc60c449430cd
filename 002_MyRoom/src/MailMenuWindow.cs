/*
 * Runs the mail menu panel. It shows one of four mail groups (friend or guild, receive or send) in
 * pages of ten reused bars, loading each list from the server and caching it per group. The send
 * boxes also show drafts and failed mails kept in per-player PlayerPrefs slots, placed ahead of
 * the server mails. Button clicks go through OnChildClick and OnClickTask one at a time. Opening a
 * mail, a composer or help hides this panel, and the child window reports back so ResultExec can
 * show it again, reload it or destroy it. Static helpers write and delete the numbered PlayerPrefs
 * slots and load mail lists for other callers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MailMenuWindow : UiPanelControl
{
	/// <summary>
	/// Codes that child windows pass to ResultExec. Close destroys the panel, Back only shows it
	/// again, InfoUpdate reloads and keeps the page and scroll, and Update reloads from page 1 with
	/// the scroll reset.
	/// </summary>
	public enum Result
	{
		Close = 0,
		Update = 1,
		InfoUpdate = 2,
		Back = 3
	}

	/// <summary>
	/// The selected MailBox and MailType are combined by SelectGroup into the MailGroup that is
	/// loaded and drawn.
	/// </summary>
	public enum MailBox
	{
		Receive = 0,
		Transmission = 1
	}

	public enum MailType
	{
		Friend = 0,
		Guild = 1
	}

	/// <summary>
	/// Picks the PlayerPrefs key family that SetConserveMail and DeleteConserveMail touch: Conserve
	/// uses the "_conserveMail_" keys and Failed uses the "_failedMail_" keys.
	/// </summary>
	public enum ConserveType
	{
		Conserve = 0,
		Failed = 1
	}

	/// <summary>
	/// Both values go to every CommonApi.MailLoadListStart_Division call made in this class,
	/// together with the group being loaded.
	/// </summary>
	private const int DivideReceiveCount = 50;

	private const int ReceiveCountMax = 100;

	[SerializeField]
	private UILabel m_TitleLabel;

	[SerializeField]
	private UILabel m_FriendMailButtonLabel;

	[SerializeField]
	private UILabel m_GuildButtonLabel;

	[SerializeField]
	private UILabel m_MakeMailButtonLabel;

	[SerializeField]
	private UILabel m_MakeAttachedMailButtonLabel;

	[SerializeField]
	private GameObject m_MakeAttachedMailButtonObject;

	[SerializeField]
	private UILabel m_CloseButtonLabel;

	[SerializeField]
	private UISprite m_FriendMailButtonBack;

	[SerializeField]
	private UILabel m_ReceiveButtonLabel;

	[SerializeField]
	private UILabel m_TransmissionButtonLabel;

	[SerializeField]
	private UISprite m_ReceiveButtonBack;

	[SerializeField]
	private UISprite m_TransmissionButtonBack;

	[SerializeField]
	private ScrollBarPanel_lambda m_ScrollBarPanel;

	[SerializeField]
	private BarPageControl m_BarPageCtrl;

	[SerializeField]
	private UILabel m_MailTypeLabel;

	[SerializeField]
	private GameObject m_helpBookButton;

	private HelpBookElement helpBookElement;

	/// <summary>
	/// A fixed pool of MAX_BAR_COUNT bars, filled once by CreateBar. UpdateBar reassigns their
	/// MailInfo for each page instead of creating new bars.
	/// </summary>
	private List<MailListBar> m_BarList;

	private GameObject m_BarPrefab;

	/// <summary>
	/// Recomputed only when a receive group is loaded. While a send box is shown, the receive tab
	/// label keeps the last count.
	/// </summary>
	private int m_FriendMailUnreadNum;

	private int m_FriendMailFailedNum;

	/// <summary>
	/// The count of protected_flg mails in the last loaded receive list. ClickBar passes it to
	/// every mail window it opens.
	/// </summary>
	private int m_ProtectingCount;

	private bool m_IsSeal;

	/// <summary>
	/// Set while OnClickTask runs so that further clicks are ignored. Hiding the panel stops its
	/// coroutines before they reset the flag, so OnEnable clears it.
	/// </summary>
	private bool m_isClickUpdate;

	/// <summary>
	/// Holds the last loaded array for each group. UpdateBar reads the entry for SelectGroup, so
	/// that entry must be filled before a page is drawn.
	/// </summary>
	private CompactDictionary<MailGroup, MailInfo[]> m_MailDict;

	private Action<GameConstants.WindowResult> m_Result;

	private UIFocusableComponent m_FocusCom;

	private MailBox m_SelectBox;

	private MailType m_SelectType;

	private NoneBar m_noneBar;

	private readonly string NON_SELECT_SPRITE = "menu_mail_99";

	private readonly string SELECT_SPRITE = "menu_mail_100";

	private readonly Color32 SELECT_COLOR = new Color32(153, byte.MaxValue, 51, byte.MaxValue);

	/// <summary>
	/// Tint for the active box tab. The inactive tab is set back to white.
	/// </summary>
	private readonly Color32 BUTTONSELECT_COLOR = new Color32(84, byte.MaxValue, 0, 80);

	private readonly int MAX_BAR_COUNT = 10;

	/// <summary>
	/// Friend maps to FriendReceive or FriendSend, and Guild maps to GuildReceive or GuildSend,
	/// depending on m_SelectBox. Any other combination falls back to FriendReceive.
	/// </summary>
	private MailGroup SelectGroup
	{
		get
		{
			MailGroup result = MailGroup.FriendReceive;
			MailType mailType = m_SelectType;
			if (mailType != 0)
			{
				if (mailType == MailType.Guild)
				{
					if (m_SelectBox == MailBox.Receive)
					{
						result = MailGroup.GuildReceive;
					}
					else if (m_SelectBox == MailBox.Transmission)
					{
						result = MailGroup.GuildSend;
					}
				}
			}
			else if (m_SelectBox == MailBox.Receive)
			{
				result = MailGroup.FriendReceive;
			}
			else if (m_SelectBox == MailBox.Transmission)
			{
				result = MailGroup.FriendSend;
			}
			return result;
		}
	}

	/// <summary>
	/// Unity runs Awake inside CreateUi, so m_Result is assigned after Awake but before Start
	/// performs the first load.
	/// </summary>
	public static MailMenuWindow Create(Action<GameConstants.WindowResult> result)
	{
		UIManager.MainUIVisible = false;
		MailMenuWindow mailMenuWindow = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "MailMenuWindow2").GetComponent<MailMenuWindow>();
		mailMenuWindow.m_Result = result;
		return mailMenuWindow;
	}

	/// <summary>
	/// The type is set before Start runs, so the first load already uses it and not the Friend
	/// default that Awake sets.
	/// </summary>
	public static MailMenuWindow Create(Action<GameConstants.WindowResult> result, MailType type)
	{
		MailMenuWindow mailMenuWindow = Create(result);
		mailMenuWindow.SetSelectMailType(type);
		return mailMenuWindow;
	}

	/// <summary>
	/// Sets the type and the header only. Outside of Create, the caller must start a reload for the
	/// list to change.
	/// </summary>
	public void SetSelectMailType(MailType type)
	{
		m_SelectType = type;
		switch (type)
		{
		case MailType.Friend:
			m_MailTypeLabel.text = StringTable.GetStringTable(StringTable.TableData.Mail_Window_Headline6);
			break;
		case MailType.Guild:
			m_MailTypeLabel.text = StringTable.GetStringTable(StringTable.TableData.Mail_Window_Headline4);
			break;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		m_BarList = new List<MailListBar>();
		// The help book is looked up only when an invite entry exists and is enabled. Otherwise
		// helpBookElement stays null and the help button is hidden below.
		ContentInviteElement? contentInviteElement = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(UiWindowNameEnum.MailMenuWindow);
		if (contentInviteElement.HasValue)
		{
			ContentInviteElement valueOrDefault = contentInviteElement.GetValueOrDefault();
			if (valueOrDefault.isEnable)
			{
				helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(valueOrDefault.help_book_id);
			}
		}
		UIManager.MainUIVisible = false;
		m_CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Common_Back);
		m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.Mail_Window_Windowtitle1);
		m_FriendMailButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Mail_Window_Headline6);
		m_GuildButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Mail_Window_Headline4);
		m_MakeMailButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Mail_MailComposition_Btn);
		m_MakeAttachedMailButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Mail_AttachedMailComposition_Btn);
		m_ReceiveButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Mail_ReceiveBox_Btn);
		m_TransmissionButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Mail_SendingBox_Btn);
		// In languages that CheckMailTradeBlockLang flags, the attached-mail button is hidden.
		// OnClickTask repeats the same check.
		if (GameConstants.CheckMailTradeBlockLang(StringTable.languageType))
		{
			m_MakeAttachedMailButtonObject.SetActive(false);
		}
		m_MailTypeLabel.text = StringTable.GetStringTable(StringTable.TableData.Mail_Window_Headline6);
		// Runs before CreateBar, so the focus list built here contains no mail bars.
		SetFocus();
		m_BarPrefab = (Resources.Load("Prefab/UI/Menu/MailMenu/prefab_w_MailList") as GameObject);
		// Page changes only redraw from the cached array and reset the scroll. They do not reload.
		m_BarPageCtrl.UpdateFunc = delegate(int page)
		{
			UpdateBar(page, true);
		};
		m_ScrollBarPanel.BarClickFunc = delegate(GameObject bar)
		{
			ClickBar(bar);
		};
		// The cache and the default Friend/Receive selection must exist before Start's first load
		// reads them.
		m_MailDict = new CompactDictionary<MailGroup, MailInfo[]>();
		m_SelectBox = MailBox.Receive;
		m_SelectType = MailType.Friend;
		CreateBar();
		UIGrid barRoot = m_ScrollBarPanel.BarRoot;
		// The "no mail" bar sits in the same grid with the same cell size. UpdateBar shows it when
		// the selected group is empty.
		m_noneBar = NoneBar.Create(m_ScrollBarPanel.BarRoot.transform, barRoot.cellWidth, barRoot.cellHeight, StringTable.GetStringTable(StringTable.TableData.Mail_NoMail));
		m_noneBar.gameObject.SetActive(false);
		if (helpBookElement == null)
		{
			m_helpBookButton.SetActive(false);
		}
	}

	private IEnumerator Start()
	{
		UIExtension.SetLocalPosZ(base.transform, 0f);
		// The first load uses whatever type Create set, and the Receive box.
		yield return FriendMailUpdate(true);
	}

	private void CreateBar()
	{
		// Each bar is registered with the scroll panel, so its BarClickFunc routes clicks on the
		// bar to ClickBar. Bars start hidden until UpdateBar fills them.
		for (int i = 0; i < MAX_BAR_COUNT; i++)
		{
			MailListBar component = CommonApiBase.CreatePreUI(m_BarPrefab, m_ScrollBarPanel.BarRoot.transform).GetComponent<MailListBar>();
			m_ScrollBarPanel.AddBar(component.gameObject);
			component.gameObject.SetActive(false);
			m_BarList.Add(component);
		}
		m_ScrollBarPanel.BarRoot.Reposition();
	}

	/// <summary>
	/// Pages are 1-based. For example, with 23 mails on page 3, firstIndex is 20, bars 0 to 2 show
	/// mails 20 to 22, and bars 3 to 9 are hidden.
	/// </summary>
	private void UpdateBar(int nowPage, bool is_ScrollReset)
	{
		MailInfo[] array = m_MailDict[SelectGroup];
		int firstIndex = (nowPage - 1) * MAX_BAR_COUNT;
		for (int i = 0; i < MAX_BAR_COUNT; i++)
		{
			if (firstIndex + i < array.Length)
			{
				m_BarList[i].MailInfo = array[firstIndex + i];
				m_BarList[i].gameObject.SetActive(true);
			}
			else
			{
				m_BarList[i].gameObject.SetActive(false);
			}
		}
		m_ScrollBarPanel.BarRoot.Reposition();
		if (is_ScrollReset)
		{
			m_ScrollBarPanel.ScrollReset();
		}
		// An empty array shows the "no mail" bar in place of the list.
		m_noneBar.gameObject.SetActive(array.Length <= 0);
	}

	private IEnumerator FriendMailUpdate(bool is_ScrollReset)
	{
		CommonUtilBase.CreateConnectDialog();
		// The group is captured before the load waits. The result is stored under that group even
		// if the selection changes meanwhile, and it is drawn only if the selection still matches
		// afterwards.
		MailGroup selectGroup = SelectGroup;
		List<MailInfo> mailList = new List<MailInfo>();
		yield return CommonApi.MailLoadListStart_Division(delegate(List<MailInfo> dest)
		{
			mailList.AddRange(dest);
		}, selectGroup, DivideReceiveCount, ReceiveCountMax);
		// For receive groups, the unread and protected counts are recounted from the fresh list,
		// and the receive tab is highlighted.
		if (selectGroup == MailGroup.FriendReceive || selectGroup == MailGroup.GuildReceive)
		{
			m_FriendMailUnreadNum = 0;
			m_ProtectingCount = 0;
			foreach (MailInfo mail in mailList)
			{
				if (!mail.is_already_read)
				{
					m_FriendMailUnreadNum++;
				}
				if (mail.protected_flg)
				{
					m_ProtectingCount++;
				}
			}
			m_ReceiveButtonBack.color = BUTTONSELECT_COLOR;
			m_ReceiveButtonBack.spriteName = SELECT_SPRITE;
			m_TransmissionButtonBack.color = Color.white;
			m_TransmissionButtonBack.spriteName = NON_SELECT_SPRITE;
		}
		else if (selectGroup == MailGroup.FriendSend || selectGroup == MailGroup.GuildSend)
		{
			// For send groups, local drafts and failed mails are inserted at index 0, so they come
			// first on page 1 and count toward the page total.
			MailInfo[] conserveMail = GetConserveMail(selectGroup);
			if (conserveMail != null)
			{
				mailList.InsertRange(0, conserveMail);
			}
			m_ReceiveButtonBack.color = Color.white;
			m_ReceiveButtonBack.spriteName = NON_SELECT_SPRITE;
			m_TransmissionButtonBack.color = BUTTONSELECT_COLOR;
			m_TransmissionButtonBack.spriteName = SELECT_SPRITE;
		}
		m_MailDict[selectGroup] = mailList.ToArray();
		if (selectGroup == SelectGroup)
		{
			// The page count comes from the full list length, including local entries, at ten
			// mails per page.
			m_BarPageCtrl.CalcMaxPage(mailList.Count, MAX_BAR_COUNT);
			UpdateBar(m_BarPageCtrl.NowPage, is_ScrollReset);
		}
		if (m_FriendMailUnreadNum > 0)
		{
			m_ReceiveButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Mail_ReceiveBox_Btn) + "(" + m_FriendMailUnreadNum + ")";
		}
		else
		{
			m_ReceiveButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Mail_ReceiveBox_Btn);
		}
		// Counts the failed slots of the send group that matches m_SelectType, whichever box is
		// currently shown.
		m_FriendMailFailedNum = GetFailedMailNum();
		if (m_FriendMailFailedNum > 0)
		{
			m_TransmissionButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Mail_SendingBox_Btn) + "(" + m_FriendMailFailedNum + ")";
		}
		else
		{
			m_TransmissionButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Mail_SendingBox_Btn);
		}
		// Closes the connect dialog opened at the start of this load.
		CommonUtilBase.DeleteConnectDialog();
	}

	/// <summary>
	/// Hides this panel and opens a viewer chosen by the selected group. Every viewer reports back
	/// through ResultExec.
	/// </summary>
	private void ClickBar(GameObject obj)
	{
		MailListBar component = obj.GetComponent<MailListBar>();
		MailInfo mailInfo = component.MailInfo;
		gameObject.SetActive(false);
		MailGroup mailGroup = SelectGroup;
		if (mailGroup == MailGroup.GuildReceive)
		{
			FriendMailWindow.Create(delegate(Result res)
			{
				ResultExec(res);
			}, mailInfo, FriendMailWindow.MailMode.Guild, m_ProtectingCount);
		}
		else if (mailGroup == MailGroup.GuildSend)
		{
			FriendMailWindow.Create(delegate(Result res)
			{
				ResultExec(res);
			}, mailInfo, FriendMailWindow.MailMode.GuildTransmission, m_ProtectingCount);
		}
		else if (mailGroup == MailGroup.FriendSend)
		{
			FriendMailWindow.Create(delegate(Result res)
			{
				ResultExec(res);
			}, mailInfo, FriendMailWindow.MailMode.Transmission, m_ProtectingCount);
		}
		else if (mailGroup == MailGroup.FriendReceive)
		{
			// Friend receive mails that have an attached item count or item number open the
			// attachment window. All other friend receive mails open the plain viewer.
			if (mailInfo.appended_item_count > 0 || mailInfo.appended_item_no > 0)
			{
				FriendAttachMailWindow.AttachCreate(delegate(Result res)
				{
					ResultExec(res);
				}, mailInfo, m_ProtectingCount);
			}
			else
			{
				FriendMailWindow.Create(delegate(Result res)
				{
					ResultExec(res);
				}, mailInfo, FriendMailWindow.MailMode.Friend, m_ProtectingCount);
			}
		}
	}

	private IEnumerator MakeMail()
	{
		// ResultExec is handed to the composer directly as its callback. The panel is hidden after
		// the composer is created.
		CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, MailMakeWindow2.kResourcePath).GetComponent<MailMakeWindow2>().call_back = ResultExec;
		gameObject.SetActive(false);
		yield break;
	}

	private IEnumerator MakeAttachedMail()
	{
		// The two string arguments are passed empty.
		MailMakeWindow.Create(delegate(Result res)
		{
			ResultExec(res);
		}, string.Empty, string.Empty);
		gameObject.SetActive(false);
		yield break;
	}

	private void ResultExec(Result res)
	{
		switch (res)
		{
		// Reports Close to the owner first, then restores the main UI and destroys the panel.
		// Button_close and OnBackKey follow the same order.
		case Result.Close:
			m_Result(GameConstants.WindowResult.Close);
			UIManager.MainUIVisible = true;
			UnityEngine.Object.Destroy(base.gameObject);
			break;
		case Result.Back:
			gameObject.SetActive(true);
			break;
		case Result.InfoUpdate:
			gameObject.SetActive(true);
			StartCoroutine(FriendMailUpdate(false));
			break;
		case Result.Update:
			gameObject.SetActive(true);
			// The page is reset before the reload so that UpdateBar draws page 1. InfoUpdate keeps
			// the current NowPage.
			m_BarPageCtrl.NowPage = 1;
			StartCoroutine(FriendMailUpdate(true));
			break;
		}
	}

	public override void OnChildClick(GameObject component)
	{
		// A click that arrives while OnClickTask is still running is dropped.
		if (!m_isClickUpdate)
		{
			m_isClickUpdate = true;
			StartCoroutine(OnClickTask(component));
		}
	}

	private IEnumerator OnClickTask(GameObject component)
	{
		// Buttons are matched by their GameObject name, so renaming a button in the prefab
		// disconnects it from this switch.
		string text = component.name;
		switch (text)
		{
		case "Button_friend":
			m_SelectType = MailType.Friend;
			// Switching the type or the box always resets the page to 1 before the new group
			// loads.
			m_BarPageCtrl.NowPage = 1;
			m_MailTypeLabel.text = StringTable.GetStringTable(StringTable.TableData.Mail_Window_Headline6);
			yield return FriendMailUpdate(true);
			break;
		case "Button_guild":
			m_SelectType = MailType.Guild;
			m_BarPageCtrl.NowPage = 1;
			m_MailTypeLabel.text = StringTable.GetStringTable(StringTable.TableData.Mail_Window_Headline4);
			yield return FriendMailUpdate(true);
			break;
		case "Button_sendMail":
			yield return MakeMail();
			break;
		case "Button_sendFAmail":
			if (!GameConstants.CheckMailTradeBlockLang(StringTable.languageType))
			{
				yield return MakeAttachedMail();
			}
			else
			{
				// When attached mail is blocked, this panel is hidden behind a confirmation dialog
				// and shown again when the dialog closes.
				gameObject.SetActive(false);
				OkWindowExec.Create(delegate
				{
					gameObject.SetActive(true);
				}, StringTable.GetStringTable(StringTable.TableData.Common_Confirm), StringTable.GetStringTable(StringTable.TableData.Mail_Window_CheckTelsusSendMail));
			}
			break;
		case "Button_close":
			m_Result(GameConstants.WindowResult.Close);
			UIManager.MainUIVisible = true;
			UnityEngine.Object.Destroy(base.gameObject);
			break;
		case "Button_recvMail":
			m_SelectBox = MailBox.Receive;
			m_BarPageCtrl.NowPage = 1;
			yield return FriendMailUpdate(true);
			break;
		case "Button_reFailedMail":
			m_SelectBox = MailBox.Transmission;
			m_BarPageCtrl.NowPage = 1;
			yield return FriendMailUpdate(true);
			break;
		case "Button_help":
			OnClickHelpBook();
			break;
		}
		// This line is not reached if the coroutine stopped because the panel was hidden or
		// destroyed. OnEnable covers the hidden case.
		m_isClickUpdate = false;
	}

	/// <summary>
	/// Does nothing when no help book was resolved in Awake. Otherwise it hides the panel until the
	/// help window closes.
	/// </summary>
	private void OnClickHelpBook()
	{
		if (helpBookElement != null)
		{
			gameObject.SetActive(false);
			HelpContentExec.Create(delegate
			{
				gameObject.SetActive(true);
			}, helpBookElement);
		}
	}

	private void OnEnable()
	{
		m_isClickUpdate = false;
	}

	public override void OnBackKey()
	{
		// The back key is ignored while an overlay panel exists.
		if (!OverlayUiPanelControl.isExist)
		{
			m_Result(GameConstants.WindowResult.Close);
			UIManager.MainUIVisible = true;
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}

	private void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, base.gameObject);
		// The cancel key moves focus to the close button, taken as the parent of its label. It
		// does not close the panel.
		m_FocusCom.onCancelKeyAction = delegate
		{
			m_FocusCom.SelectObject(m_CloseButtonLabel.transform.parent.gameObject, false);
		};
	}

	/// <summary>
	/// Each button is taken as the parent of its label, so every label must remain a direct child
	/// of its button object.
	/// </summary>
	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		list.Add(m_FriendMailButtonLabel.transform.parent.gameObject);
		list.Add(m_GuildButtonLabel.transform.parent.gameObject);
		list.Add(m_ReceiveButtonLabel.transform.parent.gameObject);
		list.Add(m_MakeMailButtonLabel.transform.parent.gameObject);
		list.Add(m_MakeAttachedMailButtonLabel.transform.parent.gameObject);
		list.Add(m_CloseButtonLabel.transform.parent.gameObject);
		list.Add(m_TransmissionButtonLabel.transform.parent.gameObject);
		foreach (MailListBar bar in m_BarList)
		{
			list.Add(bar.gameObject);
		}
		list.AddRange(m_BarPageCtrl.GetFocusObjList());
		return list;
	}

	/// <summary>
	/// Walks draft slots 1 to the draft count, then failed slots 1 to the failed count, and keeps
	/// the slots whose stored group equals group. A slot with no group key reads as 4. mail_no is
	/// the slot number that DeleteConserveMail expects. For example, drafts stored as FriendSend,
	/// GuildSend, FriendSend give numbers 1 and 3 for FriendSend. Returns null when nothing
	/// matches, and the caller checks for that.
	/// </summary>
	private MailInfo[] GetConserveMail(MailGroup group)
	{
		int conserveCount = PlayerPrefs.GetInt(string.Concat(PlayerController.inst.fieldPlayer.playerNo, "_conserveMail_num"));
		int failedCount = PlayerPrefs.GetInt(string.Concat(PlayerController.inst.fieldPlayer.playerNo, "_failedMail_num"));
		List<MailInfo> list = new List<MailInfo>();
		int playerNo = PlayerController.inst.fieldPlayer.playerNo;
		for (int i = 0; i < conserveCount; i++)
		{
			int storedGroup = PlayerPrefs.GetInt(playerNo + "_conserveMail_group" + (i + 1), 4);
			if (storedGroup != (int)group)
			{
				continue;
			}
			string title = PlayerPrefs.GetString(playerNo + "_conserveMail_skima" + (i + 1));
			string message = PlayerPrefs.GetString(playerNo + "_conserveMail_message" + (i + 1));
			// The attachment flag is read only for drafts. Failed entries never set
			// isConverseAttachmentMail.
			bool isAttachment = PlayerPrefs.GetInt(playerNo + "_failedMail_isConverseAttachmentMal" + (i + 1), 0) == 1;
			MailInfo mailInfo = new MailInfo();
			mailInfo.mail_no = i + 1;
			mailInfo.title = title;
			mailInfo.messsage = message;
			mailInfo.group = (MailGroup)storedGroup;
			mailInfo.is_conserve = true;
			mailInfo.is_failed = false;
			mailInfo.isConverseAttachmentMail = isAttachment;
			list.Add(mailInfo);
		}
		for (int j = 0; j < failedCount; j++)
		{
			int storedGroup = PlayerPrefs.GetInt(PlayerController.inst.fieldPlayer.playerNo + "_failedMail_group" + (j + 1), 4);
			if (storedGroup != (int)group)
			{
				continue;
			}
			string title = PlayerPrefs.GetString(PlayerController.inst.fieldPlayer.playerNo + "_failedMail_skima" + (j + 1));
			string message = PlayerPrefs.GetString(PlayerController.inst.fieldPlayer.playerNo + "_failedMail_message" + (j + 1));
			MailInfo mailInfo = new MailInfo();
			mailInfo.mail_no = j + 1;
			mailInfo.title = title;
			mailInfo.messsage = message;
			mailInfo.group = (MailGroup)storedGroup;
			// Failed entries are also flagged is_conserve. is_failed is what tells them apart from
			// drafts.
			mailInfo.is_conserve = true;
			mailInfo.is_failed = true;
			list.Add(mailInfo);
		}
		if (list.Count > 0)
		{
			return list.ToArray();
		}
		return null;
	}

	/// <summary>
	/// Counts the failed slots whose stored group is FriendSend or GuildSend, according to the
	/// selected type. The same default of 4 applies to slots with no group key.
	/// </summary>
	public int GetFailedMailNum()
	{
		MailGroup group = ((m_SelectType == MailType.Friend) ? MailGroup.FriendSend : MailGroup.GuildSend);
		int storedCount = PlayerPrefs.GetInt(string.Concat(PlayerController.inst.fieldPlayer.playerNo, "_failedMail_num"));
		int groupCount = 0;
		for (int i = 0; i < storedCount; i++)
		{
			int storedGroup = PlayerPrefs.GetInt(PlayerController.inst.fieldPlayer.playerNo + "_failedMail_group" + (i + 1), 4);
			if (storedGroup == (int)group)
			{
				groupCount++;
			}
		}
		return groupCount;
	}

	/// <summary>
	/// Appends at slot count + 1 and then raises the count. For example, a draft count of 2 writes
	/// slot 3 and stores 3. Drafts stop at 5: at that count it returns false and writes nothing.
	/// Failed mails have no limit and always return true.
	/// </summary>
	public static bool SetConserveMail(ConserveType type, string subject, string message, MailGroup group, bool isAttachmentMail = false)
	{
		if (type == ConserveType.Conserve)
		{
			int playerNo = PlayerController.inst.fieldPlayer.playerNo;
			int conserveCount = PlayerPrefs.GetInt(playerNo + "_conserveMail_num");
			// A stored count below zero restarts numbering at slot 1.
			if (conserveCount < 0)
			{
				conserveCount = 1;
			}
			else
			{
				if (conserveCount >= 5)
				{
					return false;
				}
				conserveCount++;
			}
			PlayerPrefs.SetInt(playerNo + "_conserveMail_num", conserveCount);
			PlayerPrefs.SetString(playerNo + "_conserveMail_skima" + conserveCount, subject);
			PlayerPrefs.SetString(playerNo + "_conserveMail_message" + conserveCount, message);
			PlayerPrefs.SetInt(playerNo + "_conserveMail_group" + conserveCount, (int)group);
			// The attachment flag is written only for drafts, under a key in the failed-mail
			// naming, and DeleteConserveMail shifts it with the draft slots.
			PlayerPrefs.SetInt(playerNo + "_failedMail_isConverseAttachmentMal" + conserveCount, isAttachmentMail ? 1 : 0);
			return true;
		}
		int failedCount = PlayerPrefs.GetInt(string.Concat(PlayerController.inst.fieldPlayer.playerNo, "_failedMail_num"));
		if (failedCount < 0)
		{
			failedCount = 1;
		}
		else
		{
			failedCount++;
		}
		PlayerPrefs.SetInt(PlayerController.inst.fieldPlayer.playerNo + "_failedMail_num", failedCount);
		PlayerPrefs.SetString(PlayerController.inst.fieldPlayer.playerNo + "_failedMail_skima" + failedCount, subject);
		PlayerPrefs.SetString(PlayerController.inst.fieldPlayer.playerNo + "_failedMail_message" + failedCount, message);
		PlayerPrefs.SetInt(PlayerController.inst.fieldPlayer.playerNo + "_failedMail_group" + failedCount, (int)group);
		return true;
	}

	/// <summary>
	/// Removes slot conserve_no and moves every later slot down by one, so slots stay numbered 1 to
	/// count - 1. For example, with a count of 4, deleting slot 2 copies slots 3 and 4 into 2 and
	/// 3, removes the keys of slot 4 and stores 3. A stored count of zero or less leaves everything
	/// unchanged.
	/// </summary>
	public static void DeleteConserveMail(ConserveType type, int conserve_no)
	{
		string countKey;
		string subjectKey;
		string messageKey;
		string groupKey;
		string attachmentKey = null;
		// A nonzero type is Failed. Failed slots have no attachment key, so attachmentKey stays
		// null for them.
		if (type != 0)
		{
			countKey = "_failedMail_num";
			subjectKey = "_failedMail_skima";
			messageKey = "_failedMail_message";
			groupKey = "_failedMail_group";
		}
		else
		{
			countKey = "_conserveMail_num";
			subjectKey = "_conserveMail_skima";
			messageKey = "_conserveMail_message";
			groupKey = "_conserveMail_group";
			attachmentKey = "_failedMail_isConverseAttachmentMal";
		}
		int storedCount = PlayerPrefs.GetInt(PlayerController.inst.fieldPlayer.playerNo + countKey);
		if (storedCount <= 0)
		{
			return;
		}
		PlayerPrefs.DeleteKey(PlayerController.inst.fieldPlayer.playerNo + subjectKey + conserve_no);
		PlayerPrefs.DeleteKey(PlayerController.inst.fieldPlayer.playerNo + messageKey + conserve_no);
		PlayerPrefs.DeleteKey(PlayerController.inst.fieldPlayer.playerNo + groupKey + conserve_no);
		if (attachmentKey != null)
		{
			PlayerPrefs.DeleteKey(PlayerController.inst.fieldPlayer.playerNo + attachmentKey + conserve_no);
		}
		// When the last slot is deleted, nothing moves, and the removal below covers the same keys
		// again.
		if (storedCount > conserve_no)
		{
			for (int slot = conserve_no + 1; slot <= storedCount; slot++)
			{
				string subject = PlayerPrefs.GetString(PlayerController.inst.fieldPlayer.playerNo + subjectKey + slot);
				string message = PlayerPrefs.GetString(PlayerController.inst.fieldPlayer.playerNo + messageKey + slot);
				int storedGroup = PlayerPrefs.GetInt(PlayerController.inst.fieldPlayer.playerNo + groupKey + slot, 4);
				PlayerPrefs.SetString(PlayerController.inst.fieldPlayer.playerNo + subjectKey + (slot - 1), subject);
				PlayerPrefs.SetString(PlayerController.inst.fieldPlayer.playerNo + messageKey + (slot - 1), message);
				PlayerPrefs.SetInt(PlayerController.inst.fieldPlayer.playerNo + groupKey + (slot - 1), storedGroup);
				if (attachmentKey != null)
				{
					int attachmentFlag = PlayerPrefs.GetInt(PlayerController.inst.fieldPlayer.playerNo + attachmentKey + slot, 0);
					PlayerPrefs.SetInt(PlayerController.inst.fieldPlayer.playerNo + attachmentKey + (slot - 1), attachmentFlag);
				}
			}
		}
		// After shifting, the highest slot is a duplicate of the one below it, so its keys are
		// removed.
		PlayerPrefs.DeleteKey(PlayerController.inst.fieldPlayer.playerNo + subjectKey + storedCount);
		PlayerPrefs.DeleteKey(PlayerController.inst.fieldPlayer.playerNo + messageKey + storedCount);
		PlayerPrefs.DeleteKey(PlayerController.inst.fieldPlayer.playerNo + groupKey + storedCount);
		if (attachmentKey != null)
		{
			PlayerPrefs.DeleteKey(PlayerController.inst.fieldPlayer.playerNo + attachmentKey + storedCount);
		}
		PlayerPrefs.SetInt(PlayerController.inst.fieldPlayer.playerNo + countKey, storedCount - 1);
	}

	/// <summary>
	/// Starts one load for each group at the same time and keeps the first answer for each group.
	/// It waits until every group has answered, or for at most 15 seconds when isTimeOut is set,
	/// and then passes the dictionary on, which may be partial. An empty group array passes null. A
	/// group listed twice can never make the count reach the array length, so the wait ends only at
	/// the timeout, and with isTimeOut false it does not end.
	/// </summary>
	public static IEnumerator GetMailList(Action<CompactDictionary<MailGroup, MailInfo[]>> dst, MailGroup[] get_group, bool isTimeOut)
	{
		if (get_group.Length <= 0)
		{
			dst(null);
			yield break;
		}
		CompactDictionary<MailGroup, MailInfo[]> dict = new CompactDictionary<MailGroup, MailInfo[]>();
		foreach (MailGroup key in get_group)
		{
			GetMailList(delegate(MailInfo[] mails, MailGroup answeredGroup)
			{
				if (!GenericDictionaryExtention.ContainsKey(dict, answeredGroup))
				{
					GenericDictionaryExtention.Add(dict, answeredGroup, mails);
				}
			}, key);
		}
		float startTime = Time.time;
		while (get_group.Length > dict.Count)
		{
			if (isTimeOut && Time.time - startTime >= 15f)
			{
				break;
			}
			yield return null;
		}
		dst(dict);
	}

	/// <summary>
	/// The four friend and guild groups use the divided loader with the class limits. Any other
	/// group sends a single MailLoadRequest, and the last argument matches only responses that
	/// carry the same group. In both cases dst receives the array together with its group.
	/// </summary>
	public static Coroutine GetMailList(Action<MailInfo[], MailGroup> dst, MailGroup group)
	{
		switch (group)
		{
		case MailGroup.FriendReceive:
		case MailGroup.FriendSend:
		case MailGroup.GuildReceive:
		case MailGroup.GuildSend:
			return CommonUtilBase.StartCoroutine(CommonApi.MailLoadListStart_Division(delegate(List<MailInfo> obj)
			{
				dst(obj.ToArray(), group);
			}, group, DivideReceiveCount, ReceiveCountMax));
		default:
			return NetManager.inst.ExchangePacketWithTrap<MailLoadResponse>(delegate(MailLoadResponse obj)
			{
				dst(obj.infoS, group);
			}, new MailLoadRequest(group), (MailLoadResponse obj) => obj.group == group);
		}
	}

	/// <summary>
	/// Loads the receive boxes and the system box, and shows the mail icon while any of their
	/// mails is unread (removes it when all are read).
	/// </summary>
	public static IEnumerator GetNotYetReadMail()
	{
		CompactDictionary<MailGroup, MailInfo[]> boxes = null;
		yield return GetMailList(delegate(CompactDictionary<MailGroup, MailInfo[]> dst)
		{
			boxes = dst;
		}, new MailGroup[] { MailGroup.FriendReceive, MailGroup.GuildReceive, MailGroup.SYSTEM }, true);
		// This only happens when the loader passes null, and then the icon is left as it was.
		if (boxes == null)
		{
			yield break;
		}
		bool unread = false;
		foreach (MailGroup group in new MailGroup[] { MailGroup.FriendReceive, MailGroup.GuildReceive, MailGroup.SYSTEM })
		{
			MailInfo[] mails;
			// A group that did not answer before the timeout, or that came back null, counts as
			// having no unread mail.
			if (boxes.TryGetValue(group, out mails) && mails != null && Array.Exists(mails, (MailInfo mail) => !mail.is_already_read))
			{
				unread = true;
			}
		}
		if (unread)
		{
			MenuIconExec.AddIcon(MenuIconDatas.IconKind.Mail);
		}
		else
		{
			MenuIconExec.DeleteIcon(MenuIconDatas.IconKind.Mail);
		}
	}
}
