/*
 * Shows one guild's members for a siege alliance in a popup, ten rows per page, and lets the
 * player dissolve that alliance. Create builds the UI and stores the callback and the guild and
 * alliance numbers. Awake builds the reusable bars and focus handling, then Start's coroutine
 * fetches the guild from the server and fills the first page. Page changes run UpdateBar again
 * over the same bars. Each way out reports through the stored callback and destroys the window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SiegeAllianceGuildInfoWindow : UiPanelControl
{
	[SerializeField]
	private UILabel m_TitleLabel;

	[SerializeField]
	private UILabel m_AllianceReleaseButtonLabel;

	[SerializeField]
	private UILabel m_BackButtonLabel;

	[SerializeField]
	private ScrollBarPanel_lambda m_ScrollBarPanel;

	[SerializeField]
	private BarPageControl m_BarPageCtrl;

	private List<SiegeAllianceGuildMemberBar> m_BarList;

	private GameObject m_BarPrefab;

	private int m_GuildNo;

	private GuildInfo m_GuildInfo;

	private GuildMemberInfo[] m_GuildMemberInfo;

	private int m_AllianceNo;

	private System.Action<GameConstants.WindowResult> m_Result;

	private UIFocusableComponent m_FocusCom;

	/// <summary>
	/// Serves as both the rows per page and the number of bar objects built once; paging only
	/// reassigns these bars.
	/// </summary>
	private readonly int MAX_BAR_COUNT = 10;

	public static SiegeAllianceGuildInfoWindow Create(System.Action<GameConstants.WindowResult> res, int guild_no, int alli_no)
	{
		SiegeAllianceGuildInfoWindow component = CommonApiBase.CreateUi("ui_seasiege", "UI/__POP/SIEGE_ALLIANCE_GUILD_INFO_WINDOW").GetComponent<SiegeAllianceGuildInfoWindow>();
		// Start runs after this, so the guild number is already set when the fetch begins.
		component.Init(res, guild_no, alli_no);
		return component;
	}

	private void Init(System.Action<GameConstants.WindowResult> res, int guild_no, int alli_no)
	{
		m_Result = res;
		m_GuildNo = guild_no;
		m_AllianceNo = alli_no;
	}

	protected override void Awake()
	{
		base.Awake();
		m_BarList = new List<SiegeAllianceGuildMemberBar>();
		m_BarPrefab = (GameObject)Resources.Load("UI/__PARTS/SIEGE_ALLIANCE_GUILD_MEMBER_BAR");
		m_BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.strCommonCancel);
		m_AllianceReleaseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.siege_alliance_dissolution);
		// Must follow the list and prefab setup above, and must come before SetFocus, which walks
		// m_BarList.
		CreateBar();
		m_BarPageCtrl.UpdateFunc = delegate
		{
			UpdateBar();
		};
		SetFocus();
	}

	private IEnumerator Start()
	{
		yield return InfoUpdate();
	}

	private IEnumerator InfoUpdate()
	{
		CommonUtilBase.CreateConnectDialog();
		yield return CommonApi.GetGuildInfoStart(delegate(GuildInfo arg1, GuildMemberInfo[] arg2)
		{
			m_GuildInfo = arg1;
			m_GuildMemberInfo = arg2;
		}, m_GuildNo, true, false, false);
		// Reads the values that the fetch callback stored while the coroutine waited.
		m_TitleLabel.text = m_GuildInfo.name;
		m_BarPageCtrl.CalcMaxPage(m_GuildMemberInfo.Length, MAX_BAR_COUNT);
		m_BarPageCtrl.NowPage = 1;
		UpdateBar();
		CommonUtilBase.DeleteConnectDialog();
		// Registers focus again after paging and bars are ready, using the same order as in
		// SetFocus.
		m_FocusCom.SetParts(GetFocusObjList(), true);
	}

	private void CreateBar()
	{
		for (int i = 0; i < MAX_BAR_COUNT; i++)
		{
			SiegeAllianceGuildMemberBar component = CommonApiBase.CreateUi(m_ScrollBarPanel.BarRoot.gameObject, m_BarPrefab, true).GetComponent<SiegeAllianceGuildMemberBar>();
			m_ScrollBarPanel.AddBar(component.gameObject);
			component.gameObject.SetActive(value: false);
			m_BarList.Add(component);
			// Sets local Z to zero after parenting, so every bar sits on the panel's plane.
			component.transform.SetLocalPosZ(0f);
			// Lets a drag that starts on a bar scroll the shared panel.
			UIDragPanelContents uIDragPanelContents = component.gameObject.AddComponent<UIDragPanelContents>();
			uIDragPanelContents.draggablePanel = m_ScrollBarPanel.draggablePanel;
		}
		m_ScrollBarPanel.BarRoot.Reposition();
	}

	private void UpdateBar()
	{
		// For example, page 3 starts at index 20, so the bars cover members 20 to 29. With 23
		// members, bars 0 to 2 are shown and bars 3 to 9 are hidden.
		int pageStartIndex = (m_BarPageCtrl.NowPage - 1) * MAX_BAR_COUNT;
		for (int i = 0; i < MAX_BAR_COUNT; i++)
		{
			int memberIndex = pageStartIndex + i;
			if (memberIndex >= m_GuildMemberInfo.Length)
			{
				m_BarList[i].gameObject.SetActive(value: false);
				continue;
			}
			m_BarList[i].MemberInfo = m_GuildMemberInfo[memberIndex];
			m_BarList[i].gameObject.SetActive(value: true);
		}
		// Returns the scroll view to its start each time the page changes.
		m_ScrollBarPanel.ScrollReset();
	}

	private IEnumerator AllianceReleaseTask()
	{
		CommonUtilBase.CreateConnectDialog();
		// Stays None if the callback never sets it, and then falls to the last branch below.
		ServerApiResult result = ServerApiResult.None;
		yield return CommonApi.SiegeAllianceRelease(delegate(ServerApiResult res)
		{
			result = res;
		}, m_GuildNo, m_AllianceNo);
		CommonUtilBase.DeleteConnectDialog();
		// Hides the window while the message popup is open; it is destroyed only once that popup
		// is confirmed.
		base.gameObject.SetActive(value: false);
		// Every server answer closes with WindowResult.OK; only the message differs, and
		// invalid_request names the guild in it.
		if (result == ServerApiResult.GAMEAPIRESULT_OK)
		{
			OkWindowExec.Create(delegate
			{
				m_Result(GameConstants.WindowResult.OK);
				Object.Destroy(base.gameObject);
			}, StringTable.GetStringTable(StringTable.TableData.siege_alliance_dissolution), StringTable.GetStringTable(StringTable.TableData.siege_alliance_release));
		}
		else if (result == ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER)
		{
			OkWindowExec.Create(delegate
			{
				m_Result(GameConstants.WindowResult.OK);
				Object.Destroy(base.gameObject);
			}, StringTable.GetStringTable(StringTable.TableData.siege_alliance_dissolution), string.Format(StringTable.GetStringTable(StringTable.TableData.siege_alliance_release_igura1), m_GuildInfo.name));
		}
		else
		{
			OkWindowExec.Create(delegate
			{
				m_Result(GameConstants.WindowResult.OK);
				Object.Destroy(base.gameObject);
			}, StringTable.GetStringTable(StringTable.TableData.siege_alliance_dissolution), StringTable.GetStringTable(StringTable.TableData.siege_alliance_release_igura2));
		}
	}

	public override void OnChildClick(GameObject component)
	{
		// Buttons are matched by the name of each label's parent object, so the clicked object
		// must be that parent.
		string name = component.name;
		if (name == null)
		{
			return;
		}
		if (name == m_AllianceReleaseButtonLabel.transform.parent.name)
		{
			YesNoExec.Create(delegate(bool res)
			{
				// The release request starts only if the player confirms with yes.
				if (res)
				{
					StartCoroutine(AllianceReleaseTask());
				}
			}, StringTable.GetStringTable(StringTable.TableData.siege_alliance_dissolution), string.Format(StringTable.GetStringTable(StringTable.TableData.siege_alliance_release_yesno), m_GuildInfo.name));
		}
		else if (name == m_BackButtonLabel.transform.parent.name)
		{
			m_Result(GameConstants.WindowResult.Close);
			Object.DestroyImmediate(base.gameObject);
		}
	}

	public override void OnBackKey()
	{
		// Ignores the back key while an overlay panel exists, leaving the key to the overlay.
		if (OverlayUiPanelControl.isExist)
		{
			return;
		}
		m_Result(GameConstants.WindowResult.Close);
		Object.DestroyImmediate(base.gameObject);
	}

	private void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, base.gameObject);
		// The cancel key moves focus to the back button instead of closing the window.
		m_FocusCom.onCancelKeyAction = delegate
		{
			m_FocusCom.SelectObject(m_BackButtonLabel.transform.parent.gameObject);
		};
	}

	private List<GameObject> GetFocusObjList()
	{
		// The order is: bars first, then the page controls, then the release button and the back
		// button.
		List<GameObject> list = new List<GameObject>();
		foreach (SiegeAllianceGuildMemberBar bar in m_BarList)
		{
			list.Add(bar.gameObject);
		}
		list.AddRange(m_BarPageCtrl.GetFocusObjList());
		list.Add(m_AllianceReleaseButtonLabel.transform.parent.gameObject);
		list.Add(m_BackButtonLabel.transform.parent.gameObject);
		return list;
	}
}
