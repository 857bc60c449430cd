/*
 * Opens each step of the furniture-edit flow by a numeric window type, reading shared state from
 * the UIClient set through client. Each window's callback calls CreateWindow again, so the flow
 * runs as a loop: 0 is the edit window, 1 moves the furniture, 2 confirms removal, 3 reports after
 * removal and closes, 4 shows accessory slots, 5 picks an item for a slot, and 6 warns that a
 * count was exceeded. Most paths lead back to window 0, and any other type number opens nothing.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using GuildRoom;
using GuildRoomEdit;

namespace FurnitureControl {
    public class WindowFactory : MonoBehaviour, IWindowFactory {
        UIClient m_client;

        public WindowFactory() {

        }

        public UIClient client {
            set {
                m_client = value;
            }
        }

        public void CreateWindow( int window_type ) {
            switch( window_type ) {
            case 0: {
                    // The edit window receives this factory so its buttons can open the other
                    // window types.
                    FurnitureEditWindow window = CommonApiBase.CreateUi( gameObject, GameConstants.UI_ROOT_PATH, FurnitureEditWindow.kResourcePath, false ).GetComponent<FurnitureEditWindow>();
                    window.SetWindowFactory( this );
                    window.SetFurniture( m_client.select_furniture_manager.furniture_object );
                }
                break;

            case 1: {
                    FurnitureMovementUI furniture_movement_ui = FurnitureMovementUI.Create();
                    // The placement result is ignored; the edit window reopens whatever the
                    // outcome.
                    furniture_movement_ui.MovementSrart( (placement_result) => {
                        CreateWindow( 0 );
                    },
                    m_client.select_furniture_manager.furniture_object.furniture,
                    m_client.edit_manager,
                    m_client.move_manager );
                }
                break;

            case 2: {
                    // With no furniture element, the detail line is an empty string instead of the
                    // formatted name.
                    FurnitureElement element = m_client.select_furniture_manager.furniture_object.furniture.furniture_element;

                    string message = element != null ?
                        string.Format( StringTable.GetStringTable( StringTable.TableData.kFurnitureEdit_Message_RemovalFurniture ), element.name ) : string.Empty;

                    YesNoWindowWithMultiMessage.Create( ( result ) => {
                        if( result ) {
                            // The removal target is copied from the selection at confirmation
                            // time; window 3 later reads it back from removal_manager.
                            m_client.removal_manager.furniture = m_client.select_furniture_manager.furniture_object.furniture;
                            m_client.removal_manager.Removal( () => {
                                CreateWindow( 3 );
                            } );
                        } else {
                            CreateWindow( 0 );
                        }
                    },
                    StringTable.GetStringTable( StringTable.TableData.kFurnitureEdit_Message_CanceledFurniture ),
                    message,
                    StringTable.GetStringTable( StringTable.TableData.kFurnitureEdit_Message_Yes ),
                    StringTable.GetStringTable( StringTable.TableData.kFurnitureEdit_Message_No ) );
                }
                break;

            case 3: {
                    // Reads the furniture that case 2 set on removal_manager, not the current
                    // selection.
                    FurnitureElement element = m_client.removal_manager.furniture.furniture_element;

                    string message = element != null ?
                        string.Format( StringTable.GetStringTable( StringTable.TableData.kFurnitureEdit_Message_OverwriteAceessory ), element.name ) : string.Empty;

                    // OK closes the flow through CloseButtonCommand on the factory's game object
                    // instead of returning to window 0.
                    OKWindowWithMultiMessage.Create( () => {
                        CloseButtonCommand close = new CloseButtonCommand( gameObject );
                        close.Execute();
                    },
                    StringTable.GetStringTable( StringTable.TableData.kFurnitureEdit_Message_NotSelectFurniture ),
                    message );
                }
                break;

            case 4: {
                    LocationWindow window = CommonApiBase.CreateUi( gameObject, GameConstants.UI_ROOT_PATH, LocationWindow.kResourcePath, false ).GetComponent<LocationWindow>();
                    window.SetWindowFactory( this );
                    window.SetSelectAccessoryManager( m_client.placement_accessory_manager );
                    window.SetRotateAccessoryManager( m_client.rotate_accessory_manager );
                    // The remaining floor placement count is computed from floor_obj_max, which
                    // UIClient.Start loads before the first window opens.
                    window.SetFurniture( m_client.select_furniture_manager.furniture_object,
                        m_client.edit_manager.GetRestFloorFurniturePlacementCount( m_client.status_manager.status.floor_obj_max ) );
                }
                break;

            case 5: {
                    SelectFurnitureWindow window = CommonApiBase.CreateUi( gameObject, GameConstants.UI_ROOT_PATH, SelectFurnitureWindow.kResourcePath, false ).GetComponent<SelectFurnitureWindow>();
                    window.title_label_text = StringTable.GetStringTable( StringTable.TableData.kFurnitureEdit_SelectFurnitureWindow_Title );
                    List<Furniture> furnitures = new List<Furniture>();
                    // The leading entry with id 0 is the "empty" choice; PlacementAccessoryManager
                    // treats an id of zero or less as clearing the slot.
                    furnitures.Add( new Furniture() { id = 0, uid = 0 } );
                    // Only warehouse items whose element has on_pedestal set are offered.
                    furnitures.AddRange( m_client.warehouse_manager.FindAll( element => element.on_pedestal ) );
                    window.SetFurnitures( furnitures.ToArray() );
                    // Cancel returns to the slot window 4; confirm places the selected item and
                    // reopens window 0 once placement completes.
                    window.call_back = ( result ) => {
                              if( result ) {
                                  m_client.placement_accessory_manager.furniture = window.select_furniture;
                            
                                  m_client.placement_accessory_manager.PlacementAccessory( () => {
                                      CreateWindow( 0 );
                                  } );
                              } else {
                                  CreateWindow( 4 );
                              }
                          };
                }
                break;

            case 6: {
                    // Both texts come from the string table, and OK returns to the edit window.
                    OKWindowWithMultiMessage.Create( () => {
                        CreateWindow( 0 );
                    }, 
                    StringTable.GetStringTable( StringTable.TableData.kFurnitureEdit_Message_ExceedNumFurniture ),
                    StringTable.GetStringTable( StringTable.TableData.kFurnitureEdit_Message_CannotExceed ) );
                }
                break;
            }
        }
    }
}
