/*
 * Builds and runs the occupation map window. A director drives a builder through a fixed order of
 * setup calls. The window shows a title, command buttons and an array of map icons, each of which
 * opens an OccupationDetailWindow when clicked. Awake routes every icon's click to ClickMapIcon,
 * and SetFieldInfos fills the icons and marks the one matching the login field. At most one detail
 * window is kept, and while it exists the back key and button clicks on this window do nothing;
 * the rescue command manager given here is handed on to each detail window.
 */
using UnityEngine;
using System.Collections.Generic;

namespace WvWMenu
{
    public class OccupationWindowDirector
    {
        /// <summary>
        /// CreateWindow comes first and GetWindow last; the steps in between fill the window the
        /// builder made.
        /// </summary>
        public OccupationWindow Create(IOccupationWindowBuilder builder)
        {
            builder.CreateWindow();
            builder.SetRescueCommandManager();
            builder.SetFieldInfos();
            builder.SetForceStatusButtonCommand();
            builder.SetSimpleCommandButtonCommand();
            builder.SetCloseButtonCommand();
            return builder.GetWindow();
        }
    }

    public class OccupationWindow : UiPanelControl
    {
        [SerializeField]
        private UILabel m_title_label;

        [SerializeField]
        private UITextButton m_force_status_button;

        [SerializeField]
        private UITextButton m_occupation_button;

        [SerializeField]
        private UITextButton m_simple_command_button;

        [SerializeField]
        private UITextButton m_close_button;

        /// <summary>
        /// Serialized icons; each one is wired to this panel in Awake and gets its data in
        /// SetFieldInfos.
        /// </summary>
        [SerializeField]
        private MapIcon[] m_map_icons;

        private UIFocusableComponent m_focus;

        /// <summary>
        /// Current detail window. Unity's null comparison treats a destroyed one as null, so the
        /// click block in OnChildClick ends as soon as it is destroyed.
        /// </summary>
        private OccupationDetailWindow m_detail_window;

        private IRescueCommandManager m_rescue_command_manager;

        public static OccupationWindow Create()
        {
            return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH,
                                          Module.gxo<string>(210021703u)).GetComponent<OccupationWindow>();
        }

        protected override void Awake()
        {
            base.Awake();
            m_force_status_button.gameObject.AddComponent<ActionCommandComponent>();
            m_simple_command_button.gameObject.AddComponent<ActionCommandComponent>();
            m_close_button.gameObject.AddComponent<ActionCommandComponent>();
            m_title_label.text = StringTable.GetStringTable(StringTable.TableData.MENU_TEXT_PAU43);
            m_force_status_button.label_text = StringTable.GetStringTable(StringTable.TableData.MENU_TEXT_PAU44);
            m_occupation_button.label_text = StringTable.GetStringTable(StringTable.TableData.MENU_TEXT_PAU45);
            m_simple_command_button.label_text = StringTable.GetStringTable(StringTable.TableData.MENU_TEXT_TACTICS_STATUS);
            m_close_button.label_text = StringTable.GetStringTable(StringTable.TableData.STR_CLOSE);
            // Each icon gets a UiComponentControl that points back to this panel, and its click
            // action calls ClickMapIcon.
            var map_icons = m_map_icons;
            var count = 0;
            while (count < map_icons.Length)
            {
                var map_icon = map_icons[count];
                map_icon.gameObject.AddComponent<UiComponentControl>().panelControll = this;
                map_icon.click_action = ClickMapIcon;
                count++;
            }
        }

        public void SetRescueCommandManager(IRescueCommandManager rescue_command_manager)
        {
            m_rescue_command_manager = rescue_command_manager;
        }

