/*
 * Shows one row of a ranking list. Setting RankInfo fills the name and point labels, and Rank
 * fills the rank label separately. SetLabelColor turns the text green for the player's own entry,
 * and ChangeColor swaps and tints the background sprite when the row is selected.
 */
using UnityEngine;

public class GvgRankingBar : MonoBehaviour
{
    [SerializeField]
    private UILabel rankLabel;

    [SerializeField]
    private UILabel nameLabel;

    [SerializeField]
    private UILabel pointLabel;

    [SerializeField]
    private UISlicedSprite BackSprite;


    private readonly Color32 MY_RANK_COLOR = new Color32(0X0, 0XFF, 0X0, 255);
    private PvpTotalRanking m_RankInfo;
    public PvpTotalRanking RankInfo
    {
        get { return m_RankInfo; }
        set
        {
            m_RankInfo = value;
            nameLabel.text = m_RankInfo.name;
            // Points get a "p" suffix, so a pvp_point of 1200 shows as "1200p".
            pointLabel.text = m_RankInfo.pvp_point.ToString() + "p";
        }
    }

    public int Rank
    {
        set
        {
            rankLabel.text = value.ToString();
        }
    }

    public string Point
    {
        set
        {
            // This overwrites the text written by the RankInfo setter, so whichever setter runs
            // last decides what shows.
            pointLabel.text = value;
        }
    }

    public void SetLabelColor(bool IsOwn)
    {
        if (IsOwn == true)
        {
            this.rankLabel.color = MY_RANK_COLOR;
            this.nameLabel.color = MY_RANK_COLOR;
            this.pointLabel.color = MY_RANK_COLOR;
        }
        else
        {
            // Resetting the labels to white clears the green from a bar that was earlier marked as
            // the own entry.
            this.rankLabel.color = Color.white;
            this.nameLabel.color = Color.white;
            this.pointLabel.color = Color.white;
        }
    }

    //どこに所属しているかで色を変える
    public void ChangeColor(bool isSelect)
    {
		if (isSelect == false)
		{
			this.BackSprite.spriteName = "com_0_slot1";
			this.BackSprite.color = new Color32(255, 255, 255, 255);
		}
		else
		{
			this.BackSprite.spriteName = "com_0_slot2";
			// A selected row gets the second slot sprite under a translucent green tint with alpha
			// 80 of 255.
			this.BackSprite.color = new Color32(84, 255, 0, 80);
		}
    }
}
