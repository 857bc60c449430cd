/*
 * Fills an OK dialog with the result of buying and using an item. Start sets the fixed text lines,
 * SetCommodity sets the opening and closing lines, and SetAmount sets three counts. The message
 * slots interleave: 0 item line, 1 and 2 fixed, 3 bought, 4 fixed, 5 used, 6 fixed, 7 remainder, 8
 * closing line. The callback is stored on the OK window itself.
 */
using UnityEngine;

namespace GuildRoomField
{
    public class ShorteningItemBuyResultWindow : MonoBehaviour
    {
        public static readonly string kResourcePath = "ShorteningItemBuyResultWindow";

        [SerializeField]
        private OKWindowWithMultiMessage m_ok_window;

        public ShorteningItemBuyResultWindow()
        {
        }

        public System.Action callback
        {
            set
            {
                this.m_ok_window.call_back = value;
            }
        }

        private void Start()
        {
            // Start fills only slots 1, 2, 4 and 6, so it does not overwrite values that
            // SetCommodity or SetAmount wrote before it ran.
            this.m_ok_window.title_label_text = StringTable.GetStringTable(StringTable.TableData.kShorteningResultTitle);
            this.m_ok_window.SetMessageLabelText(1, StringTable.GetStringTable(StringTable.TableData.kShorteningResultLine1));
            this.m_ok_window.SetMessageLabelText(2, StringTable.GetStringTable(StringTable.TableData.kShorteningResultLine2));
            this.m_ok_window.SetMessageLabelText(4, StringTable.GetStringTable(StringTable.TableData.kShorteningResultLine4));
            this.m_ok_window.SetMessageLabelText(6, StringTable.GetStringTable(StringTable.TableData.kShorteningResultLine6));
            this.m_ok_window.ok_button_label_text = StringTable.GetStringTable(StringTable.TableData.o_k);
        }

        public void SetCommodity(string name, int stack, int amount, int item_id)
        {
            var item = GlobalResources.GLOBAL_RESOURCES.itemData.find(item_id);
            // If item_id is unknown, slots 0 and 8 are left untouched. The last format argument is
            // the total count: stack 10 and amount 3 gives 30.
            if (null != item)
                this.m_ok_window.SetMessageLabelText(0, string.Format((StringTable.GetStringTable(StringTable.TableData.kShorteningResultFirstLineForBuy)), name, amount, item.jpName, stack * amount));
            if (null != item)
                this.m_ok_window.SetMessageLabelText(8, string.Format(StringTable.GetStringTable(StringTable.TableData.kShorteningResultAfter), item.jpName));
        }

        public void SetAmount(int buy_amount, int use_amount)
        {
            this.m_ok_window.SetMessageLabelText(3, string.Format(StringTable.GetStringTable(StringTable.TableData.kShorteningResultAmount), buy_amount));
            this.m_ok_window.SetMessageLabelText(5, string.Format(StringTable.GetStringTable(StringTable.TableData.kShorteningResultAmount), use_amount));
            // Slot 7 is bought minus used: 5 bought and 2 used gives 3. It is not clamped, so a
            // use count above the buy count shows a negative number.
            this.m_ok_window.SetMessageLabelText(7, string.Format(StringTable.GetStringTable(StringTable.TableData.kShorteningResultAmount), buy_amount - use_amount));
        }
    }
}
