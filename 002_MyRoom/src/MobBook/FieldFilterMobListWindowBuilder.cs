/*
 * Builds a mob list window restricted to one field id. The title comes from the field data and the
 * mobs from the shared field-filter acquisition. The back button deletes the window and reopens
 * field selection. CreateWindow must run before the setters.
 */
namespace MobBook{
	public class FieldFilterMobListWindowBuilder : IMobListWindowBuilder {
		private MobListWindow m_window;
		private UIFactory m_factory;
		private int m_field_id;

		public FieldFilterMobListWindowBuilder(UIFactory factory, int field_id){
			this.m_factory = factory;
			this.m_field_id = field_id;
		}

		public void CreateWindow(){
			this.m_window = MobListWindow.Create ();
		}

		public void SetLeftTitleText(){
			var GR = GlobalResources.GLOBAL_RESOURCES;
			var field_element = GR.fieldData.find( this.m_field_id );
			// An unknown field id leaves the title unset instead of throwing.
			if( null != field_element ) {
				this.m_window.SetLeftTitleText( field_element.field_jname );
			}
		}

		public void SetMobs(){
			var acquisition = this.m_factory.operations.filtering_field_mob_list_acquisition;
			acquisition.FilteringField ( this.m_field_id );

			this.m_window.SetMobs ( acquisition.mobs );
		}

		public void SetBackButtonCommand(){
			this.m_window.SetBackButtonCommand (
				() => {
					if (null != this.m_window) {
						this.m_window.Delete();
					}
					this.m_factory.CreateFieldSelectWindow ();
				}
			);
		}
		public MobListWindow GetWindow(){
			return this.m_window;
		}
	}
}
