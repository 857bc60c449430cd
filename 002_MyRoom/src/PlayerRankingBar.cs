/*
 * Shows one row of a PvP ranking list using NGUI labels and sprites. Assigning RankInfo fills the
 * player number, name, level and points, and switches between plain and league display. The rank
 * number is set separately through Rank. SetLabelColor marks the local player's row in green or
 * resets it to white.
 */
using UnityEngine;

public class PlayerRankingBar : MonoBehaviour 
{
    [SerializeField]
    UILabel rankLabel ;
    [SerializeField]
    UILabel nameLabel ;
    [SerializeField]
    UILabel levelLabel ;
    [SerializeField]
    UILabel pointLabel ;
    [SerializeField]
    UILabel levelTextLabel ;

    [SerializeField]
    UISlicedSprite BackSprite ;

    [SerializeField]
    UISprite LeagueRankSprite;


    PvpTotalRanking m_RankInfo ;
    /// <summary>
    /// Stays 0 until RankInfo is assigned, because the RankInfo setter copies character_no here.
    /// </summary>
    int m_PlayerNo = 0;

    /// <summary>
    /// Opaque pure green for the local player's row.
    /// </summary>
    readonly Color32 MY_RANK_COLOR = new Color32(0, 255, 0, 255);

    public PvpTotalRanking RankInfo
    {
        get { return m_RankInfo; }
        set 
        {
            m_RankInfo = value;
            PlayerNo = m_RankInfo.character_no;
            Name = m_RankInfo.name;
            Level = m_RankInfo.level;
            Point = m_RankInfo.pvp_point;

            // The league sprite is shown only when league_response is true.
            this.LeagueRankSprite.enabled = m_RankInfo.league_response;

            if (m_RankInfo.league_response) {
                // Overwrites the plain text written by Point two lines above, so in league mode
                // the label shows the formatted league text instead.
                LeaguePoint = m_RankInfo.pvp_point;
                LeagueUtil.SetRankSprite(LeagueRankSprite, m_RankInfo.league_rank);
            } 
            else {
                // This blanks the level that was just written, so non-league rows show no level.
                levelLabel.text = string.Empty;
                levelTextLabel.text = string.Empty;
            } 
        }
    }

    public int PlayerNo
    {
        get {return m_PlayerNo;}
        set { m_PlayerNo = value; }
    }   

    public string Name
    {
        set 
        { 
            nameLabel.text = value;
        }
    }

    public int Rank
    {
        set
        {
            rankLabel.text = value.ToString();
        }
    }

    public int Level
    {
        set
        {
            levelLabel.text = value.ToString();
        }
    }

    public int Point
    {
        set 
        {
            // For example, 120 becomes "120" followed by the table's point suffix.
            pointLabel.text = value.ToString() + StringTable.GetStringTable(StringTable.TableData.str_point);
        }
    }

    public int LeaguePoint
    {
        set
        {
            pointLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.str_point_data), value.ToString());
        }
    }

    public void SetLabelColor(bool IsOwn)
    {
        if (IsOwn) {
            // Only rankLabel is null-checked, so a row may omit it, but every other label must be
            // assigned.
            if (rankLabel != null) {
                this.rankLabel.color = MY_RANK_COLOR;
            }

            this.pointLabel.color = MY_RANK_COLOR;
            this.levelTextLabel.color = MY_RANK_COLOR;
            this.nameLabel.color = MY_RANK_COLOR;
            this.levelLabel.color = MY_RANK_COLOR;
        }
        else {
            if (rankLabel != null) {
                this.rankLabel.color = Color.white;
            }

            this.nameLabel.color = Color.white;
            this.levelLabel.color = Color.white;
            this.pointLabel.color = Color.white;
            this.levelTextLabel.color = Color.white;
        }
    }
}
