/*
 * Fills a simple command window with its command list and navigation callbacks taken from the
 * factory. CreateWindow must run first. Each navigation button deletes the current window before
 * asking the factory for the next one.
 */
using UnityEngine;

namespace WvWMenu
{
	public class SimpleCommandWindowBuilder : ISimpleCommandWindowBuilder
	{
		private UIFactory m_factory;
		private SimpleCommandWindow m_window;

		public SimpleCommandWindowBuilder(UIFactory factory)
		{
			m_factory = factory;
		}

		public void CreateWindow()
		{
			m_window = SimpleCommandWindow.Create();
		}

		/// <summary>
		/// Supplies both the command list sources and the manager that carries out the commands.
		/// </summary>
		public void SetCommands()
		{
			m_window.SetCommands(m_factory.operations.simple_command_list_acquisitions, m_factory.operations.simple_command_manager);
		}

		public void SetForceStatusButtonCommand()
		{
			m_window.SetForceStatusButtonCommand(()=>
			{
				if (m_window != null)
				{
					m_window.Delete();
				}

				m_factory.CreateForceStatusWindow();
			});
		}

		public void SetOccupationButtonCommand()
		{
			m_window.SetOccupationButtonCommand(()=>
			{
				if (m_window != null)
				{
					m_window.Delete();
				}

				m_factory.CreateOccupationWindow();
			});
		}

		/// <summary>
		/// Unlike the other buttons, close opens no new window. It signals the factory through
		/// finished once the window is deleted.
		/// </summary>
		public void SetCloseButtonCommand()
		{
			m_window.SetCloseButtonCommand(()=>
			{
				if (m_window != null)
				{
					m_window.Delete();
				}

				m_factory.finished();
			});
		}

		public SimpleCommandWindow GetWindow()
		{
			return m_window;
		}
	}
}
