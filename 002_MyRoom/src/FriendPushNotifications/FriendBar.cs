/*
 * A list bar showing one friend's name, level and ID from its metadata. Selecting the bar also
 * shows its index label and indents it through BarNameIndent.
 */
using UnityEngine;

namespace FriendPushNotifications
{
	public class FriendBar : HighlightBarBase
	{
		[SerializeField]
		private UILabel m_name_label = null;
		[SerializeField]
		private UILabel m_level_label = null;
		[SerializeField]
		private UILabel m_id_label = null;
		[SerializeField]
		private BarNameIndent m_indent = null;

		protected BarNameIndent indent { get { return m_indent; } }

		/// <summary>
		/// Plain data for one bar. The index is shown by the indent label, and name, level and ID
		/// by their labels.
		/// </summary>
		public class BarMetaData
		{
			public string name = null;
			public int    level = 0;
			public int    id = 0;
			public int	  index = 0;
		}

		private BarMetaData m_meta_data = null;

		protected BarMetaData meta_data { get { return m_meta_data; } }

		public override object MetaData
		{
			get
			{
				return m_meta_data;
			}
			set
			{
				// The value must be a BarMetaData, or the cast fails before any label changes.
				m_meta_data = (BarMetaData)value;

				m_name_label.text = m_meta_data.name;
				m_level_label.text = string.Format(
					StringTable.GetStringTable(StringTable.TableData.FRIEND_AND_LOOKUP_LEVEL_MESSAGE),
					m_meta_data.level);
				m_id_label.text = string.Format(
					StringTable.GetStringTable(StringTable.TableData.FRIEND_AND_LOOKUP_ID_MESSAGE),
					m_meta_data.id);
				m_indent.SetIndexText(m_meta_data.index);
			}
		}

		public override bool IsSelected
		{
			get
			{
				return base.IsSelected;
			}
			set
			{
				// Selecting shows the index and indents the bar, and deselecting hides the index
				// and resets the indent.
				base.IsSelected = value;
				m_indent.SetIndentEnabled(value);
			}
		}
	}
}
