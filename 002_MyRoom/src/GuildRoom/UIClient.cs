/*
 * Builds and owns the guild room UI's manager objects and opens its first window. Awake resets the
 * connection counter and constructs every manager. It passes shared ones, namely the facility
 * selector, the production-situation selector and the authority manager, into the managers that
 * take them, then registers this GameObject with CommonApiBase. Start runs after Awake. It hands
 * this client to the WindowFactory on the same GameObject, so windows can reach the managers
 * through the read-only properties, opens window 0, then polls the authority manager in an endless
 * coroutine. OnDestroy resets the counter again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GuildRoom {
    public class UIClient : MonoBehaviour {
        #region Variable
        public static readonly string kResourcePath = "Prefabs/UI";
        
        private IGuildDataManager               m_guild_data_manager;
        private IFacilityFrameManager           m_facility_frame_manager;
        private ICanRentalFacilityManager       m_can_rental_facility_manager;
        private ISelectFacilityManager          m_select_facility_manager;
        private IGoFacilityManager              m_go_facility_manager;
        private IRentalManager                  m_rental_manager;
        /// <summary>
        /// Both this field and m_create_extension_manager use the IFrameExtensionManager interface.
        /// This one holds the CompartmentExtensionManager built on the facility selector; the other
        /// holds the FurnitureCreateExtensionManager built on the production-situation selector.
        /// </summary>
        private IFrameExtensionManager          m_compartment_extension_manager;
        private IAuthorityManager               m_authority_manager;
        private IMaterialIteamManager           m_material_item_manager;
        private IHousingStatusManager           m_status_manager;
        private IGarageFurnitureManager         m_garage_furniture_manager;
        private IProductionSituationManager     m_production_situation_manager;
        private IFurnitureCreateCategoryManager m_create_category_manager;
        private ISelectProductionSituationManager m_select_situation_manager;
        private IFurnitureTakeManager           m_furniture_take_manager;
        private IFrameExtensionManager          m_create_extension_manager;
        private IFurnitureCreateManager         m_furniture_create_manager;
        private IFurnitureSaleManager           m_furniture_sale_manager;
        private GuildRoomField.IShorteningItemManager m_shortening_item_manager;
        private IGoLayoutMapManager             m_go_layout_map_manager;
        private IAllFurnitureManager            m_all_furniture_manager;
        private IShortenManager                 m_shorten_manager;
        private ISlotLockManager                m_slot_lock_manager;
        #endregion
        #region Property
        /// <summary>
        /// The properties only return the fields, which stay null until Awake has run, so code
        /// created in Start or later sees them filled.
        /// </summary>
        public IGuildDataManager                guild_data_manager                  { get { return m_guild_data_manager; } }
        public IFacilityFrameManager            facility_frame_manager              { get { return m_facility_frame_manager; } }
        public ICanRentalFacilityManager        can_rental_facility_manager         { get { return m_can_rental_facility_manager; } }
        public ISelectFacilityManager           select_facility_manager             { get { return m_select_facility_manager; } }
        public IGoFacilityManager               go_facility_manager                 { get { return m_go_facility_manager; } }
        public IRentalManager                   rental_manager                      { get { return m_rental_manager; } }
        public IFrameExtensionManager           compartment_extension_manager       { get { return m_compartment_extension_manager; } }
        public IAuthorityManager                authority_manager                   { get { return m_authority_manager; } }
        public IMaterialIteamManager            material_item_manager               { get { return m_material_item_manager; } }
        public IHousingStatusManager            status_manager                      { get { return m_status_manager; } }
        public IGarageFurnitureManager          garage_furniture_manager            { get { return m_garage_furniture_manager; } }
        public IProductionSituationManager      production_situation_manager        { get { return m_production_situation_manager; } }
        public IFurnitureTakeManager            furniture_take_manager              { get { return m_furniture_take_manager; } }
        public IFurnitureCreateCategoryManager  create_category_manager             { get { return m_create_category_manager; } }
        public ISelectProductionSituationManager select_situation_manager           { get { return m_select_situation_manager; } }
        public IFrameExtensionManager           create_extension_manager            { get { return m_create_extension_manager; } }
        public IFurnitureCreateManager          furniture_create_manager            { get { return m_furniture_create_manager; } }
        public IFurnitureSaleManager            furniture_sale_manager              { get { return m_furniture_sale_manager; } }
        public GuildRoomField.IShorteningItemManager shortening_item_manager        { get { return m_shortening_item_manager; } }
        public IGoLayoutMapManager              go_layout_map_manager               { get { return m_go_layout_map_manager; } }
        public IAllFurnitureManager             all_furniture_manager               { get { return m_all_furniture_manager; } }
        public IShortenManager                  shorten_manager                     { get { return m_shorten_manager; } }
        public ISlotLockManager                 slot_lock_manager                   { get { return m_slot_lock_manager; } }
        #endregion

        public UIClient() {
        }

        /// <summary>
        /// Returns the GameObject the given component is attached to; Awake uses it to pass this
        /// client's own object to CommonApiBase.
        /// </summary>
        GameObject ThisGameObject(Component r_c) {
            return r_c.gameObject;
        }

        void Awake() {

            // The counter is reset before any manager is built, so counts start at zero for this
            // UI; OnDestroy resets it again.
            ConnectCounter.GetInstance().ResetCount();   // カウントリセット
            
            // マネージャー
            m_guild_data_manager = new GuildDataManager();
            m_facility_frame_manager = new FacilityFrameManager();
            m_can_rental_facility_manager = new CanRentalFacilityManager();
            m_select_facility_manager = new SelectFacilityManager();
            // The facility selector must already exist here, since both this manager and the
            // compartment extension manager receive that same instance in their constructors.
            m_go_facility_manager = new GoFacilityManager(m_select_facility_manager);
            m_rental_manager = new RentalManager();
            m_compartment_extension_manager = new CompartmentExtensionManager(m_select_facility_manager);
            // Reads the player number through PlayerController.inst.fieldPlayer, so both must
            // already be set when this Awake runs, or it throws a NullReferenceException.
            m_authority_manager = new AuthorityManager(PlayerController.inst.fieldPlayer.playerNo);
            m_material_item_manager = new MaterialItemManager(this);
            m_status_manager = new HousingStatusManager();
            m_garage_furniture_manager = new GarageFurnitureManager();
            // Built after the authority manager it receives; the furniture create manager below
            // gets this same instance together with the material item manager and this client.
            m_production_situation_manager = new ProductionSituationManager(m_authority_manager);
            m_create_category_manager = new FurnitureCreateCategoryManager();
            m_select_situation_manager = new SelectProductionSituationManager();
            m_furniture_take_manager = new FurnitureTakeManager();
            m_create_extension_manager = new FurnitureCreateExtensionManager(m_select_situation_manager);
            m_furniture_create_manager = new FurnitureCreateManager(m_material_item_manager, this, m_production_situation_manager);
            m_furniture_sale_manager = new FurnitureSaleManager(this);
            m_shortening_item_manager = new GuildRoomField.ShorteningItemManager("Prefabs/UI/ShorteningItem", this);
            m_go_layout_map_manager = new GoLayoutMapManager();
            // The furniture create, furniture take, shorten and slot lock managers are all given
            // the same production-situation selector that the create extension manager was
            // constructed with, so they share one selection instance.
            m_furniture_create_manager.select_frame_manager = m_select_situation_manager;
            m_furniture_take_manager.select_frame_manager = m_select_situation_manager;
            m_all_furniture_manager = new AllFurnitureManager(this);
            m_shorten_manager = new ShortenManager(this);
            m_shorten_manager.select_frame_manager = m_select_situation_manager;
            m_slot_lock_manager = new SlotLockManager();
            m_slot_lock_manager.select_frame_manager = m_select_situation_manager;
            // Passes this client's own GameObject to CommonApiBase.AddDeleteUIObject, after every
            // manager has been created.
            CommonApiBase.AddDeleteUIObject(ThisGameObject(this));
        }

        IEnumerator Start() {

            // Places the UI at the origin of its parent's space.
            transform.localPosition = Vector3.zero;
            // A WindowFactory must sit on the same GameObject; otherwise GetComponent returns null
            // and the next line throws.
            WindowFactory window_factory = gameObject.GetComponent<WindowFactory>();
            window_factory.client = this;
            // The client is assigned before CreateWindow(0), so the created window can already
            // reach the managers through the properties.
            window_factory.CreateWindow(0);

            // Each pass yields whatever the authority manager's Update returns, and Unity waits on
            // that value before the next call. The loop only ends when the coroutine is stopped,
            // for example when this object is destroyed or deactivated.
            while (true) {
                yield return m_authority_manager.Update();
            }

        }

        void OnDestroy() {
            // Resetting here too means this UI's counts are not carried over after it is
            // destroyed.
            ConnectCounter.GetInstance().ResetCount();   // カウントリセット
        }

    }
}
