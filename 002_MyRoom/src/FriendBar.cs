/*
 * Shows one friend's name, level, job, ID and online state in a row, and switches the row between
 * a normal and a selected look. Assigning _FriendInfo rewrites every text label at once, while
 * ChangeColor touches only the two sprites.
 */
using UnityEngine;

/// <summary>
/// Friend bar.
/// </summary>
public class FriendBar : MonoBehaviour
{
	[SerializeField]
	private UILabel m_NameLabel;
	
	[SerializeField]
	private UILabel m_LevelLabel;
	
	[SerializeField]
	private UILabel m_JobLabel;
	
	[SerializeField]
	private UILabel m_OnlineLabel;
	
	[SerializeField]
	private UILabel m_IDLabel;

	[SerializeField]
	private UILabel m_LoginDateLabel;

	[SerializeField]
	private UISprite m_Background;

	[SerializeField]
	private UISprite m_LoginDateFrame;

	private FriendInfo m_FriendInfo;
	
	public FriendInfo _FriendInfo
	{
		get { return m_FriendInfo; }
		set
		{
			m_FriendInfo = value;
			
			m_NameLabel.text = m_FriendInfo.inCharaName;
			m_LevelLabel.text = m_FriendInfo.inLevel.ToString();
			m_JobLabel.text = GlobalResources.GLOBAL_RESOURCES.jobData.GetShortName(m_FriendInfo.inJobNo);
			// This uses the friend ID format, not the character ID format used by the application
			// bars.
			m_IDLabel.text = string.Format(StringTable.TrimDoubleQuotes(StringTable.GetStringTable(StringTable.TableData.FRIEND_ID_FORMAT)), m_FriendInfo.inCharaNo);
			
			// For an online friend, autohunt_flag equal to 1 picks the auto-hunt text and any
			// other value picks a second string; the online label gets login_channel appended. An
			// offline friend shows a last-login time built from login_date by GuildUtil, plus the
			// offline text.
			if(m_FriendInfo.inLogined)
			{
				if(m_FriendInfo.autohunt_flag == 1)
					m_LoginDateLabel.text = StringTable.GetStringTable(StringTable.TableData.LOGIN_DATE_AUTO_HUNT);
				else
					m_LoginDateLabel.text = Module.gxl<string>(3384425233u);
				m_OnlineLabel.text = Module.gxp<string>(1237249896u) + m_FriendInfo.login_channel;
			}
			else
			{
				m_LoginDateLabel.text = GuildUtil.GetLastLoginTimeString(m_FriendInfo.login_date);
				m_OnlineLabel.text = StringTable.GetStringTable(StringTable.TableData.SERVER_OFFLINE);
			}
		}
	}

	/// <summary>
	/// Background and login-date frame always receive the same sprite name and colour. Unselected
	/// is opaque white; selected is a green tint (0x54, 0xff, 0x00) at alpha 0x50, which is 80 of
	/// 255.
	/// </summary>
	public void ChangeColor(bool isSelect)
	{
		string path;

		if(!isSelect)
		{
			path = Module.gxn<string>(2576913019u);
			m_Background.spriteName = path;
			m_LoginDateFrame.spriteName = path;
			m_Background.color = new Color32(255, 255, 255, 255);
			m_LoginDateFrame.color = new Color32(255, 255, 255, 255);
		}
		else
		{
			path = Module.gxn<string>(2602893822u);
			m_Background.spriteName = path;
			m_LoginDateFrame.spriteName = path;
			m_Background.color = new Color32(0x54, 0xff, 0x00, 0x50);
			m_LoginDateFrame.color = new Color32(0x54, 0xff, 0x00, 0x50);
		}
	}
}
