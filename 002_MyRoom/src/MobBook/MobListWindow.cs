/*
 * Drives the monster list screen. A paged bar list on the left shows monsters, and a right pane
 * shows the chosen monster's name, its drop items and a 3D model preview. Create loads the prefab,
 * and Awake then wires labels, the bar click handler and the viewer. SetMobs must come after
 * Awake: it fills the list, selects the first bar and counts opened entries. Keyboard focus is
 * rebuilt each time the list changes, and both the back button and the back key run the command
 * injected through SetBackButtonCommand.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace MobBook
{
    public class MobListWindow : UiPanelControl
    {
        [SerializeField]
            private UILabel m_left_title_label;
        [SerializeField]
            private UILabel m_register_count_name_label;
        [SerializeField]
            private UILabel m_register_count_value_label;
        [SerializeField]
            private BarListManager m_mob_list;
        [SerializeField]
            private BarPageControl m_page_control;
        [SerializeField]
            private UITextButton m_back_button;
        [SerializeField]
            private UILabel m_right_title_label;
        [SerializeField]
            private UILabel m_drop_list_name_label;
        [SerializeField]
            private UILabel m_drop_list_items_label;
        [SerializeField]
            private GameObject m_drop_list_collider;
        [SerializeField]
            private Transform m_viewer_top_left;
        [SerializeField]
            private Transform m_viewer_bottom_right;
        [SerializeField]
            private GameObject m_viewer_collider;

        private UIFocusableComponent m_focus;
        private ModelViewer m_viewer;

        /// <summary>
        /// Instantiates the UIMobListWindow prefab under the UI root and returns its MobListWindow
        /// component.
        /// </summary>
        public static MobListWindow Create()
        {
            return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "UIMobListWindow").GetComponent<MobListWindow>();
        }

        protected override void Awake ()
        {
            base.Awake();
            m_back_button.label_text = StringTable.GetStringTable(StringTable.TableData.OK);
            // SetBackButtonCommand later looks up this component, so it depends on Awake having
            // run first.
            m_back_button.gameObject.AddComponent<ActionCommandComponent>();
            m_register_count_name_label.text = StringTable.GetStringTable(StringTable.TableData.MOB_TEXT_REGISTER_MONSTER_COUNT);
            m_drop_list_name_label.text = StringTable.GetStringTable(StringTable.TableData.MOB_TEXT_DROP_EQUIP_LIST);
            m_mob_list.SetBarClickAction(ClickMobBar);
            m_back_button.SetPanelControl(this);
            // Rebuilds focus whenever the list content changes, for example on a page turn, so the
            // focus set matches the visible bars.
            m_mob_list.list_chagne_event = UpdateFocus;
            m_viewer = ModelViewer.Create(gameObject, m_viewer_top_left, m_viewer_bottom_right, m_viewer_collider);
        }

        public void SetLeftTitleText(string text)
        {
            m_left_title_label.text = text;
        }

        public void SetMobs(MobBar.BarMetaData[] meta_datas)
        {
            m_mob_list.meta_datas = meta_datas;
            // Selecting the first bar fills the right pane before the count is computed.
            m_mob_list.FirstBarClick();

            // Counts only opened entries. For example, three entries with two opened show "2".
            var register_count = 0;
            foreach (var meta in meta_datas)
            {
                if (!meta.is_opened)
                {
                    continue;
                }
                ++register_count;
            }
            m_register_count_value_label.text = register_count.ToString();
        }

        public void SetBackButtonCommand(Action command)
        {
            m_back_button.GetComponent<ActionCommandComponent>().action = command;
        }

        private void Start ()
        {
            UpdateFocus();
        }

        public override void OnChildClick(GameObject component)
        {
            var buttonable = component.GetComponent<ButtonCommandComponent>();
            if (null == buttonable)
            {
                return;
            }
            buttonable.Execute();
        }

        /// <summary>
        /// Treats the back key the same as clicking the back button.
        /// </summary>
        public override void OnBackKey()
        {
            OnChildClick(m_back_button.gameObject);
        }

        private void UpdateFocus()
        {
            // Destroys the previous focus object so that only one focus controller exists at a
            // time.
            if(null != m_focus)
            {
                Destroy(m_focus.gameObject);
            }
            m_focus = UIFocusableComponent.CreateAndSetFocus(GetFocusObjects(), UIFocusableComponent.OperationMode.NORMAL, gameObject);
        }

        /// <summary>
        /// Focus order is the bars, then the page controls, then the back button and the drop list
        /// collider.
        /// </summary>
        protected virtual GameObject[] GetFocusObjects()
        {
            var result = new List<GameObject>(m_mob_list.GetFocusObjects());
            result.AddRange(m_page_control.GetFocusObjList().ToArray());
            result.AddRange(
                new GameObject[]
                {
                    m_back_button.gameObject,
                    m_drop_list_collider,
                    
                });
            return result.ToArray();
        }

        private void ClickMobBar(BarBase bar)
        {
            var meta_data = (MobBar.BarMetaData)bar.MetaData;

            // Clearing first means a closed monster leaves the viewer empty rather than showing
            // the previous model.
            m_viewer.Clear();
            if (meta_data.is_opened)
            {
                var preview_starter_director =
                    new PreviewStarterAssetBundleDirector();
                m_viewer.PreviewStart(
                    preview_starter_director.Create(
                        new MobBookPreviewStarterBuilder(
                            meta_data.monster_id)));
            }


            // Both texts are set for every bar: the name falls back to the error-id text when
            // closed, and the drop list is built whether or not the monster is opened.
            m_right_title_label.text = meta_data.GetMonsterName();
            m_drop_list_items_label.text = meta_data.GetDropItemNames();
        }

        public void Delete()
        {
            Destroy(gameObject);
        }
    }
}
