/*
 * Holds the furniture object currently chosen for editing, so the UI client and the windows
 * WindowFactory builds all read the same selection.
 */
using UnityEngine;
using GuildRoom;
using GuildRoomEdit;

namespace FurnitureControl {
    public class SelectFurnitureObjectManager : ISelectFurnitureObjectManager {
        FurnitureObject m_furniture_object;

        public SelectFurnitureObjectManager() {
        
        }

        public FurnitureObject furniture_object {
            get {
                return m_furniture_object;
            }
            set {
                m_furniture_object = value;
            }
        }
    }
}
