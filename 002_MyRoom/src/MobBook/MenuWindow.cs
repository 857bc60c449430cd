/*
 * Main menu of the mob book, offering field, race and element buttons, a close button and an
 * optional help-book button. Awake attaches a command component to each text button, fills labels
 * from the string table, and keeps the help-book button visible only when this window's
 * content-invite entry is enabled and resolves to a help book. Callers assign the four button
 * actions afterwards, as MenuWindowDirector does. The back key acts as the close button, and
 * opening the help book hides this window until the help content's callback reactivates it.
 */
using UnityEngine;

namespace MobBook
{
    public class MenuWindow : UiPanelControl
    {
        /// <summary>
        /// 実体を生成する
        /// </summary>
        /// <returns></returns>
        public static MenuWindow Create()
        {
            return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "MobBook/MenuWindow", true)
                .GetComponent<MenuWindow>();
        }

        protected override void Awake()
        {
            base.Awake();

            // The Set...ButtonCommand methods fetch these components and assign their action, so
            // they must run after Awake.
            m_field_button.gameObject.AddComponent<ActionCommandComponent>();
            m_race_button.gameObject.AddComponent<ActionCommandComponent>();
            m_element_button.gameObject.AddComponent<ActionCommandComponent>();
            m_close_button.gameObject.AddComponent<ActionCommandComponent>();

            // 文言の構築
            m_title_label.text = StringTable.GetStringTable(StringTable.TableData.UI_BROWSE_TITLE_DEVELOPMENT);
            m_field_button.label_text = StringTable.GetStringTable(StringTable.TableData.UI_INK_FIELD_BUTTON);
            m_race_button.label_text = StringTable.GetStringTable(StringTable.TableData.UI_INK_RACE_BUTTON);
            m_element_button.label_text = StringTable.GetStringTable(StringTable.TableData.UI_INK_ELEMENT_BUTTON);
            m_close_button.label_text = StringTable.GetStringTable(StringTable.TableData.UI_INK_COMMON_CLOSE);

            // Unlike the other buttons, the help-book action is fixed here rather than supplied by
            // a caller.
            m_helpBookButton.AddComponent<ActionCommandComponent>().action = OnClickHelpBook;
            // ヘルプブックのデータを取得
            var contentInviteUIData = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(UiWindowNameEnum.MobMenuWindow);
            // Find returns a nullable value; an absent entry or one with isEnable false leaves
            // helpBookElement null.
            if (contentInviteUIData.HasValue && contentInviteUIData.Value.isEnable)
            {
                helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(contentInviteUIData.Value.help_book_id);
            }
            // The button is hidden whenever no help book was resolved, whether the entry was
            // missing, disabled, or find returned null for its help_book_id.
            if (helpBookElement == null)
            {
                m_helpBookButton.SetActive(false);
            }
        }

        private void Start()
        {
            UpdateFocus();
        }

        public void SetFieldButtonCommand(System.Action command)
        {
            m_field_button.GetComponent<ActionCommandComponent>().action = command;
        }

        public void SetRaceButtonCommand(System.Action command)
        {
            m_race_button.GetComponent<ActionCommandComponent>().action = command;
        }

        public void SetElementButtonCommand(System.Action command)
        {
            m_element_button.GetComponent<ActionCommandComponent>().action = command;
        }

        public void SetCloseButtonCommand(System.Action command)
        {
            m_close_button.GetComponent<ActionCommandComponent>().action = command;
        }

        /// <summary>
        /// Runs the ButtonCommandComponent on the clicked object if there is one, and otherwise
        /// ignores the click.
        /// </summary>
        public override void OnChildClick(GameObject component)
        {
            ButtonCommandComponent button;

            button = component.GetComponent<ButtonCommandComponent>();

            if (button != null)
            {
                button.Execute();
            }
        }
        public override void OnBackKey()
        {
            // Pressing back behaves the same as clicking close.
            OnChildClick(m_close_button.gameObject);
        }

        private void OnClickHelpBook()
        {
            // Repeats the check from Awake so the click does nothing if no help book was resolved.
            if (helpBookElement != null)
            {
                // The window is captured in a local so the callback reactivates this same object
                // when the help content finishes.
                var motherObj = this.gameObject;
                motherObj.SetActive(false);

                // ヘルプブック表示
                var help_content = HelpContentExec.Create((res) =>
                {
                    motherObj.SetActive(true);
                }, helpBookElement);
            }
        }

        private void UpdateFocus()
        {
            // The previous focus object is destroyed before a new one is made, so focus objects do
            // not stack.
            if (m_focus != null)
            {
                UIFocusableComponent.Destroy(m_focus.gameObject);
            }

            m_focus = UIFocusableComponent.CreateAndSetFocus(
                GetFocusObjects(),
                UIFocusableComponent.OperationMode.VERTICAL,
                gameObject);
        }

        protected virtual GameObject[] GetFocusObjects()
        {
            // Only the four text buttons take focus, top to bottom; the help-book button is not
            // part of the vertical focus order.
            return new GameObject[]
            {
                m_field_button.gameObject,
                m_race_button.gameObject,
                m_element_button.gameObject,
                m_close_button.gameObject
            };
        }

        /// <summary>
        /// 削除する
        /// </summary>
        public void Delete()
        {
            // Removes the menu through UIFocusableComponent.Destroy rather than deactivating it.
            UIFocusableComponent.Destroy(gameObject);
        }

        [SerializeField]
        private UILabel m_title_label;
        [SerializeField]
        private UITextButton m_field_button;
        [SerializeField]
        private UITextButton m_race_button;
        [SerializeField]
        private UITextButton m_element_button;
        [SerializeField]
        private UITextButton m_close_button;
        [SerializeField]
        private GameObject m_helpBookButton;

        /// <summary>
        /// Null unless Awake resolved an enabled help book; OnClickHelpBook checks it again before
        /// opening.
        /// </summary>
        private HelpBookElement helpBookElement;

        private UIFocusableComponent m_focus;
    }
}
