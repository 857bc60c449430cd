/*
 * Runs the waiting dialog for a league match entry. It counts down a wait time supplied by the
 * server, asks the server for the matching status every few seconds, and lets the player cancel
 * the entry. Create hands back the live dialog if there is one; otherwise it builds the panel and
 * stores the callback, entry rule and start time. Update drives the countdown and starts status
 * requests one at a time. A cancel goes through EntryCancel, which repeats the server cancel call
 * until it succeeds, then reports to the callback. The force-cancel coroutines close the dialog
 * without that call.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LeagueMatchDialog : UiPanelControl
{
	/// <summary>
	/// The live dialog. Awake sets it, OnDestroy clears it only while it still points here, and
	/// both force-cancel paths clear it early.
	/// </summary>
	public static LeagueMatchDialog inst;

	[SerializeField]
	private UILabel m_titleLabel;
	[SerializeField]
	private UILabel m_waitTimeLabel;
	[SerializeField]
	private UILabel m_waitTimeValLabel;
	[SerializeField]
	private UILabel m_ButtonLabel;
	[SerializeField]
	private UILabel m_retryButtonLabel;
	[SerializeField]
	private UILabel m_closeButtonLabel;
	[SerializeField]
	private UISlicedSprite Background;
	[SerializeField]
	private BoxCollider m_Collider;
	[SerializeField]
	private ItemDescPanel m_itemDescPanel;
	[SerializeField]
	private GameObject m_button;
	[SerializeField]
	private GameObject m_retryButton;
	[SerializeField]
	private GameObject m_closeButton;
	private float m_timer;
	/// <summary>
	/// True while UpdateMatchStatus runs, so Update starts no second request until the first one
	/// resets it.
	/// </summary>
	private bool m_isRequest;

	/// <summary>
	/// The countdown is this many seconds from m_countStartTime in fixed time, and each status poll
	/// that continues replaces both values.
	/// </summary>
	private float m_waitDuration_sec;
	private float m_countStartTime;
	private LeagueUtil.EntryRule m_entryRule;

	private System.Action<bool>	result;
	private bool			m_cancelRequest;
	private YesNoExec m_ynWindow;
	/// <summary>
	/// Once either flag is set, Update stops polling. m_gvForceCancel also blocks clicks and the
	/// back key, and m_timeupForceCancel ends the retry loop in EntryCancel.
	/// </summary>
	private bool m_gvForceCancel = false;
	private bool m_timeupForceCancel = false;

	private const float WAIT_TIME = 3f;
	private bool m_ignoreLeagueMatchError = false;

	public bool IgnoreLeagueMatchError{ set{ m_ignoreLeagueMatchError = value; } }

	/// <summary>
	/// If a dialog already exists, it is returned as it is and these arguments are dropped.
	/// </summary>
	public static LeagueMatchDialog Create(System.Action<bool> result, LeagueUtil.EntryRule entryRule,int waitDuration_sec)
	{
		LeagueMatchDialog dialog;

		if(inst != null)
		{
			return inst;
		}

		var go = CommonApi.CreateUi(GameConstants.UI_ROOT_PATH, "LeagueMatchDialog");
		dialog = go.GetComponent<LeagueMatchDialog>();
		dialog.m_entryRule = entryRule;
		dialog.SetLabel();
		dialog.result = result;
		dialog.m_waitDuration_sec = waitDuration_sec;
		dialog.m_countStartTime = Time.fixedTime;
		Vector3 pos = dialog.transform.localPosition;
		dialog.transform.localPosition = new Vector3(pos.x, pos.y, -15f);
		return dialog;
	}

	protected override void Awake()
	{
		inst = this;
		base.Awake();
		m_closeButton.SetActive(false);
		m_retryButton.SetActive(false);
		SetFocus();
	}

	void Update()
	{
		m_timer += Time.deltaTime;
		// Example: a 60 second wait with 15.4 seconds elapsed truncates 44.6 to 44; after expiry
		// the negative value is clamped to 0.
		int waitTimeSec = (int)(m_waitDuration_sec - (Time.fixedTime - m_countStartTime));
		if(waitTimeSec < 0)
		{
			waitTimeSec = 0;
		}
		m_waitTimeValLabel.text = DungeonControllerSuperClass.GetCountTimeMinutesText(waitTimeSec, false);

		// m_timer adds up frame time, so the first request goes out just after 3 seconds.
		// UpdateMatchStatus sets it back to zero after each poll that continues.
		if(m_timer > WAIT_TIME && !m_isRequest && !m_gvForceCancel && !m_timeupForceCancel)
		{
			m_isRequest = true;
			StartCoroutine(UpdateMatchStatus());
		}
	}

	private void OnDestroy()
	{
		if(inst == this)
		{
			inst = null;
		}
	}

	public void SetLabel()
	{
		m_titleLabel.text = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MATCH_TITLE_LABEL);
		m_ButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MATCH_ENTRY_CANCEL_BUTTON_LABEL);
		m_closeButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MATCH_CLOSE_WINDOW_LABEL);
		m_waitTimeLabel.text = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MATCH_WAIT_TIME_LABEL);
		// The two full-width spaces indent the text, the same indent EntryForceCancel uses.
		m_itemDescPanel.DescText = "　　" + StringTable.GetStringTable(StringTable.TableData.LEAGUE_MATCH_FIND_MESSAGE);
		m_retryButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GV_RETURN_BUTTON_LABEL);
		ColliderSet();
	}

	private void ColliderSet()
	{
		// Sizes the collider to the whole UI root width and height, with zero depth.
		m_Collider.size = new Vector3(GameSystemBase.UIRootWidth, GameSystemBase.UIRootHeight, 0f);
	}

	public override void OnChildClick(GameObject component)
	{
		// Stops a second EntryCancel from starting while one is running. The flag is cleared only
		// when the confirmation is declined.
		if (m_cancelRequest)
			return;

		if (m_gvForceCancel)
			return;

		string name = component.name;
		// A click on the title cancels just as the main button does, without retry.
		if (name == "m_button" || name == "m_Title")
		{
			m_cancelRequest = true;
			StartCoroutine(EntryCancel(false));
		}
		else if (name == "m_retryButton")
		{
			m_cancelRequest = true;
			StartCoroutine(EntryCancel(true));
		}
	}

	public override void OnBackKey()
	{
		if (m_cancelRequest)
			return;

		if (m_gvForceCancel)
			return;

		m_cancelRequest = true;
		StartCoroutine(EntryCancel(false));
	}

	IEnumerator UpdateMatchStatus()
	{
		ServerApiResult result = ServerApiResult.None;
		int waitDuration_sec = 0;
		yield return CommonApi.LeagueGetMatchingInfoStart(
			(LeagueMatchingInfoResponse res) =>
			{
				result = res.result;
				waitDuration_sec = res.waitDuration_sec;
			});
		// The server has no entry, so the countdown is zeroed and the dialog force-cancels.
		if(result == ServerApiResult.GAMEAPIRESULT_LEAGUE_ENTRY_INFO_NOT_FOUND)
		{
			m_waitDuration_sec = 0;
			yield return EntryForceCancel(false);
			yield break;
		}
		else if(result != ServerApiResult.GAMEAPIRESULT_OK)
		{
			// A heuristics error, or any error while errors are ignored, keeps the polling going
			// with a zero countdown. Any other error force-cancels.
			if(m_ignoreLeagueMatchError == false)
			{
				if(result == ServerApiResult.GAMEAPIRESULT_LEAGUE_HEURISTICS_ERROR)
				{
					waitDuration_sec = 0;
				}
				else
				{
					yield return EntryForceCancel(false);
					yield break;
				}
			}
			else
			{
				waitDuration_sec = 0;
			}
		}

		// Only the paths that continue reach here. After a force cancel, m_isRequest stays true,
		// so Update never polls again.
		m_timer = 0f;
		m_waitDuration_sec = waitDuration_sec;
		m_countStartTime = Time.fixedTime;
		m_isRequest = false;
	}

	IEnumerator EntryCancel(bool retry)
	{
		// Only guild death match asks for confirmation. The loop waits until the yes/no window is
		// destroyed, which Unity's null check detects.
		if(m_entryRule == LeagueUtil.EntryRule.GuildDeathMatch)
		{
			bool ret = false;
			m_ynWindow = YesNoExec.Create(
				delegate(bool res)
				{
					ret = res;
				},
				StringTable.GetStringTable(StringTable.TableData.MASTERDUEL_BUTTON_CANCEL), 
				StringTable.GetStringTable(StringTable.TableData.LEAGUE_MATCH_ENTRY_CANCEL_ASK));
			m_ynWindow.BackgroundOpacity();
			while(m_ynWindow)
			{
				yield return null;
			}

			if(!ret)
			{
				m_cancelRequest = false;
				yield break;
			}
		}

		// Repeats the server cancel once per second until it returns OK. It exits without success
		// if a time-up force cancel sets the flag.
		while(!m_timeupForceCancel)
		{
			ServerApiResult comm_result = ServerApiResult.None;
			yield return CommonApi.LeagueEntryCancelStart(
				(LeagueEntryCancelResponse res) =>
				{
					comm_result = res.result;
				});

			if(comm_result == ServerApiResult.GAMEAPIRESULT_OK)
			{
				break;
			}
			yield return new WaitForSeconds(1f);
		}

		if (result != null)
		{
			// Passes true only when the retry button started the cancel.
			this.result(retry);
		}
		Destroy(gameObject);
	}

	public IEnumerator EntryForceCancel(bool timeup)
	{
		// Shows the notice in a window and in chat, swaps to the time-up layout and reports false.
		// The timeup argument only sets the flag.
		string message = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MATCH_TIMEUP_NOTICE);
		UGUI.InformTextWindow.ShowText(message, true);
		Chat.AddSystemMessage(message);
		if(timeup)
		{
			m_timeupForceCancel = true;
		}
		m_closeButton.SetActive(true);
		m_retryButton.SetActive(true);
		m_button.SetActive(false);
		m_titleLabel.text = StringTable.GetStringTable(StringTable.TableData.LEAGUE_MATCH_TIMEUP_TITLE_LABEL);
		m_itemDescPanel.DescText = "　　" + StringTable.GetStringTable(StringTable.TableData.LEAGUE_MATCH_TIMEUP_MESSAGE);
		if (result != null)
		{
			result(false);
		}
		// Cleared before Destroy so that Create can build a new dialog at once.
		inst = null;
		if(m_ynWindow != null)
		{
			Destroy(m_ynWindow.gameObject);
		}
		Destroy(gameObject);
		yield break;
	}

	public IEnumerator GvEntryForceCancel(string character_name)
	{
		// Blocks further input, closes any confirm window, and shows an OK window naming the
		// character. Unlike the other exits, it does not call the result callback.
		m_gvForceCancel = true;
		inst = null;
		if(m_ynWindow != null)
		{
			Destroy(m_ynWindow.gameObject);
		}
		string message = string.Format(StringTable.GetStringTable(
			StringTable.TableData.GUILD_DEATH_CANCEL_DIALOG_MESSAGE), character_name);
		var dialog = OkWindowExec.Create((bool _ret)=>{}, StringTable.GetStringTable(
			StringTable.TableData.MASTERDUEL_BUTTON_CANCEL), message);
		dialog.SetBackgroundAlpha(1f);
		Destroy(gameObject);

		while(dialog)
		{
			yield return null;
		}
	}

	private void SetFocus()
	{
		var objList = GetFocusObjList();
		// Focus moves horizontally through the description panel items, then the main button (the
		// label's parent), then retry, then close.
		UIFocusableComponent.CreateAndSetFocus(objList, UIFocusableComponent.OperationMode.HORIZONTAL, this.gameObject);
	}

	private GameObject[] GetFocusObjList()
	{
		var objList = new List<GameObject>();
		objList.AddRange(m_itemDescPanel.GetFocusObjList());
		objList.Add(m_ButtonLabel.transform.parent.gameObject);
		objList.Add(m_retryButton);
		objList.Add(m_closeButton);
		return objList.ToArray();
	}
}
