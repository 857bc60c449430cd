/*
 * Builds the top menu of the mob book. Each of the three category buttons deletes the menu and
 * opens the field, race or element selection window, and the close button deletes it and ends the
 * UI through the factory.
 */
namespace MobBook{
	public class MenuWindowBuilder : IMenuWindowBuilder {
		private MenuWindow m_window;
		private UIFactory m_factory;

		public MenuWindowBuilder( UIFactory factory ){
			this.m_factory = factory;
		}

		public void CreateWindow(){
			this.m_window = MenuWindow.Create ();
		}

		public void SetFieldButtonCommand(){
			this.m_window.SetFieldButtonCommand (
				() => {
					if( null != m_window ){
						// The menu is deleted rather than hidden, so coming back from a select
						// window goes through CreateMenuWindow and builds a new menu.
						m_window.Delete();
					}
					this.m_factory.CreateFieldSelectWindow();
				}
			);
		}

		public void SetRaceButtonCommand(){
			this.m_window.SetRaceButtonCommand (
				() => {
					if( null != m_window ){
						m_window.Delete();
					}
					this.m_factory.CreateRaceSelectWindow();
				}
			);
		}

		public void SetElementButtonCommand(){
			this.m_window.SetElementButtonCommand (
				() => {
					if( null != m_window ){
						m_window.Delete();
					}
					this.m_factory.CreateElementSelectWindow();
				}
			);
		}

		public void SetCloseButtonCommand(){
			this.m_window.SetCloseButtonCommand (
				() => {
					if (null != m_window) {
						m_window.Delete ();
					}
					this.m_factory.finished(); // UI終了。
				}
			);
		}

		public MenuWindow GetWindow(){
			return this.m_window;
		}
	}
}
