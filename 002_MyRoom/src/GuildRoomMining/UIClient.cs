/*
 * Builds the user interface for a guild room farm facility and the managers behind it. UIClient
 * creates and links the managers in Awake, then in Start adds a WindowFactory that is given the
 * client and asked for the root window. MiningWindow owns a MiningBarCommand, which receives the
 * factory and the managers through its setters. In Start, the window hands that command to its bar
 * list, and SetSituations turns frame situations into one bar entry each. TextManager builds
 * display strings from the string table, using the status manager's level.
 */
using UnityEngine;
using GuildRoomField;
using GuildRoom;

namespace GuildRoomMining {
    /// <summary>
    /// Window that lists one bar per frame situation and routes child clicks to each clicked
    /// object's ButtonCommandComponent.
    /// </summary>
    public class MiningWindow : UiPanelControl {
        [SerializeField]
        private UILabel m_title_label = null;

        [SerializeField]
        private UILabel m_close_button_label = null;

        [SerializeField]
        private BarListManager m_bar_list = null;

        [SerializeField]
        private GameObject m_helpBookButton = null;

        /// <summary>
        /// Created in Awake, so SetWindowFactory, SetSelectFrameManager and SetMiningManager must
        /// be called after Awake or they dereference null.
        /// </summary>
        MiningBarCommand m_bar_command = null;

        public string title_text {
            set {
                m_title_label.text = value;
            }
        }

        public bool isProcessing {
            set {
                m_isProcessing = value;
            }
        }

        private HelpBookElement m_helpBookElement = null;

        /// <summary>
        /// While true, OnChildClick ignores every click, so no button command runs during a pending
        /// operation.
        /// </summary>
        private bool m_isProcessing;

        protected override void Awake() {
            base.Awake();
            m_bar_command = new MiningBarCommand();
            m_bar_command.window_object = gameObject;
            // GetComponent returns the first MiningWindow on this object, which is normally this
            // component, so the command can call back into the window.
            m_bar_command.mining_window = gameObject.GetComponent<MiningWindow>();
            m_isProcessing = false;
            // The window holds no focus: the back key reaches it by its inputEvent.
            inputEvent += BackEvent;
        }

        public void SetWindowFactory(IWindowFactory factory) {
            m_bar_command.factory = factory;
        }

        public void SetSelectFrameManager(ISelectFrameManager select_frame_manager) {
            m_bar_command.select_frame_manager = select_frame_manager;
        }

        public void SetMiningManager(IMiningManager mining_manager) {
            m_bar_command.mining_manager = mining_manager;
        }

        /// <summary>
        /// Chooses the Tree entry for CULTIVATION and the Mine entry for every other kind. The help
        /// button is hidden when that entry is missing or disabled, or when its help book id finds
        /// nothing. This method only ever hides the button and never shows it again.
        /// </summary>
        public void SetHelpBookElement(GuildRoomFarmKind kind)
        {
            var content_invite_element = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(UiWindowNameEnum.MiningWindow_Mine);
            if (kind == GuildRoomFarmKind.CULTIVATION) {
                content_invite_element = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(UiWindowNameEnum.MiningWindow_Tree);
            }

            if(content_invite_element != null && content_invite_element.Value.isEnable)
            {
                m_helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(content_invite_element.Value.help_book_id);
                if(m_helpBookElement == null)
                {
                    m_helpBookButton.SetActive(false);
                }
            }
            else
            {
                m_helpBookButton.SetActive(false);
            }
        }

        public readonly static string kResourcePath = "Prefabs/UI/AdvancedField/GuildRoomFacility/Common/MiningWindow";
        /// <summary>
        /// Start runs after Awake, so m_bar_command already exists when the bar list receives it
        /// here.
        /// </summary>
        private void Start()
        {
            // Pressing the close button destroys the parent object, not just this window's object.
            m_close_button_label.transform.parent.gameObject.AddComponent<CloseWindowComponent>().destroy_object = transform.parent.gameObject;
            m_close_button_label.text = StringTable.GetStringTable(StringTable.TableData.COMMON_CLOSE);
            m_helpBookButton.AddComponent<ActionCommandComponent>().action = OnClickHelpBook;
            m_bar_list.bar_command = m_bar_command;
        }

        /// <summary>
        /// Every entry shares the same action_name and pairs it with the situation at the same
        /// index. For example, three situations give entries 0 to 2, with entry i holding
        /// situations[i]. Because each index is filled on its own, the backward loop gives the same
        /// result as a forward one.
        /// </summary>
        public void SetSituations(string action_name, GuildRoomField.FrameSituation[] situations) {
            MiningBar.BarMetaData[] meta_data = new MiningBar.BarMetaData[situations.Length];
            for(int i=meta_data.Length-1;i>=0;--i) {
                meta_data[i] = new MiningBar.BarMetaData() { action_name = action_name, situation = situations[i] };
            }
            // Assigning a new array replaces every bar entry at once.
            m_bar_list.meta_datas = meta_data;
        }

        /// <summary>
        /// Only clicked objects that carry a ButtonCommandComponent do anything, and nothing runs
        /// while m_isProcessing is set.
        /// </summary>
        public override void OnChildClick(GameObject component)
        {
            if(m_isProcessing)
            {
                return;
            }

            ButtonCommandComponent button_command_component = component.GetComponent<ButtonCommandComponent>();
            if(button_command_component != null)
            {
                button_command_component.Execute();
            }
        }

        /// <summary>
        /// Runs the close button's own command, so the back key behaves like pressing close.
        /// </summary>
        public override void OnBackKey()
        {
            m_close_button_label.transform.parent.gameObject.GetComponent<ButtonCommandComponent>().Execute();
        }

