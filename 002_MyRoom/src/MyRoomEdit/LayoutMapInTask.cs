/*
 * Builds the editable layout room for the owner held by the shared MyRoomEditManager. Init must
 * finish first: its coroutine supplies the placement data that GetLoadResourcePaths turns into
 * ceiling, wall and floor paths and that Execute places. Execute creates the edit, warehouse, move
 * and sensor objects and stores them on the shared manager. It then waits for the warehouse
 * update, and once the grid loads it places furniture, lists default patterns and registers floor
 * furniture.
 */
namespace MyRoomEdit
{
	/// <summary>
	/// Map in の処理を担うクラス
	/// </summary>
	public class LayoutMapInTask
	{
		/// <summary>
		/// Holds a freshly built empty instance until the callback passed in Init assigns the
		/// fetched result.
		/// </summary>
		private GuildRoomEdit.PlacementData m_placement_data = new GuildRoomEdit.PlacementData();

		/// <summary>
		/// デフォルトパターン対応版
		/// </summary> 
		private GuildRoomEdit.IDefaultPatternManager m_default_pattern_manager = new DefaultPatternManager();

		public UnityEngine.Coroutine Init()
		{
			var manager = MyRoomEditManager.GetInstance();

			var owner = manager.owner;

			GuildRoomEdit.IPlacementFurnitureManager m_furniture_manager = new PlacementFurnitureManager(m_default_pattern_manager, owner);
			// The field is set only when the callback runs, so callers should yield on this
			// coroutine before calling GetLoadResourcePaths or Execute.
			return m_furniture_manager.GetPlacementFurniture((result) => m_placement_data = result);
		}
		
		public string[] GetLoadResourcePaths()
		{
			var manager = MyRoomEditManager.GetInstance();

			var room_size = manager.room_size;
		
			var element = GlobalResources.GLOBAL_RESOURCES.myRoomSizeData.Find(room_size);

			// The array order is ceiling, wall, floor, and a caller indexing it relies on that
			// order.
			return new string[]
			{
				element.GetResourcePath(m_placement_data.ceiling_pattern.furniture_element),
				element.GetResourcePath(m_placement_data.wall_pattern.furniture_element),
				element.GetResourcePath(m_placement_data.floor_pattern.furniture_element)
			};
		}
		
		public System.Collections.IEnumerator Execute()
		{
			var manager = MyRoomEditManager.GetInstance();

			var room_size = manager.room_size;

			var edit_manager = EditManager.Create();
			
			edit_manager.SetRoomSize(room_size);
			manager.edit_manager = edit_manager;
			
			var warehouse_manager = new FurnitureWarehouseManager();

			manager.warehouse_manager = warehouse_manager;

			manager.move_manager = new FurnitureMoveManager(room_size);
			manager.move_manager.edit_manager = edit_manager;
			
			manager.furniture_sensor = FurnitureControl.FurnitureSensor.Create(new FurnitureControlUIClientBuilder(manager));

			// The move manager's converter is stored on the shared manager and then given to the
			// edit manager, so all three use one grid converter.
			manager.converter = manager.move_manager.converter;

			//コルーチン呼び出し直前に取得しようとするとMainUIマネージャがとれない時があるので遅延取得に.
			SceneManager.inst.isRoomEdit = true;
			UIManager.inst.mainUI.RegistEventIcon(global::UGUI.EventIconGridType.Room, 
				UGUI.RoomEditIcon.Create(MenuIconDatas.IconKind.MyRoomEdit).gameObject);

			edit_manager.converter = manager.converter;
			
			var request = warehouse_manager.UpdateFurnitures(result => { });
			// The empty callback discards the result; yielding here only makes the grid load and
			// the warehouse additions below start after the update.
			yield return request;

			var load = new GuildRoomEdit.GridLoader();
			load.LoadGridStart(() =>
			{
				var place_furniture = new GuildRoomEdit.PlacementFurniture();
				place_furniture.PlacementStart(m_placement_data, edit_manager);

				/// <summary>
				/// 家具一覧にデフォルトパターンを登録
				/// </summary> 
				if (edit_manager.ceiling_pattern.uid != 0)
				{
					warehouse_manager.Add(new GuildRoom.Furniture()
					{
						id = m_default_pattern_manager.ceiling,
						uid = 0,	//アップロードを行わないのでuidにはダミーを入れておく.
					});
				}
				if (edit_manager.wall_pattern.uid != 0)
				{
					warehouse_manager.Add(new GuildRoom.Furniture()
					{
						id = m_default_pattern_manager.wall,
						uid = 0,	//アップロードを行わないのでuidにはダミーを入れておく.
					});
				}
				if (edit_manager.floor_pattern.uid != 0)
				{
					warehouse_manager.Add(new GuildRoom.Furniture()
					{
						id = m_default_pattern_manager.floor,
						uid = 0,	//アップロードを行わないのでuidにはダミーを入れておく.
					});
				}

				/// <summary>
				/// 恒常的に敷かれているパターンを追加
				/// </summary> 
				var move_manager = manager.move_manager;
				var infos = edit_manager.floor_furnitures;

				for (var i = 0; i < infos.Length; i++)
				{
					var info = infos[i];

					move_manager.AddFloorPlaceInfo(info);
				}
			});

			// Created right after LoadGridStart is called, without waiting for its callback.
			LayoutMapExitButtonManager.Create();
		}
	}

}
