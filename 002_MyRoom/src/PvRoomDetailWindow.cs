/*
 * Drives a detail window for one room: Init fetches the room's detail record through CommonApi,
 * sets up the buttons for one of three modes, fills the labels and builds one bar per member, then
 * Update counts the wait or play time down locally and re-fetches it every ten seconds. Button
 * clicks arrive through OnChildClick and run as coroutines. These coroutines open modal OK, yes/no
 * or password windows, poll until those windows deactivate, then call the reserve, cancel or
 * enter-map APIs and close through PvRoomWindowManager. m_ScreenCollider is switched on around
 * these async steps to swallow input, and m_isBackKey gates the back key. GvG rules switch to a
 * paged list of ten bars per page, and each bar's label is later rewritten with the guild name
 * from a profile packet.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PvRoomDetailWindow : UiPanelControl
{
	/// <summary>
	/// Chooses which handler the shared join button runs and which extra buttons are shown; Init
	/// dispatches on it to InitJoin, InitRemove or InitQuickIn.
	/// </summary>
	public enum Mode
	{
		Join,
		Remove,
		QuickIn
	}

	/// <summary>
	/// Wait counts down only the wait time, Play counts down duration plus wait, and Not (the
	/// starting value) leaves GetTime's resync without effect.
	/// </summary>
	public enum TimeCountMode
	{
		Wait,
		Play,
		Not
	}

	/// <summary>
	/// Interval in seconds between server resyncs of the countdown; Awake and Update reload
	/// m_AdjustCount with the same 10.
	/// </summary>
	private const float ADJUST_TIME = 10f;

	/// <summary>
	/// Prefix text followed by hours, minutes and seconds, each printed without zero padding, e.g.
	/// 1, 2, 5 prints "1 : 2 : 5" after the prefix.
	/// </summary>
	private const string TIME_FORMAT = "{0} {1} : {2} : {3}";

	private const string LABEL_FORMAT = "{0} : {1}";

	[SerializeField]
	private UIGrid m_Grid;

	[SerializeField]
	private UIDraggablePanel m_BarPanel;

	[SerializeField]
	private UILabel m_JoinButtonLabel;

	[SerializeField]
	private UISlicedSprite m_JoinButtonSprite;

	[SerializeField]
	private BoxCollider m_JoinCollider;

	[SerializeField]
	private UILabel m_FieldInButtonLabel;

	[SerializeField]
	private UILabel m_CancelButtonLabel;

	[SerializeField]
	private UILabel m_PersonNumLabel;

	[SerializeField]
	private UILabel m_TimeLabel;

	/// <summary>
	/// Full-screen collider placed in front of the UI and enabled while an async step runs, so
	/// clicks cannot start a second action meanwhile.
	/// </summary>
	[SerializeField]
	private BoxCollider m_ScreenCollider;

	[SerializeField]
	private UISlicedSprite m_KeySprite;

	[SerializeField]
	private UISlicedSprite m_WatchKeySprite;

	[SerializeField]
	private UILabel m_LeftTitleLabel;

	[SerializeField]
	private UILabel m_FieldNameLabel;

	[SerializeField]
	private UILabel m_TeamTypeNameLabel;

	[SerializeField]
	private UILabel m_TeamTypeDescLabel;

	[SerializeField]
	private UISprite m_TeamTypeDescFrame;

	[SerializeField]
	private UILabel m_ruleNameLabel;

	private Mode m_WindowMode;

	/// <summary>
	/// Bars currently parented under m_Grid; DestroyBar empties it and GetFocusObjList adds each
	/// entry as a focus target.
	/// </summary>
	private List<PvRoomBar> m_MemberBarList;

	private TimeCountMode m_TimeCountMode = TimeCountMode.Not;

	private PvpRoomDetailInfo m_DetailInfo;

	private long m_RoomID;

	/// <summary>
	/// Seconds left on the visible countdown, decremented in Update and overwritten by SetInfo and
	/// GetTime.
	/// </summary>
	private float m_Time;

	/// <summary>
	/// Seconds left until the next GetTime resync.
	/// </summary>
	private float m_AdjustCount;

	/// <summary>
	/// Stays false until Init has loaded the detail, so Update does not tick or resync before then.
	/// </summary>
	private bool m_isInit;

	private GameObject m_PageButtonObj;

	/// <summary>
	/// Number of GvG pages, computed in GvgWindowSet and never below 1; PageUpdate clamps to it.
	/// </summary>
	private int pageMax = 1;

	/// <summary>
	/// Only used as the capacity shown in the placeholder member count that SetText writes before
	/// any room is loaded.
	/// </summary>
	private const int barSize = 100;

	private const int maxBarCount = 10;

	/// <summary>
	/// Current GvG page, 1-based; CreateBar(int) shows indices (numPage - 1) * 10 onward.
	/// </summary>
	private int numPage = 1;

	private UILabel m_PageLabel;

	private UIInput m_PageInputLabel;

	private UIFocusableComponent m_FocusCom;

	/// <summary>
	/// When false, OnBackKey does nothing; ClickJoinButton clears it for its whole flow and each
	/// exit path sets it back to true.
	/// </summary>
	private bool m_isBackKey;

	/// <summary>
	/// Packet handlers still subscribed by guildLabelSet; OnDisable unsubscribes any left so they
	/// do not outlive the window.
	/// </summary>
	private List<PacketRecieveHandler> m_ProfileHandlers = new List<PacketRecieveHandler>();

	[SerializeField]
	private UILabel m_RightTitleLabel;

	[SerializeField]
	private UILabel m_BackButtonLabel;

	[SerializeField]
	private UILabel m_LevelLimitLabel;

	[SerializeField]
	private ItemDescPanel m_DescPanel;

	/// <summary>
	/// Prepares the blocking collider and the initial texts and focus before any room is loaded.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		m_MemberBarList = new List<PvRoomBar>();
		m_Time = 0f;
		m_isInit = false;
		m_isBackKey = true;
		// Sizes the blocker to the screen in pixels and moves it to z -500, in front of the
		// window's controls, then leaves it off until an async step needs it.
		m_ScreenCollider.size = new Vector3((float)Screen.width, (float)Screen.height, 1f);
		BoxCollider screenCollider = m_ScreenCollider;
		Vector3 center = m_ScreenCollider.center;
		float x = center.x;
		Vector3 center2 = m_ScreenCollider.center;
		screenCollider.center = new Vector3(x, center2.y, -500f);
		m_ScreenCollider.enabled = false;
		m_AdjustCount = 10f;
		SetText();
		// At this point there are no bars and no page buttons, so focus only covers the fixed
		// controls; Init later replaces the parts with SetParts.
		SetFocus();
	}

	/// <summary>
	/// Writes placeholder texts with zero counts and times and the full level range, so a window
	/// opened before Init finishes shows no stale data; Start calls it a second time.
	/// </summary>
	private void SetText()
	{
		PvRoomWindowManager inst = PvRoomWindowManager.inst;
		m_RightTitleLabel.text = inst.m_TextDict[55];
		m_TeamTypeNameLabel.text = string.Format(LABEL_FORMAT, inst.m_TextDict[69], inst.m_TextDict[44]);
		m_BackButtonLabel.text = inst.m_TextDict[99];
		m_FieldInButtonLabel.text = inst.m_TextDict[61];
		m_PersonNumLabel.text = string.Format("{0} : {1}/{2}", inst.m_TextDict[56], 0, barSize);
		m_FieldNameLabel.text = string.Format("{0} : ", inst.m_TextDict[68]);
		m_TimeLabel.text = string.Format(TIME_FORMAT, StringTable.GetStringTable(StringTable.TableData.PvRoomRemainTime), 0, 0, 0);
		m_LevelLimitLabel.text = string.Format("{0} : {1}{2} - {3}", StringTable.GetStringTable(StringTable.TableData.PvRoomLevelLimit), "LV.", 1, ReincarnationUtilBase.GetMaxLevelFromReinCountMax());
	}

	private void Start()
	{
		SetText();
	}

	/// <summary>
	/// Unsubscribes handlers whose profile response has not arrived yet; without this NetManager
	/// would keep calling closures that hold bars of this window.
	/// </summary>
	private void OnDisable()
	{
		if (NetManager.inst != null)
		{
			foreach (PacketRecieveHandler handler in m_ProfileHandlers)
			{
				NetManager.inst.packetRecieveEvent -= handler;
			}
		}
		m_ProfileHandlers.Clear();
	}

	/// <summary>
	/// Ticks the countdown each frame once Init has run. When m_Time reaches 0 the early return
	/// stops both the ticking and the resync, so the final label stays on screen.
	/// </summary>
	private void Update()
	{
		if (!m_isInit)
		{
			return;
		}
		PvRoomWindowManager inst = PvRoomWindowManager.inst;
		if (!(0f < m_Time))
		{
			return;
		}
		m_Time -= Time.deltaTime;
		m_AdjustCount -= Time.deltaTime;
		// Every ten seconds the local countdown is replaced with the server value to undo drift
		// from frame timing.
		if (m_AdjustCount <= 0f)
		{
			StartCoroutine(GetTime());
			m_AdjustCount = 10f;
		}
		if (m_Time <= 0f)
		{
			m_Time = 0f;
		}
		// Splits whole seconds into h:m:s. Example: m_Time 3725.4 floors to 3725, seconds = 3725 %
		// 60 = 5, minutes = 3720 / 60 % 60 = 2, hours = 3725 / 3600 = 1.
		int totalSeconds = Mathf.FloorToInt(m_Time);
		int seconds = totalSeconds % 60;
		int minutes = (totalSeconds - seconds) / 60 % 60;
		int hours = totalSeconds / 3600;
		// Only an exact 0 reaches this branch, and the clamp above guarantees it once time runs
		// out.
		if (m_Time == 0f)
		{
			m_TimeLabel.text = string.Format(LABEL_FORMAT, inst.m_TextDict[57], inst.m_TextDict[58]);
		}
		else if (m_TimeCountMode == TimeCountMode.Play)
		{
			m_TimeLabel.text = string.Format(TIME_FORMAT, StringTable.GetStringTable(StringTable.TableData.PvRoomRemainTime), hours, minutes, seconds);
		}
		else
		{
			m_TimeLabel.text = string.Format(TIME_FORMAT, inst.m_TextDict[57], hours, minutes, seconds);
		}
	}

	/// <summary>
	/// Re-fetches the room detail and reloads m_Time with the formula SetInfo used for the current
	/// count mode; a null result leaves the countdown alone.
	/// </summary>
	private IEnumerator GetTime()
	{
		yield return CommonApi.PvpGetRoomDetailStart(delegate(PvpRoomDetailInfo? obj)
		{
			if (obj.HasValue)
			{
				if (m_TimeCountMode == TimeCountMode.Wait)
				{
					m_Time = obj.Value.waitTime_sec;
				}
				else if (m_TimeCountMode == TimeCountMode.Play)
				{
					m_Time = obj.Value.duration_sec + obj.Value.waitTime_sec;
				}
			}
		}, m_RoomID);
	}

	/// <summary>
	/// Loads the room and builds the whole window. The caller must run it as a coroutine, and other
	/// state is only valid once m_isInit is true. A null roomID keeps the previous m_RoomID.
	/// </summary>
	public IEnumerator Init(Mode mode, long? roomID)
	{
		PvRoomWindowManager inst = PvRoomWindowManager.inst;
		// Blocks input for the duration of the network wait; the final line of this method turns
		// it off again on both paths.
		m_ScreenCollider.enabled = true;
		m_isInit = false;
		m_Time = 0f;
		if (roomID.HasValue)
		{
			m_RoomID = roomID.Value;
		}
		PvpRoomDetailInfo? temp = null;
		yield return CommonApi.PvpGetRoomDetailStart(delegate(PvpRoomDetailInfo? obj)
		{
			temp = obj;
		}, m_RoomID);
		// A null detail means the fetch failed or the room is gone, and the else branch then leads
		// back to the search window.
		if (temp.HasValue)
		{
			m_DetailInfo = temp.Value;
			m_WindowMode = mode;
			switch (mode)
			{
			case Mode.Join:
				InitJoin();
				break;
			case Mode.Remove:
				InitRemove();
				break;
			default:
				InitQuickIn();
				break;
			}
			// The normal layout is always applied first, and GvgWindowSet then overrides it, so
			// switching from a GvG room back to a normal one restores positions and removes the
			// page buttons.
			NormalWindowSet();
			SetInfo();
			if (FieldVsRuleExtensions.IsGvG(m_DetailInfo.rule))
			{
				GvgWindowSet();
				// GvgWindowSet has just reset numPage to 1, so a GvG room always opens on its
				// first page.
				CreateBar(numPage);
			}
			else
			{
				CreateBar();
			}
			// Refreshes focus targets after the bars and page buttons exist, because the list
			// built in Awake had none of them.
			m_FocusCom.SetParts(GetFocusObjList(), true);
			m_isInit = true;
		}
		else
		{
			ResetInfo();
			GameObject gameObject = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "OKWindow");
			OKWindow component = gameObject.AddComponent<OKWindow>();
			component.SetModal();
			component.SetText(inst.m_TextDict[83], inst.m_TextDict[84]);
			// OKWindow signals that it has closed only by deactivating its GameObject, so the
			// coroutine polls once per frame until that happens.
			while (gameObject.activeSelf)
			{
				yield return null;
			}
			UnityEngine.Object.Destroy(gameObject);
			PvRoomWindowManager.inst.OpenSearchWindow();
		}
		m_ScreenCollider.enabled = false;
	}

	/// <summary>
	/// Called for every child that carries a UiComponentControl pointing here, including bars and
	/// GvG page buttons.
	/// </summary>
	public override void OnChildClick(GameObject component)
	{
		StartCoroutine(ClickTask(component));
	}

	/// <summary>
	/// Dispatches on the clicked object's name. The Init* methods rename the join button's parent
	/// to JoinButton, BackButton or QuickInButton, so one button runs a different handler per mode.
	/// </summary>
	private IEnumerator ClickTask(GameObject component)
	{
		m_ScreenCollider.enabled = true;
		string name = component.name;
		if (name != null)
		{
			switch (name)
			{
			case "JoinButton":
				// Join and back handlers are awaited, so the blocker stays on until their dialogs
				// finish.
				yield return ClickJoinButton();
				break;
			case "BackButton":
				yield return ClickRemove();
				break;
			case "FieldInButton":
			case "QuickInButton":
				// Field-in is started as its own coroutine rather than yielded, so this method
				// goes on at once and re-enables input while ClickFieldIn is still running.
				StartCoroutine(ClickFieldIn());
				break;
			// Page buttons only exist in GvG layout; PageUpdate clamps the page and ignores the
			// click when there is a single page.
			case "NextButton":
				PageUpdate(numPage + 1);
				break;
			case "BackPageButton":
				PageUpdate(numPage - 1);
				break;
			// In Remove mode this closes the whole room window; otherwise it returns to the search
			// window.
			case "CancelButton":
				if (m_WindowMode == Mode.Remove)
				{
					PvRoomWindowManager.inst.Close();
				}
				else
				{
					PvRoomWindowManager.inst.OpenSearchWindow();
				}
				break;
			}
		}
		m_ScreenCollider.enabled = false;
	}

	/// <summary>
	/// Join mode returns to the search window, while Remove and QuickIn close the room window.
	/// </summary>
	public override void OnBackKey()
	{
		if (!m_isBackKey)
		{
			return;
		}
		switch (m_WindowMode)
		{
		case Mode.Join:
			PvRoomWindowManager.inst.OpenSearchWindow();
			break;
		default:
			PvRoomWindowManager.inst.Close();
			break;
		}
	}

	/// <summary>
	/// Sets up the join button and the watch button; the watch button appears only when the room
	/// allows inspection.
	/// </summary>
	private void InitJoin()
	{
		PvRoomWindowManager inst = PvRoomWindowManager.inst;
		m_JoinButtonLabel.text = inst.m_TextDict[60];
		m_CancelButtonLabel.text = inst.m_TextDict[99];
		m_JoinButtonLabel.transform.parent.gameObject.name = "JoinButton";
		m_FieldInButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.PvRoomWatchButton);
		if (m_DetailInfo.inspection_ok)
		{
			m_FieldInButtonLabel.transform.parent.gameObject.SetActive(value: true);
			m_WatchKeySprite.gameObject.SetActive(value: true);
		}
		else
		{
			m_FieldInButtonLabel.transform.parent.gameObject.SetActive(value: false);
			m_WatchKeySprite.gameObject.SetActive(value: false);
		}
		// The lock icon shows whenever a password is set, and the watch lock icon only when a
		// password is set and inspection is allowed.
		if (m_DetailInfo.password != string.Empty)
		{
			m_KeySprite.gameObject.SetActive(value: true);
			m_WatchKeySprite.gameObject.SetActive(m_DetailInfo.inspection_ok);
		}
		else
		{
			m_KeySprite.gameObject.SetActive(value: false);
			m_WatchKeySprite.gameObject.SetActive(value: false);
		}
	}

	/// <summary>
	/// The shared button becomes BackButton, which ClickTask routes to ClickRemove, and the
	/// field-in button stays visible for direct entry.
	/// </summary>
	private void InitRemove()
	{
		PvRoomWindowManager inst = PvRoomWindowManager.inst;
		m_JoinButtonLabel.text = inst.m_TextDict[59];
		m_JoinButtonLabel.transform.parent.gameObject.name = "BackButton";
		m_FieldInButtonLabel.transform.parent.gameObject.SetActive(value: true);
		m_FieldInButtonLabel.text = inst.m_TextDict[61];
		m_CancelButtonLabel.text = inst.m_TextDict[98];
		m_KeySprite.gameObject.SetActive(value: false);
		m_WatchKeySprite.gameObject.SetActive(value: false);
	}

	/// <summary>
	/// The shared button becomes QuickInButton and runs the same ClickFieldIn path as the field-in
	/// button, which is hidden here.
	/// </summary>
	private void InitQuickIn()
	{
		PvRoomWindowManager inst = PvRoomWindowManager.inst;
		m_JoinButtonLabel.text = inst.m_TextDict[61];
		m_JoinButtonLabel.transform.parent.gameObject.name = "QuickInButton";
		m_FieldInButtonLabel.transform.parent.gameObject.SetActive(value: false);
		m_FieldInButtonLabel.text = inst.m_TextDict[61];
		m_CancelButtonLabel.text = inst.m_TextDict[99];
		m_KeySprite.gameObject.SetActive(value: false);
		m_WatchKeySprite.gameObject.SetActive(value: false);
	}

	/// <summary>
	/// Builds one bar per member with no paging. The scroll is reset and any SpringPanel is
	/// disabled so a running spring animation cannot move the panel off the reset position.
	/// </summary>
	private void CreateBar()
	{
		DestroyBar();
		m_BarPanel.ResetPosition();
		m_BarPanel.verticalScrollBar.scrollValue = 0f;
		SpringPanel component = m_BarPanel.GetComponent<SpringPanel>();
		if (component != null)
		{
			component.enabled = false;
		}
		UIPanel panel = m_BarPanel.gameObject.GetComponent<UIPanel>();
		Vector4 panelClip = panel.clipRange;
		// Clip centre y -50 matches the centre NormalWindowSet gives the clip region, and the
		// panel transform goes back to y 0.
		panel.clipRange = new Vector4(panelClip.x, -50f, panelClip.z, panelClip.w);
		panel.gameObject.transform.localPosition = new Vector3(panel.transform.localPosition.x, 0f);
		UIPanel clipPanel = m_BarPanel.gameObject.GetComponent<UIPanel>();
		Vector4 clipRange = clipPanel.clipRange;
		float clipBottom = clipRange.y - clipRange.w / 2f;
		Vector3 localPosition = m_Grid.transform.localPosition;
		float bottomOffset = clipBottom - localPosition.y;
		Vector4 clipRange2 = clipPanel.clipRange;
		float clipTop = clipRange2.y + clipRange2.w / 2f;
		Vector3 localPosition2 = m_Grid.transform.localPosition;
		float x = bottomOffset;
		float topOffset = clipTop - localPosition2.y;
		// Clip edges relative to the grid. With NormalWindowSet values (clip y -50, height 400,
		// grid y 100): bottom = -250 - 100 = -350 and top = 150 - 100 = 50, giving (-350, 50).
		Vector2 vector = new Vector2(x, topOffset);
		for (int i = 0; i < m_DetailInfo.playerInfoS.Length; i++)
		{
			PvRoomBar barRoomInfo = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "PvRoomBar", true).GetComponent<PvRoomBar>();
			barRoomInfo.transform.parent = m_Grid.gameObject.transform;
			barRoomInfo.Label.text = m_DetailInfo.playerInfoS[i].name + " LV." + m_DetailInfo.playerInfoS[i].base_lv + " " + GlobalResources.GLOBAL_RESOURCES.jobData.GetShortName(m_DetailInfo.playerInfoS[i].feature_no);
			Vector3 barPosition = barRoomInfo.transform.localPosition;
			// z -1 keeps each bar in front of the panel background so it receives clicks.
			barPosition.z = -1f;
			barRoomInfo.transform.localPosition = barPosition;
			barRoomInfo.BarNo = i;
			barRoomInfo.ColOffPos = new Vector2(vector.x, vector.y);
			m_MemberBarList.Add(barRoomInfo);
			// Routes this bar's clicks into OnChildClick of this window.
			barRoomInfo.gameObject.AddComponent<UiComponentControl>().panelControll = this;
			if (FieldVsRuleExtensions.IsGvG(m_DetailInfo.rule))
			{
				GuildLabelSet(barRoomInfo, m_DetailInfo.playerInfoS[i]);
			}
		}
		m_Grid.Reposition();
	}

	/// <summary>
	/// Each bar is unparented before Destroy because Unity destroys objects only at the end of the
	/// frame. Without this, the next Grid.Reposition would still lay out the dying bars.
	/// </summary>
	private void DestroyBar()
	{
		foreach (PvRoomBar mMemberBar in m_MemberBarList)
		{
			mMemberBar.transform.parent = null;
			UnityEngine.Object.Destroy(mMemberBar.gameObject);
		}
		m_MemberBarList.Clear();
	}

	/// <summary>
	/// Re-checks the room before joining, asks for the password if one is set, checks the guild
	/// member count for GvG, then reserves and offers immediate entry. Every early exit turns the
	/// back key on again.
	/// </summary>
	private IEnumerator ClickJoinButton()
	{
		PvRoomWindowManager inst = PvRoomWindowManager.inst;
		bool finishedFlag = false;
		m_isBackKey = false;
		yield return CommonApi.PvpGetRoomDetailStart(delegate(PvpRoomDetailInfo? dst)
		{
			if (!dst.HasValue)
			{
				finishedFlag = true;
			}
			else if (dst.Value.finished)
			{
				finishedFlag = true;
			}
			else if (dst.Value.duration_sec + dst.Value.waitTime_sec <= 10)
			{
				finishedFlag = true;
			}
		}, m_DetailInfo.room_uid);
		if (finishedFlag)
		{
			yield return GuildManager.CreateOkWindowTask(inst.m_TextDict[86], inst.m_TextDict[87]);
			m_isBackKey = true;
			yield break;
		}
		if (m_DetailInfo.password != string.Empty)
		{
			GameObject pwObj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "PvRoomPassInputWindow");
			PvRoomPassInputWindow pass = pwObj.GetComponent<PvRoomPassInputWindow>();
			pass.Modal();
			while (pwObj.activeSelf)
			{
				yield return null;
			}
			// The result flag and typed text are read before DestroyImmediate removes the input
			// window.
			bool isResult = pass.m_isResult;
			string uiInputPw = pass.m_Input.label.text;
			UnityEngine.Object.DestroyImmediate(pwObj);
			if (!isResult)
			{
				m_isBackKey = true;
				yield break;
			}
			// The typed text is compared with the password held in the detail record fetched in
			// Init.
			if (m_DetailInfo.password != uiInputPw)
			{
				GameObject okObj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "OKWindow");
				OKWindow okComp = okObj.AddComponent<OKWindow>();
				okComp.SetModal();
				okComp.SetText(inst.m_TextDict[75], inst.m_TextDict[85]);
				while (okObj.activeSelf)
				{
					yield return null;
				}
				UnityEngine.Object.Destroy(okObj);
				m_isBackKey = true;
				yield break;
			}
		}
		if (FieldVsRuleExtensions.IsGvG(m_DetailInfo.rule))
		{
			bool flag = false;
			// A true result from IsGuildMemberJoinCount blocks the join with a message.
			yield return PvController.IsGuildMemberJoinCount(delegate(bool res)
			{
				flag = res;
			}, m_DetailInfo);
			if (flag)
			{
				yield return GuildManager.CreateOkWindowTask(inst.m_TextDict[86], inst.m_TextDict[88]);
				m_isBackKey = true;
				yield break;
			}
		}
		// Starts as a failure code, so unless the callback reports OK, the failure dialog is
		// shown.
		ServerApiResult result = ServerApiResult.GAMEAPIRESULT_SEND_FAIL;
		yield return CommonApi.PvpReserveStart(delegate(ServerApiResult obj)
		{
			result = obj;
		}, m_RoomID);
		if (result == ServerApiResult.GAMEAPIRESULT_OK)
		{
			// The countdown manager is created as soon as the reservation succeeds, before the
			// player decides whether to enter now.
			PvRoomWindowManager.inst.TimeManagerCreate(m_DetailInfo.waitTime_sec, m_DetailInfo.room_uid);
			GameObject yesObj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "YesNoWindow_Middle");
			YesNoWindow yesNoComp = yesObj.AddComponent<YesNoWindow>();
			yesNoComp.SetModal();
			yesNoComp.SetText(inst.m_TextDict[75], inst.m_TextDict[82]);
			yesNoComp.SetButtonText(inst.m_TextDict[101], inst.m_TextDict[102]);
			while (yesObj.activeSelf)
			{
				yield return null;
			}
			bool answeredYes = yesNoComp.m_result;
			UnityEngine.Object.Destroy(yesObj);
			// Yes records the current channel field as LastEnteredFieldNo before entering the room
			// map, and No only closes the window, leaving the reservation in place.
			if (answeredYes)
			{
				NetManager.inst.LastEnteredFieldNo = NetManager.inst.channelFieldNo;
				CommonApi.PvpEnterMap(m_RoomID);
				PvRoomWindowManager.inst.Close();
				m_ScreenCollider.enabled = false;
			}
			else
			{
				m_isBackKey = true;
				PvRoomWindowManager.inst.Close();
			}
		}
		else
		{
			GameObject okObj2 = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "OKWindow");
			OKWindow okComp2 = okObj2.AddComponent<OKWindow>();
			okComp2.SetModal();
			okComp2.SetText(inst.m_TextDict[75], inst.m_TextDict[76]);
			while (okObj2.activeSelf)
			{
				yield return null;
			}
			UnityEngine.Object.Destroy(okObj2);
			m_isBackKey = true;
		}
	}

	/// <summary>
	/// Clears the title, description, member count and bars when Init fails to load the room.
	/// </summary>
	private void ResetInfo()
	{
		m_LeftTitleLabel.text = string.Empty;
		m_DescPanel.DescText = string.Empty;
		m_PersonNumLabel.text = string.Empty;
		DestroyBar();
	}

	/// <summary>
	/// Fills every label from m_DetailInfo, chooses the countdown mode and, in Join mode, enables
	/// or disables the join button.
	/// </summary>
	private void SetInfo()
	{
		string label = string.Empty;
		PvRoomWindowManager inst = PvRoomWindowManager.inst;
		bool isGvG = FieldVsRuleExtensions.IsGvG(m_DetailInfo.rule);
		string teamTypeName = inst.m_TextDict[44];
		string teamTypeDesc = inst.m_TextDict[70];
		// Any team type other than PARTY or GUILD keeps the default name and description.
		if (m_DetailInfo.TeamType == PvRuleElement.TeamType.PARTY)
		{
			teamTypeName = inst.m_TextDict[45];
			teamTypeDesc = inst.m_TextDict[71];
		}
		else if (m_DetailInfo.TeamType == PvRuleElement.TeamType.GUILD)
		{
			teamTypeName = inst.m_TextDict[46];
			teamTypeDesc = inst.m_TextDict[72];
		}
		PvRuleElement pvRule = GlobalResources.GLOBAL_RESOURCES.pvRuleData.find(m_DetailInfo.any_master_id);
		FieldElement field = GlobalResources.GLOBAL_RESOURCES.fieldData.find(m_DetailInfo.map_no);
		// An empty room name falls back to the rule's name taken from the rule master data.
		m_LeftTitleLabel.text = ((!string.IsNullOrEmpty(m_DetailInfo.roomName)) ? string.Format(StringTable.GetStringTable(StringTable.TableData.PvRoomNameFormat), m_DetailInfo.roomName) : pvRule.jpName);
		m_ruleNameLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.PvRoomRuleFormat), pvRule.jpName);
		m_TeamTypeNameLabel.text = string.Format(LABEL_FORMAT, inst.m_TextDict[69], teamTypeName);
		m_TeamTypeDescLabel.text = teamTypeDesc;
		m_FieldNameLabel.text = string.Format(LABEL_FORMAT, inst.m_TextDict[68], field.field_jname);
		// GvG rooms show a fixed capacity of 200 in place of the room's maximum_join.
		int maxJoin = isGvG ? 200 : m_DetailInfo.maximum_join;
		m_PersonNumLabel.text = string.Format("{0} : {1}/{2}", inst.m_TextDict[56], m_DetailInfo.playerInfoS.Length, maxJoin);
		m_LevelLimitLabel.text = string.Format("{0} : {1}{2} - {3}", StringTable.GetStringTable(StringTable.TableData.PvRoomLevelLimit), "LV.", m_DetailInfo.limit_lv_min, m_DetailInfo.limit_lv_max);
		// A positive wait time means the match has not started yet, so the countdown shows only
		// the wait. Otherwise it counts duration plus wait in Play mode.
		if (0 < m_DetailInfo.waitTime_sec)
		{
			m_TimeCountMode = TimeCountMode.Wait;
			m_Time = m_DetailInfo.waitTime_sec;
			int totalSeconds = Mathf.FloorToInt(m_Time);
			int seconds = totalSeconds % 60;
			int minutes = (totalSeconds - seconds) / 60 % 60;
			int hours = totalSeconds / 3600;
			m_TimeLabel.text = string.Format(TIME_FORMAT, inst.m_TextDict[57], hours, minutes, seconds);
		}
		else
		{
			m_TimeCountMode = TimeCountMode.Play;
			m_Time = m_DetailInfo.duration_sec + m_DetailInfo.waitTime_sec;
			int totalSeconds = Mathf.FloorToInt(m_Time);
			int seconds = totalSeconds % 60;
			int minutes = (totalSeconds - seconds) / 60 % 60;
			int hours = totalSeconds / 3600;
			m_TimeLabel.text = string.Format(TIME_FORMAT, StringTable.GetStringTable(StringTable.TableData.PvRoomRemainTime), hours, minutes, seconds);
		}
		if (m_WindowMode == Mode.Join)
		{
			int reincarnationCount = PlayerController.inst.playerStatus.reincarnationCount;
			// The join button is disabled if the player is outside the reincarnation or level
			// range, if the party or guild check fails, or if a GvG room already has 200 members.
			// Only when none of these holds does the room's capacity check decide.
			if (reincarnationCount < m_DetailInfo.limit_reincarnation_count_min || m_DetailInfo.limit_reincarnation_count_max < reincarnationCount || inst.PlayerLevel < m_DetailInfo.limit_lv_min || inst.PlayerLevel > m_DetailInfo.limit_lv_max || !PartyManager.inst.IsPartyAffiliation() || PlayerController.inst.guildName == string.Empty || (isGvG && m_DetailInfo.playerInfoS.Length >= 200))
			{
				m_JoinButtonLabel.color = Color.gray;
				m_JoinButtonSprite.color = Color.black;
				m_JoinCollider.enabled = false;
			}
			else if (isPvpRoomJoinable())
			{
				m_JoinButtonLabel.color = Color.white;
				m_JoinButtonSprite.color = Color.white;
				m_JoinCollider.enabled = true;
			}
			else
			{
				m_JoinButtonLabel.color = Color.gray;
				m_JoinButtonSprite.color = Color.black;
				m_JoinCollider.enabled = false;
			}
		}
		// Description text is the heading, one line per rule setting from SetDescRuleSetting, then
		// the second heading and the rule's description.
		label = inst.m_TextDict[62] + "\n";
		label += SetDescRuleSetting();
		label = label + inst.m_TextDict[63] + "¥n¥n" + pvRule.jpDesc;
		m_DescPanel.DescText = label;
		// The page controls exist only after a GvG layout has been built.
		if (m_PageLabel != null)
		{
			m_PageLabel.text = numPage + "/" + pageMax;
		}
		if (m_PageInputLabel != null)
		{
			m_PageInputLabel.text = numPage.ToString();
		}
	}

	/// <summary>
	/// GvG rooms are always joinable here. FREE rooms need a free slot, and team rooms depend on
	/// which team's search_no matches this room's search_no.
	/// </summary>
	private bool isPvpRoomJoinable()
	{
		bool result = true;
		if (!FieldVsRuleExtensions.IsGvG(m_DetailInfo.rule))
		{
			if (m_DetailInfo.TeamType == PvRuleElement.TeamType.FREE)
			{
				result = m_DetailInfo.playerInfoS.Length < m_DetailInfo.maximum_join;
			}
			else if (m_DetailInfo.team1_search_no == 0L && m_DetailInfo.team2_search_no == 0L)
			{
				result = true;
			}
			else if (m_DetailInfo.team1_search_no == m_DetailInfo.search_no)
			{
				result = isPvpTeamJoinable(1);
			}
			else if (m_DetailInfo.team2_search_no == m_DetailInfo.search_no)
			{
				result = isPvpTeamJoinable(2);
			}
			else
			{
				result = false;
			}
		}
		return result;
	}

	/// <summary>
	/// Counts members whose team_type equals the index and compares against half the room capacity,
	/// rounded down. Example: maximum_join 9 gives 4 per team, so 3 members pass and 4 do not.
	/// </summary>
	private bool isPvpTeamJoinable(int _team_idx)
	{
		bool result = true;
		int teamMemberCount = 0;
		int teamMemberMax = m_DetailInfo.maximum_join / 2;
		int playerIndex = 0;
		while (playerIndex < m_DetailInfo.playerInfoS.Length)
		{
			if ((int)m_DetailInfo.playerInfoS[playerIndex].team_type == _team_idx)
			{
				teamMemberCount++;
			}
			playerIndex++;
		}
		result = teamMemberCount < teamMemberMax;
		return result;
	}

	/// <summary>
	/// Builds the rule-specific settings lines. Every listed rule gets a time line in whole
	/// minutes, e.g. duration_sec 150 gives 150 / 60 = 2. CaptureKeep rules add a line with
	/// rule_option, and unlisted rules yield an empty string.
	/// </summary>
	private string SetDescRuleSetting()
	{
		PvRoomWindowManager inst = PvRoomWindowManager.inst;
		string text = string.Empty;
		string text2;
		switch (m_DetailInfo.rule)
		{
		case FieldVsRule.Melee_MOD:
		case FieldVsRule.ToutaAny_MOD:
		case FieldVsRule.CaptureOccupation:
		case FieldVsRule.CaptureOccupation_GVG:
			text2 = text;
			text = text2 + inst.m_TextDict[64] + " : " + m_DetailInfo.duration_sec / 60 + inst.m_TextDict[66] + "\n";
			break;
		case FieldVsRule.Joco1on1_MOD:
		case FieldVsRule.ToutaGvg_MOD:
			text2 = text;
			text = text2 + inst.m_TextDict[64] + " : " + m_DetailInfo.duration_sec / 60 + inst.m_TextDict[66] + "\n";
			break;
		case FieldVsRule.CaptureGoalTime:
		case FieldVsRule.CaptureGoalTime_GVG:
			text2 = text;
			text = text2 + inst.m_TextDict[64] + " : " + m_DetailInfo.duration_sec / 60 + inst.m_TextDict[66];
			text += "\n";
			break;
		case FieldVsRule.CaptureKeep:
		case FieldVsRule.CaptureKeep_GVG:
			text2 = text;
			text = text2 + inst.m_TextDict[64] + " : " + m_DetailInfo.duration_sec / 60 + inst.m_TextDict[66];
			text += "\n";
			text2 = text;
			text = text2 + inst.m_TextDict[65] + " : " + m_DetailInfo.rule_option + inst.m_TextDict[67];
			text += "\n";
			break;
		case FieldVsRule.CaptureTarget:
			text2 = text;
			text = text2 + inst.m_TextDict[64] + " : " + m_DetailInfo.duration_sec / 60 + inst.m_TextDict[66] + "\n";
			break;
		}
		return text;
	}

	/// <summary>
	/// Asks for confirmation, then cancels this room's reservation and reports the result. After a
	/// successful cancel, any PvStartTimer is destroyed and the window closes.
	/// </summary>
	private IEnumerator ClickRemove()
	{
		PvRoomWindowManager inst = PvRoomWindowManager.inst;
		m_isBackKey = true;
		GameObject yesObj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "YesNoWindow_Middle");
		YesNoWindow yesComp = yesObj.AddComponent<YesNoWindow>();
		yesComp.SetModal();
		yesComp.SetText(inst.m_TextDict[77], inst.m_TextDict[80]);
		yesComp.SetButtonText(inst.m_TextDict[81], inst.m_TextDict[99]);
		while (yesObj.activeSelf)
		{
			yield return null;
		}
		bool result = yesComp.m_result;
		UnityEngine.Object.Destroy(yesObj);
		if (!result)
		{
			m_isBackKey = true;
			yield break;
		}
		// Starts as OK, so the success branch runs unless the callback reports a different result.
		ServerApiResult cancelResult = ServerApiResult.GAMEAPIRESULT_OK;
		yield return CommonApi.PvpCancelStart(delegate(ServerApiResult obj)
		{
			cancelResult = obj;
		}, m_RoomID);
		if (cancelResult == ServerApiResult.GAMEAPIRESULT_OK)
		{
			GameObject okObj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "OKWindow");
			OKWindow okComp = okObj.AddComponent<OKWindow>();
			okComp.SetModal();
			okComp.SetText(inst.m_TextDict[77], inst.m_TextDict[78]);
			while (okObj.activeSelf)
			{
				yield return null;
			}
			UnityEngine.Object.Destroy(okObj);
			if ((bool)PvStartTimer.inst)
			{
				PvStartTimer.inst.Destroy();
			}
			m_isBackKey = true;
			PvRoomWindowManager.inst.Close();
		}
		else
		{
			GameObject okObj2 = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "OKWindow");
			OKWindow okComp3 = okObj2.AddComponent<OKWindow>();
			okComp3.SetModal();
			okComp3.SetText(inst.m_TextDict[77], inst.m_TextDict[79]);
			while (okObj2.activeSelf)
			{
				yield return null;
			}
			UnityEngine.Object.Destroy(okObj2);
			m_isBackKey = true;
		}
	}

	/// <summary>
	/// Enters the room map. QuickIn first reserves a slot and starts the countdown manager, Join
	/// asks for the password and a watch confirmation, and Remove goes straight to the detail
	/// re-check.
	/// </summary>
	private IEnumerator ClickFieldIn()
	{
		PvRoomWindowManager inst = PvRoomWindowManager.inst;
		m_isBackKey = true;
		if (m_WindowMode == Mode.QuickIn)
		{
			ServerApiResult result = ServerApiResult.GAMEAPIRESULT_OK;
			yield return CommonApi.PvpReserveStart(delegate(ServerApiResult obj)
			{
				result = obj;
			}, m_RoomID);
			if (result != ServerApiResult.GAMEAPIRESULT_OK)
			{
				GameObject okObj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "OKWindow");
				OKWindow comp = okObj.AddComponent<OKWindow>();
				comp.SetModal();
				comp.SetText(inst.m_TextDict[75], inst.m_TextDict[86]);
				while (okObj.activeSelf)
				{
					yield return null;
				}
				Destroy(okObj);
				m_isBackKey = true;
				yield break;
			}
			PvRoomWindowManager.inst.TimeManagerCreate(m_DetailInfo.waitTime_sec, m_DetailInfo.room_uid);
		}
		else if (m_WindowMode == Mode.Join)
		{
			if (m_DetailInfo.password != string.Empty)
			{
				GameObject pwObj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "PvRoomPassInputWindow");
				PvRoomPassInputWindow pass = pwObj.GetComponent<PvRoomPassInputWindow>();
				pass.Modal();
				while (pwObj.activeSelf)
				{
					yield return null;
				}
				bool isResult = pass.m_isResult;
				string uiInputPw = pass.m_Input.label.text;
				UnityEngine.Object.DestroyImmediate(pwObj);
				if (!isResult)
				{
					m_isBackKey = true;
					yield break;
				}
				if (m_DetailInfo.password != uiInputPw)
				{
					GameObject okObj2 = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "OKWindow");
					OKWindow comp2 = okObj2.AddComponent<OKWindow>();
					comp2.SetModal();
					comp2.SetText(inst.m_TextDict[75], inst.m_TextDict[85]);
					while (okObj2.activeSelf)
					{
						yield return null;
					}
					Destroy(okObj2);
					m_isBackKey = true;
					yield break;
				}
			}
			GameObject yesObj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "YesNoWindow_Middle");
			YesNoWindow comp3 = yesObj.AddComponent<YesNoWindow>();
			comp3.SetModal();
			comp3.SetText(StringTable.GetStringTable(StringTable.TableData.PvRoomWatchConfirmTitle), StringTable.GetStringTable(StringTable.TableData.PvRoomWatchConfirmMessage));
			comp3.SetButtonText(inst.m_TextDict[101], inst.m_TextDict[102]);
			while (yesObj.activeSelf)
			{
				yield return null;
			}
			bool isResult2 = comp3.m_result;
			Destroy(yesObj);
			if (!isResult2)
			{
				m_isBackKey = true;
				yield break;
			}
		}
		// The room is fetched again right before entering so a room that has disappeared shows an
		// error in place of an enter call.
		PvpRoomDetailInfo? info = null;
		yield return CommonApi.PvpGetRoomDetailStart(delegate(PvpRoomDetailInfo? obj)
		{
			info = obj;
		}, m_RoomID);
		if (!info.HasValue)
		{
			GameObject okObj3 = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "OKWindow");
			OKWindow comp4 = okObj3.AddComponent<OKWindow>();
			comp4.SetModal();
			comp4.SetText(inst.m_TextDict[73], inst.m_TextDict[74]);
			while (okObj3.activeSelf)
			{
				yield return null;
			}
			Destroy(okObj3);
			m_isBackKey = true;
			yield break;
		}
		NetManager.inst.LastEnteredFieldNo = NetManager.inst.channelFieldNo;
		// Unlike ClickJoinButton, this enters using the detail's room_uid.
		CommonApi.PvpEnterMap(m_DetailInfo.room_uid);
		PvRoomWindowManager.inst.Close();
		m_ScreenCollider.enabled = false;
		m_isBackKey = true;
	}

	/// <summary>
	/// Starts the profile lookup for one bar without waiting for it, so every bar's request runs in
	/// parallel.
	/// </summary>
	private UnityEngine.Coroutine GuildLabelSet(PvRoomBar bar, PvpRoomPalyerInfo playerInfo)
	{
		return StartCoroutine(guildLabelSet(bar, playerInfo));
	}

	/// <summary>
	/// Requests the member's profile and waits for the matching response packet. The handler keeps
	/// only responses whose character_no equals this member's, because every profile response
	/// reaches every subscribed handler.
	/// </summary>
	private IEnumerator guildLabelSet(PvRoomBar bar, PvpRoomPalyerInfo playerInfo)
	{
		GetCharacterProfileRespons res = null;
		PacketRecieveHandler packetRecieveHandler = delegate(PacketType packetType, ResponsePacket packet)
		{
			if (packet is GetCharacterProfileRespons && ((GetCharacterProfileRespons)packet).info.character_no == playerInfo.character_no)
			{
				res = (GetCharacterProfileRespons)packet;
			}
		};
		NetManager.inst.packetRecieveEvent += packetRecieveHandler;
		// Recording the handler lets OnDisable unsubscribe it if the response never arrives.
		m_ProfileHandlers.Add(packetRecieveHandler);
		NetManager.inst.SendPacket(new GetCharacterProfileRequest(playerInfo.character_no), true);
		// Polls once per frame; there is no timeout, so the loop ends only when a matching packet
		// arrives.
		while (res == null)
		{
			yield return null;
		}
		NetManager.inst.packetRecieveEvent -= packetRecieveHandler;
		m_ProfileHandlers.Remove(packetRecieveHandler);
		string guild_name = res.info.guild_name;
		// Replaces the plain label with the guild name, the player name in 《》 brackets, level and
		// job short name.
		bar.Label.text = string.Concat(guild_name, "《", playerInfo.name, "》 LV.", playerInfo.base_lv, " ", GlobalResources.GLOBAL_RESOURCES.jobData.GetShortName(playerInfo.feature_no));
	}

	/// <summary>
	/// Switches to the GvG layout: hides the team description, moves the bar panel and clip region
	/// to centre y 70 with height 400, adds the page buttons and computes pageMax.
	/// </summary>
	private void GvgWindowSet()
	{
		m_TeamTypeDescLabel.gameObject.SetActive(value: false);
		m_TeamTypeDescFrame.gameObject.SetActive(value: false);
		UIPanel component = m_BarPanel.panel;
		Transform barPanel = base.transform.Find("BarPanel");
		barPanel.localPosition = new Vector3(barPanel.localPosition.x, 70f, barPanel.localPosition.z);
		barPanel.localScale = new Vector3(barPanel.localScale.x, 400f, barPanel.localScale.z);
		m_BarPanel.verticalScrollBar.transform.Find("Foreground").localScale = new Vector3(30f, 400f, 1f);
		m_Grid.transform.localPosition = new Vector3(260f, 220f, 0f);
		Vector4 clipRange = component.clipRange;
		float x = clipRange.x;
		float y = 70f;
		Vector4 clipRange2 = component.clipRange;
		component.clipRange = new Vector4(x, y, clipRange2.z, 400f);
		m_BarPanel.verticalScrollBar.transform.localPosition = new Vector3(530f, 270f, 0f);
		m_PageButtonObj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "GvgMainPageButton");
		// The page label is taken from the BackPageButton child and the page input from the
		// NextButton child. Every child with a collider is routed to this window so clicks and
		// submits reach OnChildClick and OnChildSubmit.
		foreach (Transform item in m_PageButtonObj.transform)
		{
			if (item.name == "BackPageButton")
			{
				m_PageLabel = item.GetComponent<UILabel>();
			}
			else if (item.name == "NextButton")
			{
				m_PageInputLabel = item.GetComponent<UIInput>();
			}
			if (item.GetComponent<Collider>() != null)
			{
				item.gameObject.AddComponent<UiComponentControl>().panelControll = this;
			}
		}
		numPage = 1;
		int num = m_DetailInfo.playerInfoS.Length;
		// Ceiling of members / 10 with a minimum of 1. Example: 23 members gives 2, the remainder
		// 3 raises it to 3 pages, and 0 members gives 1 page.
		pageMax = num / 10;
		if (num % 10 > 0)
		{
			pageMax++;
		}
		if (pageMax == 0)
		{
			pageMax++;
		}
	}

	/// <summary>
	/// Restores the non-GvG layout values that CreateBar() relies on (clip centre y -50, grid y
	/// 100) and removes any page buttons from an earlier GvG room.
	/// </summary>
	private void NormalWindowSet()
	{
		m_TeamTypeDescLabel.gameObject.SetActive(value: true);
		m_TeamTypeDescFrame.gameObject.SetActive(value: true);
		Transform transform = base.transform.Find("BarPanel");
		transform.localPosition = new Vector3(transform.localPosition.x, -50f, transform.localPosition.z);
		transform.localScale = new Vector3(transform.localScale.x, 400f);
		m_BarPanel.verticalScrollBar.transform.localPosition = new Vector3(530f, 150f, 0f);
		m_BarPanel.verticalScrollBar.transform.Find("Foreground").localScale = new Vector3(30f, 400f, 1f);
		UIPanel component = m_BarPanel.panel;
		component.clipRange = new Vector4(260f, -50f, 500f, 400f);
		m_Grid.transform.localPosition = new Vector3(260f, 100f, 0f);
		if (m_PageButtonObj != null)
		{
			UnityEngine.Object.Destroy(m_PageButtonObj);
		}
	}

	/// <summary>
	/// Builds at most ten bars for one page. Each bar's BarNo is its index in the whole member
	/// list, not its position on the page.
	/// </summary>
	private void CreateBar(int page)
	{
		DestroyBar();
		m_BarPanel.ResetPosition();
		UIPanel panel = m_BarPanel.gameObject.GetComponent<UIPanel>();
		Vector4 panelClip = panel.clipRange;
		panel.clipRange = new Vector4(panelClip.x, 70f, panelClip.z, 400f);
		panel.gameObject.transform.localPosition = new Vector3(panel.transform.localPosition.x, 0f);
		m_BarPanel.verticalScrollBar.scrollValue = 0f;
		UIPanel clipPanel = m_BarPanel.gameObject.GetComponent<UIPanel>();
		Vector4 clipRange = clipPanel.clipRange;
		float clipBottom = clipRange.y - clipRange.w / 2f;
		Vector3 localPosition = m_Grid.transform.localPosition;
		float bottomOffset = clipBottom - localPosition.y;
		Vector4 clipRange2 = clipPanel.clipRange;
		float clipTop = clipRange2.y + clipRange2.w / 2f;
		Vector3 localPosition2 = m_Grid.transform.localPosition;
		float x = bottomOffset;
		float topOffset = clipTop - localPosition2.y;
		// With GvgWindowSet values (clip y 70, height 400, grid y 220): bottom = -130 - 220 = -350
		// and top = 270 - 220 = 50, the same offsets as the normal layout.
		Vector2 vector = new Vector2(x, topOffset);
		SpringPanel component = m_BarPanel.GetComponent<SpringPanel>();
		if (component != null)
		{
			component.enabled = false;
		}
		// Example: page 3 with 23 members gives firstIndex 20 and barCount 3, so indices 20 to 22
		// are shown.
		int firstIndex = (page - 1) * 10;
		int barCount = m_DetailInfo.playerInfoS.Length - firstIndex;
		if (barCount > 10)
		{
			barCount = 10;
		}
		for (int i = firstIndex; i < firstIndex + barCount; i++)
		{
			PvRoomBar pvRoomBar = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "GvgMainPvRoomBar", true).GetComponent<PvRoomBar>();
			pvRoomBar.transform.parent = m_Grid.gameObject.transform;
			pvRoomBar.Label.text = m_DetailInfo.playerInfoS[i].name + " LV." + m_DetailInfo.playerInfoS[i].base_lv + " " + GlobalResources.GLOBAL_RESOURCES.jobData.GetShortName(m_DetailInfo.playerInfoS[i].feature_no);
			pvRoomBar.BarNo = i;
			pvRoomBar.ColOffPos = new Vector2(vector.x, vector.y);
			m_MemberBarList.Add(pvRoomBar);
			pvRoomBar.gameObject.AddComponent<UiComponentControl>().panelControll = this;
			if (FieldVsRuleExtensions.IsGvG(m_DetailInfo.rule))
			{
				GuildLabelSet(pvRoomBar, m_DetailInfo.playerInfoS[i]);
			}
		}
		m_Grid.Reposition();
	}

	/// <summary>
	/// Clamps the requested page to 1..pageMax, updates both page texts and rebuilds the bars. With
	/// a single page it returns at once, so the labels are left unchanged.
	/// </summary>
	private void PageUpdate(int in_page)
	{
		if (pageMax <= 1)
		{
			return;
		}
		int page = in_page;
		if (page < 1)
		{
			page = 1;
		}
		else if (page > pageMax)
		{
			page = pageMax;
		}
		numPage = page;
		m_PageLabel.text = numPage + "/" + pageMax;
		m_PageInputLabel.text = numPage.ToString();
		CreateBar(numPage);
	}

	/// <summary>
	/// Only submits from the page text box change the page.
	/// </summary>
	public override void OnChildSubmit(GameObject component)
	{
		if (component.transform.name == "PageTextBox")
		{
			SubmitTask();
		}
	}

	/// <summary>
	/// Jumps to the page typed in the input. Non-numeric text goes to page 1, and out-of-range
	/// numbers are clamped, e.g. "7" with pageMax 3 gives page 3.
	/// </summary>
	private void SubmitTask()
	{
		if (!int.TryParse(m_PageInputLabel.text, out int result))
		{
			numPage = 1;
			m_PageLabel.text = numPage + "/" + pageMax;
			m_PageInputLabel.text = numPage.ToString();
			PageUpdate(numPage);
			return;
		}
		if (1 > result)
		{
			result = 1;
		}
		else if (result > pageMax)
		{
			result = pageMax;
		}
		numPage = result;
		m_PageLabel.text = numPage + "/" + pageMax;
		m_PageInputLabel.text = numPage.ToString();
		PageUpdate(numPage);
	}

	private void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.VERTICAL, base.gameObject);
	}

	/// <summary>
	/// Builds focus targets in navigation order: back button, shared join button, description panel
	/// items, bars, then the three page controls in GvG layout or the field-in button otherwise.
	/// </summary>
	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		list.Add(m_BackButtonLabel.transform.parent.gameObject);
		list.Add(m_JoinButtonLabel.transform.parent.gameObject);
		list.AddRange(m_DescPanel.GetFocusObjList());
		foreach (PvRoomBar mMemberBar in m_MemberBarList)
		{
			list.Add(mMemberBar.gameObject);
		}
		if (null != m_PageButtonObj)
		{
			list.Add(m_PageButtonObj.transform.Find("PageTextBox").gameObject);
			list.Add(m_PageButtonObj.transform.Find("BackPageButton").gameObject);
			list.Add(m_PageButtonObj.transform.Find("NextButton").gameObject);
		}
		else
		{
			list.Add(m_FieldInButtonLabel.transform.parent.gameObject);
		}
		return list;
	}
}
