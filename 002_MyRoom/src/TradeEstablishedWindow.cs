/*
 * Shows a trade the player has set up, with the partner's offer in a separate
 * TradePartnerContentWindow, and lets the player accept the exchange, interrupt their own trade or
 * back out. Create instantiates the panel and calls Init. Init stores both trade records and the
 * result callback, spawns the partner window, fills the labels, starts InfoUpdate to fill the item
 * bars and builds the focus list. Clicks pass through OnChildClick to the OnClickTask coroutine.
 * Accepting calls the exchange API and then CompleteExec, while interrupting builds a summary and
 * runs InterruptionExec; both call the download API and retry once with the garage flag when the
 * inventory overflows. Every exit path reports a WindowResult through the stored callback and
 * destroys both this panel and the partner window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TradeEstablishedWindow : UiPanelControl
{
    /// <summary>
    /// Passed with this panel's GameObject to every item bar in InfoUpdate as its event receiver;
    /// the string names the SelectExec method below.
    /// </summary>
    private readonly string SELECT_METHOD_NAME = "SelectExec";
    [SerializeField]
    private UILabel TitleLabel;
    [SerializeField]
    private UILabel EnterButtonLabel;
    [SerializeField]
    private UILabel InterruptionButtonLabel;
    [SerializeField]
    private UILabel BackButtonLabel;
    [SerializeField]
    private UILabel ItemTextLabel;
    [SerializeField]
    private UILabel SumTextLabel;
    [SerializeField]
    private UILabel AddressLabel;
    [SerializeField]
    private UILabel SumLabel;
    [SerializeField]
    private TradeItemBar[] selectItemBar;
    /// <summary>
    /// Created in Init with this panel's GameObject, then hidden, shown and destroyed together with
    /// this panel on every path.
    /// </summary>
    private TradePartnerContentWindow partnerContent;
    /// <summary>
    /// Opaque grey with equal channels, applied to bars that hold no item.
    /// </summary>
    private readonly Color32 OFF_BUTTON_COLOR = new Color32(0x79, 0x79, 0x79, 0xff);
    /// <summary>
    /// The player's own trade, read for display, money and premium flags. OnClickTask refreshes it
    /// after a successful exchange start, so CompleteExec sends its latest display numbers.
    /// </summary>
    private TradeListResponse.TradeDisplayInfo applyingTradeInfo;
    /// <summary>
    /// The partner's trade. Its display_no goes with the exchange request, and its items and net
    /// money make up the success summary.
    /// </summary>
    private TradeListResponse.TradeDisplayInfo requestTradeInfo;
    private UIFocusableComponent m_FocusCom;
    /// <summary>
    /// Set by Init. It receives Reload after any server outcome and Cancel when the player backs
    /// out.
    /// </summary>
    private Action<GameConstants.WindowResult> result;

    /// <summary>
    /// Finishes an accepted exchange by downloading the traded goods, first with to_garage false.
    /// On stack overflow or weight over it restarts itself with to_garage true and a garage
    /// message. The nested run keeps item_text, so the summary stays the same.
    /// </summary>
    private IEnumerator CompleteExec(bool to_garage, string mess_text, string item_text)
    {
        CommonUtilBase.CreateConnectDialog();
        // The request uses the applying trade's display_no and exchange_display_no, which
        // OnClickTask may have just refreshed.
        yield return CommonApi.TradeDownloaddStart(delegate (ServerApiResult s_res) {
            if (s_res == ServerApiResult.GAMEAPIRESULT_OK)
            {
                CommonUtilBase.DeleteConnectDialog();
                // Both windows are hidden rather than destroyed so they live until the result
                // window closes; its callback destroys them after reporting Reload.
                this.partnerContent.gameObject.SetActive(false);
                this.gameObject.SetActive(false);
                TradeResultWindow.Create(delegate (GameConstants.WindowResult res2) {
                    if (!to_garage)
                    {
                        // Inventory-side refresh of shortcuts and quest targets, skipped when the
                        // goods were sent to the garage instead.
                        CommonUtilBase.StartCoroutine(ShortCutManager.m_inst.AllItemShortCutUpdate());
                        CommonUtilBase.StartCoroutine(SceneManager.questProgressManager.UpdateTargetInfo(null, null));
                    }
                    this.result(GameConstants.WindowResult.Reload);
                    UnityEngine.Object.Destroy(this.partnerContent.gameObject);
                    UnityEngine.Object.Destroy(this.gameObject);
                }, StringTable.GetStringTable(StringTable.TableData.TradeExchangeSuccessTitle), StringTable.GetStringTable(StringTable.TableData.TradeExchangeResult), mess_text, item_text);
            }
            else if (!to_garage && (s_res == ServerApiResult.GAMEAPIRESULT_INVENTRY_STACK_OVERFLOW || s_res == ServerApiResult.GAMEAPIRESULT_INVENTRY_WEIGHT_OVER || s_res == ServerApiResult.GAMEAPIRESULT_INVENTRY_STACK_OVERFLOW))
            {
                // The retry passes to_garage true, and this branch requires !to_garage, so the
                // garage retry happens at most once.
                this.StartCoroutine(this.CompleteExec(true, StringTable.GetStringTable(StringTable.TableData.TradeExchangeSentToGarage), item_text));
            }
            else if (s_res == ServerApiResult.GAMEAPIRESULT_INVENTRY_STACK_OVERFLOW)
            {
                CommonUtilBase.DeleteConnectDialog();
                this.partnerContent.gameObject.SetActive(false);
                this.gameObject.SetActive(false);
                OkWindowExec.Create(delegate (bool res2) {
                    this.result(GameConstants.WindowResult.Reload);
                    UnityEngine.Object.Destroy(this.partnerContent.gameObject);
                    UnityEngine.Object.Destroy(this.gameObject);
                }, StringTable.GetStringTable(StringTable.TableData.TradeExchangeErrorTitle), StringTable.GetStringTable(StringTable.TableData.TradeGarageFull));
            }
            else if (s_res == ServerApiResult.GAMEAPIRESULT_TRADE_CANCELLED)
            {
                // A cancelled trade shows the generic exchange-failed text, then reports Reload
                // once the window closes.
                CommonUtilBase.DeleteConnectDialog();
                this.partnerContent.gameObject.SetActive(false);
                this.gameObject.SetActive(false);
                OkWindowExec.Create(delegate (bool res2) {
                    this.result(GameConstants.WindowResult.Reload);
                    UnityEngine.Object.Destroy(this.partnerContent.gameObject);
                    UnityEngine.Object.Destroy(this.gameObject);
                }, StringTable.GetStringTable(StringTable.TableData.TradeExchangeErrorTitle), StringTable.GetStringTable(StringTable.TableData.TradeExchangeFailed));
            }
            else
            {
                // Every other result lands here: an expired trade gets its own message, and
                // anything else gets the exchange-failed text.
                CommonUtilBase.DeleteConnectDialog();
                this.partnerContent.gameObject.SetActive(false);
                this.gameObject.SetActive(false);
                OkWindowExec.Create(delegate (bool res2) {
                    this.result(GameConstants.WindowResult.Reload);
                    UnityEngine.Object.Destroy(this.partnerContent.gameObject);
                    UnityEngine.Object.Destroy(this.gameObject);
                }, StringTable.GetStringTable(StringTable.TableData.TradeExchangeErrorTitle), StringTable.GetStringTable((s_res == ServerApiResult.GAMEAPIRESULT_TRADE_EXPIRED) ? StringTable.TableData.TradeExpired : StringTable.TableData.TradeExchangeFailed));
            }
        }, this.applyingTradeInfo.display_no, this.applyingTradeInfo.exchange_display_no, to_garage);
    }

    /// <summary>
    /// Instantiates the TradeEstablish_Panel prefab under the UI root and initialises it. info is
    /// the player's own trade and req_info the partner's.
    /// </summary>
    public static TradeEstablishedWindow Create(Action<GameConstants.WindowResult> res, TradeListResponse.TradeDisplayInfo info, TradeListResponse.TradeDisplayInfo req_info, string partnerName, int partnerPlayerNo)
    {
        TradeEstablishedWindow component = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "TradeEstablish_Panel").GetComponent<TradeEstablishedWindow>();
        component.Init(res, info, req_info, partnerName, partnerPlayerNo);
        return component;
    }

    /// <summary>
    /// Order matters: the trade info must be stored before InfoUpdate reads it, and partnerContent
    /// must exist before SetFocus, because GetFocusObjList appends the partner window's focus
    /// objects.
    /// </summary>
    private void Init(Action<GameConstants.WindowResult> res, TradeListResponse.TradeDisplayInfo sent_info, TradeListResponse.TradeDisplayInfo req_info, string partnerName, int partnerPlayerNo)
    {
        this.result = res;
        this.applyingTradeInfo = sent_info;
        this.requestTradeInfo = req_info;
        // The partner window shows requestTradeInfo and is given this panel's GameObject.
        this.partnerContent = TradePartnerContentWindow.Create(this.requestTradeInfo, StringTable.GetStringTable(StringTable.TableData.TradeExchangeTitle), partnerName, partnerPlayerNo, base.gameObject);
        this.TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.TradeEstablishedTitle);
        this.EnterButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Decide);
        this.InterruptionButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.TradeInterruption);
        this.BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Back);
        this.ItemTextLabel.text = StringTable.GetStringTable(StringTable.TableData.TradeItem);
        this.SumTextLabel.text = StringTable.GetStringTable(StringTable.TableData.TradeSum);
        base.StartCoroutine(this.InfoUpdate());
        this.SetFocus();
    }

    /// <summary>
    /// Fills the address, the net sum and every item bar. It runs from Init and again each time the
    /// detail window closes, so it resets every bar. For weapons it waits on a server lookup before
    /// setting that bar, so bars fill one after another.
    /// </summary>
    private IEnumerator InfoUpdate()
    {
        this.AddressLabel.text = PlayerController.inst.fieldPlayer.playerName;
        // Shows money minus commission: money 1000 with commission 50 shows the text for 950,
        // followed by a fixed suffix string.
        this.SumLabel.text = CommonUtil.GetTextOfMoneyAmount(this.applyingTradeInfo.money - this.applyingTradeInfo.commission_amount, true) + Module.gxm<string>(2248942604u);
        MinimumItemInfo[] itmInfo = this.applyingTradeInfo.itemS;
        for (int i = 0; i < this.selectItemBar.Length; i++)
        {
            this.selectItemBar[i].SetEventReceiver(this.gameObject, this.SELECT_METHOD_NAME);
            this.selectItemBar[i].Index = i;
            ItemElement item = null;
            // A bar gets an item only if its index is within itemS, the slot has a positive item
            // number and amount, and the number resolves in the item data. With two items and five
            // bars, bars 2 to 4 are blanked.
            if (i < itmInfo.Length && itmInfo[i].item_no > 0 && itmInfo[i].item_amount > 0)
            {
                item = GlobalResources.GLOBAL_RESOURCES.itemData.find(itmInfo[i].item_no);
            }
            if (item == null)
            {
                this.selectItemBar[i].SetBag(null, 0);
                this.selectItemBar[i].SetLabel(string.Empty, string.Empty);
                this.selectItemBar[i].ButtonOffMode(this.OFF_BUTTON_COLOR);
                continue;
            }
            // The bag is built from the trade slot and always marked unlocked, since it only feeds
            // the display.
            InventoryListResponsePacket.Bag bag = default(InventoryListResponsePacket.Bag);
            bag.itemNo = itmInfo[i].item_no;
            bag.itemCount = itmInfo[i].item_amount;
            bag.itemUniqueNo = itmInfo[i].item_uid;
            bag.locked = false;
            if (item.isWeapon)
            {
                // For weapons, the weapon type is fetched by unique number into uneven_reduce. The
                // lambda writes to the same captured bag variable that SetBag below receives.
                yield return CommonUtil.GetWeaponUniqueInfoInAuction(itmInfo[i].item_uid, 0L, delegate (long uid, ItemInfoWeaponResponsePacket res) {
                    bag.uneven_reduce = res.weapon_type;
                });
            }
            this.selectItemBar[i].SetBag(new InventoryListResponsePacket.Bag?(bag), bag.itemCount);
        }
    }

    /// <summary>
    /// Builds the summary shown after interrupting. It lists each bar that holds a bag and has a
    /// positive selected count, then a premium ticket line, then the money. Then it waits on
    /// InterruptionExec with to_garage false.
    /// </summary>
    private IEnumerator InterruptionCoroutine()
    {
        string itemText = string.Empty;
        int premiumCount = 0;
        for (int i = 0; i < this.selectItemBar.Length; i++)
        {
            InventoryListResponsePacket.Bag? bag = this.selectItemBar[i].Bag;
            if (!bag.HasValue)
            {
                continue;
            }
            ItemElement item = GlobalResources.GLOBAL_RESOURCES.itemData.find(bag.Value.itemNo);
            // Only items with SelectItemCount above zero are listed, each with its weapon type
            // text and count between fixed separator strings.
            if (item != null && this.selectItemBar[i].SelectItemCount > 0)
            {
                string type = string.Empty;
                yield return CommonUtil.GetWeaponTypeInfo(bag.Value.itemUniqueNo, item.isWeapon, delegate (string arg) {
                    type = arg;
                });
                itemText = itemText + item.jpName + type + Module.gxl<string>(18416406u) + this.selectItemBar[i].SelectItemCount + Module.gxo<string>(913527427u);
            }
            // Counted only for bars that hold a bag, because empty bars skip ahead. The length
            // check covers a flag array shorter than the bar array.
            if (this.applyingTradeInfo.used_premium_flgS.Length > i && this.applyingTradeInfo.used_premium_flgS[i])
            {
                premiumCount++;
            }
        }
        if (premiumCount > 0)
        {
            // The ticket line is added only if the manager reports a ticket item number that
            // resolves in the item data. Two flagged bars give the ticket name with count 2.
            int? ticketNo = StreetStallManager.inst.PremiumTicketItemNo;
            if (ticketNo.HasValue)
            {
                ItemElement ticket = GlobalResources.GLOBAL_RESOURCES.itemData.find(ticketNo.Value);
                if (ticket != null)
                {
                    itemText = itemText + ticket.jpName + Module.gxn<string>(963861669u) + premiumCount + Module.gxl<string>(636078490u);
                }
            }
        }
        // Uses the full money, unlike the commission-reduced sum shown in InfoUpdate and in the
        // exchange summary.
        if (this.applyingTradeInfo.money > 0)
        {
            itemText = itemText + CommonUtil.GetTextOfMoneyAmount(this.applyingTradeInfo.money, false) + Module.gxo<string>(3439766098u);
        }
        yield return this.InterruptionExec(this.applyingTradeInfo, false, string.Empty, itemText);
    }

    /// <summary>
    /// Works like CompleteExec, but for the withdrawn trade passed in as info. On success it
    /// refreshes shortcuts and reports each returned item to quest progress. On inventory overflow
    /// it retries once with to_garage true and the same summary.
    /// </summary>
    private IEnumerator InterruptionExec(TradeListResponse.TradeDisplayInfo info, bool to_garage, string mess_text, string item_text)
    {
        CommonUtilBase.CreateConnectDialog();
        yield return CommonApi.TradeDownloaddStart(delegate (ServerApiResult s_res) {
            if (s_res == ServerApiResult.GAMEAPIRESULT_OK)
            {
                CommonUtilBase.DeleteConnectDialog();
                this.partnerContent.gameObject.SetActive(false);
                this.gameObject.SetActive(false);
                TradeResultWindow.Create(delegate (GameConstants.WindowResult res2) {
                    if (!to_garage)
                    {
                        CommonUtilBase.StartCoroutine(ShortCutManager.m_inst.AllItemShortCutUpdate());
                        // Each slot with a positive item number passes its number and amount to
                        // quest target tracking.
                        for (int num = 0; num < info.itemS.Length; num++)
                        {
                            if (info.itemS[num].item_no > 0)
                            {
                                SceneManager.questProgressManager.SetTargetItemInfo(info.itemS[num].item_no, info.itemS[num].item_amount);
                            }
                        }
                    }
                    this.result(GameConstants.WindowResult.Reload);
                    UnityEngine.Object.Destroy(this.partnerContent.gameObject);
                    UnityEngine.Object.Destroy(this.gameObject);
                }, StringTable.GetStringTable(StringTable.TableData.TradeInterruptionTitle), StringTable.GetStringTable(StringTable.TableData.TradeInterruptionResult), mess_text, item_text);
            }
            else if (!to_garage && (s_res == ServerApiResult.GAMEAPIRESULT_INVENTRY_STACK_OVERFLOW || s_res == ServerApiResult.GAMEAPIRESULT_INVENTRY_WEIGHT_OVER || s_res == ServerApiResult.GAMEAPIRESULT_INVENTRY_STACK_OVERFLOW))
            {
                this.StartCoroutine(this.InterruptionExec(info, true, StringTable.GetStringTable(StringTable.TableData.TradeInterruptionSentToGarage), item_text));
            }
            else if (s_res == ServerApiResult.GAMEAPIRESULT_INVENTRY_STACK_OVERFLOW)
            {
                CommonUtilBase.DeleteConnectDialog();
                this.partnerContent.gameObject.SetActive(false);
                this.gameObject.SetActive(false);
                OkWindowExec.Create(delegate (bool res2) {
                    this.result(GameConstants.WindowResult.Reload);
                    UnityEngine.Object.Destroy(this.partnerContent.gameObject);
                    UnityEngine.Object.Destroy(this.gameObject);
                }, StringTable.GetStringTable(StringTable.TableData.TradeInterruptionErrorTitle), StringTable.GetStringTable(StringTable.TableData.TradeGarageFull));
            }
            else
            {
                // An expired trade gets TradeExpired; any other failure gets the
                // interruption-failed text.
                CommonUtilBase.DeleteConnectDialog();
                this.partnerContent.gameObject.SetActive(false);
                this.gameObject.SetActive(false);
                OkWindowExec.Create(delegate (bool res2) {
                    this.result(GameConstants.WindowResult.Reload);
                    UnityEngine.Object.Destroy(this.partnerContent.gameObject);
                    UnityEngine.Object.Destroy(this.gameObject);
                }, StringTable.GetStringTable(StringTable.TableData.TradeInterruptionErrorTitle), StringTable.GetStringTable((s_res == ServerApiResult.GAMEAPIRESULT_TRADE_EXPIRED) ? StringTable.TableData.TradeExpired : StringTable.TableData.TradeInterruptionFailed));
            }
        }, info.display_no, info.exchange_display_no, to_garage);
    }

    /// <summary>
    /// Dispatches on the clicked GameObject's name, compared with three fixed strings. The first
    /// starts the exchange, the second asks to interrupt and the third backs out.
    /// </summary>
    protected virtual IEnumerator OnClickTask(GameObject component)
    {
        string name = component.name;
        if (name == Module.gxp<string>(425458979u))
        {
            // When the language check reports a block, the panel hides behind a notice and
            // reappears when it closes; no request is sent.
            if (GameConstants.CheckAccountTradeBlockLang(StringTable.languageType))
            {
                this.gameObject.SetActive(false);
                OkWindowExec.Create(delegate (bool res) {
                    this.gameObject.SetActive(true);
                }, StringTable.GetStringTable(StringTable.TableData.Notice), StringTable.GetStringTable(StringTable.TableData.TradeBlockedAccount));
                yield break;
            }
            bool yes_no = false;
            ServerApiResult s_res = ServerApiResult.GAMEAPIRESULT_FAIL;
            YesNoExec confirmWindow = YesNoExec.Create(delegate (bool res) {
                yes_no = res;
            }, StringTable.GetStringTable(StringTable.TableData.TradeExchangeTitle), StringTable.GetStringTable(StringTable.TableData.TradeExchangeConfirm));
            // Waits frame by frame until the confirm window is destroyed; Unity's object-to-bool
            // conversion turns false once it is gone. By then yes_no holds the answer.
            while (confirmWindow)
            {
                yield return null;
            }
            if (!yes_no)
            {
                yield break;
            }
            CommonUtilBase.CreateConnectDialog();
            // Pairs the player's display_no with the partner's. The callback stores the result so
            // the coroutine can branch after the yield.
            yield return CommonApi.TradeExchangeStart(delegate (ServerApiResult res) {
                s_res = res;
            }, this.applyingTradeInfo.display_no, this.requestTradeInfo.display_no);
            if (s_res == ServerApiResult.GAMEAPIRESULT_OK)
            {
                // Refetches the player's own trade after the exchange starts. If none comes back,
                // the previous record stays in use.
                yield return TradeMenuWindow.GetApplyingTradeInfo(delegate (TradeListResponse.TradeDisplayInfo? info) {
                    if (info.HasValue)
                    {
                        this.applyingTradeInfo = info.Value;
                    }
                });
                string itemText = string.Empty;
                // The summary lists the partner's items, each with weapon type and amount between
                // fixed strings; items missing from the item data are skipped.
                MinimumItemInfo[] itemInfo = this.requestTradeInfo.itemS;
                for (int itmr = 0; itmr < itemInfo.Length; itmr++)
                {
                    MinimumItemInfo singleInfo = itemInfo[itmr];
                    ItemElement item = GlobalResources.GLOBAL_RESOURCES.itemData.find(singleInfo.item_no);
                    if (item != null)
                    {
                        string weaponType = string.Empty;
                        yield return CommonUtil.GetWeaponTypeInfo(singleInfo.item_uid, item.isWeapon, delegate (string arg) {
                            weaponType = arg;
                        });
                        itemText = itemText + item.jpName + weaponType + Module.gxp<string>(2473470744u) + singleInfo.item_amount + Module.gxl<string>(636078490u);
                    }
                }
                // Money is shown net of commission, and only when it is positive.
                if (this.requestTradeInfo.money > 0)
                {
                    itemText = itemText + CommonUtil.GetTextOfMoneyAmount(this.requestTradeInfo.money - this.requestTradeInfo.commission_amount, false) + Module.gxn<string>(1059982662u);
                }
                yield return this.CompleteExec(false, string.Empty, itemText);
            }
            else
            {
                // Any non-OK exchange start shows the exchange-failed text, then reports Reload
                // and destroys both windows.
                CommonUtilBase.DeleteConnectDialog();
                this.partnerContent.gameObject.SetActive(false);
                this.gameObject.SetActive(false);
                OkWindowExec.Create(delegate (bool res) {
                    this.result(GameConstants.WindowResult.Reload);
                    UnityEngine.Object.Destroy(this.partnerContent.gameObject);
                    UnityEngine.Object.Destroy(this.gameObject);
                }, StringTable.GetStringTable(StringTable.TableData.TradeExchangeErrorTitle), StringTable.GetStringTable(StringTable.TableData.TradeExchangeFailed));
            }
        }
        else if (name == Module.gxl<string>(1131452164u))
        {
            // Interruption proceeds only on yes, and the coroutine is started from the callback
            // because a callback cannot yield.
            YesNoExec.Create(delegate (bool res) {
                if (res)
                {
                    this.StartCoroutine(this.InterruptionCoroutine());
                }
            }, StringTable.GetStringTable(StringTable.TableData.TradeInterruptionTitle), StringTable.GetStringTable(StringTable.TableData.TradeInterruptionConfirm));
        }
        else if (name == Module.gxp<string>(530770199u))
        {
            // Backing out makes no server call; it reports Cancel and destroys both windows.
            this.result(GameConstants.WindowResult.Cancel);
            UnityEngine.Object.Destroy(this.partnerContent.gameObject);
            UnityEngine.Object.Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// Behaves like the back button but is ignored while any overlay panel exists.
    /// </summary>
    public override void OnBackKey()
    {
        if (!OverlayUiPanelControl.isExist)
        {
            this.result(GameConstants.WindowResult.Cancel);
            UnityEngine.Object.Destroy(this.partnerContent.gameObject);
            UnityEngine.Object.Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// Runs as a coroutine so the confirm dialogs and server calls in OnClickTask can be awaited.
    /// </summary>
    public override void OnChildClick(GameObject component)
    {
        base.StartCoroutine(this.OnClickTask(component));
    }

    /// <summary>
    /// index is the bar's Index set in InfoUpdate, and empty bars are ignored. It hides both
    /// windows behind the detail window. On close it shows them again and reruns InfoUpdate, which
    /// rebuilds every bar and refetches weapon types.
    /// </summary>
    private void SelectExec(int index)
    {
        InventoryListResponsePacket.Bag? bag = this.selectItemBar[index].Bag;
        if (!bag.HasValue)
        {
            return;
        }
        this.partnerContent.gameObject.SetActive(false);
        this.gameObject.SetActive(false);
        TradeItemDetailWindow.Create(delegate (GameConstants.WindowResult res) {
            this.gameObject.SetActive(true);
            this.partnerContent.gameObject.SetActive(true);
            base.StartCoroutine(this.InfoUpdate());
        }, bag.Value);
    }

    private void SetFocus()
    {
        // The focus component is built once from GetFocusObjList and covers this panel and the
        // partner window.
        this.m_FocusCom = UIFocusableComponent.CreateAndSetFocus(this.GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, base.gameObject);
    }

    /// <summary>
    /// The order is the item bars, then the enter, interrupt and back buttons (the parents of their
    /// labels), then the partner window's objects. partnerContent must already exist.
    /// </summary>
    public List<GameObject> GetFocusObjList()
    {
        List<GameObject> list = new List<GameObject>();
        foreach (TradeItemBar bar in this.selectItemBar)
        {
            list.Add(bar.gameObject);
        }
        list.Add(this.EnterButtonLabel.transform.parent.gameObject);
        list.Add(this.InterruptionButtonLabel.transform.parent.gameObject);
        list.Add(this.BackButtonLabel.transform.parent.gameObject);
        list.AddRange(this.partnerContent.GetFocusObjList());
        return list;
    }
}
