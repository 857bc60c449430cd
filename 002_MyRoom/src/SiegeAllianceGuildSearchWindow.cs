/*
 * Shows a list of alliances that are taking applications, lets the player pick one to see its
 * member guilds, and sends an application to join it. Start and the refresh and search actions all
 * run InfoUpdate, which rebuilds the guild bars from a server list and selects the first one that
 * is shown. Each selection goes through ClickGuildBar, which records the chosen AllianceData and
 * reloads the member bars for that alliance. The enter action applies for the selected alliance,
 * and the window reports Back or OK through the callback given to Create before it destroys
 * itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Class : SiegeAllianceGuildSearchWindow
/// </summary>
public class SiegeAllianceGuildSearchWindow : UiPanelControl
{
	[SerializeField]
	private UILabel m_LeftTitleLabel;


	[SerializeField]
	private UILabel m_RightTitleLabel;


	[SerializeField]
	private UILabel m_SearchButtonLabel;


	[SerializeField]
	private UILabel m_UpdateButtonLabel;


	[SerializeField]
	private UILabel m_EnterButtonLabel;


	[SerializeField]
	private UILabel m_BackButtonLabel;


	[SerializeField]
	private ScrollBarPanel_lambda m_GuildScrollBarPanel;

	/// <summary>
	/// Bars made by InfoUpdate, one for each alliance entry whose delete_flg is zero or less;
	/// GetFocusObjList adds them to the focus order.
	/// </summary>
	private List<SiegeAllianceGuildBar> m_GuildBarList;

	/// <summary>
	/// One prefab is used for both the alliance bars and the member bars.
	/// </summary>
	private GameObject m_GuildBarPrefab;

	private SiegeAllianceGuildBar m_SelectBar;


	[SerializeField]
	private ScrollBarPanel_lambda m_MemberScrollBarPanel;

	private List<SiegeAllianceGuildBar> m_MemberBarList;

	/// <summary>
	/// Last list the server returned, with deleted entries still in it; ClickGuildBar matches bars
	/// against it by guild_no.
	/// </summary>
	private AllianceData[] m_AllianceData;

	/// <summary>
	/// Null means nothing is selected; the enter action does nothing until this has a value.
	/// </summary>
	private AllianceData? m_SelectAllianceData;

	private System.Action<GameConstants.WindowResult> m_Result;

	private UIFocusableComponent m_FocusCom;

	/// <summary>
	/// Null or empty means the full list is fetched; otherwise the list is fetched by this name.
	/// </summary>
	private string searchKeyword;

	private SiegeAllianceGuildSearchDialog searchDialog;

	public static SiegeAllianceGuildSearchWindow Create(System.Action<GameConstants.WindowResult> res)
	{
		SiegeAllianceGuildSearchWindow component = CommonApiBase.CreateUi("LayoutPrefab/UI/SiegeAllianceGuildSearchWindow", "LayoutPrefab/UI/SiegeAllianceGuildSearchWindow").GetComponent<SiegeAllianceGuildSearchWindow>();
		component.m_Result = res;
		return component;
	}

	protected override void Awake()
	{
		base.Awake();
		m_GuildBarList = new List<SiegeAllianceGuildBar>();
		// Bars are created from this prefab, and the labels are set once here.
		m_GuildBarPrefab = (Resources.Load("LayoutPrefab/UI/SiegeAllianceGuildList") as GameObject);
		m_LeftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.STR_T_3558);
		m_SearchButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.STR_T_3578);
		m_UpdateButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.STR_T_638);
		m_EnterButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.STR_T_3);
		m_MemberBarList = new List<SiegeAllianceGuildBar>();
		m_BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.STR_T_1);
		m_GuildScrollBarPanel.BarClickFunc = delegate(GameObject bar)
		{
			ClickGuildBar(bar);
		};
		// The bar lists are still empty at this point, so the first focus set holds only the four
		// buttons.
		SetFocus();
	}

	/// <summary>
	/// Unity runs an IEnumerator Start as a coroutine, so the first load can wait on the server
	/// call.
	/// </summary>
	private IEnumerator Start()
	{
		yield return InfoUpdate();
	}

	private IEnumerator SearchAllianceTask()
	{
		bool needUpdate = false;
		searchDialog = CommonApiBase.CreateUi("LightPrefab/UI/SiegeAllianceGuildSearchDialog", "LayoutPrefab/UI/SiegeAllianceGuildSearchDialog").GetComponentInChildren<SiegeAllianceGuildSearchDialog>();
		// Reset asks for a reload only if a keyword was active before, so resetting an empty
		// search does not call the server. Search always asks for one. The current keyword is
		// passed in to fill the dialog.
		searchDialog.Init(delegate(SiegeAllianceGuildSearchDialog.ButtonAction act, string keyword)
		{
			switch (act)
			{
			case SiegeAllianceGuildSearchDialog.ButtonAction.Reset:
				if (!string.IsNullOrEmpty(searchKeyword))
				{
					needUpdate = true;
				}
				searchKeyword = null;
				break;
			case SiegeAllianceGuildSearchDialog.ButtonAction.Search:
				needUpdate = true;
				searchKeyword = keyword;
				break;
			}
		}, searchKeyword, -100f);
		// Unity's null check turns false once the dialog is destroyed, so this waits for the
		// dialog to close.
		while (searchDialog)
		{
			yield return null;
		}
		if (needUpdate)
		{
			yield return InfoUpdate();
		}
	}

	private IEnumerator InfoUpdate()
	{
		// Old bars and the selection are cleared before the request, so nothing stale stays on
		// screen while it runs.
		CommonUtilBase.CreateConnectDialog();
		GuildBarDelete();
		MemberBarDelete();
		m_RightTitleLabel.text = string.Empty;
		m_SelectAllianceData = null;
		if (string.IsNullOrEmpty(searchKeyword))
		{
			yield return CommonApi.SiegeGetCallForJobList(delegate(AllianceData[] arg1)
			{
				m_AllianceData = arg1;
			});
		}
		else
		{
			yield return CommonApi.SiegeGetCallForJobListFromName(delegate(AllianceData[] arg1)
			{
				m_AllianceData = arg1;
			}, searchKeyword);
		}
		int i = 0;
		while (i < m_AllianceData.Length)
		{
			// Entries with a delete_flg above zero are skipped, but they stay in m_AllianceData.
			if (m_AllianceData[i].delete_flg <= 0)
			{
				GameObject go = CommonApiBase.CreateUi(m_GuildScrollBarPanel.BarRoot.gameObject, m_GuildBarPrefab, true);
				if (go != null)
				{
					SiegeAllianceGuildBar comp = go.GetComponent<SiegeAllianceGuildBar>();
					go.gameObject.AddComponent<UIDragPanelContents>().draggablePanel = m_GuildScrollBarPanel.draggablePanel;
					go.transform.SetLocalPosZ(0f);
					comp.SetInfo(m_AllianceData[i]);
					m_GuildBarList.Add(comp);
					m_GuildScrollBarPanel.AddBar(go);
					// Only the first bar created is clicked. For example, with entries flagged 1,
					// 0, 0, the second entry is selected and its members are loaded.
					if (!m_SelectAllianceData.HasValue)
					{
						ClickGuildBar(go);
					}
				}
			}
			i++;
		}
		m_GuildScrollBarPanel.ScrollReset();
		CommonUtilBase.DeleteConnectDialog();
		// This runs after the bars exist, so the new guild bars join the focus order.
		m_FocusCom.SetParts(GetFocusObjList(), true);
	}

	/// <summary>
	/// DestroyImmediate removes the bars right away, so new bars made next in the same frame do not
	/// share the root with old ones.
	/// </summary>
	private void GuildBarDelete()
	{
		if (m_GuildBarList != null)
		{
			int num = 0;
			while (num < m_GuildBarList.Count)
			{
				Object.DestroyImmediate(m_GuildBarList[num].gameObject);
				num++;
			}
			m_GuildBarList.Clear();
		}
	}

	private void MemberBarDelete()
	{
		if (m_MemberBarList != null)
		{
			int num = 0;
			while (num < m_MemberBarList.Count)
			{
				Object.DestroyImmediate(m_MemberBarList[num].gameObject);
				num++;
			}
			m_MemberBarList.Clear();
		}
	}

	private void ClickGuildBar(GameObject obj)
	{
		if (!(obj == null))
		{
			SiegeAllianceGuildBar component = obj.GetComponent<SiegeAllianceGuildBar>();
			if (!(component == null))
			{
				int num = 0;
				// The bar is linked to its data through GuildNo. A match moves the highlight from
				// the previous bar to this one.
				while (num < m_AllianceData.Length)
				{
					if (m_AllianceData[num].guild_no != component.GuildNo)
					{
						num++;
						continue;
					}
					if (m_SelectBar != null)
					{
						m_SelectBar.ChangeColor(false);
					}
					m_SelectBar = component;
					component.ChangeColor(true);
					m_SelectAllianceData = m_AllianceData[num];
					break;
				}
				// When nothing has been selected yet, for example on the first click during
				// InfoUpdate, a bar with no matching entry changes nothing.
				if (!m_SelectAllianceData.HasValue)
				{
					return;
				}
				m_RightTitleLabel.text = m_SelectAllianceData.Value.guild_name;
				// Each bar gets the selected GuildNo, so it can set its own background against the
				// selection. During InfoUpdate only the bars made so far are in the list.
				using (List<SiegeAllianceGuildBar>.Enumerator enumerator = m_GuildBarList.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						SiegeAllianceGuildBar current = enumerator.Current;
						current.BackColorCheck(component.GuildNo);
					}
				}
				// Each selection starts a new member load.
				StartCoroutine(MemberBarCreateExec());
			}
		}
	}

	private IEnumerator MemberBarCreateExec()
	{
		MemberBarDelete();
		// Starts as an empty array, so the loop below does nothing if the callback never sets it.
		AllianceData[] datas = new AllianceData[0];
		CommonUtilBase.CreateConnectDialog();
		yield return CommonApi.SiegeGetAllianceGuild(delegate(AllianceData[] arg1)
		{
			datas = arg1;
		}, m_SelectAllianceData.Value.alli_no);
		int j = 0;
		while (j < datas.Length)
		{
			// Member bars reuse the guild bar prefab but are not passed to AddBar. MemberNum is
			// cleared before SetInfo runs.
			GameObject val = CommonApiBase.CreateUi(m_MemberScrollBarPanel.BarRoot.gameObject, m_GuildBarPrefab, true);
			if (val != null)
			{
				SiegeAllianceGuildBar component = val.GetComponent<SiegeAllianceGuildBar>();
				val.gameObject.AddComponent<UIDragPanelContents>().draggablePanel = m_MemberScrollBarPanel.draggablePanel;
				val.transform.SetLocalPosZ(0f);
				component.MemberNum = string.Empty;
				component.SetInfo(datas[j]);
				m_MemberBarList.Add(component);
			}
			j++;
		}
		m_MemberScrollBarPanel.ScrollReset();
		CommonUtilBase.DeleteConnectDialog();
		// The focus order is rebuilt with the member bars at the end, after the back button.
		m_FocusCom.SetParts(GetFocusObjList(), false);
	}

	private IEnumerator AllianceApplySendTask()
	{
		ServerApiResult result = ServerApiResult.None;
		CommonUtilBase.CreateConnectDialog();
		yield return CommonApi.SiegeSendApp(delegate(ServerApiResult res)
		{
			result = res;
		}, m_SelectAllianceData.Value.alli_no);
		CommonUtilBase.DeleteConnectDialog();
		// The window is hidden while the result popup is open.
		base.gameObject.SetActive(false);
		// Only an OK answer closes the window and reports OK; every other answer, including None
		// when the callback never sets it, brings the window back for another try.
		if (result == ServerApiResult.GAMEAPIRESULT_OK)
		{
			OkWindowExec.Create(delegate(bool res)
			{
				m_Result(GameConstants.WindowResult.OK);
				Object.DestroyImmediate(base.gameObject);
			}, StringTable.GetStringTable(StringTable.TableData.STR_T_3565), string.Format(StringTable.GetStringTable(StringTable.TableData.STR_T_3566), m_SelectAllianceData.Value.guild_name));
		}
		else
		{
			OkWindowExec.Create(delegate(bool res)
			{
				base.gameObject.SetActive(true);
			}, StringTable.GetStringTable(StringTable.TableData.STR_T_3567), StringTable.GetStringTable(StringTable.TableData.STR_T_3568));
		}
	}

	public override void OnChildClick(GameObject component)
	{
		StartCoroutine(OnClickTask(component));
	}

	private IEnumerator OnClickTask(GameObject component)
	{
		// The clicked object's name picks the action: search dialog, reload, apply for the
		// selected alliance, or close with Back.
		string parent = component.name;
		if (parent == Module.gxm<string>(1241977423u))
		{
			yield return SearchAllianceTask();
		}
		else if (parent == Module.gxl<string>(3932453483u))
		{
			yield return InfoUpdate();
		}
		else if (parent == Module.gxn<string>(2206955958u))
		{
			if (m_SelectAllianceData.HasValue)
			{
				// The player must confirm before the application is sent. The send runs on its own
				// coroutine from inside the popup callback.
				YesNoExec.Create(delegate(bool res)
				{
					if (res)
					{
						StartCoroutine(AllianceApplySendTask());
					}
				}, StringTable.GetStringTable(StringTable.TableData.STR_T_3561), string.Format(StringTable.GetStringTable(StringTable.TableData.STR_T_3562), m_SelectAllianceData.Value.guild_name));
			}
		}
		else if (parent == Module.gxn<string>(2662823938u))
		{
			m_Result(GameConstants.WindowResult.Back);
			Object.DestroyImmediate(base.gameObject);
		}
	}

	public override void OnBackKey()
	{
		// The back key is ignored while an overlay panel or the search dialog is open, so only the
		// top UI reacts.
		if (!OverlayUiPanelControl.isExist)
		{
			if (!(searchDialog != null))
			{
				m_Result(GameConstants.WindowResult.Back);
				Object.DestroyImmediate(base.gameObject);
			}
		}
	}

	private void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, base.gameObject);
		// The cancel key moves focus to the back button and does not close the window.
		m_FocusCom.onCancelKeyAction = delegate
		{
			m_FocusCom.SelectObject(m_BackButtonLabel.transform.parent.gameObject, false);
		};
	}

	/// <summary>
	/// The order is search, update, the guild bars, enter, back, then the member bars.
	/// </summary>
	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		list.Add(m_SearchButtonLabel.transform.parent.gameObject);
		list.Add(m_UpdateButtonLabel.transform.parent.gameObject);
		foreach (SiegeAllianceGuildBar mGuildBar in m_GuildBarList)
		{
			list.Add(mGuildBar.gameObject);
		}
		list.Add(m_EnterButtonLabel.transform.parent.gameObject);
		list.Add(m_BackButtonLabel.transform.parent.gameObject);
		foreach (SiegeAllianceGuildBar mMemberBar in m_MemberBarList)
		{
			list.Add(mMemberBar.gameObject);
		}
		return list;
	}
}
