/*
 * Drives one row of an achievement list. SetInfo shows the name and resets the row to a hidden
 * clear label with no reward icon. ClearFlag then restyles the row from the stored AchiveInfo, so
 * AchiveInfo must be set before ClearFlag is set to true. ChangeColor swaps the background between
 * a selected sprite with a translucent green tint and the default button sprite in opaque white.
 */
using UnityEngine;

public class AchievementBar : MonoBehaviour
{
	public AchievementManager.AchievementInfo AchiveInfo
	{
		get
		{
			return this.m_AchiveInfo;
		}
		set
		{
			this.m_AchiveInfo = value;
		}
	}

	public string AchiveName
	{
		set
		{
			this.m_NameLabel.text = value;
		}
	}

	public bool ClearFlag
	{
		set
		{
			if (value)
			{
				// A row counts as cleared only if it has clear data: with no clearInfo, setting
				// true falls back to the not-cleared styling. A cleared reward that is not yet
				// gained shows the present icon and the clear label. A gained reward hides the
				// icon and shows the gained label.
				if (!this.m_AchiveInfo.clearInfo.HasValue)
				{
					this.ClearFlag = false;
				}
				else
				{
					this.m_ClearLabel.enabled = true;
					this.m_NameLabel.color = Color.white;
					AchieveClearInfo clearInfo = this.m_AchiveInfo.clearInfo.Value;
					if (!clearInfo.gained)
					{
						this.RewardFlag = true;
						this.m_ClearLabel.text = StringTable.GetStringTable(StringTable.TableData.ACHIEVEMENT_CLEAR_LABEL);
					}
					else
					{
						this.RewardFlag = false;
						this.m_ClearLabel.text = StringTable.GetStringTable(StringTable.TableData.ACHIEVEMENT_GAINED_LABEL);
					}
				}
			}
			else
			{
				this.m_NameLabel.color = Color.gray;
				this.m_ClearLabel.enabled = false;
				this.RewardFlag = false;
			}
		}
	}

	public bool RewardFlag
	{
		set
		{
			this.m_PresentSprite.enabled = value;
		}
	}

	public void SetInfo(AchievementElement ele)
	{
		this.AchiveName = ele.name;
		this.m_ClearLabel.enabled = false;
		this.RewardFlag = false;
	}

	public void ChangeColor(bool isSelect)
	{
		if (isSelect)
		{
			this.m_Background.spriteName = "BTN_SELECTED_SPRITE";
			this.m_Background.color = new Color32(84, 255, 0, 80);
		}
		else
		{
			this.m_Background.spriteName = "System_common_btn_L01";
			this.m_Background.color = new Color32(255, 255, 255, 255);
		}
	}

	#region Unity GUI Members
	[SerializeField]
	private UILabel m_NameLabel;
	[SerializeField]
	private UILabel m_ClearLabel;
	[SerializeField]
	private UISprite m_PresentSprite;
	[SerializeField]
	private UISlicedSprite m_Background;
	#endregion

	private AchievementManager.AchievementInfo m_AchiveInfo;
}
