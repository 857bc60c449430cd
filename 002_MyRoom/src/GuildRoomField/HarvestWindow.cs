/*
 * Displays a seed's name and its harvest items together with a harvest button. Awake attaches a
 * ChangeWindowComponent to the button, and SetWindowFactory later gives that component its
 * factory. Start makes the button's clicks reach this panel. OnChildClick then runs any
 * ButtonCommandComponent on the clicked object. Start, SetFrameSituation and GetFocusObjects are
 * virtual so that derived windows can change them.
 */
using UnityEngine;

namespace GuildRoomField
{
    /// <summary>
    /// 収穫画面の表示を行うクラス
    /// </summary>
    public class HarvestWindow : UiPanelControl
    {
        [SerializeField]
        private UILabel m_title_label;

        [SerializeField]
        private UILabel m_message_label;

        [SerializeField]
        private UILabel m_items_label;

        [SerializeField]
        private UILabel m_harvest_button_label;

        [SerializeField]
        private GameObject m_scroll_collider;

        protected string title_text
        {
            set { m_title_label.text = value; }
        }

        protected string message_text
        {
            set { m_message_label.text = value; }
        }

        protected UILabel harvest_button_label
        {
            get { return m_harvest_button_label; }
        }

        protected override void Awake()
        {
            base.Awake();
            // The button object is the label's parent; the component is added here in Awake so
            // that SetWindowFactory can fetch it with GetComponent.
            m_harvest_button_label.transform.parent.gameObject.AddComponent<ChangeWindowComponent>().Set(transform.parent.gameObject, 1);
        }

        public void SetWindowFactory(IWindowFactory factory)
        {
            // GetComponent returns null if Awake has not run yet, so calling this earlier throws
            // when window_factory is assigned.
            m_harvest_button_label.transform.parent.gameObject.GetComponent<ChangeWindowComponent>().window_factory = factory;
        }

        virtual protected void Start()
        {
            // This routes the button's clicks to this panel's OnChildClick.
            m_harvest_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
            m_message_label.text = StringTable.GetStringTable((StringTable.TableData)4770);
            m_harvest_button_label.text = StringTable.GetStringTable((StringTable.TableData)4769);
        }

        virtual public void SetFrameSituation(FrameSituation situation)
        {
            // An unknown seed id leaves every label unchanged.
            GuildRoomSeedItemElement element = GlobalResources.GLOBAL_RESOURCES.guildRoomSeedItemData.Find(situation.seed_id);

            if (element == null)
            {
                return;
            }

            m_title_label.text = element.name;

            // アイテム表示部
            string items_text = string.Empty;

            foreach (HarvestInfo info in situation.harvest_items)
            {
                // Unknown item ids are skipped; each known item adds one line in format 4771 with
                // its name and amount.
                ItemElement item = GlobalResources.GLOBAL_RESOURCES.itemData.find(info.item_id);

                if (item == null)
                {
                    continue;
                }

                items_text += string.Format(StringTable.GetStringTable((StringTable.TableData)4771), item.jpName, info.amount) + "\n";
            }

            m_items_label.text = items_text;
        }

        public override void OnChildClick(GameObject component)
        {
            ButtonCommandComponent button_command_component = component.GetComponent<ButtonCommandComponent>();
            // Clicked objects without a ButtonCommandComponent are ignored.
            if (button_command_component != null)
            {
                button_command_component.Execute();
            }
        }

        virtual public GameObject[] GetFocusObjects()
        {
            // The focus list always holds the scroll area first and then the harvest button.
            GameObject[] focus_objects =
            {
                m_scroll_collider,
                m_harvest_button_label.transform.parent.gameObject
            };

            return focus_objects;
        }
    }
}
