/*
 * Shows a guild's message board. It downloads all guild messages in batches, shows them a page at
 * a time as bars in a scrollable grid, and lets the player post a comment with the on-screen
 * keyboard. Awake reads the page size and message length limits from the constant table and wires
 * the pager to PageUpdate. Start then loads the board and registers the bars for focus navigation.
 * Update polls the open keyboard each frame and posts the confirmed text, after which the board is
 * reloaded and page 1 is shown again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GuildBulletinBoardWindow : UiPanelControl
{
	/// <summary>Names of the buttons the guild info screen shares with the board.</summary>
	public const string NotificationsButtonEvent = "NotificationsButton";
	public const string NoticeEditEvent = "NoticeEditButton";
	public const string HelpEvent = "HelpButton";
	public const string CloseEvent = "CloseButton";

	[SerializeField]
	private UILabel TitleLabel;

	[SerializeField]
	private UILabel UpdateLabel;

	[SerializeField]
	private UILabel CommentLabel;

	[SerializeField]
	private UILabel CloseLabel;

	[SerializeField]
	private UIDraggablePanel draggablePanel;

	[SerializeField]
	private GuildBulletinBoardGrid Grid;

	[SerializeField]
	private UIScrollBar ScrollBar;

	[SerializeField]
	private BarPageControl BarPageCtrl;

	/// <summary>
	/// Holds the filtered text of the last post and is the keyboard's starting text. It is cleared
	/// on every reload and when the login drops.
	/// </summary>
	private string m_text = string.Empty;
	private List<GameObject> barList;
	private GameObject barPrefab;
	/// <summary>
	/// Number of bars per page, 20 unless the constant table overrides it.
	/// </summary>
	private int logDispMaxCount = 20;

	private TouchScreenKeyboard CommentKeyboard;
	private bool CommentSendFlag;
	/// <summary>
	/// Maximum comment length in characters. Typed text is cut to this length before sending, and
	/// the keyboard prompt shows it.
	/// </summary>
	private int msgMaxCount = 20;

	private Action<bool> closeFlag;

	private List<GuildMessageElement> m_guildMessageS = new List<GuildMessageElement>();
	/// <summary>
	/// Set by PageUpdate and consumed by the next Update, so the scroll bar returns to the top
	/// after the grid is rebuilt.
	/// </summary>
	private bool m_scrollBarReset;

	private UIFocusableComponent m_FocusCom;

	/// <summary>
	/// The stored callback is invoked with true when the window closes through the close button or
	/// the back key.
	/// </summary>
	public static GuildBulletinBoardWindow Create(Action<bool> close)
	{
		var window = CommonApiBase.CreateUi(Module.gxp<string>(1156402853U), Module.gxo<string>(4165918027U)).GetComponent<GuildBulletinBoardWindow>();
		window.closeFlag = close;

		return window;
	}

	protected override void Awake()
	{
		var configData=default(ConstElement);
		base.Awake();

		TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.GUILD_WINDOWS_BULLETIN_BOARD);
		UpdateLabel.text = StringTable.GetStringTable(StringTable.TableData.GUILD_MSG_NOW_UPDATING);
		CommentLabel.text = StringTable.GetStringTable(StringTable.TableData.GUILD_WINDOWS_BULLETIN_BOARD_COMMENT);
		CloseLabel.text = StringTable.GetStringTable(StringTable.TableData.CMN_BTN_CLOSE);
		barPrefab = (GameObject)Resources.Load(Module.gxo<string>(1338433468U));

		barList = new List<GameObject>();

		// When an entry exists, its first value overrides the default. int.Parse throws if that
		// value is not numeric.
		configData = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.GUILD_BULLET_BOARD_LOG_MAX_COUNT);
		if (configData != null)
		{
			logDispMaxCount = int.Parse(configData.value[0]);
		}

		configData = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.GUILD_BULLET_BOARD_MSG_MAX_COUNT);
		if (configData != null)
		{
			msgMaxCount = int.Parse(configData.value[0]);
		}
		BarPageCtrl.UpdateFunc = PageUpdate;

		// No bars exist yet, so this first focus list holds only the fixed controls; Start
		// refreshes it after loading.
		SetFocus();
	}

	private IEnumerator Start()
	{
		yield return BulletinBoardInfoUpdate();

		m_FocusCom.SetParts(GetFocusObjList(), true);
	}

	private void Update()
	{
		if( CommentKeyboard != null )
		{
			// Posting needs a finished, uncanceled keyboard and the flag set by the write button.
			if (CommentKeyboard.done == true && CommentKeyboard.wasCanceled == false && CommentSendFlag == true)
			{
				CommentSend(StringLengthCheck(CommentKeyboard.text, msgMaxCount));

				CommentKeyboard           = null;
			}
			else if (NetManager.inst.isLogin == false)
			{
				m_text = string.Empty;

				CommentKeyboard.active = false;
				CommentKeyboard       = null;
			}

			// The null check is needed because either branch above may already have released the
			// keyboard.
			if (CommentKeyboard != null && CommentKeyboard.wasCanceled == true)
			{
				CommentSendFlag = false;

				CommentKeyboard = null;
			}
		}

		if(m_scrollBarReset == true)
		{
			ScrollBar.scrollValue = 0.0f;
			ScrollBar.ForceUpdate();

			m_scrollBarReset = false;
		}
	}

	public IEnumerator BulletinBoardInfoUpdate()
	{
		yield return BulletinBoardUpdate();
	}

	private IEnumerator BulletinBoardUpdate()
	{
		CommonUtilBase.CreateConnectDialog();

		m_text = string.Empty;
		m_guildMessageS.Clear();

		// Requests `max` messages at a time, growing the offset until the server reports no more.
		// For example, 120 messages take three requests, at offsets 0, 50 and 100.
		bool isLoop = false;

		int offset = 0;
		int max = 50;

		do
		{
			yield return CommonApi.GuildMessageListStart(delegate(GuildMessageElement[] obj, bool isNext)
			{
				m_guildMessageS.AddRange(obj);
				isLoop = isNext;
			}
			, offset, max);

			offset = offset + max;
		}
		while (isLoop);

		CommonUtilBase.DeleteConnectDialog();

		BarPageCtrl.CalcMaxPage(m_guildMessageS.Count, logDispMaxCount);
		BarPageCtrl.NowPage = 1;

		PageUpdate(1);
	}

	private void PageUpdate(int page)
	{
		// Pages start at 1. With 20 bars per page, page 3 starts at index 40, and the loop stops
		// early at the end of the list.
		int i = (page - 1) * logDispMaxCount;

		// The old bars are destroyed first so that Grid.Reposition lays out only the new page.
		DeleteBar();

		for (int j = 0; j < logDispMaxCount; ++j)
		{
			int num = j + i;
			if (num >= m_guildMessageS.Count)
			{
				break;
			}

			GameObject gameObject = CommonApiBase.CreatePreUI(barPrefab, Grid.transform);
			if (gameObject != null)
			{
				BulletinBoradLogBar component = gameObject.GetComponent<BulletinBoradLogBar>();

				// This component lets a drag that starts on a bar scroll the shared draggable
				// panel.
				UIDragPanelContents contents = gameObject.AddComponent<UIDragPanelContents>();
				contents.draggablePanel = draggablePanel;

				this.CommentListAdd(component, m_guildMessageS[num]);

				barList.Add( gameObject );
			}
		}

		Grid.Reposition();

		m_scrollBarReset = true;

		m_FocusCom.SetParts(GetFocusObjList(), false);
	}

	private void CommentListAdd(BulletinBoradLogBar bar, GuildMessageElement ele)
	{
		string name	= GuildUtil.GetGuildMessageNameString(ele);
		// Formatting of the comment is delegated to GuildUtil, limited by msgMaxCount.
		string text = GuildUtil.GetGuildMessageCommentString(ele, 25, msgMaxCount);

		bar.SetInfo(name, text);
	}

	private Coroutine CommentSend(string in_text)
	{
		return StartCoroutine(commentSend(in_text));
	}

	private IEnumerator commentSend(string in_text)
	{
		CommonUtilBase.CreateConnectDialog();

		// Cleared at once so that Update cannot post the same keyboard input twice.
		CommentSendFlag = false;

		in_text = NGUITools.StripSymbols(in_text, Module.gxo<string>(1039109558U));

		this.m_text = in_text;
		// The text is symbol-stripped, then passed through the word filter, then has its invalid
		// characters replaced. The result is what gets posted and kept.
		this.m_text = CommonUtilBase.ReplaceInvalidChars(GlobalResources.GLOBAL_RESOURCES.wordNGChatData.changeString(this.m_text));

		// Starts as a failure, so the failure message shows unless the callback reports success.
		ServerApiResult result = ServerApiResult.GAMEAPIRESULT_FAIL;

		yield return CommonApi.GuildMessagePostStart
		(
			delegate(ServerApiResult res)
			{
				result = res;
			}
		,	m_text
		);

		CommonUtilBase.DeleteConnectDialog();

		if (result == ServerApiResult.GAMEAPIRESULT_OK)
		{
			yield return GuildManager.CreateOkWindowTask(StringTable.GetStringTable(StringTable.TableData.GUILD_WINDOWS_BULLETIN_BOARD),
														 StringTable.GetStringTable(StringTable.TableData.GUILD_MSG_COMMENT_POST_SUCCESS));
		}
		else
		{
			yield return GuildManager.CreateOkWindowTask(StringTable.GetStringTable(StringTable.TableData.GUILD_WINDOWS_BULLETIN_BOARD),
														 StringTable.GetStringTable(StringTable.TableData.GUILD_MSG_COMMENT_POST_FAILED));
		}

		// Reloads after both success and failure.
		yield return BulletinBoardUpdate();
	}

	private void DeleteBar()
	{
		if (barList != null)
		{
			for (int i = 0; i < barList.Count; i++)
			{
				// Removes the bars immediately rather than at the end of the frame.
				DestroyImmediate(barList[i]);
			}
			barList.Clear();
		}
	}

	private void WindowOnOff(Boolean enable)
	{
		for (int i = 0; (i < transform.childCount); i++)
		{
			GameObject obj = transform.GetChild(i).gameObject;

			CommonUtilBase.SetActiveRecursively(obj, enable);
		}
	}

	private string StringLengthCheck(string in_text, int textMax)
	{
		string text = in_text;
		// Keeps the first textMax characters, so 25 characters with a limit of 20 become 20.
		if (text.Length > textMax)
		{
			text = text.Remove(textMax);
		}

		return text;
	}

	private IEnumerator DebugInputTask(Action<string> text)
	{
		yield return CommonApi.DebugInputTask(delegate(string in_text)
		{
			text(in_text);
		});
	}

	public override void OnChildClick(GameObject component)
	{
		StartCoroutine(OnClickTask(component));
	}

	private IEnumerator OnClickTask(GameObject component)
	{
		string name = component.name;

		// Clicks are routed by the name of the clicked object.
		switch (name)
		{
			case "BoardUpdateButton":
				yield return BulletinBoardUpdate();
				break;
			case "CommentWriteButton":
				// Opens the keyboard with the previous post as its text; Update picks up the
				// result.
				CommentKeyboard = TouchScreenKeyboard.Open(m_text, TouchScreenKeyboardType.Default, false, false, false, false, string.Format(StringTable.GetStringTable(StringTable.TableData.GUILD_MSG_TEXT), msgMaxCount));
				CommentSendFlag = true;
				break;
			case "CloseButton":
				// The callback runs before the window is destroyed.
				this.closeFlag(true);
				DestroyImmediate(this.gameObject);
				break;
		}

		yield break;
	}

	public override void OnBackKey()
	{
		closeFlag(true);
		DestroyImmediate(gameObject);
	}

	private void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.VERTICAL, gameObject);
	}

	/// <summary>
	/// The list order sets the vertical focus order: the update label's parent, the bars in page
	/// order, the pager controls, then the parents of the comment and close labels.
	/// </summary>
	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		list.Add(UpdateLabel.transform.parent.gameObject);

		foreach(GameObject bar in barList)
		{
			list.Add(bar.gameObject);
		}

		List<GameObject> targetList = BarPageCtrl.GetFocusObjList();
		list.AddRange(targetList);

		list.Add(CommentLabel.transform.parent.gameObject);
		list.Add(CloseLabel.transform.parent.gameObject);

		return list;
	}
}
