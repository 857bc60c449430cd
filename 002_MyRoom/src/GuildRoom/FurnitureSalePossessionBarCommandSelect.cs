/*
 * Bar command for the possession list. It adds the bar's furniture to the shared ListSelecter's
 * selection, reloads the possession list from list_datas and the sale list from select_datas, then
 * runs the optional callback. FurnitureSaleSaleBarCommand makes the reverse move.
 */
using System;

namespace GuildRoom
{
	public class FurnitureSalePossessionBarCommandSelect : IBarCommand
	{
		private ListSelecter<FurnitureBar.BarMetaData> m_selecter;
		private BarListManager m_possession_list;
		private BarListManager m_sale_list;
		private Action m_call_back;

		public FurnitureSalePossessionBarCommandSelect( ListSelecter<FurnitureBar.BarMetaData> selecter, BarListManager possession_list, BarListManager sale_list, Action call_back )
		{
			m_selecter = selecter;
			m_possession_list = possession_list;
			m_sale_list = sale_list;
			m_call_back = call_back;
		}

		public void Execute( BarBase bar )
		{
			var data = ( FurnitureBar.BarMetaData )bar.MetaData;

			m_selecter.AddSelect( data );

			m_possession_list.meta_datas = m_selecter.list_datas;
			m_sale_list.meta_datas = m_selecter.select_datas;

			if ( m_call_back != null )
			{
				m_call_back();
			}
		}
	}

}
