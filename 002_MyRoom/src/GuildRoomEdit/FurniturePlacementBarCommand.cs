/*
 * Handles a tap on a placement bar. It selects the add window for the bar's category, points the
 * edit camera at the placement slot, copies the bar's label into the given label and records the
 * slot number. The window component, label and selection manager come in through the constructor
 * and are updated on each Execute.
 */
using UnityEngine;

namespace GuildRoomEdit
{
	public class FurniturePlacementBarCommand : IBarCommand
    {
        UnityEngine.Camera m_camera;
        UILabel m_label;
        ChangeWindowComponent m_placement_button_command;
        ISelectPlacementManager m_select_placement_manager;

        public FurniturePlacementBarCommand(UnityEngine.Camera camera, UILabel label, ChangeWindowComponent placement_button_command, ISelectPlacementManager select_placement_manager)
        {
            m_camera = camera;
            m_label = label;
            m_placement_button_command = placement_button_command;
            m_select_placement_manager = select_placement_manager;
        }

        public virtual void Execute(BarBase bar)
        {
            FurniturePlacementBar.BarMetaData meta_data = (FurniturePlacementBar.BarMetaData)bar.GetComponent<FurniturePlacementBar>().MetaData;
            // The placement record is looked up by slot number together with the category passed
            // as a byte, so the same number can refer to different slots for walls and ceilings.
            FurniturePlacementElement elem = GlobalResources.GLOBAL_RESOURCES.furniturePlacementData.Find(meta_data.place_info.placement_no, (byte)meta_data.category);

            Vector3 position = Vector3.zero;
            var category = meta_data.category;
            if (category == FurnitureData.PlacementCategory.WALL)
            {
                // Only the next window type is set here. Any category other than wall or ceiling
                // leaves the previous value unchanged.
                m_placement_button_command.next_window_type = (int)IWindowFactory.Create.WallFurnitureAddWindow;
            }
            else if (category == FurnitureData.PlacementCategory.CEILING)
            {
                m_placement_button_command.next_window_type = (int)IWindowFactory.Create.CeilingFurnitureAddWindow;
            }

            // Without a placement record the camera is not moved, but the label and selection
            // below are still updated.
            if (elem != null)
            {
                m_camera.fieldOfView = 60f;
                m_camera.transform.position = elem.camera_position;
                position = elem.position;
                // The look target is set to the camera's own height, so LookAt gives only a
                // horizontal heading.
                position.y = m_camera.transform.position.y;
                m_camera.transform.LookAt(position);
                // Keeps the yaw from LookAt, replaces the pitch with the configured angle and
                // clears the roll. Calling LookAt first is what supplies that yaw.
                m_camera.transform.eulerAngles = new Vector3(elem.camera_rotate_x, m_camera.transform.eulerAngles.y, 0);
            }

            m_label.text = bar.GetComponent<FurniturePlacementBar>().name_label_text;
            m_select_placement_manager.placement_no = meta_data.place_info.placement_no;
        }
    }
}
