/*
 * Builds the list of field bars from the area group named by a default constant entry. Update
 * reads that group id, adds one bar per transport area, and runs the injected field filter on each
 * area to add up its opened mobs, so field_mob_list must be set before Update. If no area has an
 * opened mob, a bar for map 0 is appended.
 */
using System.Collections.Generic;
using System.Linq;

namespace MobBook
{
	public class FieldListAcquisition : IFieldListAcquisition
	{
		private IFilteringFieldMobListAcquisition m_field_mob_list;
		private List<FieldBar.BarMetaData> m_fields					= new List<FieldBar.BarMetaData>();

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public FieldListAcquisition(){}

		public IFilteringFieldMobListAcquisition field_mob_list
		{
			set { m_field_mob_list = value; }
		}
		
		public FieldBar.BarMetaData[] fields
		{
			// Each read returns a new array copy of the current list.
			get { return m_fields.ToArray(); }
		}

		public void Update()
		{
			m_fields.Clear();

			ConstElement element	= GlobalResources.GLOBAL_RESOURCES.constData.Find(ConstElement.DEFAULT_PARAMETER_KEY);
			// Without the constant entry the list stays empty, and not even the map-0 bar is
			// added.
			if(element == null)return;

			int group_id		= 0;
			int total_register_count	= 0;
			if(int.TryParse(element.value[0],out group_id))
			{
				MainTowerTransportElement[] params_area_list	= GlobalResources.GLOBAL_RESOURCES.mainTowerTransportData.FindAll(group_id);
				foreach(var occurrenceParamMapInfo in params_area_list)
				{
					// Each filtering call resets register_count, so each area's count is added up
					// here.
					m_field_mob_list.FilteringField(occurrenceParamMapInfo.mapId);
					total_register_count += m_field_mob_list.register_count;
					m_fields.Add(new FieldBar.BarMetaData(occurrenceParamMapInfo.mapId));
				}
			}

			//いったん空のデータを
			if(total_register_count <= 0)
			{
				// This is added after any area bars. For example, two areas with 0 and 0 opened
				// mobs give two area bars plus this one, while 0 and 3 give just the two.
				m_fields.Add(new FieldBar.BarMetaData(0));
			}
		}
	}
}
