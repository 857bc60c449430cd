/*
 * Places or clears a furniture item in one accessory slot of a pedestal, moving items between the
 * warehouse and the edited room. Callers set pedestal, accessory (the slot being edited),
 * furniture (the chosen item) and transform before calling PlacementAccessory, which reads all
 * four without null checks. The slot's previous item goes back to the warehouse and the chosen
 * item leaves it. The pedestal's accessory list is updated before the edit manager is asked to
 * place the object in the scene.
 */
using System.Collections.Generic;
using UnityEngine;
using GuildRoom;
using GuildRoomEdit;

namespace FurnitureControl {
    public class PlacementAccessoryManager : ISelectAccessoryManager, ISelectFurnitureManager, IPlacementAccessoryManager {
        IEditManager m_edit;
        IFurnitureWarehouseManager m_warehouse;
        Furniture m_pedestal;
        Accessory m_placement_info = null;
        Furniture m_placement_furniture = null;
        Transform m_location = null;

        public Transform transform {
            get {
                return m_location;
            }
            set {
                m_location = value;
            }
        }

        public Accessory accessory {
            get {
                return m_placement_info;
            }
            set {
                m_placement_info = value;
            }
        }

        public Furniture furniture {
            get {
                return m_placement_furniture;
            }
            set {
                m_placement_furniture = value;
            }
        }

        public Furniture pedestal {
            set {
                m_pedestal = value;
            }
        }

        public PlacementAccessoryManager( IEditManager edit_manager, IFurnitureWarehouseManager warehouse_manager ) {
            m_edit = edit_manager;
            m_warehouse = warehouse_manager;
        }

        public void PlacementAccessory( System.Action dst ) {
            // An id above zero means the slot already holds an item, so that item is returned to
            // the warehouse and its scene object removed before anything replaces it.
            if( m_placement_info.furniture.id > 0 ) {
                m_warehouse.Add( m_placement_info.furniture );
                m_edit.RemovalAccessoryFurniture( m_placement_info.furniture.uid );
            }
            m_warehouse.Remove( m_placement_furniture );

            // Slots are matched by placement_no, not by list position; -1 means the pedestal has
            // no entry for this slot yet.
            int accessory_index = m_pedestal.accessorys.FindIndex( x => x.placement_no == m_placement_info.placement_no );

            // An id of zero or less is the "empty" choice (WindowFactory offers one with id 0):
            // the slot entry is dropped and dst runs at once, with no placement call.
            if( m_placement_furniture.id <= 0 ) {
                if( accessory_index >= 0 ) {
                    m_pedestal.accessorys.RemoveAt( accessory_index );
                }
                m_edit.RemovalAccessoryFurniture( m_placement_info.furniture.uid );
                dst();
                return;
            }

            Accessory put_accessory = null;

            // An existing entry for the slot is updated in place; otherwise a new entry is added
            // that carries the slot number and the pedestal uid.
            if( accessory_index >= 0 ) {
                put_accessory = m_pedestal.accessorys[ accessory_index ];
                m_pedestal.accessorys[ accessory_index ].furniture = m_placement_furniture;
                m_pedestal.accessorys[ accessory_index ].parent_uid = m_pedestal.uid;
            } else {
                Accessory new_accessory = new Accessory();
                new_accessory.furniture = m_placement_furniture;
                new_accessory.placement_no = m_placement_info.placement_no;
                new_accessory.parent_uid = m_pedestal.uid;
                put_accessory = new_accessory;
                m_pedestal.accessorys.Add( put_accessory );
            }

            // dst runs only when the edit manager finishes placing the accessory at m_location.
            m_edit.PlacementAccessory( () => dst(), m_location, put_accessory );
        }
    }
}
