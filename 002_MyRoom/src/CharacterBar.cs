/*
 * Fills the labels of a character row, either from a FriendInfo or from a plain name, level and
 * job id. Every label is optional, and unassigned ones are skipped. Level and id text use format
 * strings from the string table, and the job name is the short name from the global job data.
 */
using UnityEngine;

public class CharacterBar : MonoBehaviour {
	[SerializeField] private UILabel m_character_name_label;
	[SerializeField] private UILabel m_level_label;
	[SerializeField] private UILabel m_job_name_label;
	[SerializeField] private UILabel m_login_status_label;
	[SerializeField] private UILabel m_id_label;


	public void SetFriendInfo(FriendInfo friend_info){
		if(m_character_name_label != null){
			m_character_name_label.text = friend_info.inCharaName;
		}
		if(m_level_label != null){
			m_level_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_GLOBAL_005238), friend_info.inLevel);
		}
		if(m_job_name_label != null){
			m_job_name_label.text = GlobalResources.GLOBAL_RESOURCES.jobData.GetShortName(friend_info.inJobNo);
		}
		// A logged-in friend shows the login channel through a format string. Anyone else shows a
		// fixed table string.
		if(m_login_status_label != null){
			if(friend_info.inLogined){
				m_login_status_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_GLOBAL_005239), friend_info.login_channel);
			}else{
				m_login_status_label.text = StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_GLOBAL_005240);
			}
		}
		
		if(m_id_label != null){
			m_id_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_GLOBAL_005241), friend_info.inCharaNo);
		}
	}

	/// <summary>
	/// Sets only the name, level and job. The login status and id labels keep their current text.
	/// </summary>
	public void SetInfo(string name, int level, int job_id){
		if(m_character_name_label != null){
			m_character_name_label.text = name;
		}
		if(m_level_label != null){
			m_level_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_GLOBAL_005238), level);
		}
		if(m_job_name_label != null){
			m_job_name_label.text = GlobalResources.GLOBAL_RESOURCES.jobData.GetShortName(job_id);
		}
	}
}
