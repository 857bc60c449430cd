/*
 * Shows a list of element bars plus left, back and right buttons, with vertical focus navigation
 * across all of them. Create instantiates the prefab, and Awake adds a command component to the
 * back button and hooks the list's change event so focus is rebuilt whenever the list changes.
 * Callers then supply the bar click action, the back action and the element data, as
 * ElementSelectWindowDirector does. The back key reuses the click path of the back button.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MobBook
{
    public class ElementSelectWindow : UiPanelControl
    {
        /// <summary>
        /// 実体を生成する
        /// </summary>
        /// <returns></returns>
        public static ElementSelectWindow Create()
        {
            return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, @"MobBook/ElementSelectWindow")
                .GetComponent<ElementSelectWindow>();
        }

        protected override void Awake()
        {
            base.Awake();

            // SetBackButtonCommand fetches this component with GetComponent and assigns its
            // action, so it relies on Awake having added it first.
            m_back_button.gameObject.AddComponent<ActionCommandComponent>();
            // Rebuilding focus on each list change keeps the focus set in step with the bars
            // currently shown.
            m_element_list.list_chagne_event = UpdateFocus;

            // 文言の構築
            m_title_label.text = StringTable.GetStringTable(StringTable.TableData.UI_INK_TITLE_ELEMENT);
            m_back_button.label_text = StringTable.GetStringTable(StringTable.TableData.UI_INK_COMMON_BACK);
        }

        /// <summary>
        /// 属性バーを押したときの振る舞いを設定する
        /// </summary>
        /// <param name="command"></param>
        public void SetElementBarCommand(System.Action<ElementBar.BarMetaData> command)
        {
            // Bars return their metadata as object, so this cast assumes the list was filled with
            // ElementBar.BarMetaData through SetElements.
            m_element_list.SetBarClickAction(bar => {
                command.Invoke((ElementBar.BarMetaData)bar.MetaData);
            });
        }
        /// <summary>
        /// 属性リストのリストを設定する
        /// </summary>
        public void SetElements(ElementBar.BarMetaData[] meta_datas)
        {
            m_element_list.meta_datas = meta_datas;
        }

        /// <summary>
        /// Builds the first focus set after Awake has wired the list and buttons.
        /// </summary>
        private void Start()
        {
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
            // Routing through OnChildClick makes the back key act exactly like a click on the back
            // button, including doing nothing when no ButtonCommandComponent is found.
            OnChildClick(m_back_button.gameObject);
        }

        private void UpdateFocus()
        {
            // The old focus object is destroyed before a new one is made, so repeated list changes
            // do not stack focus objects.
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

            // List bars come first, then left, back and right in that order; with three bars the
            // array has six entries and the back button sits at index 4.
            res_objects.AddRange(m_element_list.GetFocusObjects());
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
            // Removes the window through UIFocusableComponent.Destroy, whereas Hide only
            // deactivates it so Show can bring it back.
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
        private BarListManager m_element_list;
        [SerializeField]
        private GameObject m_left_button;
        [SerializeField]
        private GameObject m_right_button;
        [SerializeField]
        private UITextButton m_back_button;

        private UIFocusableComponent m_focus;
    }
}
