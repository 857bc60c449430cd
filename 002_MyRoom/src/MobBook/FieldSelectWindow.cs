/*
 * Shows a list of field bars plus left, back and right buttons, navigated with vertical focus.
 * Create instantiates the prefab, and Awake adds a command component to the back button and ties
 * the list's change event to a focus rebuild. Callers then set the bar click action, the back
 * action and the field data, as FieldSelectWindowDirector does. Clicks and the back key both go
 * through OnChildClick.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MobBook
{
    public class FieldSelectWindow : UiPanelControl
    {
        /// <summary>
        /// 実体を生成する
        /// </summary>
        /// <returns></returns>
        public static FieldSelectWindow Create()
        {
            return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, @"MobBook/FieldSelectWindow")
                .GetComponent<FieldSelectWindow>();
        }

        protected override void Awake()
        {
            base.Awake();

            // SetBackButtonCommand looks this component up and assigns its action, so Awake must
            // have added it beforehand.
            m_back_button.gameObject.AddComponent<ActionCommandComponent>();
            // Any change to the list rebuilds focus, so newly shown bars become focusable.
            m_field_list.list_chagne_event = UpdateFocus;

            // 文言の構築
            m_title_label.text = StringTable.GetStringTable(StringTable.TableData.UI_INK_TITLE_FIELD);
            m_back_button.label_text = StringTable.GetStringTable(StringTable.TableData.UI_INK_COMMON_BACK);
        }

        /// <summary>
        /// フィールドバーを押したときの振る舞いを設定する
        /// </summary>
        /// <param name="command"></param>
        public void SetFieldBarCommand(System.Action<FieldBar.BarMetaData> command)
        {
            // The cast assumes the list holds FieldBar.BarMetaData, as supplied through SetFields.
            m_field_list.SetBarClickAction(bar => {
                command.Invoke((FieldBar.BarMetaData)bar.MetaData);
            });
        }
        /// <summary>
        /// フィールドリストのリストを設定する
        /// </summary>
        public void SetFields(FieldBar.BarMetaData[] meta_datas)
        {
            m_field_list.meta_datas = meta_datas;
        }

        private void Start()
        {
            // Creates the initial focus set once Awake has finished wiring.
            UpdateFocus();
        }

        public void SetBackButtonCommand(System.Action command)
        {
            m_back_button.gameObject.GetComponent<ActionCommandComponent>().action = command;
        }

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
            // The back key simulates a click on the back button, so both run the same command.
            OnChildClick(m_back_button.gameObject);
        }

        private void UpdateFocus()
        {
            // Destroying the previous focus first keeps a single focus object per rebuild rather
            // than one per list change.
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
            var res_objects = new List<GameObject>();

            // Order matters for vertical navigation: bars first, then left, back and right; two
            // bars give five entries with back at index 3.
            res_objects.AddRange(m_field_list.GetFocusObjects());
            res_objects.AddRange(
                new GameObject[]
                {
                    m_left_button,
                    m_back_button.gameObject,
                    m_right_button,
                });

            return res_objects.ToArray();
        }

        /// <summary>
        /// 削除する
        /// </summary>
        public void Delete()
        {
            // Destroys through UIFocusableComponent rather than deactivating; use Hide and Show to
            // keep the window for reuse.
            UIFocusableComponent.Destroy(gameObject);
        }

        /// <summary>
        /// 非アクティブにする
        /// </summary>
        public void Hide()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// アクティブにする
        /// </summary>
        public void Show()
        {
            gameObject.SetActive(true);
        }

        [SerializeField]
        private UILabel m_title_label;
        [SerializeField]
        private BarListManager m_field_list;
        [SerializeField]
        private GameObject m_left_button;
        [SerializeField]
        private GameObject m_right_button;
        [SerializeField]
        private UITextButton m_back_button;

        private UIFocusableComponent m_focus;
    }
}
