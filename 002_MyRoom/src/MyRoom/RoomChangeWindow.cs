/*
 * Implements a confirmation window for switching to a chosen room, plus a director that assembles
 * it through a builder in a fixed order. SetRoom stores the room id on the room-change manager and
 * fills the name and description from the global room type data. It enables the change button only
 * for a room not already in use. Pressing change hides the window behind a yes/no dialog. A yes
 * calls the room-change manager and shows the result in an OK dialog; on success the window is
 * destroyed and the room is entered through the room-enter manager, otherwise the window is shown
 * again.
 */
using System;
using UnityEngine;

namespace MyRoom
{
    public class RoomChangeWindowDirector
    {
        public RoomChangeWindowDirector()
        {
        }

        /// <summary>
        /// Order matters here: the window must exist before any setter runs, and the managers must
        /// be set before SetRoom, because SetRoom writes the room id into the room-change manager.
        /// </summary>
        public RoomChangeWindow Create(IRoomChangeWindowBuilder builder)
        {
            builder.CreateWindow();
            builder.SetRoomChangeManager();
            builder.SetRoomEnterManager();
            builder.SetRoom();
            builder.SetCancelButtonCommand();
            return builder.GetWindow();
        }
    }

    public class RoomChangeWindow : UiPanelControl
    {
        [SerializeField] private UILabel m_title_label;
        [SerializeField] private UILabel m_room_name_label;
        [SerializeField] private UILabel m_description_label;
        [SerializeField] private UITextButton m_change_button;
        [SerializeField] private UITextButton m_cancel_button;
        [SerializeField] private Collider m_drag_collider;

        private UIFocusableComponent m_focus;
        private IRoomChangeManager m_room_change_manager;
        private MyRoomEnter.IRoomEnterManager m_room_enter_manager;

        public RoomChangeWindow()
        {
        }

        public static RoomChangeWindow Create()
        {
            return CommonApiBase
                .CreateUi(GameConstants.UI_ROOT_PATH, "Prefabs/MyRoom/RoomChangeWindow.prefab")
                .GetComponent<RoomChangeWindow>();
        }

        protected override void Awake()
        {
            base.Awake();

            m_title_label.text =
                StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_FILE_5148);
            m_room_name_label.text = string.Empty;
            m_description_label.text = string.Empty;
            // The change button's action is fixed here, while the cancel button only gets an empty
            // component that SetCancelButtonCommand fills in later.
            m_change_button.gameObject.AddComponent<ActionCommandComponent>().action = ClickChangeButton;
            m_change_button.label_text =
                StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_FILE_5158);

            m_cancel_button.gameObject.AddComponent<ActionCommandComponent>();
            m_cancel_button.label_text = StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_FILE_2);

            // Stays disabled until SetRoom confirms that the chosen room is not the one in use.
            m_change_button.is_enabled = false;
        }

        public void SetRoomChangeManager(IRoomChangeManager manager)
        {
            m_room_change_manager = manager;
        }

        public void SetRoomEnterManager(MyRoomEnter.IRoomEnterManager manager)
        {
            m_room_enter_manager = manager;
        }

        public void SetRoom(RoomBar.BarMetaData meta_data)
        {
            // Requires SetRoomChangeManager to have run first, since the id is kept on that
            // manager for the later ChangeStart call.
            m_room_change_manager.room_id = meta_data.id;

            var type = GlobalResources.GLOBAL_RESOURCES.myRoomTypeData.Find(meta_data.id);
            
            // If the id has no type entry, the name and description keep their earlier text, which
            // is empty right after Awake.
            if(type != null)
            {
                m_room_name_label.text = type.type_name;
                m_description_label.text = type.description;
            }
            // For example, a bar whose is_using is true leaves the button disabled, so the current
            // room cannot be chosen again.
            m_change_button.is_enabled = !meta_data.is_using;
        }

        public void SetCancelButtonCommand(Action dst)
        {
            // Cancel runs the caller's callback first and then destroys the window.
            m_cancel_button.GetComponent<ActionCommandComponent>().action = () =>
            {
                dst();
                Destroy(gameObject);
            };
        }

        private void Start()
        {
            UpdateFocus();
        }

        private void UpdateFocus()
        {
            if (m_focus != null)
            {
                Destroy(m_focus.gameObject);
            }
            m_focus = UIFocusableComponent.CreateAndSetFocus(GetFocusObjects(), UIFocusableComponent.OperationMode.NORMAL, gameObject);
        }

        protected virtual GameObject[] GetFocusObjects()
        {
            // Focus moves through the drag area, the change button and the cancel button, in that
            // order.
            return new[]
            {
                m_drag_collider.gameObject,
                m_change_button.gameObject,
                m_cancel_button.gameObject
            };
        }

        public override void OnChildClick(GameObject component)
        {
            var button_command = component.GetComponent<ButtonCommandComponent>();
            if (button_command != null)
            {
                button_command.Execute();
            }
        }

        public override void OnBackKey()
        {
            // Back acts as cancel, so it also destroys the window after the cancel callback.
            OnChildClick(m_cancel_button.gameObject);
        }

        private void ClickChangeButton()
        {
            // The window is hidden rather than destroyed while the dialog is open, so a No answer
            // can simply reactivate it.
            gameObject.SetActive(false);

            YesNoWindowWithMultiMessage.Create(
                (result) =>
                {
                    if (result)
                    {
                        ClickRoomChangeDialogYesButton();
                    }
                    else
                    {
                        gameObject.SetActive(true);
                    }
                },
                string.Empty,
                GameObject.Find(GameConstants.UI_ROOT_PATH),
                StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_FILE_5159),
                new[] {
                    m_room_name_label.text,
                    StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_FILE_5160),
                    StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_FILE_5197)
                },
                StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_FILE_11),
                StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_FILE_12)
                );
        }

        private void ClickRoomChangeDialogYesButton()
        {
            // The GameObject is captured so the later callbacks can test it with Unity's
            // overloaded bool conversion. That test is false if the object was destroyed while the
            // server call or the dialog was pending.
            var game_object = gameObject;
            m_room_change_manager.ChangeStart(result =>
            {
                // The message defaults to entry 5162 and is replaced by entry 5161 only when the
                // result is GAMEAPIRESULT_OK; the room name is shown above it either way.
                var message = StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_FILE_5162);
                if (result == ServerApiResult.GAMEAPIRESULT_OK)
                {
                    message = StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_FILE_5161);
                }

                OKWindowWithMultiMessage.Create(() =>
                {
                    // On success the window is destroyed before the room is entered, and the
                    // result of that enter call is ignored; any other result brings the hidden
                    // window back for another try.
                    if (result == ServerApiResult.GAMEAPIRESULT_OK)
                    {
                        if(game_object){ 
                            Destroy(game_object); 
                        }
                        m_room_enter_manager.EnterRoom(server_api_result => {});
                    }
                    else
                    {
                        if(game_object){ 
                            game_object.SetActive(true); 
                        }
                    }
                },
                string.Empty,
                GameObject.Find(GameConstants.UI_ROOT_PATH),
                StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_FILE_5159),
                new[] {
                    m_room_name_label.text,
                    message
                },
                StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_FILE_10)
                );
            });
        }
    }
}
