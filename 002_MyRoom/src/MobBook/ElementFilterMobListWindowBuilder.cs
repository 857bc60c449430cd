/*
 * Builds a mob list window showing only mobs of one element. CreateWindow makes the window, the
 * other setters fill in its title, mob list and back action, and GetWindow hands it over. Every
 * setter uses m_window, so CreateWindow has to run first.
 */
namespace MobBook{
	public class ElementFilterMobListWindowBuilder : IMobListWindowBuilder {
		private MobListWindow m_window;
		private UIFactory m_factory;
		private ElementType m_element_type;

		public ElementFilterMobListWindowBuilder(UIFactory factory, ElementType element_type){
			this.m_factory = factory;
			this.m_element_type = element_type;
		}

		public void CreateWindow(){
			this.m_window = MobListWindow.Create ();
		}

		public void SetLeftTitleText(){
			// The element's display name fills the placeholder of the localized format string.
			string title_text = string.Format( StringTable.GetStringTable( StringTable.TableData.MOB_BOOK_LIST_ELEMENT ), CommonUtil.GetElementTypeName( this.m_element_type, false ) );
			this.m_window.SetLeftTitleText( title_text );
		}

		public void SetMobs(){
			var acquisition = this.m_factory.operations.filtering_element_mob_list_acquisition;
			acquisition.FilteringElement ( this.m_element_type );

			this.m_window.SetMobs ( acquisition.mobs );
		}

		public void SetBackButtonCommand(){
			this.m_window.SetBackButtonCommand (
				() => {
					if( null != this.m_window ){
						this.m_window.Delete();
					}
					this.m_factory.CreateElementSelectWindow ();
				}
			);
		}

		public MobListWindow GetWindow(){
			return this.m_window;
		}
	}
}
