/*
 * Shows the details of one field picked on the occupation map: its name, the owning force with an
 * icon, the occupation object's name and HP, and the player count for each force, and lets the
 * player ask for a rescue. Awake wires the buttons and fixed texts. SetFieldInfo then fills the
 * per-field labels and keeps the field number, and SetRescueCommandManager and
 * SetCloseButtonCommand must be called before their buttons are pressed. A rescue request writes
 * the field number into the shared rescue command manager and hides this window behind a yes/no
 * dialog. On yes it calls Remark and then runs the close command; on cancel it shows the window
 * again.
 */
using UnityEngine;

namespace WvWMenu
{
    public class OccupationDetailWindow : UiPanelControl
    {
        private const string kRedForceIconName = "bar_r";
        private const string kBlueForceIconName = "bar_b";
        private const string kGreenForceIconName = "bar_g";

        [SerializeField]
        private UILabel m_map_name_label;

        [SerializeField]
        private UISprite m_force_icon_sprite;

        [SerializeField]
        private UILabel m_force_name_label;

        [SerializeField]
        private UILabel m_occupation_object_name_label;

        [SerializeField]
        private UILabel m_occupation_object_hp_label;

        [SerializeField]
        private UILabel m_join_force_name_label;

        [SerializeField]
        private UILabel m_join_red_count_label;

        [SerializeField]
        private UILabel m_join_blue_count_label;

        [SerializeField]
        private UILabel m_join_green_count_label;

        [SerializeField]
        private UITextButton m_rescue_button;

        [SerializeField]
        private UITextButton m_close_button;

        /// <summary>
        /// Focus handler made by UpdateFocus; it is destroyed and rebuilt rather than reused, so
        /// this holds only the latest one.
        /// </summary>
        private UIFocusableComponent m_focus;

        /// <summary>
        /// Field number kept from the last SetFieldInfo call; ClickRescueButton copies it into the
        /// rescue manager, so it stays 0 if SetFieldInfo was never called.
        /// </summary>
        private int m_field_no;

        private IRescueCommandManager m_rescue_command_manager;

        /// <summary>
        /// Instantiates the window under the UI root and returns its component; the caller fills it
        /// through the setters afterwards.
        /// </summary>
        public static OccupationDetailWindow Create()
        {
            return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH,
                                          Module.gxn<string>(283545081u)).GetComponent<OccupationDetailWindow>();
        }

