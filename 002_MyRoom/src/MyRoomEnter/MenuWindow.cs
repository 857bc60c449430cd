/*
 * Shows the menu for entering a room, with buttons to go to one's own room, go to another room,
 * close, and open a help book. Awake sets labels and command components. The owner then supplies
 * the room-enter manager and the go-other and close actions. Choosing one's own room asks for
 * confirmation, hides the window while dialogs are open, and destroys it once the room is entered.
 */
using System;
using UnityEngine;

namespace MyRoomEnter
{
    public class MenuWindow : UiPanelControl
    {
        [SerializeField] private UILabel m_title_label = null;
        [SerializeField] private UITextButton m_go_my_room_button = null;
        [SerializeField] private UITextButton m_go_other_room_button = null;
        [SerializeField] private UITextButton m_close_button = null;

        [SerializeField] private GameObject m_helpBookButton;
        
        private UIFocusableComponent m_focus = null;
        IRoomEnterManager m_room_enter_manager;
        private HelpBookElement m_helpBookElement = null;

        public static MenuWindow Create()
        {
            // Instantiates the prefab under the UI root and returns its MenuWindow component, so
            // Awake runs before the caller gets the instance.
            var trans = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "raidMenu/Prefab/RaidMenuWindow", true);
            return trans.GetComponent<MenuWindow>();
        }
        
        protected override void Awake()
        {
            base.Awake();
            m_title_label.text = StringTable.GetStringTable(StringTable.TableData.GO_MY_ROOM_LABEL);

            m_go_my_room_button.label_text = StringTable.GetStringTable(StringTable.TableData.GO_MY_ROOM_BUTTON);
            m_go_my_room_button.gameObject.AddComponent<ActionCommandComponent>().action = ClickGoMyRoomButton;

            m_go_other_room_button.label_text
                = StringTable.GetStringTable(StringTable.TableData.GO_OTHER_ROOM_BUTTON);
            // No action is assigned here; SetGoOtherRoomButtonCommand fills it in later and relies
            // on this component already existing.
            m_go_other_room_button.gameObject.AddComponent<ActionCommandComponent>();
            
            m_close_button .label_text= StringTable.GetStringTable(StringTable.TableData.DIALOG_CLOSE);
            // Its action comes from SetCloseButtonCommand; until that runs, the close and back-key
            // paths have no caller-supplied action.
            m_close_button.gameObject.AddComponent<ActionCommandComponent>();

            m_helpBookButton.AddComponent<ActionCommandComponent>().action = ClickHelpBook;
        }

        /// <summary>
        /// Must be called before the own-room confirmation is accepted, since
        /// ClickRoomEnterDialogYesButton dereferences this field without a check.
        /// </summary>
        public void SetRoomEnterManager(IRoomEnterManager manager)
        {
            m_room_enter_manager = manager;
        }
        
        public void SetGoOtherRoomButtonCommand(Action dst)
        {
            // Wraps the caller's action so the window destroys itself right after the action runs.
            m_go_other_room_button.GetComponent<ActionCommandComponent>().action = () =>
            {
                dst();
                Destroy(this.gameObject);
            };
        }

        public void SetCloseButtonCommand(Action dst)
        {
            m_close_button.GetComponent<ActionCommandComponent>().action = () =>
            {
                dst();
                Destroy(this.gameObject);
            };
        }

        public void SetHelpBookElement()
        {
            var helpBookData = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(UiWindowNameEnum.MyRoomEnter);
            // The help element is looked up only when invite data exists and is enabled; in every
            // other case the help button is hidden.
            if (helpBookData != null && helpBookData.Value.isEnable)
            {
                m_helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(helpBookData.Value.help_book_id);
            }

            if (m_helpBookElement == null)
            {
                m_helpBookButton.SetActive(false);
            }
        }
        
        void Start()
        {
            UpdateFocus();
        }

        void UpdateFocus()
        {
            // Destroys any earlier focus object first, so calling this again does not leave two
            // focus controllers.
            if (m_focus != null)
            {
                Destroy(m_focus.gameObject);
            }

            m_focus = UIFocusableComponent.CreateAndSetFocus(GetFocusObjects(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject);
        }

        /// <summary>
        /// UIFocusableComponentコンポーネントの子供にするゲームオブジェクトを定義する
        /// </summary>
        /// <returns>UIFocusableに登録するオブジェクト</returns>
        protected virtual GameObject[] GetFocusObjects()
        {
            return new GameObject[]
            {
                m_go_my_room_button.gameObject,
                m_go_other_room_button.gameObject,
                m_close_button.gameObject
            };
        }

        public override void OnChildClick(GameObject component)
        {
            var command_base = component.GetComponent<ButtonCommandComponent>();
            if (command_base != null) {
                command_base.Execute();
            }
        }

        /// <summary>
        /// The back key is handled as a click on the close button, so it runs the same wrapped
        /// close action.
        /// </summary>
        public override void OnBackKey()
        {
            OnChildClick(m_close_button.gameObject);
        }

        void ClickHelpBook()
        {
            if (m_helpBookElement == null)
            {
                return;
            }

            // The window stays hidden while the help content is open, and the callback shows it
            // again.
            this.gameObject.SetActive(false);

            var helpContentExec = HelpContentExec.Create((res) =>
            {
                this.gameObject.SetActive(true);
            }, m_helpBookElement);
        }
        
        public void ClickGoMyRoomButton()
        {
            YesNoWindowWithMultiMessage.Create(
                (result) =>
                {
                    if(result)
                    {
                        ClickRoomEnterDialogYesButton();
                    }
                    else
                    {
                        this.gameObject.SetActive(true);
                    }
                },
                StringTable.GetStringTable(StringTable.TableData.GO_MY_ROOM_BUTTON),
                StringTable.GetStringTable(StringTable.TableData.GO_MY_ROOM_CONFIRM),
                StringTable.GetStringTable(StringTable.TableData.DIALOG_OK),
                StringTable.GetStringTable(StringTable.TableData.DIALOG_CANCEL)
            );
            // Hidden only after the dialog is created; the No branch makes it visible again.
            this.gameObject.SetActive(false);
        }
        
        public void ClickRoomEnterDialogYesButton()
        {
            // The character id is reset to 0 before entering, which the own-room path needs.
            m_room_enter_manager.character_id = 0;
            m_room_enter_manager.EnterRoom((result) =>
                {
                    if (result != ServerApiResult.GAMEAPIRESULT_OK)
                    {
                        // On failure, the window stays alive and reappears once the message is
                        // dismissed.
                        OKWindowWithMultiMessage.Create(
                            () =>
                            {
                                this.gameObject.SetActive(true);
                            },
                            StringTable.GetStringTable(StringTable.TableData.MY_ROOM_UNLOCK_FAIL_TITLE),
                            StringTable.GetStringTable(StringTable.TableData.MY_ROOM_UNLOCK_FAIL_STATUS_BODY));
                        return;
                    }
                    
                    // Unity's overloaded bool check skips destruction if the window was already
                    // destroyed while the request was pending.
                    if (this)
                    {
                        Destroy(this.gameObject);
                    }
                }
            );
        }
    }
}
