/*
 * Shows a friend list for picking notification recipients, a message input, and send and back
 * buttons whose actions the owner assigns. Awake hands a FriendBarCommand to the bar list manager,
 * so each bar click updates an ordered selection list, renumbers it, redraws the bars and enables
 * the send button only while at least one friend is picked. SetFriendInfos loads the bars and
 * reapplies earlier selections by clicking them. Text entering or leaving the input goes through
 * wordNGChatData.changeString and MailMakeWindow.ReplaceInvalidChars. Keyboard focus order is
 * rebuilt whenever the list changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace FriendPushNotifications
{
    public class MainWindow : UiPanelControl
    {
        #region UnityEditor側で設置

        [SerializeField]
        private UILabel m_title_label = null;
        [SerializeField]
        private BarListManager m_bar_manager = null;
        [SerializeField]
        private BarPageControl m_bar_page_control = null;
        [SerializeField]
        private UIInput m_text_input = null;
        [SerializeField]
        private UILabel m_send_button_label = null;
        [SerializeField]
        private UILabel m_back_button_label = null;

        #endregion
        /// <summary>
        /// Only one focus component is kept: UpdateFocus destroys this one before creating the
        /// next.
        /// </summary>
        private UIFocusableComponent m_focus = null;
        /// <summary>
        /// Created in Awake; it owns the selection state that selected_friends reads.
        /// </summary>
        private FriendBarCommand m_bar_command = null;
        
        public class FriendBarCommand : IBarCommand
        {
            private BarListManager m_bar_manager = null;
            private UILabel m_send_button_label = null;

            /// <summary>
            /// Kept in the order friends were selected; entries are matched by id, not by
            /// reference.
            /// </summary>
            private List<FriendBar.BarMetaData> m_selected_friends = new List<FriendBar.BarMetaData>();

            public FriendBar.BarMetaData[] selected_infos { get { return m_selected_friends.ToArray(); } }
            public BarListManager bar_manager { set { m_bar_manager = value; } }
            public UILabel send_button_label { set { m_send_button_label = value; } }

            public void Execute(BarBase bar)
            {
                // The cast requires every bar's MetaData to be a FriendBar.BarMetaData, or it
                // throws InvalidCastException.
                FriendBar.BarMetaData meta_data = (FriendBar.BarMetaData)bar.MetaData;
                int selected_index = m_selected_friends.FindIndex(friend_info => friend_info.id == meta_data.id);

                // bar.IsSelectedとリストに格納された情報が一致しているかで分岐しているからここは切らない
                if (bar.IsSelected)
                {
                    // Skips adding when the id is already in the list, so a repeated selected
                    // state never creates duplicates.
                    if (selected_index < 0)
                    {
                        m_selected_friends.Add(meta_data);
                    }
                }
                else if (selected_index >= 0)
                {
                    m_selected_friends.RemoveAt(selected_index);
                }

                // Numbers are 1-based and rebuilt after every change, e.g. removing the first of
                // three selections turns the remaining numbers 2 and 3 into 1 and 2.
                for (int i = m_selected_friends.Count - 1; i >= 0; i--)
                {
                    m_selected_friends[i].index = i + 1;
                }

                // Redraws the bars so the shown order numbers match the list just renumbered.
                m_bar_manager.UpdateBar();

                if (m_send_button_label != null)
                {
                    bool is_send_button_enable = m_selected_friends.Count >= 1;
                    m_send_button_label.color = is_send_button_enable
                                                ? Color.white
                                                : Color.gray;
                    // Assumes the label's parent object carries a UIButton.
                    m_send_button_label.transform.parent.GetComponent<UIButton>().isEnabled = is_send_button_enable;
                }
            }
        }

        public static MainWindow Create()
        {
            return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, GameConstants.MAIN_WINDOW_RESOURCE, false).GetComponent<MainWindow>();
        }

        // UnityEditor内で読み込みをするため
        public static MainWindow Create(string resource_path)
        {
            return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, resource_path, false).GetComponent<MainWindow>();
        }

        /// <summary>
        /// These setters need the ActionCommandComponent that Awake adds to each button; before
        /// Awake, GetComponent finds none and the assignment throws.
        /// </summary>
        public Action send_button_action { set { m_send_button_label.transform.parent.gameObject.GetComponent<ActionCommandComponent>().action = value; } }
        public Action back_button_action { set { m_back_button_label.transform.parent.gameObject.GetComponent<ActionCommandComponent>().action = value; } }
        /// <summary>
        /// Returns a fresh array in selection order.
        /// </summary>
        public FriendBar.BarMetaData[] selected_friends { get { return m_bar_command.selected_infos; } }

        /// <summary>
        /// Filtering in both directions means the stored message and the displayed text are
        /// normalized the same way.
        /// </summary>
        public string input_text
        {
            get
            {
                return MailMakeWindow.ReplaceInvalidChars(GlobalResources.GLOBAL_RESOURCES.wordNGChatData.changeString(m_text_input.text));
            }

            set
            {
                m_text_input.text = MailMakeWindow.ReplaceInvalidChars(GlobalResources.GLOBAL_RESOURCES.wordNGChatData.changeString(value));
            }
        }

        #region MonoBehaviour Functions

        protected override void Awake()
        {
            base.Awake();

            m_send_button_label.transform.parent.gameObject.AddComponent<ActionCommandComponent>();

            m_bar_command = new FriendBarCommand
            {
                bar_manager = m_bar_manager,
                send_button_label = m_send_button_label
            };

            // From here on, bar clicks reach the command's Execute.
            m_bar_manager.bar_command = m_bar_command;
            m_back_button_label.transform.parent.gameObject.AddComponent<ActionCommandComponent>();

            m_title_label.text = StringTable.GetStringTable(StringTable.TableData.MAIN_STRING_MEMBER_INFO);
            m_send_button_label.text = StringTable.GetStringTable(StringTable.TableData.MAIN_STRING_MEMBER_INFO);
            m_back_button_label.text = StringTable.GetStringTable(StringTable.TableData.MESSAGE_1000_1999_COMMON_1);
            m_text_input.label.text = StringTable.GetStringTable(StringTable.TableData.UI_LABEL_FP_NOTICE_FRIEND);
        }

        private void Start()
        {
            m_bar_manager.list_chagne_event = UpdateFocus;
            // Execute runs only on clicks, so the disabled state for an empty selection has to be
            // set here.
            if (m_bar_command.selected_infos.Length == 0)
            {
                m_send_button_label.color = Color.gray;
                m_send_button_label.transform.parent.GetComponent<UIButton>().isEnabled = false;
            }
            // With no friends, a placeholder bar with this message is shown instead of an empty
            // list.
            m_bar_manager.IsUseNoneBar = true;
            m_bar_manager.SetNoneBarInfo(StringTable.GetStringTable(StringTable.TableData.MESSAGE_360_399_SYSTEM_1));
            UpdateFocus();
        }
        #endregion

        /// <summary>
        /// Ids with no matching metadata are skipped; each match is selected through BarClick, so
        /// it follows the same path as a user click.
        /// </summary>
        public void SetFriendInfos(FriendBar.BarMetaData[] meta_datas, int[] selected_ids)
        {
            m_bar_manager.meta_datas = meta_datas;

            for (int i = 0; i < selected_ids.Length; i++)
            {
                int selected_index = Array.FindIndex(meta_datas, meta_data => meta_data.id == selected_ids[i]);

                if (selected_index >= 0)
                {
                    m_bar_manager.BarClick(selected_index);
                }
            }
            UpdateFocus();
        }

        public override void OnChildClick(GameObject component)
        {
            // Children without a ButtonCommandComponent are ignored.
            ButtonCommandComponent button_cmd = component.GetComponent<ButtonCommandComponent>();

            if (button_cmd != null)
            {
                button_cmd.Execute();
            }
        }

        public override void OnChildSubmit(GameObject component)
        {
            // Only the text input is handled; its text is normalized on submit as well as on get
            // and set.
            if (component == m_text_input.gameObject)
            {
                m_text_input.text = MailMakeWindow.ReplaceInvalidChars(GlobalResources.GLOBAL_RESOURCES.wordNGChatData.changeString(m_text_input.text));
            }
        }

        public override void OnBackKey()
        {
            // The back key acts exactly like clicking the back button.
            OnChildClick(m_back_button_label.transform.parent.gameObject);
        }

        #region UIFocusableComponent 設定
        private void UpdateFocus()
        {
            // Focus order is bars first, then page controls, then input, send and back, navigated
            // vertically.
            List<GameObject> object_list = new List<GameObject>(m_bar_manager.GetFocusObjects());

            object_list.AddRange(m_bar_page_control.GetFocusObjList());
            object_list.AddRange(new GameObject[] { m_text_input.gameObject, m_send_button_label.transform.parent.gameObject, m_back_button_label.transform.parent.gameObject });

            if (m_focus != null)
            {
                // Unity's Destroy takes effect at frame end, while the new component is created at
                // once.
                Destroy(m_focus);
            }
            m_focus = UIFocusableComponent.CreateAndSetFocus(object_list.ToArray(), UIFocusableComponent.OperationMode.VERTICAL, gameObject);
        }
        #endregion
    }
}
