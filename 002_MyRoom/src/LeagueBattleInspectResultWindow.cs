/*
 * Shows a window that inspects a finished league battle: red and blue team result sprites and one
 * player bar per room member. Create instantiates the UI and stores the team ranks and room
 * detail, Awake fills the fixed labels and loads the bar prefab, and the Start coroutine then runs
 * the data and build steps in order. It fetches the room's players, then each player's rank point
 * one request at a time, then sets the result sprites and builds the bars, and finally gives
 * exclusive focus to the bars and the exit button. The back button or the back key destroys the
 * window.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LeagueBattleInspectResultWindow : UiPanelControl
{
    [SerializeField]
    private UILabel m_titleLabel;
    [SerializeField]
    private UILabel m_exitButtonLabel;
    [SerializeField]
    private UILabel m_redTeamNameLabel;
    [SerializeField]
    private UIDraggablePanel m_redTeamDragPanel;
    [SerializeField]
    private UIGrid m_redTeamGrid;
    [SerializeField]
    private UISprite m_redTeamResultSprite;
    [SerializeField]
    private UILabel m_blueTeamNameLabel;
    [SerializeField]
    private UIDraggablePanel m_blueTeamDragPanel;
    [SerializeField]
    private UIGrid m_blueTeamGrid;
    [SerializeField]
    private UISprite m_blueTeamResultSprite;
    /// <summary>
    /// Hold the bars made for each team, so DeleteBar can destroy them and GetFocusObjList can
    /// order focus; created in Awake.
    /// </summary>
    private List<GameObject> m_redTeamBarList = null;
    private List<GameObject> m_blueTeamBarList = null;
    private GameObject m_teamBarPrefab;

    private PvController.TeamRank[]         m_teamRanks;
    private PvpRoomDetailInfo               m_myRoomDetailInfo;
    private PvpRoomPalyerInfo[]              m_playerList;
    /// <summary>
    /// Maps character_no to the rank point returned by the league status request for that player.
    /// </summary>
    private CompactDictionary<int, int>     m_rankPointList;
    UIFocusableComponent m_FocusCom;

    public static LeagueBattleInspectResultWindow Create( PvController.TeamRank[] in_teamRanks, PvpRoomDetailInfo in_myRoomDetailInfo )
    {
        var window = CommonApiBase.CreateUi( GameConstants.UI_ROOT_PATH, "Common/LeagueBattleInspectResultWindow" ).GetComponent<LeagueBattleInspectResultWindow>();
        
        // Init runs right after instantiation and before Unity calls Start, so m_teamRanks and
        // m_myRoomDetailInfo are set before InfoUpdate reads them.
        window.Init( in_teamRanks, in_myRoomDetailInfo );
        
        return window;
    }
    
    private void Init( PvController.TeamRank[] in_teamRanks, PvpRoomDetailInfo in_myRoomDetailInfo )
    {
        m_teamRanks = in_teamRanks;
        m_myRoomDetailInfo = in_myRoomDetailInfo;
    }
    
    protected override void Awake()
    {
        base.Awake();
        
        m_exitButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
        
        m_titleLabel.text           = StringTable.GetStringTable(StringTable.TableData.INS_LEAGUE_BATTLE_RESULT_MES_TITLE);
        m_exitButtonLabel.text      = StringTable.GetStringTable(StringTable.TableData.INS_LEAGUE_BATTLE_RESULT_BTN_BACK);
        m_redTeamNameLabel.text     = StringTable.GetStringTable(StringTable.TableData.INS_LEAGUE_BATTLE_RESULT_RED_TEAM_NAME);
        m_blueTeamNameLabel.text    = StringTable.GetStringTable(StringTable.TableData.INS_LEAGUE_BATTLE_RESULT_BLUE_TEAM_NAME);
        // Both sprites stay hidden unless SetResultSprite finds a matching team entry.
        m_redTeamResultSprite.enabled = false;
        m_blueTeamResultSprite.enabled = false;
        m_redTeamBarList = new List<GameObject>();
        m_blueTeamBarList = new List<GameObject>();
        m_teamBarPrefab = Resources.Load( "Battle/InfoPlate/_UI_PvResultPlayerBar" ) as GameObject;
        m_rankPointList = new CompactDictionary<int, int>();
    }

    private IEnumerator Start()
    {
        yield return InfoUpdate();

        // Runs only after InfoUpdate completes, so the focus list already holds the created bars.
        SetFocus();
    }
    
    private IEnumerator InfoUpdate()
    {
        CommonUtilBase.CreateConnectDialog();
        // The request is yielded, so m_playerList is filled by the callback before the loop below
        // reads it.
        yield return CommonApi.PvpGetRoomPlayerDetailStart( ( PvpRoomPalyerInfo[] infos ) =>
        {
            m_playerList = infos;
        } );

        PvpRoomPalyerInfo[] playerList = m_playerList;
        // Rank points are requested one player at a time, each awaited before the next; info is a
        // per-iteration local, so each callback keys on its own player.
        for( int i = 0; i < playerList.Length; ++i )
        {
            PvpRoomPalyerInfo info = playerList[i];
            yield return CommonApi.LeagueStatusGetStart( ( LeagueStatusGetResponse res ) =>
            {
                // If a character number appears twice, the first rank point received is kept.
                if( !m_rankPointList.ContainsKey( info.character_no ) )
                    m_rankPointList.Add( info.character_no, res.rank_point );
            }, info.character_no );
        }

        SetResultSprite( m_redTeamResultSprite, 1 );
        SetResultSprite( m_blueTeamResultSprite, 2 );
        yield return TeamResultCreateExec();
    }

    private void SetResultSprite( UISprite resultSprite, int team_type )
    {
        // A team with no entry in m_teamRanks returns early, leaving its sprite disabled.
        int winIndex    = Array.FindIndex( m_teamRanks, _info => (int)_info.teamInfo.team_type == team_type );
        if( winIndex < 0 )
        {
            return;
        }
        
        // With red rank 1 and blue rank 2, red shows victory and blue shows defeat; if both are
        // rank 1, the second search finds the other team and both show the draw sprite.
        if( m_teamRanks[winIndex].rank == 1 )
        {
            int loseIndex   = Array.FindIndex( m_teamRanks, _info => (int)_info.teamInfo.team_type != team_type && _info.rank == 1 );
            if( loseIndex < 0 )
            {
                resultSprite.spriteName = "img_txt_victory";
            }
            else
            {
                resultSprite.spriteName = "DRAW_SPRITE_NAME";
            }
        }
        else
        {
            resultSprite.spriteName = "img_txt_defeat";
        }
        
        resultSprite.enabled = true;
    }
    
    private IEnumerator TeamResultCreateExec()
    {

        PvpRoomPalyerInfo[] dataList =  m_playerList;

        int maxTeamCount = dataList.Length;
        UIGrid dropOffGrid;
        UIDraggablePanel dropOffPanel;
        List<GameObject> barList;

        CommonUtilBase.CreateConnectDialog();
        // Clears bars from any earlier run so rebuilding does not duplicate them.
        DeleteBar();
        
        for( int i = 0; i < maxTeamCount; ++i )
        {
            PvpRoomPalyerInfo info = dataList[i];
            
            // Any team_type other than RED goes to the blue grid.
            if( info.team_type == GameConstants.TeamType.RED )
            {
                dropOffGrid     = m_redTeamGrid;
                dropOffPanel    = m_redTeamDragPanel;
                barList         = m_redTeamBarList;
            }
            else
            {
                dropOffGrid     = m_blueTeamGrid;
                dropOffPanel    = m_blueTeamDragPanel;
                barList         = m_blueTeamBarList;
            }
            
            GameObject barObj = CommonApiBase.CreatePreUI( m_teamBarPrefab, dropOffGrid.transform );
            if( barObj == null )
            {
                // A bar that fails to create is not added to the list, so it never reaches the
                // focus list.
                continue;
            }
            
            barList.Add( barObj );
            
            // Lets dragging a bar scroll the draggable panel of its own team.
            UIDragPanelContents dragContents = barObj.gameObject.AddComponent<UIDragPanelContents>();
            dragContents.draggablePanel = dropOffPanel;

            PvResultPlayerBar bar = barObj.GetComponent<PvResultPlayerBar>();
            int rank_point = 0;
            // A player with no recorded rank point is shown with 0.
            if( !m_rankPointList.TryGetValue( info.character_no, out rank_point ) )
            {
                rank_point = 0;
            }
            bar.SetLeagueTeamInfoForInspector( info, m_myRoomDetailInfo.rule, rank_point );
        }
        
        // Laid out once after all bars are added, so each grid positions its full set.
        m_redTeamGrid.Reposition();
        m_blueTeamGrid.Reposition();
        CommonUtilBase.DeleteConnectDialog();

        yield break;
    }
    
    private void DeleteBar()
    {
        if( m_redTeamBarList != null )
        {
            for( int i = 0; i < m_redTeamBarList.Count; ++i )
            {
                // DestroyImmediate removes the bars at once, so they are gone before the grids are
                // rebuilt and repositioned in the same frame.
                DestroyImmediate( m_redTeamBarList[i] );
            }
            
            m_redTeamBarList.Clear();
        }
        
        if( m_blueTeamBarList != null )
        {
            for( int j = 0; j < m_blueTeamBarList.Count; ++j )
            {
                DestroyImmediate( m_blueTeamBarList[j] );
            }
            
            m_blueTeamBarList.Clear();
        }
    }

    public override void OnChildClick(GameObject component)
    {
        var name = component.name;
        if (name != null)
        {
            // Only the object named backButton closes the window; other clicks are ignored.
            if (name == "backButton")
            {
                DestroyImmediate(gameObject);
                return;
            }
        }
    }

    public override void OnBackKey()
    {
        DestroyImmediate(gameObject);
    }

    private void SetFocus()
    {
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.EXCLUSIVE, this.gameObject);
    }

    public List<GameObject> GetFocusObjList()
    {
        List<GameObject> obj = new List<GameObject>();

        // Focus order is red bars, then blue bars, then the exit button object.
        foreach (var point in m_redTeamBarList)
        {
            obj.Add(point);
        }
        foreach (var point in m_blueTeamBarList)
        {
            obj.Add(point);
        }
        obj.Add(m_exitButtonLabel.transform.parent.gameObject);

        return obj;
    }
}
