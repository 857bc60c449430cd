/*
 * Spends time items on the guild room slot chosen by the select-frame manager, running the server
 * calls as a coroutine on the supplied MonoBehaviour. Callers set the item number, the bag and
 * garage unique ids and counts, and the wanted use amount, assign select_frame_manager, and then
 * call Shorten. ShortenTask uses bag units first, then garage units. For any remainder it claims
 * matching items from guild mail before using them, and it reports the last server result to the
 * callback.
 */
using System;
using System.Collections;
using UnityEngine;

namespace GuildRoom
{
    public class ShortenManager : IShortenManager
    {
        /// <summary>
        /// Owner of the coroutine started by Shorten.
        /// </summary>
        private MonoBehaviour m_behaviour;
        private int m_select_shortening_item;
        private long m_use_item_uid_bag;
        private long m_use_item_uid_garage;
        private int m_amount_bag;
        private int m_amount_garage;

        /// <summary>
        /// Defaults to one unit and is the loop bound in ShortenTask as well as the base of
        /// shortage_amount.
        /// </summary>
        private int m_use_amount = 1;
        /// <summary>
        /// Supplies situation.frame_index for every server call, so it must be assigned before
        /// Shorten runs because ShortenTask dereferences it without a check.
        /// </summary>
        private ISelectProductionSituationManager m_select_frame_manager;

        public ShortenManager(MonoBehaviour behaviour)
        {
            m_behaviour = behaviour;
        }

        public int select_shortening_item
        {
            get
            {
                return m_select_shortening_item;
            }
            set
            {
                m_select_shortening_item = value;
            }
        }

        public long use_item_uid_bag
        {
            get
            {
                return m_use_item_uid_bag;
            }
            set
            {
                m_use_item_uid_bag = value;
            }
        }

        public long use_item_uid_garage
        {
            get
            {
                return m_use_item_uid_garage;
            }
            set
            {
                m_use_item_uid_garage = value;
            }
        }

        public int amount_bag
        {
            get
            {
                return m_amount_bag;
            }

            set
            {
                m_amount_bag = value;
            }
        }

        public int amount_garage
        {
            get
            {
                return m_amount_garage;
            }

            set
            {
                m_amount_garage = value;
            }
        }

        public int shortage_amount
        {
            get
            {
                // Units not covered by bag and garage, clamped at zero: use 5 with bag 2 and
                // garage 1 gives 2, while bag 4 and garage 3 gives -2, which is returned as 0.
                int shortage_amount = m_use_amount - (m_amount_bag + m_amount_garage);
                if (shortage_amount < 0)
                {
                    shortage_amount = 0;
                }
                return shortage_amount;
            }
        }

        public int use_amount
        {
            get
            {
                return m_use_amount;
            }
            set
            {
                m_use_amount = value;
            }
        }

        /// <summary>
        /// Write-only, and only read inside ShortenTask.
        /// </summary>
        public ISelectProductionSituationManager select_frame_manager
        {
            set
            {
                m_select_frame_manager = value;
            }
        }

        /// <summary>
        /// Returns the coroutine so callers can yield on it, while the outcome arrives only through
        /// dst.
        /// </summary>
        public Coroutine Shorten(System.Action<ServerApiResult> dst)
        {
            return m_behaviour.StartCoroutine(ShortenTask(dst));
        }

        private IEnumerator ShortenTask(System.Action<ServerApiResult> dst)
        {
            // Raised here and lowered just before dst, so the counter stays raised for the whole
            // sequence, including early breaks.
            ConnectCounter.GetInstance().PlusCount();
            ServerApiResult result = ServerApiResult.GAMEAPIRESULT_OK;
            long use_item_uid;
            int use_amount;

            // A cumulative bound, not a garage count: indices below m_amount_bag use the bag uid
            // and those below this sum use the garage uid. With use 4, bag 1 and garage 2, step 0
            // uses bag, steps 1 and 2 use garage, and step 3 falls to mail.
            int garage_use_amount = m_amount_bag + m_amount_garage;

            for (int i = 0; i < this.m_use_amount; ++i)
            {
                if (i < m_amount_bag)
                {
                    use_item_uid = m_use_item_uid_bag;
                }
                else if (i < garage_use_amount)
                {
                    use_item_uid = m_use_item_uid_garage;
                }
                else
                {
                    // Bag and garage are exhausted, so this holds the first guild-receive mail
                    // carrying the selected item number, if one is found.
                    MailInfo? mail_info = null;

                    yield return CommonApi.MailLoadListStart
                    (
                        (mail_infos) =>
                        {
                            var index = Array.FindIndex(mail_infos, (info) =>
                            {
                                return info.appended_item_count > 0 && info.appended_item_no == m_select_shortening_item;
                            });

                            if (index >= 0)
                            {
                                mail_info = mail_infos[index];
                            }
                        }
                        , MailGroup.GuildReceive
                    );

                    if (mail_info.HasValue)
                    {
                        // Claims only what is still needed, capped at what the mail holds: with 3
                        // remaining and 2 attached, it claims 2.
                        use_amount = m_use_amount - i;
                        if (use_amount > mail_info.Value.appended_item_count)
                        {
                            use_amount = mail_info.Value.appended_item_count;
                        }

                        // The claim result is discarded, and the inventory lookup below decides
                        // what actually gets used.
                        yield return CommonApi.MailGainItemStart
                        (
                            (ServerApiResult res) =>
                            {
                            },
                            MailGroup.GuildReceive,
                            mail_info.Value.mail_no,
                            use_amount
                        );
                    }

                    // Re-reads the inventory to find the selected item in the bag, which after a
                    // claim may hold the mailed units, and uses its unique number for the calls
                    // below.
                    InventoryListResponsePacket.Bag item = default;
                    var in_bag = false;

                    yield return CommonApi.GetInventoryItemListStart
                    (
                        (arg1) =>
                        {
                            var index = Array.FindIndex(arg1.inBag, (bag) =>
                            {
                                return bag.itemNo == m_select_shortening_item;
                            });

                            if (index >= 0)
                            {
                                item = arg1.inBag[index];
                                in_bag = true;
                            }
                        }
                    );

                    if (in_bag)
                    {
                        // Makes one call per unit held in the bag, not per unit still needed, and
                        // stops at the first non-OK result.
                        for (int n = 0; n < item.itemCount; ++n)
                        {
                            yield return CommonApi.GuildRoomHouseTimeItem
                            (
                                (shorten_result) =>
                                {
                                    result = shorten_result;
                                },
                                m_select_frame_manager.situation.frame_index,
                                item.itemUniqueNo
                            );

                            if (result != ServerApiResult.GAMEAPIRESULT_OK)
                            {
                                break;
                            }
                        }
                    }

                    // This fallback path always ends the outer loop, so the mail and inventory
                    // steps run at most once.
                    break;
                }

                yield return CommonApi.GuildRoomHouseTimeItem
                (
                    (shorten_result) =>
                    {
                        result = shorten_result;
                    },
                    m_select_frame_manager.situation.frame_index,
                    use_item_uid
                );

                // Stops on the first failure, leaving that failure in result for dst.
                if (result != ServerApiResult.GAMEAPIRESULT_OK)
                {
                    break;
                }
            }

            ConnectCounter.GetInstance().MinusCount();
            // dst runs once, with OK if every call succeeded or if no call was made.
            dst(result);
        }
    }
}
