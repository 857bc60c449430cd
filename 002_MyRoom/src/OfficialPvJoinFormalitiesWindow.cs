/*
 * Shows a PvP team's leader, score, member count, rank and member list, and lets the player apply
 * to join that team or only view it. Each Create overload instantiates the prefab and calls its
 * matching Init, which stores the result callback, the team and the tournament element. Awake sets
 * the fixed captions, routes both buttons to OnChildClick and builds the first focus list. The
 * Start coroutine then loads the members and the rank behind a connect dialog, and adds the member
 * bars to the focus list. Each way of closing the window calls result with YES or NO and then
 * destroys the window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OfficialPvJoinFormalitiesWindow : UiPanelControl
{
	[SerializeField]
	private UILabel LeftTitleLabel;

	[SerializeField]
	private UILabel LeaderLabel;

	[SerializeField]
	private UILabel LeaderTextLabel;

	[SerializeField]
	private UILabel PointLabel;

	[SerializeField]
	private UILabel PointTextLabel;

	[SerializeField]
	private UILabel RankLabel;

	[SerializeField]
	private UILabel RankTextLabel;

	[SerializeField]
	private UILabel MemberLabel;

	[SerializeField]
	private UILabel MemberTextLabel;

	[SerializeField]
	private UILabel ApplyButtonLabel;

	[SerializeField]
	private UILabel BackButtonLabel;

	[SerializeField]
	private UILabel RightTitleLabel;

	[SerializeField]
	private UIDraggablePanel DraggablePanel;

	[SerializeField]
	private UIGrid MemberGrid;

	/// <summary>
	/// Team shown in the window; its team_no is sent to the member query and to the application
	/// request.
	/// </summary>
	private OfficialPvpTeamdata selectTeamData;

	/// <summary>
	/// Tournament the team belongs to; its tournament_no is used by the member query and the
	/// application request.
	/// </summary>
	private OfficialPvElement PvInSessionEle;

	private List<PlayerInfoBar> barList;

	private UIFocusableComponent m_FocusCom;

	/// <summary>
	/// Callback run once with YES after an application attempt, or NO on back, just before the
	/// window is destroyed.
	/// </summary>
	private Action<GameConstants.WindowResult> result;

	/// <summary>
	/// Set while OnClickTask runs so that SelectExec ignores member taps during a button click.
	/// </summary>
	private bool isProcessing;

	public static OfficialPvJoinFormalitiesWindow Create(Action<GameConstants.WindowResult> res, OfficialPvpTeamdata data, int tournament_no, int numMax)
	{
		OfficialPvJoinFormalitiesWindow component = CommonApiBase.CreateUi("UiPrefabs/Pvp/OfficialPvJoinFormalitiesWindow", "office_pvp_join_window").GetComponent<OfficialPvJoinFormalitiesWindow>();
		component.Init(res, data, tournament_no, numMax);
		return component;
	}

	/// <summary>
	/// Apply mode: looks up the tournament by number, and shows the member count against numMax,
	/// e.g. 3 and 5 give "3/5".
	/// </summary>
	private void Init(Action<GameConstants.WindowResult> res, OfficialPvpTeamdata data, int tournament_no, int numMax)
	{
		result = res;
		selectTeamData = data;
		PvInSessionEle = GlobalResources.GLOBAL_RESOURCES.officialPvData.find(tournament_no);
		LeaderLabel.text = selectTeamData.leader_name;
		PointLabel.text = selectTeamData.score + "/";
		MemberLabel.text = selectTeamData.member_num + "/" + numMax;
	}

	public static OfficialPvJoinFormalitiesWindow Create(Action<GameConstants.WindowResult> res, OfficialPvpTeamdata data, OfficialPvElement ele)
	{
		OfficialPvJoinFormalitiesWindow component = CommonApiBase.CreateUi("UiPrefabs/Pvp/OfficialPvJoinFormalitiesWindow", "office_pvp_join_window").GetComponent<OfficialPvJoinFormalitiesWindow>();
		component.Init(res, data, ele);
		return component;
	}

	/// <summary>
	/// View-only mode: shows the team name as the left title and the member count with no maximum.
	/// </summary>
	private void Init(Action<GameConstants.WindowResult> res, OfficialPvpTeamdata data, OfficialPvElement ele)
	{
		result = res;
		selectTeamData = data;
		PvInSessionEle = ele;
		LeftTitleLabel.text = selectTeamData.team_name;
		LeaderLabel.text = selectTeamData.leader_name;
		PointLabel.text = selectTeamData.score + "/";
		MemberLabel.text = selectTeamData.member_num.ToString();
		// Removes the apply button's parent object, so OnClickTask can then only get the back
		// button from this window.
		UnityEngine.Object.Destroy(ApplyButtonLabel.transform.parent.gameObject);
		Vector3 localPosition = BackButtonLabel.transform.parent.localPosition;
		// Moves the back button to x = 0, which centres it in the space the two buttons used to
		// share.
		BackButtonLabel.transform.parent.localPosition = new Vector3(0f, localPosition.y, localPosition.z);
	}

	protected override void Awake()
	{
		base.Awake();
		MemberTextLabel.text = StringTable.GetStringTable(StringTable.TableData.OR_COMMON_SORT_NUMBER_OF_TIMES);
		ApplyButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.TID_DO_ENTRY);
		BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.TID_RETURN);
		LeftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.PVP_FORMATION_WINDOW_MEMBERLIST);
		LeaderTextLabel.text = StringTable.GetStringTable(StringTable.TableData.PVP_JOIN_WINDOW_LEADER_TEXT);
		PointTextLabel.text = StringTable.GetStringTable(StringTable.TableData.OR_PVP_RANKING_POINT_DETAIL);
		RankTextLabel.text = StringTable.GetStringTable(StringTable.TableData.ORDEAL_INSTANTATE_RANK);
		RightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.PVP_JOIN_WINDOW_RIGHT_TITLE);
		// Clicks on either button's parent object reach OnChildClick through this attached
		// control.
		ApplyButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		BackButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		barList = new List<PlayerInfoBar>();
		SetFocus();
	}

	/// <summary>
	/// Loads the members first, then the rank. The connect dialog stays open until both have
	/// finished.
	/// </summary>
	private IEnumerator Start()
	{
		int myRank = 0;
		CommonUtilBase.CreateConnectDialog();
		yield return SetTeamMemberInfos();
		yield return OfficialPvMenuManager.GetMyTeamRank(delegate(int rank)
		{
			myRank = rank;
		}, selectTeamData, false, PvInSessionEle);
		// A rank of 0 or below shows "-", so 0 gives "-" and 3 gives "3".
		RankLabel.text = ((myRank > 0) ? myRank.ToString() : "-");
		CommonUtilBase.DeleteConnectDialog();
	}

	private IEnumerator SetTeamMemberInfos()
	{
		// Starts empty, so if the callback never sets it, the loop below builds no bars.
		OfficialPvPteamMemberData[] datas = new OfficialPvPteamMemberData[0];
		yield return CommonApi.OPvPGetMemberinfo(delegate(OfficialPvPteamMemberData[] dst)
		{
			datas = dst;
		}, PvInSessionEle.tournament_no, selectTeamData.team_no);
		GameObject dragPanPref = (GameObject)Resources.Load("UiPrefabs/DragPanPlayerInfo");
		// Makes one draggable PlayerInfoBar for each member under MemberGrid and skips any whose
		// prefab fails to create.
		for (int i = 0; i < datas.Length; i++)
		{
			GameObject gameObject = CommonApiBase.CreatePreUI(dragPanPref, MemberGrid.transform);
			if (gameObject != null)
			{
				UIDragPanelContents uIDragPanelContents = gameObject.AddComponent<UIDragPanelContents>();
				uIDragPanelContents.draggablePanel = DraggablePanel;
				PlayerInfoBar component = gameObject.GetComponent<PlayerInfoBar>();
				component.SetInfo(base.gameObject, "office_pvp_join_window", datas[i], 420f);
				barList.Add(component);
			}
		}
		// Lays out the new bars and then adds them to the focus list, which held only the buttons
		// until now.
		MemberGrid.Reposition();
		ResetFocus();
	}

	private IEnumerator TeamApplyExec()
	{
		CommonUtilBase.CreateConnectDialog();
		// Both results hide the window and show an OK dialog. Only closing that dialog reports YES
		// and destroys the window.
		yield return CommonApi.OPvPApplication(delegate(ServerApiResult res)
		{
			CommonUtilBase.DeleteConnectDialog();
			base.gameObject.SetActive(value: false);
			// The overlap result gives a message formatted with the leader's name. Any other
			// result gives the general entry message.
			if (res == ServerApiResult.GAMEAPIRESULT_OPvP_OVERLAP_NAME)
			{
				OkWindowExec.Create(delegate
				{
					result(GameConstants.WindowResult.YES);
					UnityEngine.Object.Destroy(base.gameObject);
				}, StringTable.GetStringTable(StringTable.TableData.TID_DO_ENTRY), string.Format(StringTable.GetStringTable(StringTable.TableData.OR_PVP_ALREADY_GET_LITNUMTEXT), LeaderLabel.text));
			}
			else
			{
				OkWindowExec.Create(delegate
				{
					result(GameConstants.WindowResult.YES);
					UnityEngine.Object.Destroy(base.gameObject);
				}, StringTable.GetStringTable(StringTable.TableData.TID_DO_ENTRY), StringTable.GetStringTable(StringTable.TableData.OR_PVP_ALREADY_ENTRY_MSG));
			}
		}, selectTeamData.team_no, PvInSessionEle.tournament_no);
	}

	public override void OnChildClick(GameObject component)
	{
		StartCoroutine(OnClickTask(component));
	}

	/// <summary>
	/// Back closes the window at once. Apply first asks for confirmation, and only a yes answer
	/// starts TeamApplyExec.
	/// </summary>
	protected virtual IEnumerator OnClickTask(GameObject component)
	{
		isProcessing = true;
		string text = component.name;
		if (text == "BackButtonLabel")
		{
			result(GameConstants.WindowResult.NO);
			UnityEngine.Object.Destroy(base.gameObject);
		}
		else if (text == "ApplyButtonLabel")
		{
			YesNoExec.Create(delegate(bool res)
			{
				if (res)
				{
					StartCoroutine(TeamApplyExec());
				}
			}, StringTable.GetStringTable(StringTable.TableData.TID_DO_ENTRY), string.Format(StringTable.GetStringTable(StringTable.TableData.OR_PVP_APPLY_TEXT), LeaderLabel.text));
		}
		// Waits one frame before clearing isProcessing, so member taps stay blocked during that
		// frame.
		yield return null;
		isProcessing = false;
	}

	public override void OnBackKey()
	{
		// Does nothing while an overlay panel is open, so the back key does not close this window
		// beneath it.
		if (OverlayUiPanelControl.isExist)
		{
			return;
		}
		result(GameConstants.WindowResult.NO);
		UnityEngine.Object.Destroy(base.gameObject);
	}

	/// <summary>
	/// Hides this window while a member's profile is open. The profile's close callback shows the
	/// window again. Bars with no member data do nothing.
	/// </summary>
	private void SelectExec(PlayerInfoBar bar)
	{
		if (isProcessing)
		{
			return;
		}
		OfficialPvPteamMemberData? memberData = bar.MemberData;
		if (memberData.HasValue)
		{
			FriendProfileExec.Create(delegate
			{
				base.gameObject.SetActive(value: true);
			}, memberData.Value.char_no);
			base.gameObject.SetActive(value: false);
		}
	}

	private void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.HORIZONTAL, base.gameObject);
	}

	private void ResetFocus()
	{
		m_FocusCom.SetParts(GetFocusObjList(), false);
	}

	/// <summary>
	/// The apply button comes first when it exists, then the back button, then the member bars in
	/// grid order.
	/// </summary>
	public List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		// After the view-only Init destroys the apply button's parent, Unity's null check treats
		// the label as null, so the button is left out.
		if (ApplyButtonLabel != null)
		{
			list.Add(ApplyButtonLabel.transform.parent.gameObject);
		}
		list.Add(BackButtonLabel.transform.parent.gameObject);
		foreach (PlayerInfoBar bar in barList)
		{
			list.Add(bar.gameObject);
		}
		return list;
	}
}
