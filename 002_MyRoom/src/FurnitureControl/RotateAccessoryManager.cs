/*
 * Turns the current accessory by a fixed step around the vertical axis. The new angle is stored on
 * the accessory and applied to its scene object, which is found through the edit manager;
 * edit_manager, accessory and angle must be set before RotateAccessory.
 */
using UnityEngine;
using GuildRoom;
using GuildRoomEdit;

namespace FurnitureControl {
    public class RotateAccessoryManager : IRotateAccessoryManager {
        IEditManager m_edit_manager;
        Accessory m_accessory;
        int m_angle;

        public RotateAccessoryManager() {

        }

        public IEditManager edit_manager {
            set {
                m_edit_manager = value;
            }
        }

        public Accessory accessory {
            set {
                m_accessory = value;
            }
        }

        public int angle {
            set {
                m_angle = value;
            }
        }

        public void RotateAccessory() {
            if( m_accessory != null ) {
                int angle = m_accessory.angle;
                // Wraps the sum into 0–359 for non-negative inputs, e.g. 270 + 90 gives 0.
                angle = ( angle + m_angle ) % 360;
                m_accessory.angle = angle;

                FurnitureObject furniture_object = m_edit_manager.GetFurnitureObject( m_accessory.furniture.uid );
                if( furniture_object != null ) {
                    // The rotation is set absolutely from the stored angle rather than added to
                    // the object's current rotation.
                    furniture_object.transform.localRotation = Quaternion.identity * Quaternion.AngleAxis( angle, Vector3.up );
                }
            }
        }
    }
}
