using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Siege menu popup with three tabs (rules, alliance guilds, fort selection). Only one tab panel is
/// shown at a time, and the data for the alliance and fort tabs is fetched from the server each
/// time that tab is opened. The window closes itself by reporting a result through m_Result and
/// destroying its own GameObject.
/// </summary>
public class SiegeMenuWindow : UiPanelControl
{
	/// <summary>
	/// Set once at creation. It picks the room-move button label and the help-book entry, and it
	/// decides which fort bars are put into off mode.
	/// </summary>
	public enum CreateMode
	{
		EntranceRoom,
		PreparationRoom,
		FortsOwner,
		FortsNotOwner
	}

	/// <summary>
	/// Which of the three panels SetMode currently shows. It is reused to refresh the same tab when
	/// a child window returns.
	/// </summary>
	private enum WindowMode
	{
		Rule,
		Alliance,
		FortsSelect
	}

	/// <summary>
	/// Background color of the active tab button. SetMode first resets all three tab backgrounds to
	/// white and then applies this color to one of them.
	/// </summary>
	private readonly Color32 BUTTON_SELECT_COLOR = new Color32(153, 255, 51, 255);

	/// <summary>
	/// Color for the recruit button's background and label when it is disabled because the alliance
	/// is full.
	/// </summary>
	private readonly Color32 BUTTON_OFF_COLOR = new Color32(81, 81, 81, 255);

	[SerializeField]
	private UILabel m_LeftTitleLabel;

	[SerializeField]
	private UILabel m_RightTitleLabel;

	[SerializeField]
	private UILabel m_CloseButtonLabel;

	[SerializeField]
	private UILabel m_RuleButtonLabel;

	[SerializeField]
	private UILabel m_AllianceGuildButtonLabel;

	[SerializeField]
	private UILabel m_RoomMoveButtonLabel;

	[SerializeField]
	private UILabel m_GuardianButtonLabel;

	[SerializeField]
	private GameObject m_RuleButtonObj;

	[SerializeField]
	private UISlicedSprite m_RuleButtonBack;

	[SerializeField]
	private GameObject m_AllianceGuildButtonObj;

	[SerializeField]
	private UISlicedSprite m_AllianceGuildButtonBack;

	[SerializeField]
	private UISlicedSprite m_RoomMoveButtonBack;

	[SerializeField]
	private GameObject m_helpBookButtonObj;

	/// <summary>
	/// Caller callback. It receives NO when this window closes itself on most paths, and Close
	/// after an alliance release dialog.
	/// </summary>
	private Action<GameConstants.WindowResult> m_Result;

	/// <summary>
	/// Own alliance record, refreshed by every GetAllianceInfo call. Start, the alliance tab, the
	/// fort off-mode check and the release request all read it.
	/// </summary>
	private AllianceData m_MyAllianceInfo;

	/// <summary>
	/// True only when the alliance record's guild_no equals our guild number and we are master or
	/// sub-master. This gates the recruit button, the application list and clicks on guild bars.
	/// </summary>
	private bool m_isParentGuildMaster;

	private bool m_isParentGuildSubMaster;

	private bool m_isGuildMaster;

	private bool m_isGuildSubMaster;

	private int m_GuildNo;

	private HelpBookElement m_helpBookElement;

	/// <summary>
	/// True while an OnClickTask coroutine runs. Fort bar clicks are ignored during that time.
	/// </summary>
	private bool m_isButtonUpdating;

	/// <summary>
	/// Set by a fort bar click. It is cleared by OnEnable or when the alliance-names dialog closes.
	/// While set, OnChildClick ignores button clicks.
	/// </summary>
	private bool m_isBarUpdating;

	/// <summary>
	/// Set during tab switches and server requests so that OnChildClick drops clicks until the work
	/// finishes.
	/// </summary>
	private bool m_isProcessing;

	[SerializeField]
	private GameObject m_RuleMenuObj;

	[SerializeField]
	private UILabel m_ConferenceTimeLabel;

	[SerializeField]
	private UILabel m_ConferenceTimeTextLabel;

	[SerializeField]
	private ItemDescPanel m_RuleDescPanel;

	[SerializeField]
	private GameObject m_AllianceMenuObj;

	[SerializeField]
	private UILabel m_AllianceRecruitButtonLabel;

	[SerializeField]
	private GameObject m_AllianceRecruitButtonObj;

	[SerializeField]
	private UISlicedSprite m_AllianceRecruitButtonBack;

	[SerializeField]
	private UILabel m_AllianceApplyCheckButtonLabel;

	[SerializeField]
	private GameObject m_AllianceApplyCheckButtonObj;

	[SerializeField]
	private ScrollBarPanel_lambda m_AllianceGuildScrollBarPanel;

	/// <summary>
	/// Guild bars currently shown, possibly including one recruit placeholder. They are destroyed
	/// and rebuilt on each alliance refresh.
	/// </summary>
	private List<SiegeAllianceGuildBar> m_AllianceBarList;

	private GameObject m_AllianceBarPrefab;

	private bool m_RecruitFlag;

	private AllianceData[] m_AllianceDatas;

	/// <summary>
	/// Default of 4, replaced in Awake by the const table value when one exists.
	/// </summary>
	private int m_AllianceMaxCount = 4;

	[SerializeField]
	private GameObject m_FieldSelectMenuObj;

	[SerializeField]
	private UILabel m_FieldSelectTextLabel;

	[SerializeField]
	private ScrollBarPanel_lambda m_FortScrollBarPanel;

