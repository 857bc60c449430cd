/*
 * Shows one team name and score as a row, and can tint both labels opaque green to mark the local
 * player's row.
 */
using UnityEngine;

public class OfficialPvResultBar : MonoBehaviour
{
	[SerializeField]
	private UILabel NameLabel;

	[SerializeField]
	private UILabel ScoreLabel;

	private readonly Color32 MY_INFO_COLOR = new Color32(0, byte.MaxValue, 0, byte.MaxValue);

	public void SetMyInfoColor()
	{
		NameLabel.color = MY_INFO_COLOR;
		ScoreLabel.color = MY_INFO_COLOR;
	}

	public void SetInfo(string team_name, int score, float in_windowHalfSize)
	{
		NameLabel.text = team_name;
		ScoreLabel.text = score.ToString();
	}
}
