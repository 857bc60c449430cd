/*
 * Prepares the guild room in three calls: Init starts a coroutine that fetches the furniture
 * placement data, GetLoadResourcePaths lists the pattern resources that data needs, and Execute
 * builds the edit managers and then places the furniture once the grid has loaded. Until Init's
 * callback runs, the other two methods see the default PlacementData created with the object.
 */
using UnityEngine;
using GuildRoomEdit;

namespace GuildRoom {
	/// <summary><see cref="GuildRoomInTask"/>初期化.</summary>
	public class GuildRoomInTask {
		/// <summary>
		/// Replaced by the result of Init's callback.
		/// </summary>
		private PlacementData m_placement_data = new PlacementData();

		/// <summary>初期化.</summary>
		public Coroutine Init()
		{
			IPlacementFurnitureManager manager = new PlacementFurnitureManager( new DefaultPatternManager() );
			// The returned coroutine lets the caller wait until m_placement_data holds the loaded
			// result.
			return manager.GetPlacementFurniture( delegate( PlacementData result ) {
				m_placement_data = result;
			} );
		}	// Init()
		
		/// <summary><see cref="GuildRoomInTask"/>初期化で使用するファイルパスを取得.</summary>
		public string[] GetLoadResourcePaths()
		{
			return m_placement_data.GetPatternResourcePaths();
		}	// GetLoadResourcePaths()

		/// <summary><see cref="GuildRoomInTask"/>初期化実行.</summary>
		public void Execute()
		{
			IFurnitureMoveManager manager = new FurnitureMoveManager();
			// エディットマネージャ作成.
			IEditManager edit_manager = EditManager.Create();
			// The edit manager and the GuildRoomEditManager singleton share the move manager's
			// converter.
			edit_manager.converter = manager.converter;
			
			GuildRoomEditManager.GetInstance ().converter = manager.converter;
			GuildRoomEditManager.GetInstance ().edit_manager = edit_manager;

			GridLoader gridLoader = new GridLoader ();
			// Furniture placement waits for the grid load to finish, because it runs inside the
			// completion callback.
			gridLoader.LoadGridStart( delegate(){
				PlacementFurniture placement_furniture = new PlacementFurniture();
				placement_furniture.PlacementStart( m_placement_data, edit_manager );
			});
		}	// Execute()
	}	// GuildRoomInTask
}	// GuildRoom
