/*
 * A Unity component that builds the guild room farm's managers on Awake and wires them together.
 * On Start it adds a WindowFactory to its own GameObject and opens the root window. The seed,
 * text, harvest, plant and shorten managers all hold the same status manager by reference, so a
 * status change made through one is seen by the others. CreateWindow passes this client to the
 * factory, and the client's managers are only assigned in Awake, so Awake has to run first. The
 * connection counter is reset both in Awake and on destroy.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using SerializableDictionary = System.Collections.Generic.Dictionary<string, object>;

namespace GuildRoomField {
	public class UIClient : MonoBehaviour {
        // 依存管理
        private IMyDataManager m_my_data_manager;
        private IStatusManager m_status_manager;
        private IFrameManager m_frame_manager;
        private ISeedManager m_seed_manager;
        private ITextManager m_text_manager;
        private ISelectFrameManager m_select_frame_manager;
        private ISelectShorteningItemManager m_select_shortening_item_manager;
        private IHarvestManager m_harvest_manager;
        private IPlantManager m_plant_manager;
        private IShortenManager m_shorten_manager;
        private IShorteningItemManager m_shortening_item_manager;
        public IMyDataManager my_data_manager { get { return m_my_data_manager; } }
        public IStatusManager status_manager { get { return m_status_manager; } }
        public IFrameManager frame_manager { get { return m_frame_manager; } set { m_frame_manager = value; } }
        public ISeedManager seed_manager { get { return m_seed_manager; } }
        public ITextManager text_manager { get { return m_text_manager; } protected set { m_text_manager = value; } }
        public ISelectFrameManager select_frame_manager { get { return m_select_frame_manager; } }
        public ISelectShorteningItemManager select_shortening_item_manager { get { return m_select_shortening_item_manager; } }
        public IHarvestManager harvest_manager { get { return m_harvest_manager; } protected set { m_harvest_manager = value; } }
        public IPlantManager plant_manager { get { return m_plant_manager; } }
        public IShortenManager shorten_manager { get { return m_shorten_manager; } }
        public IShorteningItemManager shortening_item_manager { get { return m_shortening_item_manager; } }

        /// <summary>
        /// リソースパス
        /// </summary>
        public static readonly string kResourcePath = Module.gxp<string>(3757874587u);

		/// <summary>
		/// Every manager field starts null, so a subclass that overrides Awake must call this or
		/// assign each manager itself; otherwise the getters return null.
		/// </summary>
		protected virtual void Awake() {
            ConnectCounter.GetInstance().ResetCount();

            m_my_data_manager = new MyDataManager();

            m_status_manager = new StatusManager();
            m_status_manager.kind = 1;
            var controller = GuildRoomFarmController.instance;
            // facility_id is copied only when a GuildRoomFarmController instance exists. Otherwise
            // the status manager keeps its default value.
            if (controller != null) {
                m_status_manager.facility_id = controller.facility_id;
            }
            m_seed_manager = new SeedManager(m_status_manager, this);

            m_text_manager = new TextManager(m_status_manager);
            // どの画面でも使用するものを初期化
            m_frame_manager = new FrameManager((int)GuildRoomMining.GuildRoomFarmKind.FARM);
            m_harvest_manager = new HarvestManager(this, m_status_manager);
            m_select_frame_manager = new FrameSelectManager();
            m_harvest_manager.select_frame_manager = m_select_frame_manager;

            m_plant_manager = new PlantManager(this);
            m_plant_manager.status_manager = m_status_manager;
            m_plant_manager.select_frame_manager = m_select_frame_manager;

            m_select_shortening_item_manager = new SelectShorteningItemManager();
            m_shortening_item_manager = new ShorteningItemManager(GameConstants.GUILD_ROOM_FARM_SHORTENING_ITEM, this);
            m_shorten_manager = new ShortenManager(this);
            // The status_manager property returns the same m_status_manager object assigned above.
            m_shorten_manager.status_manager = status_manager;
            m_shorten_manager.select_frame_manager = m_select_frame_manager;
            m_shorten_manager.select_shortening_item_manager = m_select_shortening_item_manager;
        }

		private void Start () {
			CreateWindow ();
		}

		/// <summary>
		/// ウィンドウを作成します。
		/// </summary>
		public virtual void CreateWindow() {
            var window_root = gameObject;
            // AddComponent runs on every CreateWindow call, so calling it again adds another
            // WindowFactory to the same GameObject.
            var window_factory = window_root.AddComponent<WindowFactory>();
            window_factory.client = this;
			window_factory.CreateWindow( (int)WindowFactory.WindowType.root );
		}

		void OnDestroy() {
            // 接続中Countは中断時に0にする
            ConnectCounter.GetInstance().ResetCount();
        }

    } // End Of Class

} // End Of Namespace
