/*
 * Shortens the remaining time of the selected guild room farm frame by spending time items through
 * server calls, run as a coroutine on the MonoBehaviour given to the constructor. The three
 * injected managers supply item counts and uids, the facility and kind, and the frame situation,
 * so all three setters must be assigned before Shorten runs. Items come first from bag and garage,
 * then from guild mail and a fresh inventory read if too few were used. The finish time is then
 * reduced by the number of successful uses.
 */
using System.Collections;
using UnityEngine;

namespace GuildRoomField
{
	public class ShortenManager : IShortenManager
	{
		/// <summary>
		/// Host used only to start the coroutine in Shorten.
		/// </summary>
		private MonoBehaviour m_behavioiur;
		private ISelectFrameManager m_select_frame_manager;
		private ISelectShorteningItemManager m_select_shortening_item_manager;
		private IStatusManager m_status_manager;
		public ShortenManager(MonoBehaviour behabiour)
		{
			m_behavioiur = behabiour;
		}
		public ISelectFrameManager select_frame_manager { set { m_select_frame_manager = value; } }
		public ISelectShorteningItemManager select_shortening_item_manager { set { m_select_shortening_item_manager = value; } }
		public IStatusManager status_manager { set { m_status_manager = value; } }

		/// <summary>
		/// Returns the started coroutine so a caller can yield on it; the outcome arrives only
		/// through dst once all server calls finish.
		/// </summary>
		public Coroutine Shorten(System.Action<ServerApiResult> dst)
		{
			return m_behavioiur.StartCoroutine(ShortenTask(dst));
		}

		private IEnumerator ShortenTask(System.Action<ServerApiResult> dst)
		{
            // Raised here and lowered just before dst is called, so the count brackets every
            // server call of this run.
            ConnectCounter.GetInstance().PlusCount();
            ServerApiResult result = ServerApiResult.GAMEAPIRESULT_OK;

            // Declared outside the loop because afterwards it holds the number of items
            // successfully used, which later sets the time shortened.
            int i = 0;
			int items_in_bag_and_garage = m_select_shortening_item_manager.amount_bag + m_select_shortening_item_manager.amount_garage;
            for (i = 0; i < m_select_shortening_item_manager.use_amount; ++i)
            {
                // Stops when bag and garage together hold fewer items than use_amount; that
                // shortfall is handled further down.
                if (i >= items_in_bag_and_garage)
                {
                    break;
                }
                // The first amount_bag uses take the bag uid and the rest the garage uid: with
                // amount_bag 2, amount_garage 3 and use_amount 4, i 0 and 1 use uid_bag and i 2
                // and 3 use uid_garage.
                long item_uid = m_select_shortening_item_manager.uid_bag;
                if (i >= m_select_shortening_item_manager.amount_bag)
                {
                    item_uid = m_select_shortening_item_manager.uid_garage;
                }
                System.Action<ServerApiResult> shorten_end_action = default;
                // Writes the server result into the shared local so the check after the yield sees
                // it.
                shorten_end_action = delegate (ServerApiResult shorten_result)
                {
                    result = shorten_result;
                };
                yield return CommonApi.GuildRoomFarmTimeItem(shorten_end_action, m_status_manager.facility_id, m_status_manager.kind, m_select_frame_manager.situation.id, item_uid);
                // On failure the loop breaks before ++i runs, so i counts only successful uses.
                if (result != ServerApiResult.GAMEAPIRESULT_OK)
                {
                    break;
                }
            }

            // Entered only when every call so far succeeded and fewer than use_amount items were
            // used.
            if (result == ServerApiResult.GAMEAPIRESULT_OK && i < m_select_shortening_item_manager.use_amount)
            {
                MailInfo? mail_info = null;
                System.Action<MailInfo[]> check_shortenable_mail_action = default;
                check_shortenable_mail_action = delegate (MailInfo[] mail_infos)
                {
                    // Picks the first guild mail carrying at least one attachment of the selected
                    // item id.
                    int mail_index = System.Array.FindIndex(mail_infos, (MailInfo info) =>
                    {
                        return info.appended_item_count > 0 && info.appended_item_no == m_select_shortening_item_manager.item_id;
                    });
                    if (mail_index >= 0)
                    {
                        mail_info = mail_infos[mail_index];
                    }
                };
                yield return CommonApi.MailLoadListStart(check_shortenable_mail_action, MailGroup.GuildReceive);
                if (mail_info.HasValue)
                {
                    // Claims the remaining shortfall, capped by the attachment count: with
                    // use_amount 5, i 3 and 1 attached, it claims 1.
                    int append_item_count = m_select_shortening_item_manager.use_amount - i;
                    if (append_item_count > mail_info.Value.appended_item_count)
                    {
                        append_item_count = mail_info.Value.appended_item_count;
                    }
                    yield return CommonApi.MailGainItemStart(delegate (ServerApiResult res)
                    {
                    }, MailGroup.GuildReceive, mail_info.Value.mail_no, append_item_count);
                }

                bool in_bag = false;
                InventoryListResponsePacket.Bag item = default;
                System.Action<InventoryListResponsePacket> check_shortenable_item_action = default;
                check_shortenable_item_action = delegate (InventoryListResponsePacket arg1)
                {
                    int bag_index = System.Array.FindIndex(arg1.inBag, (InventoryListResponsePacket.Bag bag) => { return bag.itemNo == m_select_shortening_item_manager.item_id; });
                    if (bag_index >= 0)
                    {
                        item = arg1.inBag[bag_index];
                        in_bag = true;
                    }
                };
                // The inventory is read after the mail claim, so the bag lookup sees its state
                // after that claim.
                yield return CommonApi.GetInventoryItemListStart(check_shortenable_item_action);
                if (in_bag)
                {
                    // Uses that bag entry's uid once per unit of its itemCount, counting each
                    // success in i, until a call fails.
                    for (int j = 0; j < item.itemCount; ++j)
                    {
                        System.Action<ServerApiResult> use_item_action = default;
                        use_item_action = delegate (ServerApiResult shorten_result)
                        {
                            result = shorten_result;
                        };
                        yield return CommonApi.GuildRoomFarmTimeItem(use_item_action, m_status_manager.facility_id, m_status_manager.kind, m_select_frame_manager.situation.id, item.itemUniqueNo);
                        if (result != ServerApiResult.GAMEAPIRESULT_OK)
                        {
                            break;
                        }
                        ++i;
                    }
                }
            }

            // Reached on every path, including after a failed call, so the time still drops by the
            // items that did succeed.
            ItemElement item_element = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_select_shortening_item_manager.item_id);
            if (item_element != null)
            {
                // generalValue1 is used as minutes per item: with generalValue1 30 and i 3,
                // finish_time moves 90 minutes earlier.
                int shorten_time = item_element.generalValue1 * i;
                m_select_frame_manager.situation.finish_time -= new System.TimeSpan(0, shorten_time, 0);
                GuildRoomFarmController controller = GuildRoomFarmController.instance;
                if (controller != null)
                {
                    // Pushes the updated situation to the farm controller when one exists;
                    // otherwise only the frame's situation object changes.
                    controller.SetSituation(m_select_frame_manager.situation, m_status_manager.kind);
                }
            }

            ConnectCounter.GetInstance().MinusCount();
            // dst receives the last server result, which stays OK when no call was made.
            dst(result);
        }
	}
}
