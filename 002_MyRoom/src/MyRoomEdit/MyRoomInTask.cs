/*
 * Shows the owner's room without setting up editing. Init fetches the placement data,
 * GetLoadResourcePaths maps its ceiling, wall and floor patterns to paths for the room size, and
 * Execute places them on a new edit manager once the grid loads. Nothing is stored on the shared
 * manager.
 */
namespace MyRoomEdit
{
	/// <summary>
	/// My room in の処理を担うクラス
	/// </summary>
	public class MyRoomInTask
	{
		private GuildRoomEdit.PlacementData m_placement_data = new GuildRoomEdit.PlacementData();

		public UnityEngine.Coroutine Init()
		{
			var manager = MyRoomEditManager.GetInstance();

			var owner = manager.owner;
			
			GuildRoomEdit.IPlacementFurnitureManager m_furniture_manager = new PlacementFurnitureManager(new DefaultPatternManager(), owner);
			// Init must finish before Execute; otherwise Execute places the empty instance.
			return m_furniture_manager.GetPlacementFurniture((result) => m_placement_data = result);
		}
	
		public string[] GetLoadResourcePaths()
		{
			var manager = MyRoomEditManager.GetInstance();
			
			var room_size = manager.room_size;
		
			var element = GlobalResources.GLOBAL_RESOURCES.myRoomSizeData.Find(room_size);

			return new string[]
			{
				element.GetResourcePath(m_placement_data.ceiling_pattern.furniture_element),
				element.GetResourcePath(m_placement_data.wall_pattern.furniture_element),
				element.GetResourcePath(m_placement_data.floor_pattern.furniture_element)
			};
		}
		
		public void Execute()
		{
			var manager = MyRoomEditManager.GetInstance();

			var room_size = manager.room_size;

			var edit_manager = EditManager.Create();
			
			edit_manager.SetRoomSize(room_size);
			// Built only to hand its converter to the edit manager; neither object is kept after
			// Execute.
			var move_manager = new FurnitureMoveManager(room_size);

			edit_manager.converter = move_manager.converter;
			
			var load = new GuildRoomEdit.GridLoader();
			load.LoadGridStart(()=>
			{
				var place_furniture = new GuildRoomEdit.PlacementFurniture();
				place_furniture.PlacementStart(m_placement_data, edit_manager);
			});
		}
	}

}
