/*
 * A panel that hosts the scrolling list of frame bars and the three right-side panels, and wires
 * them together. Awake builds the MainBarCommand over the three panels and installs it on the
 * list, so SetFrameSelectManager and SetHarvestManager only work after Awake. Callers then supply
 * a window factory, managers, text and frame situations. SetFrameSituations wraps each situation
 * as bar metadata and clicks the first bar, which runs the command and opens the matching panel.
 * Whenever the content changes, UpdateFocus rebuilds one focus component over the list, the close
 * button and the panels.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GuildRoomField
{
    public class MainWindow : UiPanelControl
    {
        public static readonly string kResourcePath = "GuildRoomField_UIResources/window/MainWindow";

        [SerializeField]
        UILabel             m_title_label;
        [SerializeField]
        UILabel             m_close_button_label;
        [SerializeField]
        BarListManager      m_scroll_panel;
        [SerializeField]
        DetailWindow        m_detail_window;
        [SerializeField]
        EmptyWindow         m_empty_window;
        [SerializeField]
        HarvestWindow       m_harvest_window;
        [SerializeField]
        GameObject          m_helpBookButton;

        /// <summary>
        /// Recreated by each UpdateFocus call; the previous instance is destroyed first.
        /// </summary>
        UIFocusableComponent m_focus;

        MainBarCommand      m_main_bar_command;

        /// <summary>
        /// Stays null unless SetHelpBookElement finds enabled data and a matching help book; while
        /// null, OnClickHelpBook returns at once.
        /// </summary>
        HelpBookElement     m_helpBookElement;

        public string title_text
        {
            set
            {
                m_title_label.text = value;
            }
        }

        protected override void Awake()
        {
            base.Awake();

            // Built here because the three panels are serialized references that are already set
            // when Awake runs; the manager setters below would throw NullReferenceException before
            // this.
            m_main_bar_command = new MainBarCommand(m_harvest_window, m_detail_window, m_empty_window);
            m_scroll_panel.bar_command = m_main_bar_command;
        }

        public void SetWindowFactory(IWindowFactory factory)
        {
            m_detail_window.SetWindowFactory(factory);
            m_empty_window.SetWindowFactory(factory);
            m_harvest_window.SetWindowFactory(factory);
        }

        public void SetFrameSelectManager(ISelectFrameManager select_frame_manager)
        {
            m_main_bar_command.select_frame_manager = select_frame_manager;

        }

        public void SetHarvestManager(IHarvestManager harvest_manager)
        {
            m_main_bar_command.harvest_manager = harvest_manager;
        }

        public void SetPlantManager(IPlantManager plant_manager)
        {
            m_empty_window.SetPlantManager(plant_manager);
        }

        public void SetText(ITextManager text_manager)
        {
            m_empty_window.message_text = text_manager.item_select_text;
        }

        public void SetHelpBookElement(UiWindowNameEnum name)
        {
            var helpBookDataElement = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(name);
            // The help button is hidden when there is no entry, when the entry is disabled, or
            // when no help book matches its id.
            if (helpBookDataElement != null && helpBookDataElement.Value.isEnable)
            {
                m_helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(helpBookDataElement.Value.help_book_id);
            }
            if (m_helpBookElement == null)
            {
                m_helpBookButton.SetActive(false);
            }
        }

        /// <summary>
        /// Hides all three panels, the same result as a bar whose state matches none of the three
        /// panels.
        /// </summary>
        public void CloseRightWindow()
        {
            m_detail_window.gameObject.SetActive(false);
            m_empty_window.gameObject.SetActive(false);
            m_harvest_window.gameObject.SetActive(false);
        }
        
        void Start()
        {
            // The close button is the label's parent object; it gets its click routing here and,
            // on the next line, is set to destroy this window's parent object.
            m_close_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
            m_close_button_label.transform.parent.gameObject.AddComponent<CloseWindowComponent>().destroy_object = transform.parent.gameObject;
            m_close_button_label.text = StringTable.GetStringTable(StringTable.TableData.Close);
            m_helpBookButton.AddComponent<UiComponentControl>().panelControll = this;

            // クリック判定の追加
            m_helpBookButton.AddComponent<ActionCommandComponent>().action = OnClickHelpBook;
            
            UpdateFocus();
        }

        public void SetFrameSituations(FrameSituation[] situations)
        {
            // Each situation gets its own metadata at the same index, filled from the last index
            // down to 0; for example, three situations fill 2, 1, then 0.
            MainBar.BarMetaData[] meta_datas = new MainBar.BarMetaData[situations.Length];
            int index = meta_datas.Length-1;

            // With an empty array the loop does not run, the list receives an empty array, and
            // FirstBarClick is still called.
            while (index >= 0)
            {
                meta_datas[index] = new MainBar.BarMetaData
                {
                    situation = situations[index]
                };

                index--;
            }

            m_scroll_panel.meta_datas = meta_datas;
            // Clicking the first bar runs MainBarCommand.Execute, so the right-side panel shows
            // the first situation as soon as the data arrives.
            m_scroll_panel.FirstBarClick();

            UpdateFocus();
        }

        public void SetPossessionSeeds(PossessionSeedInfo[] seeds)
        {
            m_empty_window.SetSeeds(seeds);
            // New seeds change the empty panel's focusable objects, so focus is rebuilt.
            UpdateFocus();
        }


        public override void OnChildClick(GameObject component)
        {
            // Only children that carry a ButtonCommandComponent react to a click; other children
            // are ignored.
            var command = component.GetComponent<ButtonCommandComponent>();

            if (command != null)
            {
                command.Execute();
            }
        }

        public override void OnBackKey()
        {
            // The back key runs the same command as the close button.
            m_close_button_label.transform.parent.GetComponent<ButtonCommandComponent>().Execute();
        }

        void OnClickHelpBook()
        {
            if (m_helpBookElement == null)
            {
                return;
            }
            // The window is hidden while help content is shown, and the callback shows it again
            // when the help content finishes.
            this.gameObject.SetActive(false);
            // 遊び方アタッチ
            var _ = HelpContentExec.Create(res => {
                this.gameObject.SetActive(true);
            },
            m_helpBookElement);
        }


        void UpdateFocus()
        {
            // すべてを取得
            List<GameObject> objects = new List<GameObject>(m_scroll_panel.GetFocusObjects());
            // Focus order is the list bars, then the close button, then the harvest, detail and
            // empty panels.
            objects.Add(m_close_button_label.transform.parent.gameObject);
            objects.AddRange(m_harvest_window.GetFocusObjects());
            objects.AddRange(m_detail_window.GetFocusObjects());
            objects.AddRange(m_empty_window.GetFocusObjects());

            if (m_focus != null)
            {
                // DestroyImmediate removes the old focus object before the new one is created, so
                // two focus components never exist together.
                DestroyImmediate(m_focus.gameObject);
            }

            m_focus = UIFocusableComponent.CreateAndSetFocus(objects.ToArray(),
                                                             UIFocusableComponent.OperationMode.NORMAL,
                                                             gameObject);
        }
    }
}
