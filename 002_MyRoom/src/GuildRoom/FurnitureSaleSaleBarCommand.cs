/*
 * Bar command for the sale list. It removes the bar's furniture from the ListSelecter's selection,
 * then refreshes the possession list from list_datas and the sale list from select_datas before
 * the optional callback runs. It mirrors FurnitureSalePossessionBarCommandSelect.
 */
using System;

namespace GuildRoom
{
	public class FurnitureSaleSaleBarCommand : IBarCommand
	{

		private ListSelecter<FurnitureBar.BarMetaData> m_selecter;
		private BarListManager m_possession_list;
		private BarListManager m_sale_list;
		private Action m_call_back;

		public FurnitureSaleSaleBarCommand( ListSelecter<FurnitureBar.BarMetaData> selecter, BarListManager possession_list, BarListManager sale_list, Action call_back )
		{
			m_selecter = selecter;
			m_possession_list = possession_list;
			m_sale_list = sale_list;
			m_call_back = call_back;
		}

		public void Execute( BarBase bar )
		{
			var data = ( FurnitureBar.BarMetaData )bar.MetaData;

			m_selecter.RemoveSelect( data );

			m_possession_list.meta_datas = m_selecter.list_datas;
			m_sale_list.meta_datas = m_selecter.select_datas;

			if ( m_call_back != null )
			{
				m_call_back();
			}
		}
	}

}
