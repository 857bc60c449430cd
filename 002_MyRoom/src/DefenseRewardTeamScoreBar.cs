using UnityEngine;

public class DefenseRewardTeamScoreBar : MonoBehaviour 
{
	[SerializeField] UILabel _rankingLabel = null; //順位
	[SerializeField] UILabel _leaderNameLabel = null;
	[SerializeField] UILabel _scoreLabel = null; //TOTALスコア

	DefenseRanking _element;

	UILabel rankingLabel { get { return _rankingLabel; } }
	UILabel leaderNameLabel { get { return _leaderNameLabel; } }
	UILabel scoreLabel { get { return _scoreLabel; } } 

	public DefenseRanking element
	{ 
		get { return _element; } 
		// Assigning the element refreshes every label at once, so an element without a rank (the
		// default) resets the row to dashes.
		set { 
			_element = value;
			if( _element.rankingRank <= 0 )
			{
				rankingLabel.text = "-";
				leaderNameLabel.text = string.Empty;
				scoreLabel.text = "-";
			}
			else
			{
				rankingLabel.text = _element.rankingRank.ToString();
				leaderNameLabel.text = _element.firstCharaInfo.name;
				scoreLabel.text = _element.score.ToString();
			}
		}
	}

	/// <summary>
	/// The caller is expected to run this after setting element, since it overwrites the leader
	/// name and score labels.
	/// </summary>
	public void SetBestLabel(int score)
	{
		leaderNameLabel.text = StringTable.GetStringTable (StringTable.TableData.DefenseBestScore);//"ベストスコア";
		// Only a positive score counts as a best score; zero or negative shows a dash, matching
		// the empty-row display.
		if (score > 0)
		{
			scoreLabel.text = score.ToString();
		}
		else
		{
			scoreLabel.text = "-";
		}
	}
}
