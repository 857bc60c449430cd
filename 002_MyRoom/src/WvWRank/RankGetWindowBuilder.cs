/*
 * Builds a RankGetWindow step by step. CreateWindow must run first, since every other step uses
 * m_window. Each setter then hands the window one operation from the factory's shared operations.
 */
using UnityEngine;

namespace WvWRank
{
	public class RankGetWindowBuilder : IRankGetWindowBuilder
	{

		private UIFactory m_factory;

		private RankGetWindow m_window;

		public RankGetWindowBuilder(UIFactory factory)
		{
			m_factory = factory;
		}

		public void CreateWindow()
		{
			m_window = RankGetWindow.Create();
		}

		public void SetRankRegisterManager()
		{
			m_window.SetRankRegisterManager(m_factory.operations.rank_register_manager);
		}

		public void SetRanks()
		{
			m_window.SetRanks(m_factory.operations.rank_list_acquisition);
		}

		public void SetMyRankInfo()
		{
			m_window.SetMyRankInfo(m_factory.operations.my_rank_info_acquisition);
		}

		public void SetCrystal()
		{
			m_window.SetCrystal(m_factory.operations.crystal_acquisition);
		}

		public void SetCloseButtonCommand()
		{
			// Closing deletes the window if it exists and then always calls the factory's finished
			// callback.
			m_window.SetCloseButtonCommand(() =>
			{
				if(m_window != null)
				{
					m_window.Delete();
				}
				m_factory.finished();
			});
		}

		public void SetHelpBookElement()
		{
			m_window.SetHelpBookElement(UiWindowNameEnum.RankGetWindow);
		}

		public RankGetWindow GetWindow()
		{
			return m_window;
		}
	}

}
