/*
 * Shows a league match result panel: a breakdown of the league points the local player earned,
 * their league rank, a result sprite, and a scrollable list of team or player bars. Create builds
 * the panel and passes in the team ranks and room details. Awake fills the fixed labels and loads
 * the two bar prefabs. Start runs InfoUpdate, which fetches player and league data from the
 * server, fills the labels and then picks one of three list builders by the room rule. The
 * builders and DeleteBar share barList, which GetFocusObjList also reads, so focus is set only
 * after the bars exist.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LeagueBattleResultDetail : UiPanelControl {
	
	#region var
	
	[SerializeField] UILabel m_leftTitleLabel;
	[SerializeField] UILabel m_resultTitleLabel;
	[SerializeField] UILabel m_resultValueLabel;
	[SerializeField] UILabel m_totalTitleLabel;
	[SerializeField] UILabel m_totalValueLabel;
	[SerializeField] UILabel m_rankTitleLabel;
	[SerializeField] UILabel m_rankUpDownLabel;
	[SerializeField] UILabel m_exitButtonLabel;
	
	[SerializeField] UISprite m_rankSprite;

	[SerializeField] UILabel m_rightTitleLabel;
	[SerializeField] UILabel m_playerNameLabel;
	[SerializeField] UILabel m_playerScoreLabel;
	
	[SerializeField] UIDraggablePanel m_DPanel;
	[SerializeField] UIGrid m_Grid;
	
	[SerializeField] UISprite m_resultSprite;
	
	/// <summary>
	/// Bars created under m_Grid, in creation order; it is allocated in Awake, so DeleteBar and
	/// GetFocusObjList can use it.
	/// </summary>
	List<GameObject> barList;
	private GameObject	freeBarPrefab;
	private GameObject	teamBarPrefab;
	private PvController.TeamRank[]	teamRanks;
	private PvpRoomDetailInfo			myRoomDetailInfo;
	/// <summary>
	/// Stays null when no room player's character_no matches the local field player's number; the
	/// personal breakdown, result sprite and player labels then stay hidden.
	/// </summary>
	private PvpRoomPalyerInfo?			myInfo;
	private PvpRoomPalyerInfo[]			playerList;
	
	/// <summary>
	/// Both are reset to zero before the league status request; under GVGTEAM the point value is
	/// later replaced by month_point, while m_rank keeps the league rank.
	/// </summary>
	int					m_rank_point;
	int					m_rank;
	
	UIFocusableComponent	m_FocusCom;
	
	#endregion
	
	public LeagueBattleResultDetail()
	{
	}

	/// <summary>
	/// Init only stores the arguments; the Start coroutine reads them later, so they must be set
	/// before Start runs.
	/// </summary>
	public static LeagueBattleResultDetail Create(PvController.TeamRank[] in_teamRanks, PvpRoomDetailInfo in_myRoomDetailInfo)
	{
		var obj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, Module.gxp<string>(1868868763u));
		var instance = obj.GetComponent< LeagueBattleResultDetail>();
		
		instance.Init(in_teamRanks, in_myRoomDetailInfo);
		
		return instance;
	}

	void Init( PvController.TeamRank[] in_teamRanks, PvpRoomDetailInfo in_myRoomDetailInfo )
	{
		teamRanks				= in_teamRanks;
		myRoomDetailInfo		= in_myRoomDetailInfo;
	}
	/// <summary>
	/// Clears every per-match label so nothing stale shows while the server requests run.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		m_leftTitleLabel.text =  StringTable.GetStringTable(StringTable.TableData.taldera_225);
		m_resultTitleLabel.text = string.Empty;
		m_resultValueLabel.text = string.Empty;
		m_totalTitleLabel.text =  StringTable.GetStringTable(StringTable.TableData.taldera_221);
		m_totalValueLabel.text = string.Empty;
		m_rankTitleLabel.text =  StringTable.GetStringTable(StringTable.TableData.taldera_216);
		m_rankUpDownLabel.text = string.Empty;
		m_exitButtonLabel.text =  StringTable.GetStringTable(StringTable.TableData.taldera_230);
		
		// The exit button is the label's parent object; the added UiComponentControl sends its
		// clicks to OnChildClick, and the same object is the last entry in the focus list.
		m_exitButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;

		m_rightTitleLabel.text =  StringTable.GetStringTable(StringTable.TableData.taldera_232);
		m_playerNameLabel.text = string.Empty;
		m_playerScoreLabel.text = string.Empty;
		
		m_resultSprite.enabled = false;
		
		barList = new List<GameObject>();
		
		this.freeBarPrefab = (GameObject)Resources.Load(Module.gxl<string>(4097474174u));
		this.teamBarPrefab = (GameObject)Resources.Load(Module.gxn<string>(1177102457u));
	}
	
	/// <summary>
	/// SetFocus waits until InfoUpdate and the chosen list builder have finished, so the focus list
	/// already contains the bars.
	/// </summary>
	IEnumerator Start()
	{
		yield return InfoUpdate();
		
		SetFocus();
	}
	
	IEnumerator InfoUpdate()
	{
		CommonUtilBase.CreateConnectDialog();
		
		// Keeps the whole list for the bar builders; the loop stops at the first entry whose
		// character_no matches the local field player.
		yield return CommonApi.PvpGetRoomPlayerDetailStart((PvpRoomPalyerInfo[] infos)=>
		{
			this.playerList = infos;
			
			foreach( var _i in infos )
			{
				if( _i.character_no == PlayerController.inst.fieldPlayer.playerNo )
				{
					myInfo = _i;
					break;
				}
			}
		});
		
		m_rank_point		= 0;
		m_rank				= 0;
		
		yield return CommonApi.LeagueStatusGetStart( (LeagueStatusGetResponse res) =>
		{
			m_rank_point		= res.rank_point;
			m_rank				= res.rank;
		});
		
		// Only m_rank_point changes here, so under GVGTEAM the total shows month_point while the
		// rank sprite still uses the league rank.
		if( myRoomDetailInfo.rule == FieldVsRule.GVGTEAM )
		{
			yield return CommonApi.LeagueGvStatusGetStart( (LeagueGvStatusGetResponse res) =>
			{
				m_rank_point		= res.month_point;
			});
		}
		
		string lpFormat;
		
		// One format serves the base points, both rank bonuses, the match total and the overall
		// total.
		lpFormat = myRoomDetailInfo.rule != FieldVsRule.GVGTEAM ?
						StringTable.GetStringTable(StringTable.TableData.taldera_117) :
						StringTable.GetStringTable(StringTable.TableData.taldera_110);
		
		// The title and value labels are built as parallel columns, one row per item. Multiplier
		// rows appear only above 1 and point bonus rows only above 0; for example, personNumBonus
		// 1.0 skips its row and 1.5 adds it.
		if( myInfo.HasValue )
		{
			m_resultTitleLabel.text = string.Empty;
			m_resultValueLabel.text = string.Empty;
			
			if( myRoomDetailInfo.rule == FieldVsRule.GVGTEAM )
			{
				m_resultTitleLabel.text += StringTable.GetStringTable(StringTable.TableData.taldera_227);
				m_resultTitleLabel.text += StringTable.GetStringTable(StringTable.TableData.taldera_235);
				
				m_resultValueLabel.text += Module.gxm<string>(2072520009u);
			}
			else
			{
				m_resultTitleLabel.text += StringTable.GetStringTable(StringTable.TableData.taldera_222);
				m_resultTitleLabel.text += Module.gxn<string>(4258195577u);
				
				m_resultValueLabel.text += Module.gxp<string>(4064885436u);
			}
			
			{
				m_resultTitleLabel.text += StringTable.GetStringTable(StringTable.TableData.taldera_224);
				m_resultValueLabel.text += string.Format(lpFormat,myInfo.Value.leagueExtention.getBaseLP.ToString(Module.gxp<string>(442581661u)));
				m_resultTitleLabel.text += Module.gxp<string>(4064885436u);
			}
			
			if( myInfo.Value.leagueExtention.personNumBonus > 1f )
			{
				m_resultTitleLabel.text += StringTable.GetStringTable(StringTable.TableData.taldera_234);
				m_resultValueLabel.text += string.Format(Module.gxl<string>(358844488u),myInfo.Value.leagueExtention.personNumBonus.ToString(Module.gxo<string>(3119670679u)));
				m_resultTitleLabel.text += Module.gxp<string>(4064885436u);
				m_resultValueLabel.text += Module.gxl<string>(636078490u);
			}
			
			if( myInfo.Value.leagueExtention.chanceBonus > 1f )
			{
				m_resultTitleLabel.text += StringTable.GetStringTable(StringTable.TableData.taldera_231);
				m_resultValueLabel.text += string.Format(Module.gxp<string>(2219363958u),myInfo.Value.leagueExtention.chanceBonus.ToString(Module.gxm<string>(3729777429u)));
				m_resultTitleLabel.text += Module.gxp<string>(4064885436u);
			}
			
			if( myInfo.Value.leagueExtention.rankBonusLP > 0)
			{
				m_resultTitleLabel.text += StringTable.GetStringTable(StringTable.TableData.taldera_233);
				m_resultValueLabel.text += string.Format(lpFormat,myInfo.Value.leagueExtention.rankBonusLP.ToString(Module.gxl<string>(3300928151u)));
				m_resultTitleLabel.text += Module.gxl<string>(636078490u);
				m_resultValueLabel.text += Module.gxl<string>(636078490u);
			}
			
			if( myInfo.Value.leagueExtention.diffRankBonusLP > 0 )
			{
				m_resultTitleLabel.text += StringTable.GetStringTable(StringTable.TableData.taldera_229);
				m_resultValueLabel.text += string.Format(lpFormat,myInfo.Value.leagueExtention.diffRankBonusLP.ToString(Module.gxl<string>(3300928151u)));
				m_resultTitleLabel.text += Module.gxp<string>(4064885436u);
				m_resultValueLabel.text += Module.gxp<string>(4064885436u);
			}
			
			m_resultTitleLabel.text += Module.gxo<string>(1673684125u);
			m_resultValueLabel.text += Module.gxo<string>(1673684125u);
			
			{
				m_resultTitleLabel.text += StringTable.GetStringTable(StringTable.TableData.taldera_226);
				m_resultValueLabel.text += string.Format(lpFormat,myInfo.Value.leagueExtention.getTotalLP.ToString(Module.gxn<string>(1372084880u)));
			}
			
			// This total comes from the league status response, not from this match's points.
			m_totalValueLabel.text = string.Format( lpFormat, m_rank_point );
			LeagueUtil.SetRankSprite(m_rankSprite, m_rank);
			
			if( myRoomDetailInfo.rule == FieldVsRule.GVGTEAM )
			{
				m_totalTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.taldera_223);
			}
			else
			{
				m_totalTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.taldera_221);
				m_rankUpDownLabel.text = string.Empty;
				
				if( myInfo.Value.leagueExtention.rankUp )
				{
					m_rankUpDownLabel.text = Module.gxo<string>(3205655411u)+ StringTable.GetStringTable(StringTable.TableData.taldera_219 );
				}
				else if( myInfo.Value.leagueExtention.rankDown )
				{
					m_rankUpDownLabel.text = 		 Module.gxn<string>(2078462052u)+ StringTable.GetStringTable(StringTable.TableData.taldera_220 );
				}
			}
			
			// A result sprite is shown only for rules other than BattleRoyal and GVGTEAM. If the
			// own team has rank 1 and another team also has rank 1, the second sprite name is
			// used; if only the own team is first, the first name; any other rank, the third. For
			// example, ranks [1, 1] find the other team and choose the second. If the own team is
			// not found, the sprite stays disabled from Awake.
			if( myRoomDetailInfo.rule != FieldVsRule.BattleRoyal &&
				myRoomDetailInfo.rule != FieldVsRule.GVGTEAM )
			{
				int myTeamIndex;
				
				myTeamIndex		= System.Array.FindIndex( teamRanks, _info => _info.teamInfo.team_type == myInfo.Value.team_type );
				
				if( myTeamIndex >= 0 )
				{
					if( teamRanks[myTeamIndex].rank == 1 )
					{
						int otherTeamIndex;
						
						otherTeamIndex	= System.Array.FindIndex( teamRanks, _info => _info.teamInfo.team_type != myInfo.Value.team_type && _info.rank == 1 );
						
						if( otherTeamIndex < 0 )
							m_resultSprite.spriteName = Module.gxn<string>(3339568634u);
						else
							m_resultSprite.spriteName = Module.gxm<string>(3863097524u);
					}
					else
					{
						m_resultSprite.spriteName = Module.gxl<string>(839212377u);
					}
					
					m_resultSprite.enabled = true;
				}
			}
		}
		else
		{
			// Without the player's own entry, the player name and score labels stay hidden, even
			// though the builders may still write to them.
			m_resultSprite.enabled = false;
			m_playerNameLabel.enabled = false;
			m_playerScoreLabel.enabled = false;
		}
		
		// BattleRoyal lists every team by rank, NINJABATTLEROYAL lists only the local team's
		// players, and any other rule, GVGTEAM included, uses the team list built by
		// GvResultCreateExec.
		switch ( myRoomDetailInfo.rule )
		{
			case FieldVsRule.BattleRoyal:
				yield return this.FreeResultCreateExec();
				break;
				
			case FieldVsRule.NINJABATTLEROYAL :
				yield return this.TeamResultCreateExec();
				break;
				
			default:
				yield return this.GvResultCreateExec();
				break;
		}
	}
	
	/// <summary>
	/// Builds one bar per teamRanks entry, in array order. Each bar waits for its own team name
	/// request before the next bar is made, and a bar is skipped when CreatePreUI returns null.
	/// </summary>
	IEnumerator FreeResultCreateExec()
	{
		CommonUtilBase.CreateConnectDialog();
		DeleteBar();
		
		for( int _i=0; _i<teamRanks.Length; ++_i )
		{
			var barObj = CommonApiBase.CreatePreUI(freeBarPrefab, m_Grid.transform);
			
			if( barObj == null )
			{
				continue;
			}
			
			var resultBar = barObj.GetComponent<GvgResultBar>();
			var rank = teamRanks[_i];
			var contents = barObj.transform.gameObject.AddComponent< UIDragPanelContents>();
			
			// Gives the first player on this team as a name fallback, or -1 when the team has no
			// listed player, in which case the bar keeps whatever the name callback set.
			int searchIndex = System.Array.FindIndex(playerList, _info => _info.team_type == rank.teamInfo.team_type);
			string team_name = null;
			
			yield return CommonApi.GetRoomTeamNameStart((string tname)=>
			{
				team_name = tname;
				resultBar.SetName(team_name);
			}, rank.teamInfo.team_type);
			
			// The fallback applies only when the request gave no name.
			if( string.IsNullOrEmpty(team_name) && searchIndex >= 0 )
			{
				resultBar.SetName(playerList[searchIndex].name);
			}
			
			resultBar.SetBtlRoyalInfo(rank.teamInfo, rank.rank);
			resultBar.SetPvBtlRoyalWindow();
			
			// Highlights the bar of the local player's own team.
			if( myInfo.HasValue && rank.teamInfo.team_type == myInfo.Value.team_type ) resultBar.SetSelectColor();
			
			contents.draggablePanel = m_DPanel;
			
			barList.Add(barObj);
		}
		
		if( myInfo.HasValue )
		{
			m_playerNameLabel.text = myInfo.Value.name;
			m_playerScoreLabel.text = myInfo.Value.score + Module.gxp<string>(4266268894u);
		}
		
		// Lays the grid out once, after all bars are children of it.
		this.m_Grid.Reposition();
		
		CommonUtilBase.DeleteConnectDialog();
	}

	/// <summary>
	/// Contains no wait other than the final yield break, so it finishes in a single step.
	/// </summary>
	IEnumerator TeamResultCreateExec()
	{
		CommonUtilBase.CreateConnectDialog();
		DeleteBar();
		
		var playerInfoS		= playerList;
		var teamInfoS		= myRoomDetailInfo.teamInfoS;
		
		for( int _i=0; _i<teamInfoS.Length; ++_i )
		{
			var i			= teamInfoS[_i];
			
			// Matches against the field player's team type, not myInfo. If several room teams
			// match, the last one's label text wins.
			if( i.team_type != PlayerController.inst.fieldPlayer.teamType )
			{
				continue;
			}
			
			if( PlayerController.inst.fieldPlayer.teamType == GameConstants.TeamType.RED )
			{
				m_playerNameLabel.text = StringTable.GetStringTable(StringTable.TableData.taldera_236);
			}
			else
			{
				m_playerNameLabel.text = StringTable.GetStringTable(StringTable.TableData.taldera_238);
			}
			
			m_playerScoreLabel.text = i.all_kill_count.ToString() + StringTable.GetStringTable(StringTable.TableData.taldera_237);
		}
		
		// Adds one bar for each room player on the local team, in playerList order.
		for ( int _j=0; _j<playerInfoS.Length; ++_j )
		{
			var j = playerInfoS[_j];
			
			if( j.team_type != PlayerController.inst.fieldPlayer.teamType )
			{
				continue;
			}
			
			GameObject barObj = CommonApiBase.CreatePreUI(teamBarPrefab, m_Grid.transform);
			
			if( barObj == null )
			{
				continue;
			}
			
			PvResultPlayerBar bar = barObj.GetComponent<PvResultPlayerBar>();
			
			UIDragPanelContents contents = barObj.gameObject.AddComponent< UIDragPanelContents>();
			
			contents.draggablePanel = m_DPanel;
			
			bar.SetLeagueTeamInfo(j, myRoomDetailInfo.rule);
			
			barList.Add(barObj);
		}
		
		this.m_Grid.Reposition();
		
		CommonUtilBase.DeleteConnectDialog();
		
		yield break;
	}
	/// <summary>
	/// Works like FreeResultCreateExec, but fills each bar with SetInfo, and the score label shows
	/// the player's kill and death counts joined by a separator string.
	/// </summary>
	IEnumerator GvResultCreateExec()
	{
		CommonUtilBase.CreateConnectDialog();
		DeleteBar();
		
		for( int _i=0; _i<teamRanks.Length; ++_i )
		{
			var barObj = CommonApiBase.CreatePreUI(freeBarPrefab, m_Grid.transform);
			
			if( barObj == null )
			{
				continue;
			}
			
			var resultBar = barObj.GetComponent<GvgResultBar>();
			string team_name = null;
			
			var rank = teamRanks[_i];
			
			int searchIndex = System.Array.FindIndex(playerList, _info => _info.team_type == rank.teamInfo.team_type);
			
			yield return CommonApi.GetRoomTeamNameStart((string tname)=>
			{
				team_name = tname;
				resultBar.SetName(team_name);
			}, rank.teamInfo.team_type);
			
			if( string.IsNullOrEmpty(team_name) && searchIndex >= 0 )
			{
				resultBar.SetName(playerList[searchIndex].name);
			}
			
			resultBar.SetInfo(rank.teamInfo, rank.rank);
			if( myInfo.HasValue && rank.teamInfo.team_type == myInfo.Value.team_type) resultBar.SetSelectColor();
			
			var contents = barObj.transform.gameObject.AddComponent< UIDragPanelContents>();
			contents.draggablePanel = m_DPanel;
			
			barList.Add(barObj);
		}
		
		if( myInfo.HasValue )
		{
			m_playerNameLabel.text = myInfo.Value.name;
			m_playerScoreLabel.text = myInfo.Value.all_kill_count + Module.gxn<string>(479026377u) + myInfo.Value.all_dead_count;
		}
		
		m_Grid.Reposition();
		
		CommonUtilBase.DeleteConnectDialog();
	}
	
	/// <summary>
	/// DestroyImmediate removes the old bars at once, so the following Reposition lays out only the
	/// new ones. The null check covers a call before Awake has created the list.
	/// </summary>
	void DeleteBar()
	{
		if(barList != null)
		{
			for(int i = 0; i < barList.Count; i++)
			{
				DestroyImmediate(barList[i]);
			}
			barList.Clear();
		}
	}
	
	/// <summary>
	/// Closes the panel only when the clicked object's name matches the expected string; every
	/// other click is ignored.
	/// </summary>
	public override void OnChildClick( GameObject component )
	{
		if( component.name == Module.gxl<string>(2891489437u) )
		{
			DestroyImmediate(gameObject);
		}
	}
	
	/// <summary>
	/// The back key always closes the panel at once.
	/// </summary>
	public override void OnBackKey()
	{
		DestroyImmediate(gameObject);
	}

	void SetFocus()
	{
		// Focus moves through the bars in creation order, with the exit button last.
		m_FocusCom			= UIFocusableComponent.CreateAndSetFocus( GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, gameObject );
	}
	/// <summary>
	/// Returns a new list each call, so callers can change it without touching barList.
	/// </summary>
	public List<GameObject> GetFocusObjList()
	{
		var result = new List<GameObject>();
		
		foreach( var _i in barList )
		{
			result.Add(_i);
		}
		
		result.Add( m_exitButtonLabel.transform.parent.gameObject);
		
		return result;
	}
	

}
