/*
 * Fills one row of labels from one of three sources: a friend application, a character profile or
 * a guild application. Each setter writes straight into the UILabels, so whichever source is
 * assigned last decides what the row shows. The Profile setter treats a non-positive job number as
 * a deleted character, blanks the detail labels and raises a flag that callers read through
 * IsDeleteFlag.
 */
using UnityEngine;

/// <summary>
/// Friend apply player bar.
/// </summary>
public class FriendApplyPlayerBar : MonoBehaviour
{
	[SerializeField]
	private UILabel m_NameLabel;
	
	[SerializeField]
	private UILabel m_LevelLabel;
	
	[SerializeField]
	private UILabel m_JobLabel;
	
	[SerializeField]
	private UILabel m_NewLabel;
	
	[SerializeField]
	private UILabel m_Label;
	
	[SerializeField]
	private UILabel m_IDLabel;
	
	private FriendManager.ApplyInfo m_ApplyInfo;
	private ApplyCheckExec.BarKind m_Kind;
	private bool m_DeleteFlag = false;
	private GuildApplicationListRespons.GuildApplicationInfo m_GuildApplyInfo;

	public FriendManager.ApplyInfo _ApplyInfo
	{
		get 
		{ 
			return m_ApplyInfo;
		}
		set 
		{ 
			m_ApplyInfo = value;
			m_NameLabel.text = m_ApplyInfo.name;
			// The new marker is shown only when the application is New; any other value hides it.
			IsNew = m_ApplyInfo.newOld == FriendManager.ApplyInfo.NewOld.New;
			// The ID format is read from the string table, its double quotes trimmed, and the
			// player number is filled into it.
			m_IDLabel.text = string.Format(StringTable.TrimDoubleQuotes(StringTable.GetStringTable(StringTable.TableData.CHARACTER_ID)), m_ApplyInfo.playerNo);
		}
	}
	
	public ApplyCheckExec.BarKind Kind
	{
		get { return m_Kind; }
		set { m_Kind = value; }
	}
	
	public bool IsNew
	{
		set { m_NewLabel.enabled = value; }
	}

	public bool IsDeleteFlag
	{
		get 
		{ return m_DeleteFlag; }
	}
	
	public GetCharacterProfileRespons.CharacterProfileInfo Profile
	{
		set 
		{
			// A job_no of zero or less counts as deleted: for example, job_no 0 shows the
			// deleted-character text, empties level, ID and job, and sets m_DeleteFlag. Nothing in
			// this class clears that flag again, including a later valid profile.
			if(value.job_no <= 0)
			{
				m_NameLabel.text = StringTable.GetStringTable(StringTable.TableData.DELETED_CHARACTER);
				m_LevelLabel.text = string.Empty;
				m_IDLabel.text = string.Empty;
				m_JobLabel.text = string.Empty;
				m_DeleteFlag = true;
				m_Label.enabled = false;
			}
			else
			{
				m_NameLabel.text = value.character_name;
				m_Label.enabled = true;
				m_LevelLabel.text = value.level.ToString();
				m_JobLabel.text = GlobalResources.GLOBAL_RESOURCES.jobData.GetShortName(value.job_no);
				// Same trimmed ID format as the application path, but filled with character_no.
				m_IDLabel.text = string.Format(StringTable.TrimDoubleQuotes(StringTable.GetStringTable(StringTable.TableData.CHARACTER_ID)), value.character_no);
			}
		}
	}
	
	public GuildApplicationListRespons.GuildApplicationInfo _GuildApplyInfo
	{
		get { return m_GuildApplyInfo; }
		set 
		{
			m_GuildApplyInfo = value;
			
			m_NameLabel.text = m_GuildApplyInfo.name;
			// With master_trust set, the level label is left empty and m_Label is hidden on the
			// line below; otherwise lv is shown and m_Label enabled.
			m_LevelLabel.text = m_GuildApplyInfo.master_trust ? string.Empty : m_GuildApplyInfo.lv.ToString();
			m_JobLabel.text = GlobalResources.GLOBAL_RESOURCES.jobData.GetShortName(m_GuildApplyInfo.job_no);
			m_IDLabel.text = string.Format(StringTable.TrimDoubleQuotes(StringTable.GetStringTable(StringTable.TableData.CHARACTER_ID)), m_GuildApplyInfo.charactor_no);
			m_Label.enabled = !m_GuildApplyInfo.master_trust || false;
		}
	}
}
