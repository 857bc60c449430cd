/*
 * Drives one achievement category tab: it shows the category name, a "new" label and a present
 * icon, and swaps the background sprite and tint when told which category is selected. The "new"
 * label's text comes from the string table on Awake.
 */
using UnityEngine;

public class AchievementCategoryBar : MonoBehaviour
{
	[SerializeField]
	private UILabel m_CategoryNameLabel;

	[SerializeField]
	private UILabel m_NewLabel;

	[SerializeField]
	private UISprite m_PresentSprite;

	[SerializeField]
	private UISlicedSprite m_Background;

	private readonly string NON_SELECT_SPRITE = "Win_I_TagA_00";

	private readonly string SELECT_SPRITE = "Win_I_TagC_01";

	private readonly Color32 NON_SELECT_COLOR = new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue);

	private readonly Color32 SELECT_COLOR = new Color32(84, byte.MaxValue, 0, 80);

	private string m_CategoryName = string.Empty;

	public string CategoryName
	{
		get
		{
			return m_CategoryName;
		}
		set
		{
			// BackColorCheck compares against this stored name, so set it before calling that
			// method.
			m_CategoryName = value;
			m_CategoryNameLabel.text = value;
		}
	}

	public bool NewFlag
	{
		get
		{
			return m_NewLabel.enabled;
		}
		set
		{
			m_NewLabel.enabled = value;
		}
	}

	public bool RewardFlag
	{
		set
		{
			m_PresentSprite.enabled = value;
		}
	}

	private void Awake()
	{
		m_NewLabel.text = StringTable.GetStringTable(StringTable.TableData.Common_67);
	}

	/// <summary>
	/// Exact string match selects; the sprite and color are rewritten only when the sprite name
	/// differs, so repeated calls leave the tab unchanged.
	/// </summary>
	public void BackColorCheck(string category_name)
	{
		if (m_CategoryName == category_name)
		{
			if (m_Background.spriteName != SELECT_SPRITE)
			{
				m_Background.spriteName = SELECT_SPRITE;
				m_Background.color = SELECT_COLOR;
			}
		}
		else if (m_Background.spriteName != NON_SELECT_SPRITE)
		{
			m_Background.spriteName = NON_SELECT_SPRITE;
			m_Background.color = NON_SELECT_COLOR;
		}
	}
}
