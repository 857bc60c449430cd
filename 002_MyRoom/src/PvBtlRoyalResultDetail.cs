/*
 * Shows a battle-royale result panel with one rank bar per team in a draggable grid, plus the
 * local player's name, score and a win, lose or draw badge. Create builds the panel from its
 * prefab and calls Init to store the ranks before Start runs. Start then chains InfoUpdate, which
 * fetches room players and finds the local entry, and CreateExec, which fetches team names and
 * rebuilds the bars, before SetFocus. The bars are kept in barList, which DeleteBar and the focus
 * list both read.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PvBtlRoyalResultDetail : UiPanelControl 
{
	[SerializeField] private UILabel	TitleLabel;
	[SerializeField] private UILabel	ExitButtonLabel;
	[SerializeField] private UILabel	PlayerNameLabel;
	[SerializeField] private UILabel	PlayerScoreLabel;
	
	[SerializeField] private UIDraggablePanel m_DPanel;
	[SerializeField] private UIGrid m_Grid;

	[SerializeField] private UISprite m_resultSprite;

	private List<GameObject>	barList;
	private GameObject barPrefab;
    private PvController.TeamRank[] teamRanks;
	private PvpRoomDetailInfo 	myRoomDetailInfo;
	/// <summary>
	/// Stays null when no fetched player matches the field player's number, and InfoUpdate then
	/// hides the name, score and badge.
	/// </summary>
	private PvpRoomPalyerInfo?	myInfo;
	private PvpRoomPalyerInfo[] playerList;

	private UIFocusableComponent m_FocusCom;
	private bool m_IsDamagePointMatch;

	/// <summary>
	/// Awake seeds every key with an empty string, so CreateExec falls back to a player's name
	/// until GetTeamNames stores a real team name.
	/// </summary>
	private CompactDictionary<GameConstants.TeamType, string> m_teamNameDic;

	protected override void Awake()
	{
		base.Awake();
		TitleLabel.text = StringTable.GetStringTable((StringTable.TableData)1114);
		ExitButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)1112);
		m_teamNameDic = new CompactDictionary<GameConstants.TeamType, string>();
		m_teamNameDic.Add(GameConstants.TeamType.RED, string.Empty);
		m_teamNameDic.Add(GameConstants.TeamType.BLUE, string.Empty);
		m_teamNameDic.Add(GameConstants.TeamType.neutral, string.Empty);
		barList = new List<GameObject>();
		barPrefab = (GameObject)Resources.Load("PhotonView/Prefabs/UIPrefabs/PvBtlRoyalBar");
		m_resultSprite.enabled = false;
	}

	/// <summary>
	/// Init runs straight after the panel is created and before its Start coroutine, so teamRanks
	/// is set by the time InfoUpdate and CreateExec read it.
	/// </summary>
	public static PvBtlRoyalResultDetail Create(PvController.TeamRank[] in_teamRanks, PvpRoomDetailInfo in_myRoomDetailInfo, bool in_IsDamagePointMatch = false)
	{
		GameObject obj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "Panels/PvBtlRoyalResultDetail_panel");
		PvBtlRoyalResultDetail com = obj.GetComponent<PvBtlRoyalResultDetail>();
		com.Init(in_teamRanks, in_myRoomDetailInfo, in_IsDamagePointMatch);
		return com;
	}

	private void Init(PvController.TeamRank[] in_teamRanks, PvpRoomDetailInfo in_myRoomDetailInfo, bool in_IsDamagePointMatch)
	{
		teamRanks = in_teamRanks;
		myRoomDetailInfo = in_myRoomDetailInfo;
		m_IsDamagePointMatch = in_IsDamagePointMatch;
	}

	private IEnumerator Start()
	{
		// Focus waits for both coroutines because the focus list is built from the bars that
		// CreateExec creates.
		yield return StartCoroutine(InfoUpdate());
		SetFocus();
	}

	private IEnumerator InfoUpdate()
	{
		CommonUtilBase.CreateConnectDialog();
		yield return (CommonApi.PvpGetRoomPlayerDetailStart(infos =>
		{
			playerList = infos;
			for (int i = 0; i < infos.Length; i++)
			{
				// If several entries match, the last one is kept.
				if (infos[i].character_no == PlayerController.inst.fieldPlayer.playerNo)
				{
					myInfo = infos[i];
				}
			}
		}));

		if(myInfo.HasValue)
		{
			PlayerNameLabel.text = myInfo.Value.name;
			PlayerScoreLabel.text = myInfo.Value.score + StringTable.Get(StringTable.TableData.BTLROYAL_TEAM_NUMBER);

			//プレイヤー情報取得後にResultSpriteを取得するように設定
			var idx = System.Array.FindIndex(teamRanks, _info => _info.teamInfo.team_type == myInfo.Value.team_type);
			// If the player's team has no rank entry, the badge stays hidden, as Awake left it.
			if(idx >= 0)
			{
				if(teamRanks[idx].rank != 1)
				{
					m_resultSprite.spriteName = "btn_ResultDetail_lose";
				}
				else if(System.Array.FindIndex(teamRanks, _info => _info.teamInfo.team_type != myInfo.Value.team_type && _info.rank == 1) < 0)
				{
					m_resultSprite.spriteName = "btn_ResultDetail_win";
				}
				else
				{
					m_resultSprite.spriteName = "btn_ResultDetail_draw";
				}
				m_resultSprite.enabled = true;
			}
		}
		else
		{
			PlayerNameLabel.enabled = false;
			PlayerScoreLabel.enabled = false;
			m_resultSprite.enabled = false;
		}
		yield return StartCoroutine(CreateExec());
	}

	private IEnumerator CreateExec()
	{
		CommonUtilBase.CreateConnectDialog();
		yield return StartCoroutine(GetTeamNames());
		CommonUtilBase.DeleteConnectDialog();
		DeleteBar();
		for (int i = 0; i < teamRanks.Length; i++)
		{
			// A null result skips the team, so barList can end up shorter than teamRanks.
			var go = CommonApiBase.CreatePreUI(barPrefab, m_Grid.transform);
			if (go != null)
			{
				var comp = go.GetComponent<GvgResultBar>();
				var d = teamRanks[i];
				// Linking the bar to m_DPanel lets dragging on a bar scroll the list.
				var dragPaneleContents = go.gameObject.AddComponent<UIDragPanelContents>();
				dragPaneleContents.draggablePanel = m_DPanel;
				comp.SetPvBtlRoyalWindow();
				var playerIdx = System.Array.FindIndex(playerList, _info => _info.team_type == d.teamInfo.team_type);
				// A non-empty team name from the server wins, and otherwise the bar shows the
				// first player found on that team.
				if (m_teamNameDic.ContainsKey(d.teamInfo.team_type) && !string.IsNullOrEmpty(m_teamNameDic[d.teamInfo.team_type]))
				{
					comp.SetName(m_teamNameDic[d.teamInfo.team_type]);
				}
				else if (playerIdx >= 0)
				{
					comp.SetName(playerList[playerIdx].name);
				}
				if (PvController.m_inst != null && PvController.m_inst.isEvent201502PvP && PvController.m_inst.isWatching
					&& (playerIdx < 0 || playerList[playerIdx].name == string.Empty))
				{
					if (d.teamInfo.team_type == GameConstants.TeamType.BLUE)
					{
						comp.SetName(PvController.m_inst.RedResultName);
					}
					else if (d.teamInfo.team_type == GameConstants.TeamType.gamma)
					{
						comp.SetName(PvController.m_inst.BlueResultName);
					}
				}
				comp.SetBtlRoyalInfo(d.teamInfo, d.rank);
				// Highlights the bar of the local player's team.
				if (myInfo.HasValue && d.teamInfo.team_type == myInfo.Value.team_type)
				{
					comp.SetSelectColor();
				}
				barList.Add(go);
			}
		}
		// Lays out the grid once, after all the bars have been added as children.
		m_Grid.Reposition();
	}

	private void DeleteBar()
	{
		if (barList != null)
		{
			for (int i = 0; i < barList.Count; i++)
			{
				// Old bars are destroyed at once rather than at frame end, so they are gone before
				// Reposition lays out the new ones.
				DestroyImmediate(barList[i]);
			}
			barList.Clear();
		}
	}
	public override void OnChildClick(GameObject component)
	{
		switch (component.name)
		{
		case "Close_button":
			{
				DestroyImmediate(gameObject);
				break;
			}
		}
	}

	public override void OnBackKey()
	{
		DestroyImmediate(gameObject);
	}

	private IEnumerator GetTeamNames()
	{
		// Each request finishes before the next starts, and its callback overwrites that team's
		// entry even with an empty name.
		var types = new GameConstants.TeamType[] { GameConstants.TeamType.RED, GameConstants.TeamType.neutral, GameConstants.TeamType.BLUE };
		int completeCnt = 0;
		for (int i = 0; i < types.Length; i++)
		{
			// The loop index is copied so that each callback writes to its own team's key.
			int idx = i;
			yield return (CommonApi.GetRoomTeamNameStart(tname => {
				m_teamNameDic[types[idx]] = tname;
				completeCnt++;
			}, types[i]));
		}
	}

	private void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, gameObject);
	}

	public List<GameObject> GetFocusObjList()
	{
		var list = new List<GameObject>();
		foreach (GameObject barobj in barList)
		{
			list.Add(barobj);
		}
		// The parent of the exit label is added last, so it comes after every bar in focus order.
		list.Add(ExitButtonLabel.transform.parent.gameObject);

		return list;
	}
}
