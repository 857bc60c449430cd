/*
 * Builds the element selection window and wires its navigation. Choosing an element bar hides this
 * window and opens a mob list filtered by that bar's element, and the back button hides it and
 * returns to the menu. CreateWindow must run before the other setters, which all use m_window.
 */
namespace MobBook{
	public class ElementSelectWindowBuilder : IElementSelectWindowBuilder {
		private ElementSelectWindow m_window;
		private UIFactory m_factory;

		public ElementSelectWindowBuilder(UIFactory factory){
			this.m_factory = factory;
		}

		public void CreateWindow(){
			this.m_window = ElementSelectWindow.Create ();
		}

		public void SetElementBarCommand(){
			this.m_window.SetElementBarCommand (
				( ElementBar.BarMetaData meta_data ) => {
					if( null != this.m_window ){
						this.m_window.Hide();
					}
					this.m_factory.CreateElementFilterMobListWindow( meta_data.element_type );
				}
			);
		}

		public void SetBackButtonCommand(){
			this.m_window.SetBackButtonCommand (
				() => {
					if( null != this.m_window ){
						this.m_window.Hide();
					}
					this.m_factory.CreateMenuWindow ();
				}
			);
		}

		public void SetElements(){
			var acquisition = this.m_factory.operations.element_list_acquisition;
			this.m_window.SetElements ( acquisition.elements );
		}

		public ElementSelectWindow GetWindow(){
			return this.m_window;
		}
	}
}
