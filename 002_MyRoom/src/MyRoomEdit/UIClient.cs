/*
 * Wires up the My Room editor UI on Awake. It resets ConnectCounter and takes the edit, move and
 * warehouse managers, room size, owner and furniture sensor from the MyRoomEditManager singleton,
 * then builds the remaining managers around them. Finally it hands itself to the WindowFactory on
 * the same GameObject, which reads room_size_id, furniture_status_preview_info_factory and the
 * managers when it builds windows.
 */
using UnityEngine;

namespace MyRoomEdit
{
    public class UIClient : GuildRoomEdit.UIClient
    {
        private MyRoom.IStatusPreviewInfoFactory m_furniture_status_preview_info_factory;
        /// <summary>
        /// Holds 1 until Awake copies manager.room_size over it.
        /// </summary>
        private int m_room_size_id = 1;
        public int room_size_id
        {
            get
            {
                return m_room_size_id;
            }
        }
        
        public MyRoom.IStatusPreviewInfoFactory furniture_status_preview_info_factory
        {
            get
            {
                return m_furniture_status_preview_info_factory;
            }
        }

        protected override void Awake()
        {
            ConnectCounter.GetInstance().ResetCount();
            MyRoomEditManager manager = MyRoomEditManager.GetInstance();
            edit_manager = manager.edit_manager;
            furniture_move_manager = manager.move_manager;
            furniture_warehouse_manager = manager.warehouse_manager;
            m_room_size_id = manager.room_size;

            status_manager = new HousingStatusManager();
            furniture_sensor = manager.furniture_sensor;
            all_furniture_manager = new GuildRoomEdit.AllFurnitureManager(manager.edit_manager, manager.warehouse_manager);
            // This one DefaultPatternManager instance is passed to the placement, reset and clear
            // managers below, so all three share the same pattern object.
            DefaultPatternManager pattern_manager = new DefaultPatternManager();
            PlacementFurnitureManager placement_furniture_manager = new PlacementFurnitureManager(pattern_manager, manager.owner);
            reset_manager = new GuildRoomEdit.ResetManager(placement_furniture_manager, manager.edit_manager, manager.warehouse_manager, pattern_manager, manager.move_manager);
            clear_manager = new GuildRoomEdit.ClearManager(manager.warehouse_manager, manager.edit_manager, pattern_manager, manager.move_manager);
            publish_manager = new PublishManager(manager.edit_manager, manager.move_manager.grid_world);
            go_guild_room_manager = new GoMyRoomManager();
            removal_manager = new GuildRoomEdit.RemovalManager(manager.edit_manager, manager.move_manager, manager.warehouse_manager);
            m_furniture_status_preview_info_factory = new MyRoom.FurnitureStatusPreviewInfoFactory();
            select_ceiling_placement = new GuildRoomEdit.SelectPlacementManager();
            select_wall_placement = new GuildRoomEdit.SelectPlacementManager();

            CommonApiBase.AddDeleteUIObject(gameObject);

            // The WindowFactory must sit on this same GameObject, because GetComponent returns
            // null otherwise and the assignment below throws NullReferenceException.
            WindowFactory window_factory = GetComponent<WindowFactory>();
            window_factory.my_room_ui_client = this;

            // The sensor taken from the manager is left disabled once setup finishes.
            furniture_sensor.enabled = false;
        }

        public static readonly string kResourcePath = "UI/Prefab/MyRoomUIClient";
    }
}
