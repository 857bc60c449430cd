/*
 * A UI row that shows a guild's name and member count and tints its background when selected.
 * Three SetInfo overloads fill it, and the name-only overload leaves the stored guild number
 * unchanged. BackColorCheck picks the look by comparing guild numbers.
 */
using UnityEngine;

public class SiegeAllianceGuildBar : MonoBehaviour {


	#region SerializeField

	[SerializeField]
	private UILabel m_NameLabel;
	[SerializeField]
	private UILabel m_MemberNumLabel;
	[SerializeField]
	private UISlicedSprite m_Background;
	#endregion

	/// <summary>
	/// Zero or below means no guild is set, so BackColorCheck then leaves the background as it is.
	/// </summary>
	private int m_GuildNo = 0;
	private readonly string NON_SELECT_SPRITE = "001AI^VPKKC";
	private readonly string SELECT_SPRITE = "161AIGBPK";

	private readonly Color32 NON_SELECT_COLOR = new Color32(255, 255, 255, 255);
	private readonly Color32 SELECT_COLOR = new Color32(84, 255, 0, 80);

	public int GuildNo
	{
		get
		{
			return m_GuildNo;
        }

		set
		{
			m_GuildNo = value;
		}
	}

	public string MemberNum
	{
		set
		{
			m_MemberNumLabel.text = value;
		}
	}

	public void SetPivotAndPos(UIWidget.Pivot pivot, Vector3 pos)
	{
		m_NameLabel.pivot = pivot;
		m_NameLabel.transform.localPosition = pos;
	}

	public void SetInfo(AllianceData data)
	{
		m_NameLabel.text = data.guild_name;
		m_MemberNumLabel.text = data.alliance_cnt.ToString();
		m_GuildNo = data.guild_no;
    }

	public void SetInfo(GuildInfo info, int num)
	{
		m_NameLabel.text = info.name;
		m_MemberNumLabel.text = num.ToString();
		m_GuildNo = info.guild_no;
	}

	public void SetInfo(string name)
	{
		m_NameLabel.text = name;
		m_MemberNumLabel.text = string.Empty;
	}

	/// <summary>
	/// Example: with m_GuildNo 5, passing 5 gives the selected sprite and green tint, and passing 3
	/// restores the plain look.
	/// </summary>
	public void BackColorCheck(int guild_no)
	{
		if(m_GuildNo>0)
        {
			if (m_GuildNo== guild_no)
			{
				if (m_Background.spriteName != SELECT_SPRITE)
				{
					m_Background.spriteName = SELECT_SPRITE;
				}
				m_Background.color = SELECT_COLOR;
			}
			else
			{
				if (m_Background.spriteName != NON_SELECT_SPRITE)
				{
					m_Background.spriteName = NON_SELECT_SPRITE;
				}
				m_Background.color = NON_SELECT_COLOR;
			}
		}		
	}

	public void ChangeColor(bool isSelect)
	{
		// Unlike BackColorCheck, this sets the look from the flag alone, without comparing guild
		// numbers.
		if (isSelect)
		{
			m_Background.spriteName = SELECT_SPRITE;
			m_Background.color = new Color32(84, 255, 0, 80);
		}
		else
		{
			m_Background.spriteName = NON_SELECT_SPRITE;
			m_Background.color = new Color32(255, 255, 255, 255);
		}
	}
}