        /// <summary>
        /// The close button gets an ActionCommandComponent with no action here, and
        /// SetCloseButtonCommand later looks it up by GetComponent, so that setter only works after
        /// Awake has run. The occupation object label's text set here is replaced by SetFieldInfo.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            m_rescue_button.gameObject.AddComponent<ActionCommandComponent>().action = ClickRescueButton;
            m_close_button.gameObject.AddComponent<ActionCommandComponent>();
            m_occupation_object_name_label.text = StringTable.GetStringTable(StringTable.TableData.MENU_TEXT_DETAIL_WINDOW_4);
            m_join_force_name_label.text = StringTable.GetStringTable(StringTable.TableData.MENU_TEXT_DETAIL_WINDOW_5);
            m_rescue_button.label_text = StringTable.GetStringTable(StringTable.TableData.MENU_TEXT_DETAIL_WINDOW_9);
            m_close_button.label_text = StringTable.GetStringTable(StringTable.TableData.STR_CLOSE);
        }

        public void SetRescueCommandManager(IRescueCommandManager rescue_command_manager)
        {
            m_rescue_command_manager = rescue_command_manager;
        }

        /// <summary>
        /// Fills every per-field label from the metadata, and records the field number for a later
        /// rescue request.
        /// </summary>
        public void SetFieldInfo(MapIcon.MetaData meta_data)
        {
            m_field_no = meta_data.field_info.field_no;
            // Looks up the field's display name by number; if no entry is found, the map name
            // label keeps whatever text it had.
            var target_field = GlobalResources.GLOBAL_RESOURCES.fieldData.find(meta_data.field_info.field_no);
            if (target_field != null)
            {
                m_map_name_label.text = target_field.field_jname;
            }
            // Force numbers 1, 2 and 3 each choose a force name and an icon sprite; any other
            // value gets a fixed text and leaves the sprite name as it was.
            switch (meta_data.field_info.force_no)
            {
            case 1:
                m_force_name_label.text = StringTable.GetStringTable(StringTable.TableData.MENU_TEXT_DETAIL_WINDOW_11);
                m_force_icon_sprite.spriteName = Module.gxl<string>(1959311091u);
                break;
            case 2:
                m_force_name_label.text = StringTable.GetStringTable(StringTable.TableData.MENU_TEXT_DETAIL_WINDOW_2);
                m_force_icon_sprite.spriteName = Module.gxp<string>(3262446518u);
                break;
            case 3:
                m_force_name_label.text = StringTable.GetStringTable(StringTable.TableData.MENU_TEXT_DETAIL_WINDOW_3);
                m_force_icon_sprite.spriteName = Module.gxp<string>(2125912147u);
                break;
            default:
                m_force_name_label.text = Module.gxn<string>(2524119958u);
                break;
            }
            // The icon is shown only for a force number above zero, so 0 hides it and 2 shows it.
            m_force_icon_sprite.gameObject.SetActive(meta_data.field_info.force_no > 0);
            m_occupation_object_name_label.text = meta_data.field_info.occupation_object_name;
            // The table entries act as format strings with a {0} slot, so an HP of 350 is placed
            // into the HP text, and the same is done for each force's player count.
            m_occupation_object_hp_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.MENU_TEXT_DETAIL_WINDOW_8),
                                                              meta_data.field_info.occupation_object_hp);
            m_join_red_count_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.MENU_TEXT_DETAIL_WINDOW_6),
                                                         meta_data.field_info.red_player_count);
            m_join_blue_count_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.MENU_TEXT_DETAIL_WINDOW_7),
                                                          meta_data.field_info.blue_player_count);
            m_join_green_count_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.MENU_TEXT_DETAIL_WINDOW_12),
                                                           meta_data.field_info.green_player_count);
            // The rescue button appears only when in_player is true, so rescue can be asked only
            // for the field the player is on.
            m_rescue_button.gameObject.SetActive(meta_data.in_player);
        }

        /// <summary>
        /// Fills the action of the ActionCommandComponent added in Awake; pressing close or the
        /// back key runs it.
        /// </summary>
        public void SetCloseButtonCommand(System.Action command)
        {
            m_close_button.GetComponent<ActionCommandComponent>().action = command;
        }

        /// <summary>
        /// Start runs after Awake, so the buttons used as focus targets are already set up when the
        /// focus is built.
        /// </summary>
        private void Start()
        {
            UpdateFocus();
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
            OnChildClick(m_close_button.gameObject);
        }

        /// <summary>
        /// The old focus object is destroyed before the new one is made, so two focus handlers
        /// never act on this window at once.
        /// </summary>
        private void UpdateFocus()
        {
            if (m_focus != null)
            {
                Destroy(m_focus.gameObject);
            }
            m_focus = UIFocusableComponent.CreateAndSetFocus(GetFocusObjects(),
                                                             UIFocusableComponent.OperationMode.NORMAL,
                                                             gameObject);

        }

        /// <summary>
        /// Order of focus movement: close first, then rescue. It is virtual so a subclass can
        /// change the list.
        /// </summary>
        protected virtual GameObject[] GetFocusObjects()
        {
            var focus_game_objects = new[]
            {
                m_close_button.gameObject,
                m_rescue_button.gameObject
            };
            return focus_game_objects;
        }

        public void Delete()
        {
            Destroy(gameObject);
        }

        /// <summary>
        /// The field number is set on the rescue manager before the dialog opens, so the manager
        /// already knows the target when the player answers.
        /// </summary>
        private void ClickRescueButton()
        {
            m_rescue_command_manager.field_no = m_field_no;
            // The lambda captures this local and tests it as a Unity object, which is false once
            // destroyed, so a cancel after the window is gone does not touch it.
            var game_object = this.gameObject;
            YesNoWindowWithMultiMessage.Create(delegate (bool result)
            {
                if (result)
                {
                    ClickCommandDialogYesButton();
                }
                else if (game_object)
                {
                    game_object.SetActive(true);
                }
            },
            Module.gxn<string>(1262847085u),
            GameObject.Find(GameConstants.UI_ROOT_PATH),
            StringTable.GetStringTable(StringTable.TableData.MENU_TEXT_DETAIL_WINDOW_13),
            new[]
            {
                string.Format(StringTable.GetStringTable(StringTable.TableData.MENU_TEXT_DETAIL_WINDOW_1),
                              m_map_name_label.text),
                StringTable.GetStringTable(StringTable.TableData.MENU_TEXT_DETAIL_WINDOW_14)
            },
            StringTable.GetStringTable(StringTable.TableData.MENU_TEXT_DETAIL_WINDOW_15),
            StringTable.GetStringTable(StringTable.TableData.STR_CANCEL));
            // Hidden after the dialog is made; only the cancel branch shows it again.
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Remark runs before the close command, and the close goes through OnChildClick the same
        /// way a click on the close button would.
        /// </summary>
        private void ClickCommandDialogYesButton()
        {
            m_rescue_command_manager.Remark();
            OnChildClick(m_close_button.gameObject);
        }
    }
}
