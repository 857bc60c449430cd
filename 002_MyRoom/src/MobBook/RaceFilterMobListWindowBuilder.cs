/*
 * Builds a mob list window for one race id. The title is the race's name from the race data, the
 * mobs come from the shared race-filter acquisition, and the back button deletes the window and
 * reopens race selection.
 */
namespace MobBook{
	public class RaceFilterMobListWindowBuilder : IMobListWindowBuilder {
		private MobListWindow m_window;
		private UIFactory m_factory;
		/// <summary>
		/// Race ids are held as bytes, so only values from 0 to 255 can be passed in.
		/// </summary>
		private byte m_race_id;

		public RaceFilterMobListWindowBuilder(UIFactory factory, byte race_id){
			this.m_factory = factory;
			this.m_race_id = race_id;
		}

		public void CreateWindow(){
			this.m_window = MobListWindow.Create ();
		}

		public void SetLeftTitleText(){
			var GR = GlobalResources.GLOBAL_RESOURCES;
			var race_element = GR.monsterRaceData.find( this.m_race_id );
			if( null != race_element ) {
				this.m_window.SetLeftTitleText( race_element.name );
			}
		}

		public void SetMobs(){
			var acquisition = this.m_factory.operations.filtering_race_mob_list_acquisition;
			acquisition.FilteringRace ( this.m_race_id );

			this.m_window.SetMobs ( acquisition.mobs );
		}

		public void SetBackButtonCommand(){
			this.m_window.SetBackButtonCommand (
				() => {
					if (null != this.m_window) {
						this.m_window.Delete();
					}
					this.m_factory.CreateRaceSelectWindow ();
				}
			);
		}
		public MobListWindow GetWindow(){
			return this.m_window;
		}
	}
}
