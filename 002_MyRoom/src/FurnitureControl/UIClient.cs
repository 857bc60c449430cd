/*
 * Unity component that runs the furniture-edit UI session and holds the managers its windows
 * share, which a builder assigns before Start runs. On start it resets the connection counter,
 * wires the rotation manager to the edit manager with a 90-degree step, and waits for the housing
 * status update. It then adds a WindowFactory and opens the main edit window. SetFurnitureObject
 * keeps the selection and the accessory pedestal on the same piece. On destroy it re-enables the
 * furniture sensor, if one was set, and resets the counter again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GuildRoomEdit;
using GuildRoom;

namespace FurnitureControl {
	public class UIClient : MonoBehaviour {
		ISelectFurnitureObjectManager m_select_furniture_manager = null;
		IRemovalManager m_removal_manager = null;
		IEditManager m_edit_manager = null;
		IFurnitureMoveManager m_move_manager = null;
		IFurnitureWarehouseManager m_warehouse_manager = null;
		IPlacementAccessoryManager m_placement_accessory_manager = null;
		FurnitureSensor m_furniture_sensor = null;
		IHousingStatusManager m_status_manager = null;
		IRotateAccessoryManager m_rotate_accessory_manager = null;

        public UIClient() {
        
        }

        /// <summary>
        /// Instantiates the UIClient prefab under the UI root path; every manager stays null until
        /// a builder assigns it.
        /// </summary>
        public static UIClient Create() {
            return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "UIClient", false).GetComponent<UIClient>();
        }

        public ISelectFurnitureObjectManager select_furniture_manager {
            get {
                return m_select_furniture_manager;
            }
            set {
                m_select_furniture_manager = value;
            }
        }
        
        public IRemovalManager removal_manager {
            get {
                return m_removal_manager;
            }
            set {
                m_removal_manager = value;
            }
        }

        public IEditManager edit_manager {
            get {
                return m_edit_manager;
            }
            set {
                m_edit_manager = value;
            }
        }

        public IFurnitureMoveManager move_manager {
            get {
                return m_move_manager;
            }
            set {
                m_move_manager = value;
            }
        }
        
		public IFurnitureWarehouseManager warehouse_manager {
			get {
				return m_warehouse_manager;
			}
			set {
				m_warehouse_manager = value;
			}
		}

		public IPlacementAccessoryManager placement_accessory_manager {
			get {
				return m_placement_accessory_manager;
			}
			set {
				m_placement_accessory_manager = value;
			}
		}

		public IHousingStatusManager status_manager {
			get {
				return m_status_manager;
			}
			set {
				m_status_manager = value;
			}
		}

        public IRotateAccessoryManager rotate_accessory_manager {
            get {
                return m_rotate_accessory_manager;
            }
            set {
                m_rotate_accessory_manager = value;
            }
        }

        /// <summary>
        /// Write-only; OnDestroy reads it to re-enable the sensor.
        /// </summary>
        public FurnitureSensor furniture_sensor {
			set {
				m_furniture_sensor = value;
			}
		}

		/// <summary>
		/// Selection and pedestal are set together, so accessory placement edits the accessory list
		/// of the furniture shown in the windows.
		/// </summary>
		public void SetFurnitureObject( FurnitureObject furniture_object ) {
			m_select_furniture_manager.furniture_object = furniture_object;
			m_placement_accessory_manager.pedestal = furniture_object.furniture;
		}
        
        IEnumerator Start() {
			ConnectCounter.GetInstance().ResetCount();
			m_rotate_accessory_manager.edit_manager = m_edit_manager;
			m_rotate_accessory_manager.angle = 90;
            // Windows open only after this yields, since window 4 reads status.floor_obj_max; the
            // callback itself does nothing.
            yield return m_status_manager.UpdateHousingStatus(() => {
            });
            // The factory is added as a component on this same game object and receives this
            // client so its windows can reach the shared managers.
            WindowFactory window_factory = gameObject.AddComponent<WindowFactory>();
            window_factory.client = this;
			window_factory.CreateWindow(0);
		}
		
		void OnDestroy() {
			if (m_furniture_sensor != null) {
				m_furniture_sensor.enabled = true;
			}
			ConnectCounter.GetInstance().ResetCount();
		}
	}
}
