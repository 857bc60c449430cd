/*
 * Holds one lazily created instance carrying the room context (owner, room size, field number,
 * layout flag) and the edit, warehouse, move, sensor and converter objects that the entry tasks
 * install. SetRoomInfo fills the context from the owner's base info. Clear resets only the context
 * and leaves the installed objects in place.
 */
namespace MyRoomEdit
{

	public class MyRoomEditManager
	{
		static MyRoomEditManager static_instance = null;

		public static MyRoomEditManager GetInstance()
		{
			if (static_instance is null)
				static_instance = new MyRoomEditManager();
			return static_instance;
		}

		/// <summary>
		/// マイルーム情報から取得するマップの地形.
		/// </summary>
		private int m_field_no;

		/// <summary>
		/// メンバ情報から取得するユーザを決定する情報.
		/// </summary>
		private int m_owner;

		/// <summary>
		/// マイルーム情報から取得する部屋サイズ.
		/// </summary>
		private int m_room_size;

		/// <summary>
		/// レイアウトルームフラグ
		/// </summary>
		private bool m_is_layout_room;

		public int room_size => m_room_size;

		public int owner => m_owner;

		public bool is_layout_room => m_is_layout_room;

		private MyRoomEditManager()
		{ }

		public UnityEngine.Coroutine SetRoomInfo(System.Action dst, int character_id, bool is_layout_room)
		{
			m_owner = character_id;
			m_is_layout_room = is_layout_room;
			// Owner and layout flag are set at once, but room size and field number change only in
			// the callback and only when a type record is found; otherwise they keep their earlier
			// values, and dst runs either way.
			return CommonApi.GetMyRoomBaseInfo((result, my_room_base_info) =>
			{
				var record = GlobalResources.GLOBAL_RESOURCES.myRoomTypeData.Find(my_room_base_info.MyRoomType);
				if (record != null)
				{
					m_room_size = record.room_size_id;
					// The layout room is the type's edit field; a visit is its own field.
					if (is_layout_room)
					{
						m_field_no = record.edit_field_id;
					}
					else
					{
						m_field_no = record.field_id;
					}
				}
				dst();
			}, character_id);
		}

		public bool IsMyRoom(int field_no)
		{
			// After Clear the field number is 0, so IsMyRoom(0) returns true until SetRoomInfo
			// finds a record.
			return m_field_no == field_no;
		}

		public void Clear()
		{
			m_field_no = 0;
			m_owner = 0;
			m_room_size = 0;
			m_is_layout_room = false;
		}


		public GuildRoomEdit.IEditManager edit_manager
		{
			get;
			set;
		}
		public GuildRoomEdit.IFurnitureWarehouseManager warehouse_manager
		{
			get;
			set;
		}
		public GuildRoomEdit.IFurnitureMoveManager move_manager
		{
			get;
			set;
		}
		public FurnitureControl.FurnitureSensor furniture_sensor
		{
			get;
			set;
		}
		public Grid3DConverter converter
		{
			get;
			set;
		}
	}

}
