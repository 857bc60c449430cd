/*
 * Shows the items received from a harvest with an OK button. Start fills the fixed labels from the
 * string table, and SetHarvestResult writes one line per known item. Pressing OK or the back key
 * runs the optional callback and then destroys the panel.
 */
using System;
using UnityEngine;

namespace GuildRoomField
{
    public class HarvestResultWindow : UiPanelControl
    {
        [SerializeField]
        private UILabel m_title_label;

        [SerializeField]
        private UILabel m_message_label;

        [SerializeField]
        private UILabel m_result_label;

        [SerializeField]
        private UILabel m_ok_button_label;

        public static readonly string kResourcePath = "GuildRoomField/HarvestResultWindow";

        /// <summary>
        /// When this is left null, closing only destroys the panel.
        /// </summary>
        private Action m_callback = null;
        public Action callback
        {
            set { m_callback = value; }
        }

        void Start()
        {
            m_title_label.text = StringTable.GetStringTable((StringTable.TableData)4838);
            m_message_label.text = StringTable.GetStringTable((StringTable.TableData)4777);
            m_ok_button_label.text = StringTable.GetStringTable((StringTable.TableData)10);
        }

        public void SetHarvestResult(HarvestInfo[] harvest_items)
        {
            string result_text = string.Empty;

            HarvestInfo[] item_data = harvest_items;

            HarvestInfo info;
            for (int i = 0; i < item_data.Length; i++)
            {
                info = item_data[i];

                ItemElement element = GlobalResources.GLOBAL_RESOURCES.itemData.find(item_data[i].item_id);

                // Items whose id is missing from the item data are skipped, so the text can have
                // fewer lines than the array has entries.
                if (element == null)
                {
                    continue;
                }

                // Each line uses the format string 4771 with the item name and amount; two known
                // items give two lines, each ending in a newline.
                result_text += string.Format(StringTable.GetStringTable((StringTable.TableData)4771), element.jpName, info.amount) + "\n";
            }

            m_result_label.text = result_text;
        }

        public override void OnChildClick(GameObject component)
        {
            // The OK button is recognised as the parent object of its label.
            if (component == m_ok_button_label.transform.parent.gameObject)
            {
                if (m_callback != null)
                {
                    m_callback();
                }

                // The callback runs before the panel is destroyed.
                Destroy(this.gameObject);
            }
        }

        public override void OnBackKey()
        {
            if (m_callback != null)
            {
                m_callback();
            }

            Destroy(this.gameObject);
        }
    }
}
