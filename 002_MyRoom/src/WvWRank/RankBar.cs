/*
 * Shows one rank as a highlight bar. Assigning MetaData stores the id and flag, looks the rank up
 * to set the label's name, and greys the label and disables the collider unless it is the next
 * player rank.
 */
using UnityEngine;

namespace WvWRank
{
	public class RankBar : HighlightBarBase
	{

		public class BarMetaData
		{

			public int id;

			public bool is_next_player_rank;

			public BarMetaData()
			{
				
			}

			public BarMetaData(int id, bool is_next_player_rank)
			{
				this.id = id;
				this.is_next_player_rank = is_next_player_rank;
			}
		}

		[SerializeField]
		private UILabel m_name_label = null;

		[SerializeField]
		private Collider m_collider = null;

		private BarMetaData m_meta_data;

		public override object MetaData
		{
			get
			{
				return m_meta_data;
			}
			set
			{
				m_meta_data = (BarMetaData)value;
				// An id with no rank entry leaves the previous label text unchanged.
				WvWRankElement rank = GlobalResources.GLOBAL_RESOURCES.wvwRankData.GetOrDefault(m_meta_data.id);
				if(rank != null)
				{
					m_name_label.text = rank.Name;
				}
				m_name_label.color = m_meta_data.is_next_player_rank ? Color.white : Color.gray;
				m_collider.enabled = m_meta_data.is_next_player_rank;
			}
		}
	}

}