        /// <summary>
        /// The window is hidden while help content is shown. The callback makes it visible again
        /// whatever result it receives.
        /// </summary>
        private void OnClickHelpBook()
        {
            if(m_helpBookElement == null)
            {
                return;
            }

            this.gameObject.SetActive(false);
            HelpContentExec exec = HelpContentExec.Create((res) =>
            {
                this.gameObject.SetActive(true);
            }, m_helpBookElement);
        }
    }

    /// <summary>
    /// Supplies the display strings for the facility. Only mightiness_info depends on state, namely
    /// the current status level.
    /// </summary>
    public class TextManager : ITextManager {
        private IStatusManager m_status_manager = null;
        public TextManager(IStatusManager status_manager) {
            m_status_manager = status_manager;
        }

        public override string mightiness_info {
            get {
                // The GUILD_ROOM_MINING_INFO template receives the mightiness label as argument 0
                // and the status level as argument 1.
                return string.Format(StringTable.GetStringTable(StringTable.TableData.GUILD_ROOM_MINING_INFO), StringTable.GetStringTable(StringTable.TableData.COMMON_MIGHTINESS), m_status_manager.level);
            }
        }

        public override string action_name {
            get {
                return StringTable.GetStringTable(StringTable.TableData.GUILD_ROOM_FARM_ACTION);
            }
        }

        public override string guild_room_material_get_message {
            get {
                return StringTable.GetStringTable(StringTable.TableData.GUILD_ROOM_MATERIAL_GET);
            }
        }
    }

    /// <summary>
    /// Owns every manager for one facility scene. Others reach them through the read-only
    /// properties, while frame_manager can also be replaced from outside.
    /// </summary>
    public class UIClient : MonoBehaviour {
        private IMiningManager m_mining_manager = null;
        private ISelectFrameManager m_select_frame_manager = null;
        private ITextManager m_text_manager = null;

        public IMiningManager mining_manager {
            get {
                return m_mining_manager;
            }
        }

        public ISelectFrameManager select_frame_manager {
            get {
                return m_select_frame_manager;
            }
        }

        public IStatusManager status_manager {
            get {
                return m_status_manager;
            }
        }

        public IFrameManager frame_manager {
            get {
                return m_frame_manager;
            }
            set {
                m_frame_manager = value;
            }
        }

        public ITextManager text_manager {
            get {
                return m_text_manager;
            }
            // The protected setter lets a subclass swap in its own text manager, for example from
            // an overridden Awake.
            protected set {
                m_text_manager = value;
            }
        }

        public IShorteningItemManager shortening_item_manager {
            get {
                return m_shortening_item_manager;
            }
        }

        public ISelectShorteningItemManager select_shortening_item_manager {
            get {
                return m_select_shotening_item_manager;
            }
        }

        public GuildRoomField.IShortenManager shorten_manager {
            get {
                return m_shorten_manager;
            }
        }

        public IMyDataManager my_data_manager {
            get {
                return m_my_data_manager;
            }
        }

        private IStatusManager m_status_manager = null;
        private IFrameManager m_frame_manager = null;
        private IShorteningItemManager m_shortening_item_manager = null;
        private ISelectShorteningItemManager m_select_shotening_item_manager = null;
        private GuildRoomField.IShortenManager m_shorten_manager = null;
        private IMyDataManager m_my_data_manager = null;

        /// <summary>
        /// Order matters here. The status manager must exist, with its kind and facility_id set,
        /// before MiningManager and TextManager receive it. The select frame manager must exist
        /// before it is passed to the shorten and mining managers.
        /// </summary>
        protected virtual void Awake() {
            // The connection count is reset both when the client wakes and in OnDestroy, so one
            // facility session does not inherit another's count.
            ConnectCounter.GetInstance().ResetCount();
            m_select_frame_manager = new FrameSelectManager();
            m_status_manager = new StatusManager();
            m_my_data_manager = new MyDataManager();
            m_select_shotening_item_manager = new SelectShorteningItemManager();
            // Kind is fixed to MINING at this point, whatever kind the facility controller holds.
            m_status_manager.kind = (int)GuildRoomFarmKind.MINING;
            m_frame_manager = new FrameManager(4);

            GuildRoomFarmController c = GuildRoomFarmController.instance;
            // With no controller instance, facility_id keeps whatever value StatusManager starts
            // with.
            if(c != null) {
                m_status_manager.facility_id = c.facility_id;
            }
            m_mining_manager = new MiningManager(this, m_status_manager, new HousingStatusManager());
            m_shortening_item_manager = new ShorteningItemManager(GameConstants.GUILD_ROOM_FARM_SHORTENING_ITEM, this);
            m_shorten_manager = new GuildRoomField.ShortenManager(this);
            m_shorten_manager.select_frame_manager = m_select_frame_manager;
            m_shorten_manager.select_shortening_item_manager = m_select_shotening_item_manager;
            // The status_manager property returns m_status_manager, so this is the same instance
            // that MiningManager uses.
            m_shorten_manager.status_manager = status_manager;
            m_mining_manager.select_frame_manager = m_select_frame_manager;
            m_text_manager = new TextManager(m_status_manager);
        }

        /// <summary>
        /// Runs after Awake, so every manager is already built when the factory receives this
        /// client and creates the root window.
        /// </summary>
        void Start() {
            WindowFactory factory = this.gameObject.AddComponent<WindowFactory>();
            factory.client = this;
            factory.CreateWindow((int)WindowFactory.WindowType.root);
        }

        private void OnDestroy() {
            ConnectCounter.GetInstance().ResetCount();
        }
    }
}
