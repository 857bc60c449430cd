/*
 * Builds the guild-room rental window, which lists facilities and shows the selected one in a
 * detail panel. Awake attaches window-change components to the close and rental buttons and sends
 * detail-panel counter changes to CounterCallBack. SetWindowFactory and SetRentalManager must then
 * supply the factory and rental manager. CreateBar fills the scroll list and selects its first
 * bar. Every counter change writes the chosen day into the rental manager and enables the rental
 * button only when enough GP is held. Child clicks and the back key are routed to
 * ButtonCommandComponent commands.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GuildRoom
{
    public class RentalWindow : UiPanelControl
    {
        public static readonly string kResourcePath = "Prefabs/Windows/Guild/GuildRoom/RentalWindow";

        [SerializeField]
        private UILabel m_left_title_label;
        [SerializeField]
        private UILabel m_close_button_label;
        [SerializeField]
        private UILabel m_rental_button_label;
        [SerializeField]
        private BarListManager m_scroll_panel;
        [SerializeField]
        private FacilityDetailUI m_facility_detail;

        private UIFocusableComponent m_focus;
        private IRentalManager m_rental_manager;

        public RentalWindow() { }

        protected override void Awake()
        {
            base.Awake();

            // The buttons are the label's parent objects, and SetWindowFactory and OnBackKey look
            // them up the same way.
            m_close_button_label.transform.parent.gameObject.AddComponent<ChangeWindowComponent>().Set(gameObject, 0);
            m_rental_button_label.transform.parent.gameObject.AddComponent<ChangeWindowComponent>().Set(gameObject, 9);

            m_facility_detail.call_back = CounterCallBack;
        }

        /// <summary>
        /// Must run after Awake, because the ChangeWindowComponents it fetches are only added
        /// there; earlier, GetComponent returns null and the assignment throws.
        /// </summary>
        public void SetWindowFactory(IWindowFactory factory)
        {
            m_close_button_label.transform.parent.gameObject.GetComponent<ChangeWindowComponent>().window_factory = factory;
            m_rental_button_label.transform.parent.gameObject.GetComponent<ChangeWindowComponent>().window_factory = factory;
        }

        public void SetRentalManager(IRentalManager rental_manager)
        {
            // Bar clicks go to a RentalBarCommand built with the detail panel and this manager,
            // and calling this again replaces it. The same manager is kept for CounterCallBack, so
            // it must be set before the first counter change.
            m_scroll_panel.bar_command = new RentalBarCommand(m_facility_detail, rental_manager);
            m_rental_manager = rental_manager;
        }

        private void Start()
        {
            m_close_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
            m_rental_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;

            // 文字列設定
            m_left_title_label.text = StringTable.GetStringTable(StringTable.TableData.GUILDROOM_RENTAL_LEFT_TITLE);
            m_close_button_label.text = StringTable.GetStringTable(StringTable.TableData.COMMON_CLOSE);
            m_rental_button_label.text = StringTable.GetStringTable(StringTable.TableData.GUILDROOM_RENTALWINDOW_BUTTON);

            UpdateFocusObjects();
        }

        public void CreateBar(Facility[] facilities)
        {
            var meta_datas = new RentalBar.BarMetaData[facilities.Length];

            // Index i always takes facilities[i], so the bars keep the array order even though the
            // loop runs backwards. A null array throws at Length.
            for (int i = meta_datas.Length - 1; i >= 0; --i)
            {
                meta_datas[i] = new RentalBar.BarMetaData()
                {
                    facility_info = facilities[i]
                };
            }

            m_scroll_panel.meta_datas = meta_datas;
            m_scroll_panel.FirstBarClick();

            // Runs again here because the list's focusable bars change with the metadata.
            UpdateFocusObjects();
        }

        public void SetGP(long gp)
        {
            m_facility_detail.SetGP(gp);
        }

        /// <summary>
        /// Both checks use need_gp &lt;= now_gp, so equal amounts allow renting. For example, need
        /// 500 with 300 held disables the button and greys the label, while need 300 with 300 held
        /// enables it and paints it white.
        /// </summary>
        private void CounterCallBack(int rental_day, int need_gp, long now_gp)
        {
            m_rental_manager.day = rental_day;
            m_rental_button_label.transform.parent.gameObject.GetComponent<UIButton>().isEnabled = (need_gp <= now_gp);
            m_rental_button_label.color = (need_gp <= now_gp) ? Color.white : Color.gray;
        }

        /// <summary>
        /// The focus order is list bars, close button, detail controls, then rental button.
        /// DestroyImmediate removes the old focus object at once, so only one is alive when the new
        /// one is created in the same frame.
        /// </summary>
        private void UpdateFocusObjects()
        {
            var boxes = new List<GameObject>();
            boxes.AddRange(m_scroll_panel.GetFocusObjects());
            boxes.Add(m_close_button_label.transform.parent.gameObject);
            boxes.AddRange(m_facility_detail.GetFocusObjects());
            boxes.Add(m_rental_button_label.transform.parent.gameObject);

            if (m_focus != null)
            {
                DestroyImmediate(m_focus.gameObject);
            }

            m_focus = UIFocusableComponent.CreateAndSetFocus(boxes.ToArray(), UIFocusableComponent.OperationMode.NORMAL, gameObject);
        }

        public override void OnChildClick(GameObject component)
        {
            var button_command = component.GetComponent<ButtonCommandComponent>();
            // Children without a command are ignored.
            if (button_command != null)
            {
                button_command.Execute();
            }
        }

        public override void OnBackKey()
        {
            // The back key runs the close button's command and throws if that button has no
            // ButtonCommandComponent.
            m_close_button_label.transform.parent.gameObject.GetComponent<ButtonCommandComponent>().Execute();
        }
    }
}
