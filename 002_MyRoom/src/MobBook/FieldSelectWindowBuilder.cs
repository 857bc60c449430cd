/*
 * Builds the field selection window. Picking a field bar hides this window and opens a mob list
 * filtered by the bar's id, and the back button hides it and returns to the menu.
 */
namespace MobBook{
	public class FieldSelectWindowBuilder : IFieldSelectWindowBuilder {
		private FieldSelectWindow m_window;
		private UIFactory m_factory;

		public FieldSelectWindowBuilder(UIFactory factory){
			this.m_factory = factory;
		}

		public void CreateWindow(){
			this.m_window = FieldSelectWindow.Create ();
		}

		public void SetFieldBarCommand(){
			this.m_window.SetFieldBarCommand (
				( FieldBar.BarMetaData meta_data ) => {
					if( null != this.m_window ){
						this.m_window.Hide();
					}
					this.m_factory.CreateFieldFilterMobListWindow( meta_data.id );
				}
			);
		}

		public void SetBackButtonCommand(){
			this.m_window.SetBackButtonCommand (
				() => {
					if (null != this.m_window) {
						this.m_window.Hide();
					}
					this.m_factory.CreateMenuWindow ();
				}
			);
		}

		public void SetFields(){
			// The field list comes from the factory's shared operations object rather than being
			// built here.
			var acquisition = this.m_factory.operations.field_list_acquisition;
			this.m_window.SetFields ( acquisition.fields );
		}

		public FieldSelectWindow GetWindow(){
			return this.m_window;
		}
	}
}
