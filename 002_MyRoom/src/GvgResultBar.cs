/*
 * Fills one result row for a team entry with rank, name, record text and, optionally, ranking
 * points, and can restyle the row as highlighted or as a wider layout. Each Set*Info method writes
 * the rank and record labels from a PvpRoomTeamInfo, while SetSelectColor and SetPvBtlRoyalWindow
 * change only visuals.
 */
using UnityEngine;

public class GvgResultBar : MonoBehaviour
{
	[SerializeField]
	private UILabel rankLabel;

	[SerializeField]
	private UILabel nameLabel;

	[SerializeField]
	private UILabel recordLabel;

	[SerializeField]
	private UILabel rankingPointLabel;

	[SerializeField]
	private UISlicedSprite back;

	private const string SELECT_SPRITE = "windowFrameWhite";

	/// <summary>
	/// Translucent tint (alpha 80 of 255) paired with the white frame sprite in SetSelectColor.
	/// </summary>
	private readonly Color32 SELECT_COLOR = new Color32(84, byte.MaxValue, 0, 80);

	public void SetName(string name)
	{
		nameLabel.text = name;
	}

	public void SetSelectColor()
	{
		this.back.spriteName = "windowFrameWhite";
		this.back.color = this.SELECT_COLOR;
	}

	public void SetInfo(PvpRoomTeamInfo info, int rank)
	{
		this.rankLabel.text = rank.ToString();
		// Record reads kills then deaths, e.g. 5 and 2 give "5-2".
		this.recordLabel.text = info.all_kill_count + "-" + info.all_dead_count;
	}

	public void SetBtlRoyalInfo(PvpRoomTeamInfo info, int rank)
	{
		this.rankLabel.text = rank.ToString();
		// Shows the score with a fixed suffix; kill and death counts are not shown here.
		this.recordLabel.text = info.score + "èç";
	}

	public void SetRankingGvGInfo(PvpRoomTeamInfo info, int rank)
	{
		this.rankLabel.text = rank.ToString();
		this.recordLabel.text = info.all_kill_count + "-" + info.all_dead_count;
		// The label may be unassigned; a negative rankingScore also leaves it untouched, keeping
		// any earlier text.
		if (this.rankingPointLabel != null)
		{
			if (info.rankingScore >= 0)
			{
				this.rankingPointLabel.text = info.rankingScore + "pt";
			}
		}
	}

	public void SetPvBtlRoyalWindow()
	{
		// Nothing here restores the default size or positions once applied.
		this.back.transform.localScale = new Vector3(450f, 60f, 1f);
		this.rankLabel.transform.localPosition = new Vector3(-205f, 0f, -1f);
		this.nameLabel.transform.localPosition = new Vector3(-130f, 0f, -1f);
	}
}
