/*
 * A list row for one mail recipient: assigning MetaData casts the value to BarMetaData, keeps it,
 * and writes its name, level, job name and id into the four labels, with level and id formatted
 * through string-table templates.
 */
using UnityEngine;

public class MailMultiAddressSelectBar : BarBase
{
	public static readonly string kResourcePath = "UI/MailMultiAddressSelectBar";

	[SerializeField] private UILabel m_name_label;
	[SerializeField] private UILabel m_level_label;
	[SerializeField] private UILabel m_job_name_label;
	[SerializeField] private UILabel m_id_label;

	private BarMetaData m_meta_data;

	public class BarMetaData
	{
		public int id;
		public string name;
		public int level;
		public string job_name;
	}

	public override object MetaData
	{
		get{ 
			return m_meta_data; 
		}
		set{
			// The value must be a non-null BarMetaData, since any other type fails this cast.
			m_meta_data = (BarMetaData)value;
			m_name_label.text = m_meta_data.name;
			m_level_label.text = string.Format( StringTable.GetStringTable( StringTable.TableData.MAIL_MULTI_SELECT_LEVEL ) , m_meta_data.level );
			m_job_name_label.text = m_meta_data.job_name;
			m_id_label.text = string.Format( StringTable.GetStringTable( StringTable.TableData.MAIL_MULTI_SELECT_ID ) , m_meta_data.id);
		}
	}
} 
