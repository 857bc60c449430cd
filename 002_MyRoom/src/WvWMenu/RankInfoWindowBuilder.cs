/*
 * Fills a rank window for the WvW rank-get builder interface, using data sources from the
 * factory's wvw_rank_operations. CreateWindow must run before the other steps, since they all use
 * m_window.
 */
using UnityEngine;
using WvWRank;

namespace WvWMenu
{
	public class RankInfoWindowBuilder : WvWRank.IRankGetWindowBuilder
	{
		private UIFactory m_factory;
		private RankGetWindow m_window;

		public RankInfoWindowBuilder(UIFactory factory)
		{
			m_factory = factory;
		}

		public void CreateWindow()
		{
			// Stored as a RankGetWindow, even though it is made by RankInfoWindow.Create.
			m_window = RankInfoWindow.Create();
		}

		public void SetRankRegisterManager()
		{
			m_window.SetRankRegisterManager(m_factory.wvw_rank_operations.rank_register_manager);
		}

		public void SetRanks()
		{
			m_window.SetRanks(m_factory.wvw_rank_operations.rank_list_acquisition);
		}

		public void SetMyRankInfo()
		{
			m_window.SetMyRankInfo(m_factory.wvw_rank_operations.my_rank_info_acquisition);
		}

		public void SetCrystal()
		{
			m_window.SetCrystal(m_factory.wvw_rank_operations.crystal_acquisition);
		}

		/// <summary>
		/// The window field is read when the button is clicked. Closing deletes this window, then
		/// opens the force status window in its place.
		/// </summary>
		public void SetCloseButtonCommand()
		{
			m_window.SetCloseButtonCommand(()=>
			{
				if (m_window != null)
				{
					m_window.Delete();
				}

				m_factory.CreateForceStatusWindow();
			});
		}

		public void SetHelpBookElement()
		{
		}

		public RankGetWindow GetWindow()
		{
			return m_window;
		}
	}
}