        /// <summary>
        /// Looks up info for each icon's field number; an icon with no info keeps its old data, but
        /// the in-player flag is set for every icon.
        /// </summary>
        public void SetFieldInfos(IFieldInfoAcquisition field_info_acquisition)
        {
            var map_icons = m_map_icons;
            var count = 0;
            while (count < map_icons.Length)
            {
                var map_icon = map_icons[count];
                var field_info = field_info_acquisition.GetFieldInfo(map_icon.field_no);
                if (field_info != null)
                {
                    map_icon.SetFieldInfo(field_info);
                }
                // Only the icon whose field number equals login_field_no is marked; if none match,
                // all are false.
                map_icon.SetInPlayer(map_icon.field_no == field_info_acquisition.login_field_no);
                count++;
            }
        }

        public void SetForceStatusButtonCommand(System.Action command)
        {
            m_force_status_button.GetComponent<ActionCommandComponent>().action = command;
        }

        public void SetSimpleCommandButtonCommand(System.Action command)
        {
            m_simple_command_button.GetComponent<ActionCommandComponent>().action = command;
        }

        public void SetCloseButtonCommand(System.Action command)
        {
            m_close_button.GetComponent<ActionCommandComponent>().action = command;
        }

        private void Start()
        {
            UpdateFocus();
        }

        /// <summary>
        /// Ignores all clicks while a detail window is open, so the detail window's buttons take
        /// priority.
        /// </summary>
        public override void OnChildClick(GameObject component)
        {
            if (m_detail_window != null)
            {
                return;
            }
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

        private void UpdateFocus()
        {
            if (m_focus != null)
            {
                Destroy(m_focus.gameObject);
            }
            m_focus = UIFocusableComponent.CreateAndSetFocus(GetFocusObjects(),
                                                             UIFocusableComponent.OperationMode.NORMAL,
                                                             this.gameObject);
        }

        /// <summary>
        /// Focus order: force status, simple command, the map icons top to bottom and left to
        /// right, then close. The occupation button is not in the list.
        /// </summary>
        protected virtual GameObject[] GetFocusObjects()
        {
            var game_objects = new List<GameObject>{
                m_force_status_button.gameObject,
                m_simple_command_button.gameObject
            };
            var map_icon_count = m_map_icons.Length;
            var map_icons = new MapIcon[map_icon_count];
            // Sorts a copy, so the order of the serialized array is left as it is.
            System.Array.Copy(m_map_icons, map_icons, map_icon_count);
            // Higher icons come first. For x at y 100 and y at y 40, the result is 40 - 100 = -60,
            // so x goes first. When the heights differ by less than 1, x decides: x at 10 and y at
            // 50 give -40, so the left icon goes first.
            System.Array.Sort(map_icons, (x, y) =>
            {
                var distance = (y.transform.localPosition.y - x.transform.localPosition.y);
                if (Mathf.Abs(distance) < 1.0f)
                {
                    distance = x.transform.localPosition.x - y.transform.localPosition.x;
                }
                // The cast truncates toward zero, so a difference of 0.7 becomes 0 and counts as
                // equal.
                return (int)distance;
            });
            var sorted_icon_object = new GameObject[map_icon_count];
            var map_icon_count_stack = 0;
            while (map_icon_count_stack < map_icon_count)
            {
                sorted_icon_object[map_icon_count_stack] = map_icons[map_icon_count_stack].gameObject;
                map_icon_count_stack++;
            }
            game_objects.AddRange(sorted_icon_object);
            game_objects.Add(m_close_button.gameObject);
            return game_objects.ToArray();
        }

        /// <summary>
        /// Removes this window and the open detail window together.
        /// </summary>
        public void Delete()
        {
            Destroy(gameObject);
            if (m_detail_window != null)
            {
                m_detail_window.Delete();
            }
        }

        /// <summary>
        /// Any open detail window is deleted first, so only one exists; the new one gets this
        /// icon's metadata and the shared rescue manager.
        /// </summary>
        public void ClickMapIcon(MapIcon.MetaData meta_data)
        {
            if (m_detail_window != null)
            {
                m_detail_window.Delete();
            }
            var director = new OccupationDetailWindowDirector();
            m_detail_window = director.Create(
                new OccupationDetailWindowBuilder(meta_data, m_rescue_command_manager));
        }
    }

}
