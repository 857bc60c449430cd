/*
 * Shows one friend in a list. Assigning _FriendInfo writes the name, level, formatted player
 * number and short job name to the labels. SetLabelColor and ChangeColor restyle the entry, and
 * IsNotSelect is only stored.
 */
using UnityEngine;

public class FriendAddressBar : MonoBehaviour {
	[SerializeField] private UILabel m_playerNoLabel;
	[SerializeField] private UILabel m_NameLabel;
	[SerializeField] private UILabel m_LevelLabel;
	[SerializeField] private UILabel m_JobLabel;
	[SerializeField] private UILabel m_LevelTextLabel;
	[SerializeField] private UISprite m_Background;
	private FriendInfo	m_FriendInfo ;
	private bool		m_IsNotSelect;

	public FriendInfo	_FriendInfo {
		get { return m_FriendInfo;}
		set {
			m_FriendInfo		= value;
			// The setter reads fields of the value, so it must not be null.
			m_NameLabel.text 	= m_FriendInfo.inCharaName;
			m_LevelLabel.text 	= m_FriendInfo.inLevel.ToString();
			// The table text is stripped of double quotes and used as a format string, with
			// inCharaNo as its argument.
			m_playerNoLabel.text= string.Format (StringTable.TrimDoubleQuotes (StringTable.GetStringTable (StringTable.TableData.BACK_PlayerId)), m_FriendInfo.inCharaNo);
			m_JobLabel.text		= GlobalResources.GLOBAL_RESOURCES.jobData.GetShortName (m_FriendInfo.inJobNo);
		}
	}
    public bool IsNotSelect
    {
        get { return m_IsNotSelect; }
        set { m_IsNotSelect = value; }
    }
    public void SetLabelColor(Color color)
    {
        m_NameLabel.color = color;
		m_LevelLabel.color = color;
		m_JobLabel.color = color;
		m_LevelTextLabel.color = color;
    }

    public void ChangeColor(bool isSelect)
    {
        if (isSelect) {
			m_Background.spriteName = "6012-1";
			// When selected, the background gets a green tint at alpha 0x50, which is about 31%
			// opacity.
			m_Background.color = new Color32(84, 255, 000, 0x50);
        } else {
			m_Background.spriteName = "UnselectedSprite";
			// When not selected, the background is reset to opaque white.
			m_Background.color = new Color32( 255, 255, 255, 255);			
		}
    }

}
