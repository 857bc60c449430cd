/*
 * Shows one category row with a name and an optional countdown. Assigning MetaData fills both
 * labels. Update then refreshes the countdown every frame and removes the bar through BarBase once
 * the finish time has passed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GuildRoom
{
	public class CategoryBar : BarBase
	{
		[SerializeField]
		private UILabel m_name_label;
		[SerializeField]
		private UILabel m_time_label;
		private CategoryBar.BarMetaData m_meta_data;
		public override object MetaData 
		{
			get 
			{
				return this.m_meta_data;
			}
			set
			{
				// Cleared first, so data with no element or no finish time leaves no stale
				// countdown from an earlier assignment.
				this.m_time_label.text = string.Empty;
				this.m_meta_data = (CategoryBar.BarMetaData)value;
				if (this.m_meta_data.element != null)
				{
					this.m_name_label.text = this.m_meta_data.element.name;
					if (this.m_meta_data.finish_time.HasValue)
					{
						this.m_time_label.text = CommonApi.GetRestTimeText(this.m_meta_data.finish_time.Value - DateTime.Now, true);
					}
				}
			}
		}
		
		public void Update()
		{
			if (this.m_meta_data != null)
			{
				if (this.m_meta_data.finish_time.HasValue)
				{
					TimeSpan timeSpan = this.m_meta_data.finish_time.Value - DateTime.Now;
					this.m_time_label.text = CommonApi.GetRestTimeText(timeSpan, true);
					// At zero or below, the text is still refreshed once before Remove runs; the
					// return skips any further work this frame.
					if (timeSpan.TotalSeconds <= 0.0)
					{
						base.Remove();
						return;
					}
				}
			}
		}
		
		public class BarMetaData
		{
			public GuildRoomHouseCategoryElement element;
			public DateTime? finish_time;
			public int category
			{
				get
				{
					if (this.element != null)
					{
						return this.element.category;
					}
					// Gives 0 when no element is set, so callers still get a category value for an
					// empty entry.
					return 0;
				}
			}
		}
	}
}
