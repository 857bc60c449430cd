/*
 * Shows a panel for dissolving the player's guild, which allows it only when the fetched member
 * list has one entry or fewer. Start fetches the guild info behind a connecting dialog, fills the
 * condition label and reveals the panel. If other members remain, it also hides the breakup button
 * and centres the back button. A breakup click asks for confirmation, and a yes runs
 * GuildBreakupTask, which calls the delete API and shows an OK window whose callback reports
 * Close. The back button and back key report Back and destroy the panel.
 */
using UnityEngine;

public class GuildBreakupExec : UiPanelControl
{
	[SerializeField]
	private UILabel Conditions1;

	[SerializeField]
	private GameObject BreakupButton;

	[SerializeField]
	private GameObject BackButton;

	private GuildInfo m_guildInfo;

	private GuildMemberInfo[] memberInfo;

	private bool ngFlag;

	private System.Action<GuildManager.Result> result;

	[SerializeField]
	private UILabel[] WordingLabels;

	/// <summary>
	/// The callback stored here is called with no null check on every exit path, so the panel
	/// should be built through this method.
	/// </summary>
	public static GuildBreakupExec Create(System.Action<GuildManager.Result> res)
	{
		GuildBreakupExec component = CommonApiBase.CreateUi("UI/GuildBreakupExecUi", "GuildBreakupExecUi").GetComponent<GuildBreakupExec>();
		component.result = res;
		return component;
	}

	protected override void Awake()
	{
		base.Awake();
		WordingLabels[0].text = StringTable.GetStringTable((StringTable.TableData)778);
		WordingLabels[1].text = StringTable.GetStringTable((StringTable.TableData)779);
		WordingLabels[2].text = StringTable.GetStringTable((StringTable.TableData)780);
		WordingLabels[3].text = StringTable.GetStringTable((StringTable.TableData)781);
		WordingLabels[4].text = StringTable.GetStringTable((StringTable.TableData)787);
		WordingLabels[5].text = StringTable.GetStringTable((StringTable.TableData)788);
		// Children stay hidden until Start has the guild data, so neither button can be pressed
		// while m_guildInfo is still unset.
		CommonUtilBase.SetChildActiveRecursively(gameObject, false);
	}

	private System.Collections.IEnumerator Start()
	{
		yield return null;
		CommonUtilBase.CreateConnectDialog();
		yield return CommonApi.GetGuildInfoStart(delegate(GuildInfo info, GuildMemberInfo[] member)
		{
			m_guildInfo = info;
			memberInfo = member;
		}, 0, true);
		// For example, two entries set ngFlag and block the breakup, while one entry leaves it
		// allowed.
		if (memberInfo.Length > 1)
		{
			ngFlag = true;
			Conditions1.text = "・" + StringTable.GetStringTable((StringTable.TableData)776);
		}
		else
		{
			Conditions1.text = StringTable.GetStringTable((StringTable.TableData)775);
		}
		CommonUtilBase.SetActiveRecursively(base.gameObject, true);
		if (ngFlag)
		{
			CommonUtilBase.SetActiveRecursively(BreakupButton, false);
			// Setting x to 0 centres the back button once it is the only button shown.
			BackButton.transform.localPosition = new Vector3(0f, BackButton.transform.localPosition.y, BackButton.transform.localPosition.z);
		}
		CommonUtilBase.DeleteConnectDialog();
		SetFocus();
	}

	public System.Collections.IEnumerator GuildBreakupTask()
	{
		CommonUtilBase.CreateConnectDialog();
		ServerApiResult s_result = ServerApiResult.None;
		yield return CommonApi.DeleteGuildStart(delegate(ServerApiResult obj)
		{
			s_result = obj;
		});
		CommonUtilBase.DeleteConnectDialog();
		string header = string.Empty;
		string message = string.Empty;
		// Any result other than OK, including None when the callback never ran, shows the failure
		// texts.
		if (s_result != ServerApiResult.GAMEAPIRESULT_OK)
		{
			header = StringTable.GetStringTable((StringTable.TableData)785);
			message = StringTable.GetStringTable((StringTable.TableData)786);
		}
		else
		{
			header = StringTable.GetStringTable((StringTable.TableData)778);
			message = string.Format(StringTable.GetStringTable((StringTable.TableData)784), m_guildInfo.name);
			// The player's guild state is refreshed only after a successful delete.
			PlayerController.inst.GuildInfoUpdate();
		}
		// The panel is only hidden here, and is destroyed once the OK window is dismissed.
		CommonUtilBase.SetActiveRecursively(base.gameObject, false);
		OkWindowExec.Create(delegate
		{
			result(GuildManager.Result.Close);
			Object.DestroyImmediate(base.gameObject);
			NetManager.inst.isGuildRoomOpen = false;
		}, header, message);
	}

	public override void OnChildClick(GameObject component)
	{
		StartCoroutine(OnClickTask(component));
	}

	private System.Collections.IEnumerator OnClickTask(GameObject component)
	{
		string name = component.name;
		if (name != null)
		{
			if (name == "BreakupButton")
			{
				// Hides the panel while the yes/no dialog is open.
				CommonUtilBase.SetActiveRecursively(base.gameObject, false);
				YesNoExec.Create(delegate(bool res)
				{
					if (res)
					{
						CommonUtilBase.SetActiveRecursively(base.gameObject, true);
						// The root is made active again so StartCoroutine can run on it, but its
						// children stay hidden so no button can be pressed during the request.
						CommonUtilBase.SetChildActiveRecursively(base.gameObject, false);
						StartCoroutine(GuildBreakupTask());
					}
					else
					{
						CommonUtilBase.SetActiveRecursively(base.gameObject, true);
					}
				}, StringTable.GetStringTable((StringTable.TableData)778), string.Format(StringTable.GetStringTable((StringTable.TableData)782), m_guildInfo.name) + "\n" + StringTable.GetStringTable((StringTable.TableData)783));
			}
			else if (name == "BackButton")
			{
				result(GuildManager.Result.Back);
				Object.DestroyImmediate(base.gameObject);
			}
		}
		yield break;
	}

	public override void OnBackKey()
	{
		result(GuildManager.Result.Back);
		Object.DestroyImmediate(base.gameObject);
	}

	private void SetFocus()
	{
		System.Collections.Generic.List<GameObject> parts = new System.Collections.Generic.List<GameObject>();
		parts.Add(BackButton);
		parts.Add(BreakupButton);
		// Back is added first, so horizontal focus starts on it.
		UIFocusableComponent component = UIFocusableComponent.CreateAndSetFocus(parts.ToArray(), UIFocusableComponent.OperationMode.HORIZONTAL, base.gameObject);
		component.SetParts(parts, true);
	}
}
