/*
 * Applies a chosen location bar: Execute reads the bar's metadata, hands its transform and
 * accessory to the selection and rotation managers, and then enables or greys out the placement
 * and rotation buttons. The managers, buttons, labels and remaining amount are injected through
 * write-only setters before Execute runs. Both managers must be set first, because Execute
 * dereferences them, while buttons and labels may stay null and are then skipped. is_selected and
 * is_empty read back the state Execute left in the selection manager.
 */
using UnityEngine;


namespace FurnitureControl
{
	public class LocationBarCommand : IBarCommand
	{
        private ISelectAccessoryManager m_select_accessory_manager;
        private IRotateAccessoryManager m_rotate_accessory_manager;
        private UIButton m_placement_button;
        private UILabel m_placement_button_label;
        private UIButton m_rotation_button;
        private UILabel m_rotation_button_label;
        /// <summary>
        /// Remaining amount pushed in by the window; while positive it also allows placement on an
        /// empty location.
        /// </summary>
        private int m_rest_amount;

        public LocationBarCommand()
        { }

        public ISelectAccessoryManager select_accessory_manager
        {
            set
            {
                m_select_accessory_manager = value;
            }
        }

        public IRotateAccessoryManager rotate_accessory_manager
        {
            set
            {
                m_rotate_accessory_manager = value;
            }
        }

        public bool is_selected
        {
            get
            {
                // True once Execute has stored a location transform; the window clears it to null
                // when the manager is injected.
                return m_select_accessory_manager.transform != null;
            }
        }

        public bool is_empty
        {
            get
            {
                // An id of zero or less marks an empty location, matching the id 0 the window
                // gives every slot without saved furniture.
                return m_select_accessory_manager.accessory.furniture.id <= 0;
            }
        }

        public UIButton placement_buttom
        {
            set
            {
                m_placement_button = value;
            }
        }

        public UILabel placement_buttom_label
        {
            set
            {
                m_placement_button_label = value;
            }
        }

        public UIButton rotation_buttom
        {
            set
            {
                m_rotation_button = value;
            }
        }

        public UILabel rotation_buttom_label
        {
            set
            {
                m_rotation_button_label = value;
            }
        }

        public int rest_amount
        {
            set
            {
                m_rest_amount = value;
            }
        }

        public void Execute(BarBase bar)
        {
            // Only LocationBar.BarMetaData is expected here; any other metadata type makes this
            // cast throw InvalidCastException.
            var meta_data = (LocationBar.BarMetaData)bar.MetaData;

            m_select_accessory_manager.transform = meta_data.transform;

            m_select_accessory_manager.accessory = meta_data.accessory;

            m_rotate_accessory_manager.accessory = meta_data.accessory;

            // Placement is allowed on an occupied slot or while pieces remain: id 0 with rest 0
            // gives false, id 0 with rest 2 gives true, and id 5 with rest 0 gives true.
            var is_placement = meta_data.accessory.furniture.id > 0 || m_rest_amount > 0;

            if (m_placement_button != null)
            {
                m_placement_button.isEnabled = is_placement;
            }

            if (m_placement_button_label != null)
            {
                m_placement_button_label.color = is_placement ? Color.white : Color.gray;
            }

            // Rotation needs furniture already at the location, whatever the remaining amount.
            var is_rotate = meta_data.accessory.furniture.id > 0;

            if (m_rotation_button != null)
            {
                m_rotation_button.isEnabled = is_rotate;
            }

            if (m_rotation_button_label != null)
            {
                m_rotation_button_label.color = is_rotate ? Color.white : Color.gray;
            }
        }
    }
}
