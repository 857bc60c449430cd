/*
 * Shows one defense-ranking row and reports clicks on it. Assigning element fills the rank, leader
 * name, level and score labels. An entry with no data gets dash placeholders instead. OnClick
 * forwards the current element to the onClick event, which listeners subscribe to. ChangeColor
 * switches the background between selected and unselected styles. SetBestLabel overwrites the
 * name, level and score labels with string-table text and a score.
 */
using UnityEngine;

public class DefenseRankingTeamBar : MonoBehaviour 
{
	[SerializeField] UILabel _rankingLabel;
	private UILabel rankingLabel { get { return _rankingLabel; } }

	[SerializeField] UILabel _levelLabel;
	private UILabel levelLabel { get { return _levelLabel; } }

	[SerializeField] UILabel _leaderNameLabel;
	private UILabel leaderNameLabel { get { return _leaderNameLabel; } }

	[SerializeField] UILabel _scoreLabel;
	private UILabel scoreLabel { get { return _scoreLabel; } }


	private DefenseRanking _element;
	public DefenseRanking element { 
		get { return _element; }
		set 
		{ 
			_element = value; 

			// A dataNo above 0 marks a filled entry. Zero or less shows "ー" for rank and score and
			// blanks the name and level.
			if (_element.dataNo > 0) {
				rankingLabel.text = _element.rankingRank.ToString ();
				leaderNameLabel.text = _element.firstCharaInfo.name;
				levelLabel.text = "Lv." + _element.firstCharaInfo.level;
				scoreLabel.text = _element.score.ToString ();
			} else {
				rankingLabel.text = "ー";
				leaderNameLabel.text = string.Empty;
				levelLabel.text = string.Empty;
				scoreLabel.text = "ー";
			}
		}
	}

	private DefenseRankingDetailWindow.TeamBarClickEvent _onClick = new DefenseRankingDetailWindow.TeamBarClickEvent();
	public DefenseRankingDetailWindow.TeamBarClickEvent onClick { get { return _onClick; } }

	/// <summary>
	/// NGUI's click message calls this. It passes whatever element was last assigned.
	/// </summary>
	private void OnClick()
	{
		onClick.Invoke(element);
	}


	[SerializeField] UISprite m_Background;
	public void ChangeColor( bool isSelect )
	{
		if( isSelect ){
			m_Background.spriteName = "com_tab_D_f";
			// The selected state uses a green tint with alpha 80 of 255, so it is partly
			// transparent.
			m_Background.color = new Color32( 84, 255, 0, 80);
		}else{
			m_Background.spriteName = "unselected_sprite";
			m_Background.color = new Color32( 255, 255, 255, 255);
		}

	}

	public void SetBestLabel( int score )
	{
		leaderNameLabel.text = StringTable.GetStringTable( StringTable.TableData.FOR_DISASTER_NO_DEFFEND_USER );
		levelLabel.text = string.Empty;
		// A score of zero or below is shown as "0".
		if ( score <= 0 ){
			scoreLabel.text = "0";
		}else{
			scoreLabel.text = score.ToString();
		}
	}
}
