/*
 * Backs one row of the avatar recycle list with a BarMetaData record: assigning MetaData links the
 * record to this row's GameObject and shows the matching item's name and icon, or a blank
 * placeholder when no item is found. IsSelected only recolours the row. Update then compares the
 * flag with the previous frame's value and fires the record's callbacks once per change.
 */
using UnityEngine;

public class AvatarRecycle2AvatarBar : BarBase {

    /// <summary>
    /// Per-row record handed in through MetaData; bar is filled by the setter, not by the
    /// constructors.
    /// </summary>
    public class BarMetaData {

        public AvatarRecycle2Manager.MaterialItemInfo item_info;
        public GameObject bar;
        public GenericCallBack<BarMetaData> event_receiver_active;
        public GenericCallBack<BarMetaData> event_receiver_inactive;

        /// <summary>
        /// The zero item info makes a blank row.
        /// </summary>
        public BarMetaData() {
            item_info = new AvatarRecycle2Manager.MaterialItemInfo(0, 0, 0, AvatarRecycle2Manager.ListBoxFilter.eALL_ONLY);
            bar = null;
            event_receiver_active = null;
            event_receiver_inactive = null;
        }

        /// <summary>
        /// Copies references only.
        /// </summary>
        public BarMetaData(BarMetaData other_data) {
            item_info = other_data.item_info;
            bar = other_data.bar;
            event_receiver_active = other_data.event_receiver_active;
            event_receiver_inactive = other_data.event_receiver_inactive;
        }

        /// <summary>
        /// Leaves event_receiver_inactive null, so a row built this way reports only selection,
        /// never deselection.
        /// </summary>
        public BarMetaData (AvatarRecycle2Manager.MaterialItemInfo item_info, GenericCallBack<BarMetaData> event_receiver_active) {
            this.item_info = item_info;
            bar = null;
            this.event_receiver_active = event_receiver_active;
        }

        public BarMetaData(AvatarRecycle2Manager.MaterialItemInfo item_info, GenericCallBack<BarMetaData> event_receiver_active, GenericCallBack<BarMetaData> event_receiver_inactive) {
            this.item_info = item_info;
            bar = null;
            this.event_receiver_active = event_receiver_active;
            this.event_receiver_inactive = event_receiver_inactive;
        }
    }

    private BarMetaData      m_meta_data = null;
    [SerializeField]
    private ItemBarBase      m_item_bar = null;
    private bool             m_is_selected;
    private bool             m_old_selected;

    public override object MetaData {
        get {
            return m_meta_data;
        }
        set {
            // The cast throws if value is not a BarMetaData; null is accepted and shows the
            // placeholder.
            m_meta_data = (BarMetaData)value;
            ItemElement item_element = null;
            if (m_meta_data != null) {
                // Lets the callback receivers reach this row's GameObject from the record they are
                // passed.
                m_meta_data.bar = gameObject;
                item_element = GlobalResources.GLOBAL_RESOURCES.itemData.find (m_meta_data.item_info.item_no);
            }
            if (item_element != null) {
                m_item_bar.NameLabel.text = item_element.jpName;
                m_item_bar.SetItemIcon(item_element);
            } else {
                // バーを更新中なので、ダミーを表示
                m_item_bar.NameLabel.text = string.Empty;
                m_item_bar.SetNonAvatarIcon();
            }
        }
    }

    public ItemElement ItemElement {
        get {
            if (m_meta_data == null) {
                return null;
            } else {
                // Looked up again on each read rather than cached, so it follows any later change
                // to item_info.
                return GlobalResources.GLOBAL_RESOURCES.itemData.find(m_meta_data.item_info.item_no);
            }
        }
    }

    public override bool IsSelected {
        get {
            return m_is_selected;
        }
        set {
            // Callbacks are not fired here; Update fires them on the next frame after the flag
            // changes.
            m_is_selected = value;
            if (value) {
                m_item_bar.ChangeSelectColor ();
            } else {
                m_item_bar.ChangeNormalColor ();
            }
        }
    }

    private void Awake() {
        m_item_bar.NameLabel.text = string.Empty;
    }

    public void Update() {
        if (m_is_selected != m_old_selected) {
            // The inactive callback also requires event_receiver_active to be set; without it
            // neither callback fires.
            if (m_meta_data != null && m_meta_data.event_receiver_active != null) {
                if (m_is_selected) {
                    m_meta_data.event_receiver_active.CallBackFunction(m_meta_data);
                } else if (m_meta_data.event_receiver_inactive != null) {
                    m_meta_data.event_receiver_inactive.CallBackFunction (m_meta_data);
                }
            }
        }
        // Stored every frame, so each change fires at most once. Selecting and then deselecting
        // within one frame fires nothing.
        m_old_selected = m_is_selected;
    }

    public bool IsEmpty () {
        if (m_meta_data == null) {
            return true;
        }
        // An item number of 0 counts as empty even when metadata is set.
        if (m_meta_data.item_info.item_no == 0) {
            return true;
        }
        return false;
    }
}
