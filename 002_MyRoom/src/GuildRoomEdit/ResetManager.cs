/*
 * Resets the room edit by clearing ceiling, wall and floor furniture, cleaning up scene objects
 * and emptying the move manager, then restarting placement so shown objects are discarded. The
 * rest proceeds through nested callbacks. After placement, floor entries are re-registered for
 * moving, then the warehouse is refreshed, then default patterns are added where the current
 * pattern uid is not 0. Only then does dst run.
 */
using GuildRoom;

namespace GuildRoomEdit
{
	/// <summary>
	/// リセットManager
	/// </summary>
	public class ResetManager : IResetManager
	{
		/// <summary>
		/// 設置中家具Manager
		/// </summary>
		private IPlacementFurnitureManager m_placement_manager = null;
		/// <summary>
		/// 編集Manager
		/// </summary>
		private IEditManager m_edit_manager = null;
		/// <summary>
		/// 倉庫Manager
		/// </summary>
		private IFurnitureWarehouseManager m_warehouse_manager = null;
		/// <summary>
		/// デフォルトパターン変更Manager
		/// </summary>
		private IDefaultPatternManager m_default_pattern_manager = null;
		/// <summary>
		/// 移動管理Manager
		/// </summary>
		private IFurnitureMoveManager m_move_manager = null;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="placement_manager">設置中家具Manager</param>
		/// <param name="edit_manager">編集Manager</param>
		/// <param name="warehouse_manager">倉庫Manager</param>
		/// <param name="default_pattern_manager">デフォルトパターン変更Manager</param>
		/// <param name="move_manager">移動Manager</param>
		public ResetManager( IPlacementFurnitureManager placement_manager, IEditManager edit_manager, IFurnitureWarehouseManager warehouse_manager, 
			IDefaultPatternManager default_pattern_manager, IFurnitureMoveManager move_manager )
		{
			m_placement_manager = placement_manager;
			m_edit_manager = edit_manager;
			m_warehouse_manager = warehouse_manager;
			m_default_pattern_manager = default_pattern_manager;
			m_move_manager = move_manager;
		}

		/// <summary>
		/// リセット処理
		/// </summary>
		/// <param name="dst">リセット処理終了後の移動先</param>
		public void Reset( System.Action dst )
		{
			m_edit_manager.ClearCeilingFurniture();
			m_edit_manager.ClearWallFurniture();
			m_edit_manager.ClearFloorFurniture();

			//オブジェクトの掃除
			SceneManager.objectManager.Cleanup();

			//倉庫、ゲーム中に置かれている全ての家具を清算する。
			m_move_manager.Clear();

			//現在表示しているオブジェクトを破棄する為配置を更新
			PlacementFurniture placement_furniture = new PlacementFurniture();

			// Everything after this point runs inside the callback passed to PlacementStart, which
			// also takes the placement and edit managers; dst is reached only through it.
			placement_furniture.PlacementStart( () =>
			{
				// The move manager was cleared above, so every floor entry that the edit manager
				// holds when this callback runs is registered again.
				foreach( FloorPlaceInfo floor_place_info in m_edit_manager.floor_furnitures )
				{
					m_move_manager.AddFloorPlaceInfo( floor_place_info );
				}

				//倉庫のデータを更新完了後処理する。
				m_warehouse_manager.UpdateFurnitures( ( GuildRoom.Furniture[] result ) =>
				{
					//デフォルトパターンを倉庫に登録する
					if( m_edit_manager.ceiling_pattern.uid != 0 )
					{
						// Runs when the current ceiling pattern uid is not 0; the added entry
						// carries the default ceiling id with uid 0.
						m_warehouse_manager.Add( new Furniture() { id = m_default_pattern_manager.ceiling, uid = 0 } );
					}
					// The same rule applies to wall, then floor. Each check is independent, so one
					// reset can add up to three entries.
					if( m_edit_manager.wall_pattern.uid != 0 )
					{
						m_warehouse_manager.Add( new Furniture() { id = m_default_pattern_manager.wall, uid = 0 } );
					}
					if( m_edit_manager.floor_pattern.uid != 0 )
					{
						m_warehouse_manager.Add( new Furniture() { id = m_default_pattern_manager.floor, uid = 0 } );
					}

					// Runs last, inside the warehouse update callback, so a callback that never
					// fires leaves dst uncalled.
					dst();
				} );
			}, m_placement_manager, m_edit_manager );
		}
	}
}
