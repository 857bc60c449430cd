/*
 * Removes the selected furniture from the edit. If its scene object exists, the piece is detached
 * from parent accessory lists; if not, the piece goes to the warehouse. It is then dropped from
 * the edit and move managers by uid, its accessories with a positive id are stored in the
 * warehouse, its list is emptied, and dst runs.
 */
using GuildRoom;
using System.Collections.Generic;

namespace GuildRoomEdit
{
	/// <summary>
	/// 削除Manager
	/// </summary>
	public class RemovalManager : IRemovalManager
	{
		/// <summary>
		/// 選択中の家具
		/// </summary>
		private Furniture m_furniture = null;
		/// <summary>
		/// 選択中の家具
		/// </summary>
		public Furniture furniture { get { return m_furniture; } set { m_furniture = value; } }

		/// <summary>
		/// 編集Manager
		/// </summary>
		private IEditManager m_edit_manager = null;
		/// <summary>
		/// 移動Manager
		/// </summary>
		private IFurnitureMoveManager m_move_manager = null;
		/// <summary>
		/// 倉庫Manager
		/// </summary>
		private IFurnitureWarehouseManager m_warehouse_manager = null;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="edit_manager">編集Manager</param>
		/// <param name="move_manager">移動Manager</param>
		/// <param name="warehouse_manager">倉庫Manager</param>
		public RemovalManager( IEditManager edit_manager, IFurnitureMoveManager move_manager, IFurnitureWarehouseManager warehouse_manager )
		{
			m_edit_manager = edit_manager;
			m_move_manager = move_manager;
			m_warehouse_manager = warehouse_manager;
		}

		/// <summary>
		/// 削除処理
		/// </summary>
		/// <param name="dst">処理完了後の移動先アクション</param>
		public void Removal( System.Action dst )
		{
			// With nothing selected, this returns before any change and dst is never invoked.
			if( m_furniture == null )
			{
				return;
			}

			FurnitureObject furniture_object = m_edit_manager.GetFurnitureObject( m_furniture.uid );

			//親の家具のアクセサリリストから取り除く
			if( furniture_object != null )
			{
				// The callback receives each Transform that
				// CommonApiBase.DoActionRecursivelyParent supplies, starting from this object's
				// transform; transforms without a FurnitureObject are skipped.
				CommonApiBase.DoActionRecursivelyParent( ( UnityEngine.Transform parent ) =>
				 {
					 FurnitureObject furniture = parent.GetComponent<FurnitureObject>();

					 if( furniture == null )
					 {
						 return;
					 }

					 int index = furniture.furniture.accessorys.FindIndex( ( Accessory accessory ) => accessory.furniture.uid == m_furniture.uid );

					 // FindIndex is repeated until it returns -1, so every entry with this uid
					 // goes; for example, two matches take two RemoveAt calls.
					 while( index >= 0 )
					 {
						 furniture.furniture.accessorys.RemoveAt( index );
						 index = furniture.furniture.accessorys.FindIndex( ( Accessory accessory ) => accessory.furniture.uid == m_furniture.uid );
					 }

				 }, furniture_object.transform );
			}
			else//オブジェクトが無い時は倉庫に登録する
			{
				m_warehouse_manager.Add( m_furniture );
			}

			m_edit_manager.RemovalFurniture( m_furniture.uid );

			m_move_manager.Remove( m_furniture.uid );

			//アクセサリを倉庫に登録する
			foreach( var accessory in m_furniture.accessorys )
			{
				// Accessories with id 0 or below are not stored in the warehouse, yet they are
				// still cleared below.
				if( accessory.furniture.id <= 0 )
				{
					continue;
				}
				
				m_warehouse_manager.Add( accessory.furniture );
			}
			//アクセサリリストをクリアする
			m_furniture.accessorys.Clear();

			// Invoked only after all steps above have run.
			dst();
		}
	}
}
