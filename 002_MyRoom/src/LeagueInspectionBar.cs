/*
 * Shows two league players side by side: SetInfo stores the info, blanks the four labels, then
 * reads index 0 and index 1 of the status and player arrays to set each player's ranking text,
 * name and rank icon. A null info leaves the labels empty and hides both icons.
 */
using UnityEngine;

public class LeagueInspectionBar : MonoBehaviour {
	[SerializeField] private UILabel m_player1RankingLabel;
	[SerializeField] private UILabel m_player1NameLabel;
	[SerializeField] private UILabel m_player2RankingLabel;
	[SerializeField] private UILabel m_player2NameLabel;

	[SerializeField] private UISprite m_player1RankIconSprite;
	[SerializeField] private UISprite m_player2RankIconSprite;

	/// <summary>
	/// Holds whatever SetInfo last received, null included, for InspectionInfo to return.
	/// </summary>
	private LeagueUtil.LeagueInspectionInfo m_inspectionInfo;

	#region PROPERTY

	public static string ResPath {
		get { return "UI/LeagueMode/LeagueInspectionBar"; }
	}

	public LeagueUtil.LeagueInspectionInfo InspectionInfo {
		get { return m_inspectionInfo; }
	}

	#endregion

	public void SetInfo(LeagueUtil.LeagueInspectionInfo info) {
		m_inspectionInfo = info;

		// Clearing first means a null info leaves no text from an earlier call.
		m_player1RankingLabel.text = string.Empty;
		m_player1NameLabel.text    = string.Empty;
		m_player2RankingLabel.text = string.Empty;
		m_player2NameLabel.text    = string.Empty;

		if (m_inspectionInfo == null) {
			m_player1RankIconSprite.enabled = false;
			m_player2RankIconSprite.enabled = false;
			return;
		}

		// Player 1
		int ranking = -1;
		// Used when the status entry is missing: ranking -1 prints the placeholder, and the icon
		// shows rank 1.
		int rank    = 1;

		string playerName = string.Empty;

		if (m_inspectionInfo.leagueStatusS != null
			&& m_inspectionInfo.leagueStatusS.Length > 0
			&& m_inspectionInfo.leagueStatusS[0] != null) {
			ranking = m_inspectionInfo.leagueStatusS[0].total_ranking_rank;
			rank    = m_inspectionInfo.leagueStatusS[0].rank;
		}

		// The name stays empty unless roomDetailInfo has a value and enough entries.
		if (m_inspectionInfo.roomDetailInfo.HasValue
			&& m_inspectionInfo.roomDetailInfo.Value.playerInfoS.Length > 0) {
			playerName = m_inspectionInfo.roomDetailInfo.Value.playerInfoS[0].name;
		}

		// Zero or negative rankings print "$10k$"; ranking 37 prints "$name$ : 37".
		m_player1RankingLabel.text = string.Format("$name$ : {0}", ranking <= 0 ? "$10k$" : ranking.ToString());
		m_player1NameLabel.text    = playerName;

		LeagueUtil.SetRankSprite(m_player1RankIconSprite, rank);

		// Player 2
		ranking    = -1;
		rank       = 1;
		playerName = string.Empty;

		if (m_inspectionInfo.leagueStatusS != null
			&& m_inspectionInfo.leagueStatusS.Length > 1
			&& m_inspectionInfo.leagueStatusS[1] != null) {
			ranking = m_inspectionInfo.leagueStatusS[1].total_ranking_rank;
			rank    = m_inspectionInfo.leagueStatusS[1].rank;
		}

		if (m_inspectionInfo.roomDetailInfo.HasValue
			&& m_inspectionInfo.roomDetailInfo.Value.playerInfoS.Length > 1) {
			playerName = m_inspectionInfo.roomDetailInfo.Value.playerInfoS[1].name;
		}

		m_player2RankingLabel.text = string.Format("$name$ : {0}", ranking <= 0 ? "$10k$" : ranking.ToString());
		m_player2NameLabel.text    = playerName;

		LeagueUtil.SetRankSprite(m_player2RankIconSprite, rank);
	}
}