	private List<SiegeFortsBar> m_FortBarList;

	private GameObject m_FortBarPrefab;

	/// <summary>
	/// Last fort list returned by the server. FortsSelectShowAlliance searches it by fort number.
	/// </summary>
	private SiegeFortSimpleInfo[] m_FortInfos;

	private int NON_ENTREE_TIME = 3;

	private UIFocusableComponent m_FocusCom;

	private WindowMode m_NowMode;

	private CreateMode m_CreateMode;

	/// <summary>
	/// Init runs right after the UI object is created, so m_Result and m_CreateMode are set before
	/// the Start coroutine reads them.
	/// </summary>
	public static SiegeMenuWindow Create(Action<GameConstants.WindowResult> res, CreateMode mode)
	{
		SiegeMenuWindow component = CommonApi.CreateUi("Popup", "SiegeMenuWindow").GetComponent<SiegeMenuWindow>();
		component.Init(res, mode);
		return component;
	}

	private void Init(Action<GameConstants.WindowResult> res, CreateMode mode)
	{
		m_Result = res;
		m_CreateMode = mode;
		// EntranceRoom gets the room-move menu label and FortsNotOwner gets the move label.
		// PreparationRoom and FortsOwner both get the fight-start label.
		if (m_CreateMode == CreateMode.EntranceRoom)
		{
			m_RoomMoveButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.SiegeRoomMoveMenuButton);
		}
		else if (m_CreateMode == CreateMode.FortsNotOwner)
		{
			m_RoomMoveButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.SiegeMoveButton);
		}
		else
		{
			m_RoomMoveButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.SiegeFightStart);
		}
		SetHelpBookElement();
	}

	private void SetHelpBookElement()
	{
		// Only PreparationRoom has its own invite key. Every other mode uses the entrance-room
		// entry.
		UiWindowNameEnum key = UiWindowNameEnum.SiegeMenuWindow_EntranceRoom;
		if (m_CreateMode == CreateMode.PreparationRoom)
		{
			key = UiWindowNameEnum.SiegeMenuWindow_PreparationRoom;
		}
		ContentInviteElement? contentInviteElement = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(key);
		if (contentInviteElement.HasValue && contentInviteElement.Value.isEnable)
		{
			m_helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(contentInviteElement.Value.help_book_id);
		}
		// The help button is hidden when the invite entry is missing or disabled, or when no help
		// book matches its id.
		if (m_helpBookElement == null)
		{
			m_helpBookButtonObj.SetActive(value: false);
		}
	}

	protected override void Awake()
	{
		base.Awake();
		m_AllianceBarList = new List<SiegeAllianceGuildBar>();
		// The alliance cap is the first value of the const entry. int.Parse throws if that value
		// is not a whole number.
		ConstElement constElement = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.SIEGE_ALLIANCE_MAX_COUNT);
		if (constElement != null)
		{
			m_AllianceMaxCount = int.Parse(constElement.value[0]);
		}
		// The bar prefabs are loaded once here and then instantiated once per bar in the update
		// coroutines.
		m_AllianceBarPrefab = (Resources.Load("Prefabs/SiegeAllianceGuildBar") as GameObject);
		m_FortBarList = new List<SiegeFortsBar>();
		m_FortBarPrefab = (Resources.Load("Prefabs/SiegeFortsBar") as GameObject);
		m_LeftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.SiegeMenu);
		m_CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Close);
		m_RuleButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.SiegeRuleMenuButton);
		m_AllianceGuildButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.SiegeAllianceGuildMenuButton);
		m_ConferenceTimeTextLabel.text = StringTable.GetStringTable(StringTable.TableData.SiegeConferenceTime);
		SiegeTimeTableElement siegeTimeTableEle = SiegeMenuWindowManager.inst.SiegeTimeTableEle;
		// The conference label shows the time table's period date plus its start and end times. A
		// fallback text is used when the manager has no time table element.
		if (siegeTimeTableEle != null)
		{
			m_ConferenceTimeLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.SiegeConferenceTableOne), siegeTimeTableEle.game_period.Year, siegeTimeTableEle.game_period.Month, siegeTimeTableEle.game_period.Day, siegeTimeTableEle.game_start_time, siegeTimeTableEle.game_end_time);
		}
		else
		{
			m_ConferenceTimeLabel.text = StringTable.GetStringTable(StringTable.TableData.SiegeConferenceNon);
		}
		// The focus list is built here while both bar lists are still empty, so it holds only the
		// fixed controls. The tab update coroutines rebuild it once the bars exist.
		SetFocus();
		m_AllianceGuildScrollBarPanel.BarClickFunc = ClickGuildBar;
		m_FortScrollBarPanel.BarClickFunc = ClickFortBar;
		m_FieldSelectTextLabel.text = StringTable.GetStringTable(StringTable.TableData.SiegeMyOccupy);
		m_GuardianButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.SiegeGuardianMenuButton);
		m_AllianceRecruitButtonObj.AddComponent<UiComponentControl>().panelControll = this;
		m_AllianceApplyCheckButtonObj.AddComponent<UiComponentControl>().panelControll = this;
	}

	/// <summary>
	/// The window starts on the rule tab and shows a connect dialog while it loads the guild role
	/// and the alliance record.
	/// </summary>
	private IEnumerator Start()
	{
		m_isButtonUpdating = false;
		m_isBarUpdating = false;
		m_isProcessing = false;
		m_RuleDescPanel.DescText = StringTable.GetStringTable(StringTable.TableData.SiegeRuleDescription);
		SetMode(WindowMode.Rule);
		CommonUtilBase.CreateConnectDialog();
		m_isGuildMaster = SiegeMenuWindowManager.inst.IsGuildMaster;
		m_isGuildSubMaster = SiegeMenuWindowManager.inst.IsGuildSubMaster;
		m_GuildNo = SiegeMenuWindowManager.inst.GuildNo;
		yield return GetAllianceInfo();
		// A missing alliance number or a zero alliance count closes the window with NO.
		if (m_MyAllianceInfo.alli_no <= 0 || m_MyAllianceInfo.alliance_cnt <= 0)
		{
			m_Result(GameConstants.WindowResult.NO);
			UnityEngine.Object.Destroy(base.gameObject);
		}
		else if (m_isGuildMaster || m_isGuildSubMaster)
		{
			int res = 0;
			yield return GetAllianceApplyAnswer(delegate(int arg1)
			{
				res = arg1;
			});
			if (res == 1)
			{
				yield return GetAllianceInfo();
			}
		}
		CommonUtilBase.DeleteConnectDialog();
	}

	/// <summary>
	/// Exactly one of the three menu objects is left active. Rule finishes synchronously and clears
	/// m_isProcessing at once. Alliance and FortsSelect leave it set until their coroutine
	/// finishes, which blocks OnChildClick meanwhile.
	/// </summary>
	private void SetMode(WindowMode mode)
	{
		m_NowMode = mode;
		switch (m_NowMode)
		{
		case WindowMode.Rule:
			m_isProcessing = true;
			if (!m_RuleMenuObj.activeInHierarchy)
			{
				m_RuleMenuObj.SetActive(value: true);
			}
			if (m_AllianceMenuObj.activeInHierarchy)
			{
				m_AllianceMenuObj.SetActive(value: false);
			}
			if (m_FieldSelectMenuObj.activeInHierarchy)
			{
				m_FieldSelectMenuObj.SetActive(value: false);
			}
			// All three backgrounds go white first so that the previously selected tab loses its
			// highlight.
			m_RuleButtonBack.color = Color.white;
			m_AllianceGuildButtonBack.color = Color.white;
			m_RoomMoveButtonBack.color = Color.white;
			m_RuleButtonBack.color = BUTTON_SELECT_COLOR;
			m_RightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.SiegeRuleMenuButton);
			m_isProcessing = false;
			break;
		case WindowMode.Alliance:
			m_isProcessing = true;
			if (m_RuleMenuObj.activeInHierarchy)
			{
				m_RuleMenuObj.SetActive(value: false);
			}
			if (!m_AllianceMenuObj.activeInHierarchy)
			{
				m_AllianceMenuObj.SetActive(value: true);
			}
			if (m_FieldSelectMenuObj.activeInHierarchy)
			{
				m_FieldSelectMenuObj.SetActive(value: false);
			}
			m_RuleButtonBack.color = Color.white;
			m_AllianceGuildButtonBack.color = Color.white;
			m_RoomMoveButtonBack.color = Color.white;
			m_AllianceGuildButtonBack.color = BUTTON_SELECT_COLOR;
			m_RightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.SiegeAllianceGuildMenuButton);
			StartCoroutine(AllianceUpdate());
			break;
		case WindowMode.FortsSelect:
			m_isProcessing = true;
			if (m_RuleMenuObj.activeInHierarchy)
			{
				m_RuleMenuObj.SetActive(value: false);
			}
			if (m_AllianceMenuObj.activeInHierarchy)
			{
				m_AllianceMenuObj.SetActive(value: false);
			}
			if (!m_FieldSelectMenuObj.activeInHierarchy)
			{
				m_FieldSelectMenuObj.SetActive(value: true);
			}
			m_RuleButtonBack.color = Color.white;
			m_AllianceGuildButtonBack.color = Color.white;
			m_RoomMoveButtonBack.color = Color.white;
			m_RoomMoveButtonBack.color = BUTTON_SELECT_COLOR;
			// When we do not own a fort, the title switches to the move wording and the "my
			// occupied" caption is hidden.
			if (m_CreateMode == CreateMode.FortsNotOwner)
			{
				m_RightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.SiegeMoveFieldSelect);
				m_FieldSelectTextLabel.enabled = false;
			}
			else
			{
				m_RightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.SiegeFieldSelect);
				m_FieldSelectTextLabel.enabled = true;
			}
			StartCoroutine(SiegeFortsInfoUpdate());
			break;
		}
	}

	/// <summary>
	/// Fetches our alliance record (request argument 0) and recomputes the parent flags inside the
	/// callback. It then sets the recruit flag from recruting_flg &gt; 0, so 2 counts as on and 0
	/// as off, and relabels the recruit button.
	/// </summary>
	private IEnumerator GetAllianceInfo()
	{
		yield return CommonApi.SiegeGetAllianceInfo(delegate(AllianceData arg1)
		{
			m_MyAllianceInfo = arg1;
			if (m_MyAllianceInfo.guild_no == m_GuildNo)
			{
				m_isParentGuildMaster = m_isGuildMaster;
				m_isParentGuildSubMaster = m_isGuildSubMaster;
			}
			else
			{
				m_isParentGuildMaster = false;
				m_isParentGuildSubMaster = false;
			}
		}, 0);
		m_RecruitFlag = m_MyAllianceInfo.recruting_flg > 0;
		string text;
		if (m_RecruitFlag)
		{
			text = StringTable.GetStringTable(StringTable.TableData.GuildRecruitOn);
		}
		else
		{
			text = StringTable.GetStringTable(StringTable.TableData.GuildRecruitOff);
		}
		m_AllianceRecruitButtonLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.SiegeAllianceRcInformationStart), text);
	}

	/// <summary>
	/// Asks the server for the alliance application answer. A result of 1 or -1 shows an OK dialog
	/// naming the guild, and the raw result is always handed to dst from inside the callback.
	/// </summary>
	private IEnumerator GetAllianceApplyAnswer(Action<int> dst)
	{
		yield return CommonApi.SiegeRecAppAns(delegate(AllianceApp arg1)
		{
			if (arg1.res == 1)
			{
				OkWindowExec.Create(delegate
				{
				}, StringTable.GetStringTable(StringTable.TableData.SiegeAllianceApplyResultTitle), string.Format(StringTable.GetStringTable(StringTable.TableData.SiegeGapAllianceGuildApplyUmu), arg1.guild_name));
			}
			else if (arg1.res == -1)
			{
				OkWindowExec.Create(delegate
				{
				}, StringTable.GetStringTable(StringTable.TableData.SiegeAllianceApplyResultTitle), string.Format(StringTable.GetStringTable(StringTable.TableData.SiegeGapAllianceGuildApplyGuardian), arg1.guild_name));
			}
			dst(arg1.res);
		});
	}

	/// <summary>
	/// Rebuilds the alliance tab. For masters, an application answer of 1 closes the whole window
	/// with NO instead of refreshing.
	/// </summary>
	private IEnumerator AllianceUpdate()
	{
		CommonUtilBase.CreateConnectDialog();
		if (m_isGuildMaster || m_isGuildSubMaster)
		{
			int res = 0;
			yield return GetAllianceApplyAnswer(delegate(int arg1)
			{
				res = arg1;
			});
			if (res == 1)
			{
				CommonUtilBase.DeleteConnectDialog();
				m_Result(GameConstants.WindowResult.NO);
				UnityEngine.Object.Destroy(base.gameObject);
				yield break;
			}
		}
		// Old bars are cleared before the record is refetched, so the list is rebuilt from scratch
		// each time.
		AllianceGuildBarDelete();
		yield return GetAllianceInfo();
		// For parent masters the recruit button is enabled only while alliance_cnt is below the
		// cap. With a cap of 4, a count of 3 enables it and a count of 4 greys it out and turns
		// off its collider.
		if (m_isParentGuildMaster || m_isParentGuildSubMaster)
		{
			m_AllianceRecruitButtonObj.SetActive(value: true);
			m_AllianceApplyCheckButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.SiegeAllianceApplyCheckButton);
			if (m_MyAllianceInfo.alliance_cnt < m_AllianceMaxCount)
			{
				m_AllianceRecruitButtonObj.GetComponent<Collider>().enabled = true;
				m_AllianceRecruitButtonBack.color = Color.white;
				m_AllianceRecruitButtonLabel.color = Color.white;
			}
			else
			{
				m_AllianceRecruitButtonObj.GetComponent<Collider>().enabled = false;
				m_AllianceRecruitButtonBack.color = BUTTON_OFF_COLOR;
				m_AllianceRecruitButtonLabel.color = BUTTON_OFF_COLOR;
			}
			int num = 0;
			// Only the length of the application list is used. The apply-check button appears only
			// when at least one application exists.
			yield return CommonApi.SiegeGetAppList(delegate(AllianceData[] arg1)
			{
				num = arg1.Length;
			});
			if (num > 0)
			{
				m_AllianceApplyCheckButtonObj.SetActive(value: true);
			}
			else
			{
				m_AllianceApplyCheckButtonObj.SetActive(value: false);
			}
		}
		else
		{
			m_AllianceRecruitButtonObj.SetActive(value: false);
			if (m_isGuildMaster || m_isGuildSubMaster)
			{
				m_AllianceApplyCheckButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.SiegeAllianceReleaseButton);
				m_AllianceApplyCheckButtonObj.SetActive(value: true);
			}
			else
			{
				m_AllianceApplyCheckButtonObj.SetActive(value: false);
			}
		}
		yield return CommonApi.SiegeGetAllianceGuild(delegate(AllianceData[] arg1)
		{
			m_AllianceDatas = arg1;
		}, 0);
		// The comparer moves our own guild ahead of all others and returns 0 for every other pair.
		// Array.Sort is not stable, so the other guilds keep no particular order.
		Array.Sort(m_AllianceDatas, delegate(AllianceData a, AllianceData b)
		{
			bool isMineA = m_MyAllianceInfo.guild_no == a.guild_no;
			bool isMineB = m_MyAllianceInfo.guild_no == b.guild_no;
			if (isMineA == isMineB)
			{
				return 0;
			}
			return isMineA ? (-1) : 1;
		});
		for (int i = 0; i < m_AllianceDatas.Length; i++)
		{
			// Each bar is bound to the panel's draggable panel and placed at local z 0. Its member
			// text is cleared, and it is left-pivoted at x -200.
			GameObject barObj = CommonApiBase.CreateUi(m_AllianceGuildScrollBarPanel.BarRoot.gameObject, m_AllianceBarPrefab, true);
			if (barObj != null)
			{
				SiegeAllianceGuildBar component = barObj.GetComponent<SiegeAllianceGuildBar>();
				barObj.gameObject.AddComponent<UIDragPanelContents>().draggablePanel = m_AllianceGuildScrollBarPanel.draggablePanel;
				barObj.transform.SetLocalPosZ(0f);
				component.SetInfo(m_AllianceDatas[i]);
				m_AllianceBarList.Add(component);
				m_AllianceGuildScrollBarPanel.AddBar(barObj);
				component.MemberNum = string.Empty;
				component.SetPivotAndPos(UIWidget.Pivot.Left, new Vector3(-200f, 0f, -1f));
			}
		}
		// With at most one bar and parent rights, a centered placeholder with GuildNo 0 is
		// appended. ClickGuildBar turns a click on it into the guild search window.
		if (m_AllianceBarList.Count <= 1 && (m_isParentGuildMaster || m_isParentGuildSubMaster))
		{
			GameObject recruitBarObj = CommonApiBase.CreateUi(m_AllianceGuildScrollBarPanel.BarRoot.gameObject, m_AllianceBarPrefab, true);
			if (recruitBarObj != null)
			{
				SiegeAllianceGuildBar recruitBar = recruitBarObj.GetComponent<SiegeAllianceGuildBar>();
				recruitBarObj.gameObject.AddComponent<UIDragPanelContents>().draggablePanel = m_AllianceGuildScrollBarPanel.draggablePanel;
				m_AllianceGuildScrollBarPanel.AddBar(recruitBarObj);
				recruitBar.SetPivotAndPos(UIWidget.Pivot.Center, new Vector3(0f, 0f, -1f));
				recruitBarObj.transform.SetLocalPosZ(0f);
				recruitBar.SetInfo(StringTable.GetStringTable(StringTable.TableData.SiegeAllianceRecruitBar));
				recruitBar.GuildNo = 0;
				m_AllianceBarList.Add(recruitBar);
			}
		}
		m_AllianceGuildScrollBarPanel.ScrollReset();
		CommonUtilBase.DeleteConnectDialog();
		// The focus list is refreshed to include the new bars. m_isProcessing is cleared last so
		// that clicks resume only after the tab is ready.
		m_FocusCom.SetParts(GetFocusObjList(), false);
		m_isProcessing = false;
	}

	/// <summary>
	/// DestroyImmediate removes the old bars in the same frame, before new bars are added under the
	/// same root.
	/// </summary>
	private void AllianceGuildBarDelete()
	{
		if (m_AllianceBarList != null)
		{
			for (int i = 0; i < m_AllianceBarList.Count; i++)
			{
				UnityEngine.Object.DestroyImmediate(m_AllianceBarList[i].gameObject);
			}
			m_AllianceBarList.Clear();
		}
	}

	/// <summary>
	/// Asks the server to toggle recruiting. On success the local flag is flipped and the message
	/// is chosen from it, and then GetAllianceInfo reloads the flag and the button label from the
	/// server. On failure only a failure dialog is shown.
	/// </summary>
	public IEnumerator AllianceRecruitOnOff()
	{
		ServerApiResult server_result = ServerApiResult.GAMEAPIRESULT_FAIL;
		CommonUtilBase.CreateConnectDialog();
		yield return CommonApi.SiegeRecuitFlgOnOff(delegate(ServerApiResult arg1)
		{
			server_result = arg1;
		});
		CommonUtilBase.DeleteConnectDialog();
		if (server_result == ServerApiResult.GAMEAPIRESULT_OK)
		{
			m_RecruitFlag = !m_RecruitFlag;
			string text;
			if (m_RecruitFlag)
			{
				text = StringTable.GetStringTable(StringTable.TableData.SiegeAllianceRecrurNowOk);
			}
			else
			{
				text = StringTable.GetStringTable(StringTable.TableData.SiegeAllianceRecrurNowNg);
			}
			yield return GetAllianceInfo();
			OkWindowExec.Create(delegate
			{
			}, StringTable.GetStringTable(StringTable.TableData.SiegeAllianceRecruitTitle), text);
		}
		else
		{
			OkWindowExec.Create(delegate
			{
			}, StringTable.GetStringTable(StringTable.TableData.SiegeAllianceRecruitTitle), StringTable.GetStringTable(StringTable.TableData.SiegeAllianceRecruitFailed));
		}
	}

	/// <summary>
	/// Only parent masters act on bar clicks, and a click on our own guild's bar is ignored. The
	/// placeholder (GuildNo at most 0) opens the search window, and any other bar opens that
	/// guild's info window.
	/// </summary>
	private void ClickGuildBar(GameObject obj)
	{
		if (obj == null)
		{
			return;
		}
		SiegeAllianceGuildBar component = obj.GetComponent<SiegeAllianceGuildBar>();
		if (component == null)
		{
			return;
		}
		if (!m_isParentGuildMaster && !m_isParentGuildSubMaster)
		{
			return;
		}
		if (m_MyAllianceInfo.guild_no == component.GuildNo)
		{
			return;
		}
		if (component.GuildNo <= 0)
		{
			SiegeAllianceGuildSearchWindow.Create(delegate(GameConstants.WindowResult res)
			{
				// A NO from the child window closes this window too. Any other result re-shows it
				// and reruns SetMode on the current tab so that its data is fetched again.
				if (res == GameConstants.WindowResult.NO)
				{
					m_Result(GameConstants.WindowResult.NO);
					UnityEngine.Object.Destroy(base.gameObject);
				}
				else
				{
					base.gameObject.SetActive(value: true);
					SetMode(m_NowMode);
				}
			});
		}
		else
		{
			SiegeAllianceGuildInfoWindow.Create(delegate(GameConstants.WindowResult res)
			{
				if (res == GameConstants.WindowResult.NO)
				{
					m_Result(GameConstants.WindowResult.NO);
					UnityEngine.Object.Destroy(base.gameObject);
				}
				else
				{
					base.gameObject.SetActive(value: true);
					SetMode(m_NowMode);
				}
			}, component.GuildNo, m_MyAllianceInfo.alli_no);
		}
		// This window stays hidden while the child window is open.
		base.gameObject.SetActive(value: false);
	}

	/// <summary>
	/// Sends the release request with our guild number and alliance number. Every outcome shows an
	/// OK dialog whose callback reports Close and destroys this window. The no-entrant result names
	/// the player's guild in its message.
	/// </summary>
	private IEnumerator AllianceReleaseTask()
	{
		CommonUtilBase.CreateConnectDialog();
		ServerApiResult result = ServerApiResult.GAMEAPIRESULT_FAIL;
		yield return CommonApi.SiegeAllianceRelease(delegate(ServerApiResult res)
		{
			result = res;
		}, m_GuildNo, m_MyAllianceInfo.alli_no);
		CommonUtilBase.DeleteConnectDialog();
		if (result == ServerApiResult.GAMEAPIRESULT_OK)
		{
			OkWindowExec.Create(delegate
			{
				m_Result(GameConstants.WindowResult.Close);
				UnityEngine.Object.Destroy(base.gameObject);
			}, StringTable.GetStringTable(StringTable.TableData.ConfirmDialogTitle), StringTable.GetStringTable(StringTable.TableData.SiegeAllianceOutSuccessed));
		}
		else if (result == ServerApiResult.GAMEAPIRESULT_ALLIANCE_CANT_RESET_NO_ENTRANT)
		{
			OkWindowExec.Create(delegate
			{
				m_Result(GameConstants.WindowResult.Close);
				UnityEngine.Object.Destroy(base.gameObject);
			}, StringTable.GetStringTable(StringTable.TableData.ConfirmDialogTitle), string.Format(StringTable.GetStringTable(StringTable.TableData.SiegeNotLastGuildInvalid), PlayerController.inst.guildName));
		}
		else
		{
			OkWindowExec.Create(delegate
			{
				m_Result(GameConstants.WindowResult.Close);
				UnityEngine.Object.Destroy(base.gameObject);
			}, StringTable.GetStringTable(StringTable.TableData.ConfirmDialogTitle), StringTable.GetStringTable(StringTable.TableData.SiegeAllianceOutFailed));
		}
		// The window is hidden while the result dialog is shown.
		base.gameObject.SetActive(value: false);
	}

	/// <summary>
	/// Fetches the fort list and rebuilds the fort bars. Forts missing from the local fort table,
	/// or whose bar fails to create, are skipped.
	/// </summary>
	private IEnumerator SiegeFortsInfoUpdate()
	{
		CommonUtilBase.CreateConnectDialog();
		yield return CommonApi.FortInfoListingStart(delegate(SiegeFortSimpleInfo[] arg1)
		{
			m_FortInfos = arg1;
		});
		SiegeFortsBarDelete();
		SiegeFortsData siegeFortsData = GlobalResources.GLOBAL_RESOURCES.siegeFortsData;
		for (int i = 0; i < m_FortInfos.Length; i++)
		{
			SiegeFortsElement fort_element = siegeFortsData.Find(m_FortInfos[i].fort_no);
			if (fort_element == null)
			{
				continue;
			}
			GameObject barObj = CommonApiBase.CreateUi(m_FortScrollBarPanel.BarRoot.gameObject, m_FortBarPrefab, true);
			if (barObj == null)
			{
				continue;
			}
			SiegeFortsBar component = barObj.GetComponent<SiegeFortsBar>();
			barObj.gameObject.AddComponent<UIDragPanelContents>().draggablePanel = m_FortScrollBarPanel.draggablePanel;
			barObj.transform.SetLocalPosZ(0f);
			component.FortElement = fort_element;
			// An owner name is shown only when both the owner alliance number and the owner guild
			// number are positive. Otherwise the no-owner text is used.
			if (m_FortInfos[i].owner_allience_no > 0 && m_FortInfos[i].owner_guild_no > 0)
			{
				component.OwnerName = m_FortInfos[i].owner_guild_name;
			}
			else
			{
				component.OwnerName = StringTable.GetStringTable(StringTable.TableData.SiegeFortOwnerNone);
			}
			// In FortsNotOwner every bar is off. In FortsOwner a bar is on only for forts owned by
			// our alliance: with alli_no 7, a fort owned by alliance 7 stays on and one owned by 3
			// goes off. In other modes all bars stay on.
			if (m_CreateMode == CreateMode.FortsNotOwner)
			{
				component.IsOffMode = true;
				component.SetOffMode();
			}
			else if (m_CreateMode == CreateMode.FortsOwner && m_MyAllianceInfo.alli_no != m_FortInfos[i].owner_allience_no)
			{
				component.IsOffMode = true;
				component.SetOffMode();
			}
			else
			{
				component.IsOffMode = false;
			}
			m_FortBarList.Add(component);
			m_FortScrollBarPanel.AddBar(barObj);
		}
		m_FortScrollBarPanel.ScrollReset();
		CommonUtilBase.DeleteConnectDialog();
		m_FocusCom.SetParts(GetFocusObjList(), false);
		m_isProcessing = false;
	}

	private void SiegeFortsBarDelete()
	{
		if (m_FortBarList != null)
		{
			for (int i = 0; i < m_FortBarList.Count; i++)
			{
				UnityEngine.Object.DestroyImmediate(m_FortBarList[i].gameObject);
			}
			m_FortBarList.Clear();
		}
	}

	/// <summary>
	/// Ignored while a button task runs. An off bar shows the alliances linked to that fort, and an
	/// on bar passes the fort to the manager's selection task. Both paths set the bar lock first.
	/// </summary>
	private void ClickFortBar(GameObject obj)
	{
		if (!(obj == null))
		{
			SiegeFortsBar component = obj.GetComponent<SiegeFortsBar>();
			if (component != null)
			{
				if (m_isButtonUpdating)
				{
					return;
				}
				m_isBarUpdating = true;
				if (component.IsOffMode)
				{
					StartCoroutine(FortsSelectShowAlliance(component.FortElement));
				}
				else
				{
					SiegeMenuWindowManager.inst.FortsSelectTask(m_CreateMode, component.FortElement);
				}
			}
		}
	}

	/// <summary>
	/// The bar lock is cleared every time the window becomes active again.
	/// </summary>
	private void OnEnable()
	{
		m_isBarUpdating = false;
	}

	/// <summary>
	/// Looks up the fort's server info by fort number and fetches alliance names for it. It then
	/// shows a modal dialog and waits one frame at a time until the dialog object is destroyed,
	/// after which the bar lock is released.
	/// </summary>
	private IEnumerator FortsSelectShowAlliance(SiegeFortsElement ele)
	{
		string text = string.Format(StringTable.GetStringTable(StringTable.TableData.SiegeFortsAllianceMove), ele.fort_name);
		string allianceNames = string.Empty;
		SiegeFortSimpleInfo fortInfo = Array.Find(m_FortInfos, (SiegeFortSimpleInfo item) => item.fort_no == ele.fort_no);
		yield return SiegeMenuWindowManager.inst.GetAllianceNames(delegate(string result)
		{
			allianceNames = result;
		}, fortInfo);
		OKWindowWithFrame friendlyAlliance = OKWindowWithFrame.Create(false);
		friendlyAlliance.ClickAction = delegate
		{
		};
		friendlyAlliance.Msg.transform.localScale = new Vector3(30f, 30f, 1f);
		friendlyAlliance.FrameMsg.transform.localScale = new Vector3(26f, 26f, 1f);
		friendlyAlliance.SetMsg(StringTable.GetStringTable(StringTable.TableData.SiegeMoveButton), text, allianceNames);
		friendlyAlliance.SetModal();
		do
		{
			yield return null;
		}
		while (friendlyAlliance != null);
		m_isBarUpdating = false;
	}

	/// <summary>
	/// Clicks are dropped while a bar action or other processing is running. The button lock set
	/// here is cleared at the end of OnClickTask.
	/// </summary>
	public override void OnChildClick(GameObject component)
	{
		if (!m_isBarUpdating && !m_isProcessing)
		{
			m_isButtonUpdating = true;
			StartCoroutine(OnClickTask(component));
		}
	}

	/// <summary>
	/// Dispatches on the clicked object's name. Any unmatched name just clears the button lock.
	/// </summary>
	private IEnumerator OnClickTask(GameObject component)
	{
		string name = component.name;
		switch (name)
		{
		case "btn_Rule":
			SetMode(WindowMode.Rule);
			break;
		case "btn_AllianceGuild":
			SetMode(WindowMode.Alliance);
			break;
		case "btn_room_move":
			// In the entrance room this asks for confirmation, using the world wording when world
			// select is on an international server. Confirming requests a move to the siege
			// reception field's entrance position and angle. Every other mode opens the fort
			// selection tab.
			if (m_CreateMode == CreateMode.EntranceRoom)
			{
				m_isProcessing = true;
				string text = string.Empty;
				if (ChannelSelectWindow.isWorldSelect && ChannelSelectWindow.IsInternationalServer())
				{
					text = StringTable.GetStringTable(StringTable.TableData.SiegeRoomMoveConfirmWorld);
				}
				else
				{
					text = StringTable.GetStringTable(StringTable.TableData.SiegeRoomMoveConfirm);
				}
				YesNoExec yesNoExec = YesNoExec.Create(delegate(bool res)
				{
					if (res)
					{
						FieldEntranceElement fieldEntranceElement = GlobalResources.GLOBAL_RESOURCES.fieldEntranceData.find(FieldSpecialInfo.SystemFieldSiegeReception.fieldId, 0);
						GameCommandApi.RequestCommand("", fieldEntranceElement.field_no, fieldEntranceElement.position_x, fieldEntranceElement.position_y, fieldEntranceElement.position_z, fieldEntranceElement.angle);
					}
				}, StringTable.GetStringTable(StringTable.TableData.SiegeRoomMoveTitle), text);
				yesNoExec.SetLabel(StringTable.GetStringTable(StringTable.TableData.SiegeRoomMoveTitle), text, StringTable.GetStringTable(StringTable.TableData.SiegeRoomMoveOk), StringTable.GetStringTable(StringTable.TableData.Cancel));
				m_isProcessing = false;
			}
			else
			{
				SetMode(WindowMode.FortsSelect);
			}
			break;
		// Toggles recruiting and keeps other clicks blocked until the request and its dialog are
		// issued.
		case "btn_GuildClose":
			m_isProcessing = true;
			yield return AllianceRecruitOnOff();
			m_isProcessing = false;
			break;
		case "btn_Help":
			// Parent masters get the application window, with the same NO-closes and
			// otherwise-refresh handling as the guild bars. Everyone else gets a confirmation that
			// starts the alliance release.
			if (m_isParentGuildMaster || m_isParentGuildSubMaster)
			{
				base.gameObject.SetActive(value: false);
				SiegeAllianceGuildApplyWindow.Create(delegate(GameConstants.WindowResult res)
				{
					if (res == GameConstants.WindowResult.NO)
					{
						m_Result(GameConstants.WindowResult.NO);
						UnityEngine.Object.Destroy(base.gameObject);
					}
					else
					{
						base.gameObject.SetActive(value: true);
						SetMode(m_NowMode);
					}
				});
			}
			else
			{
				YesNoExec.Create(delegate(bool res)
				{
					if (res)
					{
						StartCoroutine(AllianceReleaseTask());
					}
				}, StringTable.GetStringTable(StringTable.TableData.ConfirmDialogTitle), string.Format(StringTable.GetStringTable(StringTable.TableData.SiegeAllianceOutConfirm), m_MyAllianceInfo.guild_name));
			}
			break;
		case "btn_AllianceGuildApply":
		{
			// Fetches our guild info, and only the info part of the callback is kept. A guardian
			// level of 0 or below shows a message that may append the required skill's name.
			// Otherwise this window is hidden and the guardian window opens, re-showing this
			// window when it closes.
			m_isProcessing = true;
			CommonUtilBase.CreateConnectDialog();
			GuildInfo? guildInfo = null;
			yield return CommonApi.GetGuildInfoStart(delegate(GuildInfo info, GuildMemberInfo[] menbers)
			{
				guildInfo = info;
			}, 0, false, false, true);
			CommonUtilBase.DeleteConnectDialog();
			if (guildInfo.HasValue)
			{
				GuildInfo value = guildInfo.Value;
				if (value.ability_gardian_lv <= 0)
				{
					GuildSkillElement guildSkillElement = GlobalResources.GLOBAL_RESOURCES.guildSkillData.Find(e => e.skill_no == 19 && e.effect_level == 1);
					string message = StringTable.GetStringTable(StringTable.TableData.GuildGuardianNotLearned);
					if (guildSkillElement != null)
					{
						message = message + "" + StringTable.GetStringTable(StringTable.TableData.GuildGuardianNeedSkill) + "";
						message = message + "" + guildSkillElement.skill_name;
					}
					yield return CommonApiBase.MessageBoxStart(delegate
					{
					}, StringTable.GetStringTable(StringTable.TableData.GuildGuardianTitle), message, true);
				}
				else
				{
					base.gameObject.SetActive(value: false);
					GuildGuardianWindow.Create(delegate
					{
						base.gameObject.SetActive(value: true);
					});
				}
			}
			m_isProcessing = false;
			break;
		}
		// Closes the window with NO.
		case "btn_AllianceRelease":
			m_Result(GameConstants.WindowResult.NO);
			UnityEngine.Object.Destroy(base.gameObject);
			break;
		case "btn_GuardianGuide":
			OnClickHelpBook();
			break;
		}
		m_isButtonUpdating = false;
	}

	/// <summary>
	/// The back key does nothing while an overlay panel exists. Otherwise it closes with NO.
	/// </summary>
	public override void OnBackKey()
	{
		if (OverlayUiPanelControl.isExist)
		{
			return;
		}
		m_Result(GameConstants.WindowResult.NO);
		UnityEngine.Object.Destroy(base.gameObject);
	}

	/// <summary>
	/// Does nothing when no help book was found in SetHelpBookElement. Otherwise it hides this
	/// window until the help content closes.
	/// </summary>
	private void OnClickHelpBook()
	{
		if (m_helpBookElement != null)
		{
			base.gameObject.SetActive(value: false);
			HelpContentExec.Create(delegate
			{
				base.gameObject.SetActive(value: true);
			}, m_helpBookElement);
		}
	}

	/// <summary>
	/// The cancel key moves focus to the close button instead of closing the window.
	/// </summary>
	private void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, base.gameObject);
		m_FocusCom.onCancelKeyAction = delegate
		{
			m_FocusCom.SelectObject(m_CloseButtonLabel.transform.parent.gameObject, false);
		};
	}

	/// <summary>
	/// Builds the focus order: tab buttons, rule description parts, recruit button, alliance bars,
	/// apply-check button, guardian button, close button, then fort bars. Hidden objects are
	/// included as well.
	/// </summary>
	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		list.Add(m_RuleButtonObj);
		list.Add(m_AllianceGuildButtonLabel.transform.parent.gameObject);
		list.Add(m_RoomMoveButtonLabel.transform.parent.gameObject);
		list.AddRange(m_RuleDescPanel.GetFocusObjList());
		list.Add(m_AllianceRecruitButtonObj);
		foreach (SiegeAllianceGuildBar mAllianceBar in m_AllianceBarList)
		{
			list.Add(mAllianceBar.gameObject);
		}
		list.Add(m_AllianceApplyCheckButtonObj);
		list.Add(m_GuardianButtonLabel.transform.parent.gameObject);
		list.Add(m_CloseButtonLabel.transform.parent.gameObject);
		foreach (SiegeFortsBar mFortBar in m_FortBarList)
		{
			list.Add(mFortBar.gameObject);
		}
		return list;
	}
}
