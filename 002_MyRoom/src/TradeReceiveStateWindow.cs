/*
 * Builds the list of trade offers addressed to the local player as up to three status bars, and
 * handles what happens when one is picked. InfoUpdate must run first: it fills receiveTradeInfos
 * and the RequestTradeInfos lookup through several chained trade list requests. GetReceiveState
 * reads both collections while bars are built, and SelectExecCoroutine reads them again when a bar
 * is chosen, finding the offer by the bar's index. Depending on the state, a selection opens a
 * reply, preparation or readiness window, or builds a summary text and claims the contents through
 * InterruptionExec or CompleteExec. Those two fall back once to the garage when the inventory is
 * full, and destroy the parent window when done.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TradeReceiveStateWindow : MonoBehaviour {

    /// <summary>
    /// Step1 leads to the reply window, Step2 to the preparation window and Step3 to the readiness
    /// window; Interruption and Complete both claim the offer's contents from the server.
    /// </summary>
    public enum ReceiveState {
        Step1,
        Step2,
        Step3,
        Interruption,
        Complete
    }

    [SerializeField]
    UILabel TitleLabel;

    [SerializeField]
    private UIGrid Grid;
    [SerializeField]
    private TradeMenuWindow TradeMenu;

    /// <summary>
    /// Bars built by the latest InfoUpdate, in the same order as the first entries of
    /// receiveTradeInfos; DeleteBar empties it before each rebuild.
    /// </summary>
    private List<TradeStateBar> barList;

    private UnityEngine.GameObject barPrefab;
    /// <summary>
    /// The object holding this window; it is hidden while follow-up windows are open and destroyed
    /// when a claim's result or failure window is closed.
    /// </summary>
    private UnityEngine.GameObject parent;
    /// <summary>
    /// Related trade records from the later list requests, keyed by three kinds of number: a
    /// reply's request_display_no, a finished or refused offer's display_no, or an
    /// exchange_display_no. The owner lookup, GetReceiveState and SelectExecCoroutine all probe it
    /// by these numbers.
    /// </summary>
    private CompactDictionary<long, TradeListResponse.TradeDisplayInfo> RequestTradeInfos;

    /// <summary>
    /// Offers shown as bars; an entry's position is the index handed to its bar and used again on
    /// selection, so the list and the bars are always rebuilt together.
    /// </summary>
    private List<TradeListResponse.TradeDisplayInfo> receiveTradeInfos = new List<TradeListResponse.TradeDisplayInfo>();

    /// <summary>
    /// Passed to each bar together with this object; it names SelectExec, so renaming that method
    /// requires changing this string.
    /// </summary>
    private readonly string SELECT_METHOD_NAME = "SelectExec";
    /// <summary>
    /// Set when a bar is chosen, cleared in Awake and on enable, and exposed through
    /// IsTradeBarUpdating.
    /// </summary>
    private bool m_isTradeBarUpdating;

    public bool IsTradeBarUpdating { get { return m_isTradeBarUpdating; } }

    /// <summary>
    /// Creates the collections before any InfoUpdate call and loads the bar prefab once; parent
    /// comes from the transform, so this object must sit under a parent.
    /// </summary>
    void Awake() {
        barList = new List<TradeStateBar>();
        TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.TradeRequestListText);
        m_isTradeBarUpdating = false;

        RequestTradeInfos = new CompactDictionary<long, TradeListResponse.TradeDisplayInfo>();

        barPrefab = Resources.Load("Prefab/Trade/TradeBar") as GameObject;
        parent = this.transform.parent.gameObject;
    }

    protected void OnEnable() {
        m_isTradeBarUpdating = false;
    }

    /// <summary>
    /// Coroutine that rebuilds the whole list from the server under a connect dialog and then
    /// builds the bars; it is started again after some follow-up windows close.
    /// </summary>
    public IEnumerator InfoUpdate() {
        List<long> ids;
        List<TradeListResponse.TradeDisplayInfo> req_array;

        TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.TradeRequestListText);

        CommonUtilBase.CreateConnectDialog();
        // Old bars and both collections are cleared first, so a rerun never mixes its results with
        // those of an earlier pass.
        DeleteBar();

        receiveTradeInfos.Clear();
        RequestTradeInfos.Clear();

        //現在届いているメールを全て取得していきます
        yield return CommonApi.TradeListStart((t, exist) => {
            receiveTradeInfos.AddRange(t);
        }, TradeListRequest.ListType.FOR_ME, null);

        ids = new List<long>();

        // Every received offer's number goes into ids, but offers that already carry an exchange
        // number are dropped from the display list; i-- re-checks the element shifted into the
        // freed slot. For [A, B with exchange 7, C], ids holds A, B and C while the list keeps A
        // and C.
        for(int i = 0; i < receiveTradeInfos.Count; i++) {
            TradeListResponse.TradeDisplayInfo info = receiveTradeInfos[i];
            ids.Add(info.display_no);

            if(info.exchange_display_no > 0) {
                receiveTradeInfos.RemoveAt(i);
                i--;
            }
        }

        // Replies to any of those offers are keyed by request_display_no, the number of the offer
        // they answer; records with no request number are ignored.
        if(ids.Count > 0) {
            yield return CommonApi.TradeListStart((t, exist) => {
                foreach(var info in t) {
                    if(info.request_display_no != 0) {
                        RequestTradeInfos.Add(info.request_display_no, info);
                    }
                }
            }, TradeListRequest.ListType.RESPONS_OF, ids.ToArray());
        }

        // ids is reused here for the offer numbers that the player's own trades answer.
        ids.Clear();
        req_array = new List<TradeListResponse.TradeDisplayInfo>();

        // Collects the player's own trades that answer an offer still listed; their records go
        // into req_array and the answered offer numbers into ids.
        yield return GetRequestCompleteInfos((req_infos, id_infos) => {
            req_array.AddRange(req_infos);
            ids.AddRange(id_infos);
        }, receiveTradeInfos.ToArray());

        if(ids.Count > 0) {
            // Looks up the answered offers by number. A finished or refused offer not yet keyed is
            // stored under its display_no, and the own trade that answers it stays in req_array.
            // Otherwise the offer's exchange record is keyed by exchange_display_no when it has
            // one, and the first own trade that answers it is removed from req_array.
            yield return CommonApi.TradeListStart((t, exist) => {
                foreach(var info in t) {
                    if(RequestTradeInfos.ContainsKey(info.display_no) == false && (info.finished == true || info.refused == true)) {
                        RequestTradeInfos.Add(info.display_no, info);
                        continue;
                    }

                    if(info.exchange_display_no != 0 && RequestTradeInfos.ContainsKey(info.exchange_display_no) == false) {
                        RequestTradeInfos.Add(info.exchange_display_no, info);
                    }

                    int find_index = req_array.FindIndex(dst => dst.request_display_no == info.display_no);
                    if(find_index >= 0 && find_index < req_array.Count) {
                        req_array.RemoveAt(find_index);
                    }
                }
            }, TradeListRequest.ListType.ID, ids.ToArray());
        }

        // Own trades not removed above are shown alongside the received offers, and the combined
        // list is ordered by display_no.
        receiveTradeInfos.AddRange(req_array);
        receiveTradeInfos.Sort((a1, a2) => a1.display_no.CompareTo(a2.display_no));

        // At most three bars are built, taken in ascending display number (listing) order; with seven offers
        // only the three oldest appear.
        int barCount = Mathf.Min(3, receiveTradeInfos.Count);

        for(int i = 0; i < barCount; i++) {
            // A null bar is skipped, but i still advances, so each built bar's index keeps
            // matching its entry in receiveTradeInfos.
            GameObject bar = CommonApiBase.CreatePreUI(barPrefab, Grid.transform);

            if(bar == null) {
                continue;
            }

            string name = string.Empty;
            int Owner = 0;

            TradeListResponse.TradeDisplayInfo info = receiveTradeInfos[i];

            // Without a request number, the offer's own owner is shown; otherwise the owner comes
            // from a related record in RequestTradeInfos.
            if(info.request_display_no <= 0) {
                Owner = info.owner_player_no;
            } else if(RequestTradeInfos.ContainsKey(info.request_display_no) && RequestTradeInfos.ContainsKey(info.display_no) == false) {
                // The owner is read from the Reply record only when the request number is known
                // and the record's own number is not; otherwise it is read by display_no when
                // that key is present, and stays 0 when neither key is known.
                Owner = RequestTradeInfos[info.request_display_no].owner_player_no;
            } else if(RequestTradeInfos.ContainsKey(info.display_no)) {
                Owner = RequestTradeInfos[info.display_no].owner_player_no;
            }

            //キャラプロフを発行して、名前持ってくる。
            if(Owner > 0) {
                // The profile is fetched only for a positive owner number; with 0 the bar gets an
                // empty name.
                yield return CommonApi.GetCharacterProfileStart((prof) => {
                    name = prof.character_name;
                }, Owner);
            }

            TradeStateBar stateBar = bar.GetComponent<TradeStateBar>();
            // The state depends on the lookup filled above, so it can only be worked out after all
            // the list requests have finished.
            ReceiveState state = GetReceiveState(receiveTradeInfos[i]);

            // The index i given here is what the bar later reports back to SelectExecCoroutine.
            stateBar.SetInfo(gameObject, SELECT_METHOD_NAME, state, name, Owner, i);
            barList.Add(stateBar);
        }

        // Reposition lays out the bars only after all of them exist, including the profile waits;
        // the connect dialog closes last.
        Grid.Reposition();

        CommonUtilBase.DeleteConnectDialog();
    }

    /// <summary>
    /// Destroys the bars immediately rather than at the end of the frame, then empties the list;
    /// barList is null only before Awake.
    /// </summary>
    private void DeleteBar()  {
        if (barList != null) {
            for (int i = 0; i < barList.Count; i++) {
                UnityEngine.Object.DestroyImmediate(barList[i].gameObject);
            }

            barList.Clear();
        }
    }

    /// <summary>
    /// Fetches the player's own trades and passes back those that answer an offer in
    /// in_receiveInfos, along with the numbers of the offers they answer. A trade is kept only if
    /// its request_display_no is nonzero and matches a listed offer's display_no, and its own
    /// display_no is nonzero. If the list callback never fires, trades stays empty and the callback
    /// still runs with two empty arrays.
    /// </summary>
    private IEnumerator GetRequestCompleteInfos(System.Action<TradeListResponse.TradeDisplayInfo[], long[]> req_infos, TradeListResponse.TradeDisplayInfo[] in_receiveInfos) {

        List<TradeListResponse.TradeDisplayInfo> trade_infos = new List<TradeListResponse.TradeDisplayInfo>();
        List<long> keys_infos = new List<long>();

        TradeListResponse.TradeDisplayInfo[] trades = new TradeListResponse.TradeDisplayInfo[0];

        yield return CommonApi.TradeListStart((t, in_exist) => {
            trades = t;
        }, TradeListRequest.ListType.OWN, null);

        for(int n = 0; n < trades.Length; n++) {
            TradeListResponse.TradeDisplayInfo info = trades[n];

            if(info.request_display_no == 0) {
                continue;
            }

            if(Array.FindIndex(in_receiveInfos, item => item.display_no == info.request_display_no) < 0) {
                continue;
            }

            if(info.display_no == 0) {
                continue;
            }

            trade_infos.Add(info);
            keys_infos.Add(info.request_display_no);
        }

        req_infos(trade_infos.ToArray(), keys_infos.ToArray());
    }

    /// <summary>
    /// Returns Interruption for a finished or refused offer, for a refused request, or for a
    /// finished request with no exchange yet. Otherwise any exchange number gives Complete, a
    /// record stored under the offer's own number gives Step3, and anything else gives Step1.
    /// Example: with request_display_no 5 and a finished stored record, exchange_display_no 0 gives
    /// Interruption but 9 gives Complete. No branch here returns Step2.
    /// </summary>
    private ReceiveState GetReceiveState(TradeListResponse.TradeDisplayInfo info) {
        TradeListResponse.TradeDisplayInfo? req_info = null;

        if(RequestTradeInfos.ContainsKey(info.request_display_no)) {
            req_info = RequestTradeInfos[info.request_display_no];
        }

        if(info.finished == true) {
            return ReceiveState.Interruption;
        }

        if(info.refused == true) {
            return ReceiveState.Interruption;
        }

        if(req_info.HasValue) {
            if(req_info.Value.finished == true && info.exchange_display_no == 0) {
                return ReceiveState.Interruption;
            }

            if(req_info.Value.refused == true) {
                return ReceiveState.Interruption;
            }
        }

        if(info.exchange_display_no != 0) {
            return ReceiveState.Complete;
        }

        if(RequestTradeInfos.ContainsKey(info.display_no)) {
            return ReceiveState.Step3;
        }

        return ReceiveState.Step1;
    }

    /// <summary>
    /// Starts the selection coroutine through CommonUtilBase rather than on this component.
    /// </summary>
    private void SelectExec(TradeStateBar bar) {
        CommonUtilBase.StartCoroutine(SelectExecCoroutine(bar));
    }

    private IEnumerator SelectExecCoroutine(TradeStateBar bar) {
        // Does nothing while the parent menu reports a pressed button; the parent must carry a
        // TradeMenuWindow.
        if(parent.GetComponent<TradeMenuWindow>().IsPushButton) {
            yield break;
        }

        m_isTradeBarUpdating = true;

        ReceiveState state = ReceiveState.Step1;
        int index = 0;
        string name = string.Empty;
        int playerNo = 0;

        // The bar reports back the state, index, name and player number it was given in
        // InfoUpdate; the index picks the matching entry of receiveTradeInfos.
        bar.GetState((s, i, n, no) => {
            state = s;
            index = i;
            name = n;
            playerNo = no;
        });

        // Every bar is told the chosen index so that its background can reflect the selection.
        foreach(var bar2 in barList) {
            bar2.BackColorCheck(index);
        }

        TradeListResponse.TradeDisplayInfo tradeInfo = receiveTradeInfos[index];

        switch(state) {
            // The parent stays hidden while the reply window is open. YES leads on to the
            // preparation window, where only Cancel refreshes the list; any other reply shows the
            // parent again and refreshes at once.
            case ReceiveState.Step1:
            parent.SetActive(false);
            TradeReplyWindow.Create((res) => {
                if(res == GameConstants.WindowResult.YES) {
                    TradePreparationWindow.Create((p_res) => {
                        parent.SetActive(true);
                        if(p_res == GameConstants.WindowResult.Cancel) {
                            StartCoroutine(InfoUpdate());
                        }
                    }, tradeInfo, name, playerNo);
                    return;
                }
                parent.SetActive(true);
                StartCoroutine(InfoUpdate());
            }, tradeInfo, name, playerNo);
            break;
            // Opens the preparation window directly, with the same rule that only Cancel
            // refreshes.
            case ReceiveState.Step2:
            parent.SetActive(false);
            TradePreparationWindow.Create((p_res) => {
                parent.SetActive(true);
                if(p_res == GameConstants.WindowResult.Cancel) {
                    StartCoroutine(InfoUpdate());
                }
            }, tradeInfo, name, playerNo);
            break;
            // The readiness window gets the record stored under the offer's own number, or the
            // offer itself when none was loaded; the list refreshes only on OK.
            case ReceiveState.Step3: {
                TradeListResponse.TradeDisplayInfo exchangeInfo;
                if(RequestTradeInfos.ContainsKey(tradeInfo.display_no)) {
                    exchangeInfo = RequestTradeInfos[tradeInfo.display_no];
                } else {
                    exchangeInfo = receiveTradeInfos[index];
                }

                parent.SetActive(false);
                TradeReadinessWindow.Create((res) => {
                    parent.SetActive(true);
                    if(res == GameConstants.WindowResult.OK) {
                        StartCoroutine(InfoUpdate());
                    }
                }, tradeInfo, exchangeInfo, name, playerNo);
                break;
            }
            // Uses the stored record for this offer when there is one, and the offer otherwise;
            // its items, premium uses and money become the summary text before the claim.
            case ReceiveState.Interruption: {
                TradeListResponse.TradeDisplayInfo rp_info;
                if(RequestTradeInfos.ContainsKey(tradeInfo.display_no) == false) {
                    rp_info = tradeInfo;
                } else {
                    rp_info = RequestTradeInfos[tradeInfo.display_no];
                }

                string item_text = string.Empty;
                int premiumCount = 0;

                // Items unknown to itemData are left out, and each weapon-type lookup is awaited
                // in turn, so the text keeps the item order.
                for(int i = 0; i < rp_info.itemS.Length; i++) {
                    ItemElement item = GlobalResources.GLOBAL_RESOURCES.itemData.find(rp_info.itemS[i].item_no);
                    if(item == null) {
                        continue;
                    }

                    string type = string.Empty;
                    yield return CommonUtil.GetWeaponTypeInfo(rp_info.itemS[i].item_uid, item.isWeapon, (arg) => {
                        type = arg;
                    });

                    item_text = item_text + item.jpName + type + "" + rp_info.itemS[i].item_amount + "";

                    // A premium flag counts only when the flag array is long enough to reach this
                    // item's index.
                    if(rp_info.used_premium_flgS.Length > i && rp_info.used_premium_flgS[i]) {
                        premiumCount++;
                    }
                }

                // Premium uses are summed into one ticket entry, which is added only when a ticket
                // item number is set and found.
                if(premiumCount > 0) {
                    int? ticketNo = StreetStallManager.inst.PremiumTicketItemNo;
                    if(ticketNo.HasValue) {
                        ItemElement ticket = GlobalResources.GLOBAL_RESOURCES.itemData.find(ticketNo.Value);
                        if(ticket != null) {
                            item_text = item_text + ticket.jpName + "" + premiumCount + "";
                        }
                    }
                }

                if(rp_info.money > 0) {
                    item_text = item_text + CommonUtil.GetTextOfMoneyAmount(rp_info.money, false) + "";
                }

                // to_garage starts false; InterruptionExec switches to the garage itself when the
                // inventory is full.
                StartCoroutine(InterruptionExec(rp_info, false, string.Empty, item_text));
                break;
            }
            // Lists the exchange record's items when that record belongs to another player;
            // otherwise it lists the record stored under the offer's number, or the offer itself.
            case ReceiveState.Complete: {
                TradeListResponse.TradeDisplayInfo completeInfo = tradeInfo;
                // If the exchange record was never loaded, the offer itself stands in for it.
                TradeListResponse.TradeDisplayInfo exchangeInfo = RequestTradeInfos.ContainsKey(tradeInfo.exchange_display_no) ? RequestTradeInfos[tradeInfo.exchange_display_no] : tradeInfo;

                if(exchangeInfo.owner_player_no != PlayerController.inst.fieldPlayer.playerNo) {
                    completeInfo = exchangeInfo;
                } else {
                    if(RequestTradeInfos.ContainsKey(tradeInfo.display_no)) {
                        completeInfo = RequestTradeInfos[tradeInfo.display_no];
                    } else {
                        completeInfo = tradeInfo;
                    }
                }

                string item_text = string.Empty;
                MinimumItemInfo[] items = completeInfo.itemS;

                for(int i = 0; i < items.Length; i++) {
                    MinimumItemInfo itemInfo = items[i];
                    ItemElement item = GlobalResources.GLOBAL_RESOURCES.itemData.find(itemInfo.item_no);
                    if(item == null) {
                        continue;
                    }

                    string type = string.Empty;
                    yield return CommonUtil.GetWeaponTypeInfo(itemInfo.item_uid, item.isWeapon, (arg) => {
                        type = arg;
                    });

                    item_text = item_text + item.jpName + type + "" + itemInfo.item_amount + "";
                }

                if(completeInfo.money > 0) {
                    // Money is shown net of commission: money 1000 with commission_amount 50 shows
                    // 950.
                    item_text = item_text + CommonUtil.GetTextOfMoneyAmount(completeInfo.money - completeInfo.commission_amount, false) + "";
                }

                // The claim uses the original offer's numbers, whichever record supplied the text.
                StartCoroutine(CompleteExec(tradeInfo, false, string.Empty, item_text));
                break;
            }
        }
    }

    /// <summary>
    /// Claims an interrupted offer by display_no and exchange_display_no. On success the result
    /// window opens, and when it closes the parent is destroyed, after shortcuts and quest item
    /// targets are updated unless the items went to the garage. A full or overweight inventory
    /// retries once with to_garage true and the garage message, keeping item_text. Any other
    /// result, or a failure on the retry, shows an OK window and then destroys the parent.
    /// </summary>
    private IEnumerator InterruptionExec(TradeListResponse.TradeDisplayInfo info, bool to_garage, string mess_text, string item_text) {
        CommonUtilBase.CreateConnectDialog();

        yield return CommonApi.TradeDownloaddStart((s_res) => {
            if(s_res == ServerApiResult.GAMEAPIRESULT_OK) {
                CommonUtilBase.DeleteConnectDialog();
                parent.SetActive(false);

                TradeResultWindow.Create((res) => {
                    if(to_garage == false) {
                        CommonUtilBase.StartCoroutine(ShortCutManager.m_inst.AllItemShortCutUpdate());

                        // Each item with a positive item number is reported to quest progress with
                        // its amount.
                        for(int i = 0; i < info.itemS.Length; i++) {
                            if(info.itemS[i].item_no > 0) {
                                SceneManager.questProgressManager.SetTargetItemInfo(info.itemS[i].item_no, info.itemS[i].item_amount);
                            }
                        }
                    }
                    UnityEngine.Object.Destroy(parent);
                }, StringTable.GetStringTable(StringTable.TableData.TradeInterruption), StringTable.GetStringTable(StringTable.TableData.TradeLinkClose), mess_text, item_text);
            } else if(to_garage == false && (s_res == ServerApiResult.GAMEAPIRESULT_INVENTRY_STACK_OVERFLOW || s_res == ServerApiResult.GAMEAPIRESULT_INVENTRY_WEIGHT_OVER || s_res == ServerApiResult.GAMEAPIRESULT_INVENTRY_STACK_TOO_MANY)) {
                StartCoroutine(InterruptionExec(info, true, StringTable.GetStringTable(StringTable.TableData.TradeInterruptionGarage), item_text));
            } else {
                CommonUtilBase.DeleteConnectDialog();
                parent.SetActive(false);

                System.Action<bool> call = (res) => {
                    UnityEngine.Object.Destroy(parent);
                };
                string title = StringTable.GetStringTable(StringTable.TableData.TradeInterruptionFailure);
                string desc;
                // A stack overflow while already sending to the garage and a money overflow each
                // get their own message; any other error gets the general one.
                if(to_garage == true && s_res == ServerApiResult.GAMEAPIRESULT_INVENTRY_STACK_OVERFLOW) {
                    desc = StringTable.GetStringTable(StringTable.TableData.TradeFailureTradeConfirm);
                } else if(s_res == ServerApiResult.GAMEAPIRESULT_TOO_MANY_MONEY) {
                    desc = StringTable.GetStringTable(StringTable.TableData.TradeItemIllegal);
                } else {
                    desc = StringTable.GetStringTable(StringTable.TableData.TradeAcceptEnd);
                }
                OkWindowExec.Create(call, title, desc);
            }
        }, info.display_no, info.exchange_display_no, to_garage);
    }

    /// <summary>
    /// Follows the same flow as InterruptionExec, with completion texts; on success outside the
    /// garage it refreshes shortcuts and asks quest progress to update its target info as a whole
    /// rather than item by item.
    /// </summary>
    private IEnumerator CompleteExec(TradeListResponse.TradeDisplayInfo info, bool to_garage, string mess_text, string item_text) {
        CommonUtilBase.CreateConnectDialog();

        yield return CommonApi.TradeDownloaddStart((s_res) => {
            if(s_res == ServerApiResult.GAMEAPIRESULT_OK) {
                CommonUtilBase.DeleteConnectDialog();
                parent.SetActive(false);

                TradeResultWindow.Create((res) => {
                    if(to_garage == false) {
                        CommonUtilBase.StartCoroutine(ShortCutManager.m_inst.AllItemShortCutUpdate());
                        CommonUtilBase.StartCoroutine(SceneManager.questProgressManager.UpdateTargetInfo(null, null));
                    }
                    UnityEngine.Object.Destroy(parent);
                }, StringTable.GetStringTable(StringTable.TableData.TradeComplete), StringTable.GetStringTable(StringTable.TableData.TradeResult), mess_text, item_text);
            } else if(to_garage == false && (s_res == ServerApiResult.GAMEAPIRESULT_INVENTRY_STACK_OVERFLOW || s_res == ServerApiResult.GAMEAPIRESULT_INVENTRY_WEIGHT_OVER || s_res == ServerApiResult.GAMEAPIRESULT_INVENTRY_STACK_TOO_MANY)) {
                StartCoroutine(CompleteExec(info, true, StringTable.GetStringTable(StringTable.TableData.TradeCompleteGarage), item_text));
            } else {
                CommonUtilBase.DeleteConnectDialog();
                parent.SetActive(false);

                System.Action<bool> call = (res) => {
                    UnityEngine.Object.Destroy(parent);
                };
                string title = StringTable.GetStringTable(StringTable.TableData.TradeDeliveryFailure);
                string desc;
                if(to_garage == true && s_res == ServerApiResult.GAMEAPIRESULT_INVENTRY_STACK_OVERFLOW) {
                    desc = StringTable.GetStringTable(StringTable.TableData.TradeFailureTradeConfirm);
                } else if(s_res == ServerApiResult.GAMEAPIRESULT_TOO_MANY_MONEY) {
                    desc = StringTable.GetStringTable(StringTable.TableData.TradeItemIllegal);
                } else {
                    desc = StringTable.GetStringTable(StringTable.TableData.TradeProceedComplete);
                }
                OkWindowExec.Create(call, title, desc);
            }
        }, info.display_no, info.exchange_display_no, to_garage);
    }

    /// <summary>
    /// Returns the objects of the current bars in build order, as a new list on each call; the list
    /// is empty until InfoUpdate builds bars.
    /// </summary>
    public List<GameObject> GetFocusObjList() {
        List<GameObject> ret = new List<GameObject>();

        foreach(var bar in barList) {
            ret.Add(bar.gameObject);
        }

        return ret;
    }
}
