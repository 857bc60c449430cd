/*
 * Builds a trade-offer panel where the player fills item slots and enters an amount of money for a
 * trade partner, then uploads the offer to the server. Create instantiates the prefab and runs
 * Init, which sets the labels, clears the slot bars and spawns a separate partner-content window;
 * Start then loads money and premium ticket data before setting focus. Clicking a bar goes through
 * SelectExec, an optional premium-or-normal choice window, and an item-pick window whose callbacks
 * fill or compact the bars and add up the premium tickets used. The Next button leads to a
 * confirmation, a valuable-item check and finally TradeApplyExec; closing paths report through the
 * result callback and destroy both windows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TradePreparationWindow : UiPanelControl
{
    [SerializeField] private UILabel TitleLabel;
    [SerializeField] private UILabel ReadinessButtonLabel;
    [SerializeField] private UILabel BackButtonLabel;
    [SerializeField] private UILabel TextLabel;
    [SerializeField] private UILabel ItemTextLabel;
    [SerializeField] private UILabel SumTextLabel;
    [SerializeField] private UILabel OwnManeyLabel;
    [SerializeField] private UILabel OwnManeyTextLabel;
    [SerializeField] private UILabel PremiumTextLabel;
    [SerializeField] private UILabel CommissionLabel;
    [SerializeField]
    private InputCheck SumInput;
    [SerializeField]
    private TradeItemBar[] selectItemBar;

    /// <summary>
    /// Money offered, set only when SumInput is submitted; it stays 0 until then, which the Next
    /// button check relies on.
    /// </summary>
    private int sumValue;

    /// <summary>
    /// Owned premium tickets, loaded in Start; the difference from m_UsePremiumTicketCount decides
    /// whether the premium choice window is offered.
    /// </summary>
    private int m_PremiumTicketCount;
    /// <summary>
    /// Running total of tickets committed by the item-pick window's usage callback, kept across
    /// every bar selection.
    /// </summary>
    private int m_UsePremiumTicketCount;
    private ItemElement m_PremiumTicketEle;

    /// <summary>
    /// Read once in Init; when true the premium choice window is never shown and every selection is
    /// treated as normal.
    /// </summary>
    bool m_IgnorePremiumTrade;

    /// <summary>
    /// Registered on each bar as its click handler, so it must keep matching the SelectExec method
    /// name.
    /// </summary>
    private readonly string SELECT_METHOD_NAME = "SelectExec";

    private TradeListResponse.TradeDisplayInfo tradeInfo;
    private TradePartnerContentWindow partnerContent;

    private UIFocusableComponent m_FocusCom;

    private Action<GameConstants.WindowResult> result;

    /// <summary>
    /// Init runs here, right after instantiation, so partnerContent and the bars are set up before
    /// Unity calls Start, which needs them for focus.
    /// </summary>
    public static TradePreparationWindow Create(Action<GameConstants.WindowResult> res, TradeListResponse.TradeDisplayInfo info, string name, int playerNo)
    {
        TradePreparationWindow window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "Trade/TradePreparationWindow").GetComponent<TradePreparationWindow>();

        window.Init(res, info, name, playerNo);

        return window;
    }

    private void Init(Action<GameConstants.WindowResult> res, TradeListResponse.TradeDisplayInfo info, string name, int playerNo)
    {
        // Keeps x and y from the prefab but forces z to 0; the partner window gets the same
        // treatment below.
        var meObjVec3 = this.transform.localPosition;
        this.transform.localPosition = new Vector3(meObjVec3.x, meObjVec3.y, 0);

        result = res;
        tradeInfo = info;

        m_IgnorePremiumTrade = TorrelixSetting.Instance.GetDataOnPlatform().IgnorePremiumTrade;

        TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.A26_TradePreparation_Title);
        ReadinessButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.A16_TradeList_ReadyButton);
        BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.WORD_BUTTON_BACK);
        TextLabel.text = StringTable.GetStringTable(StringTable.TableData.A26_TradePreparation_Text);
        ItemTextLabel.text = StringTable.GetStringTable(StringTable.TableData.A14_TradeHistory_Item);
        SumTextLabel.text = StringTable.GetStringTable(StringTable.TableData.A14_TradeHistory_Zeny);
        OwnManeyTextLabel.text = StringTable.GetStringTable(StringTable.TableData.WORD_OWNED_MONEY) + ":";

        // The commission line stays hidden until an amount is submitted in OnChildSubmit.
        CommissionLabel.enabled = false;
        SumInput.text = string.Empty;

        for (int i = 0; i < selectItemBar.Length; i++)
        {
            selectItemBar[i].IsPremium = false;
            selectItemBar[i].Index = i;
            selectItemBar[i].SetEventReceiver(gameObject, SELECT_METHOD_NAME);

            // All bars start empty and non-premium. Index lets SelectExec know which bar was
            // clicked.
            selectItemBar[i].SetBag(null, 0);
        }

        PremiumTextLabel.enabled = false;

        SumInput.defaultText = StringTable.GetStringTable(StringTable.TableData.A26_TradePreparation_Sum_Input);

        // The partner window is a separate object, so every closing path destroys it alongside
        // this one.
        partnerContent = TradePartnerContentWindow.Create(info, StringTable.GetStringTable(StringTable.TableData.WORD_TRADE), name, playerNo, gameObject);
        var partnerVec3 = partnerContent.transform.localPosition;
        partnerContent.transform.localPosition = new Vector3(partnerVec3.x, partnerVec3.y, 0);
    }

    /// <summary>
    /// Runs as a coroutine with the connect dialog shown until both requests finish. The money
    /// label is filled from PlayerController's player status inside the response callback.
    /// </summary>
    IEnumerator Start()
    {
        CommonUtilBase.CreateConnectDialog();
        yield return NetManager.inst.ExchangePacket<ChrStatResponsePacket>(
                res => OwnManeyLabel.text = CommonUtil.GetTextOfMoneyAmount(PlayerController.inst.playerStatus.money, true) + StringTable.GetStringTable(StringTable.TableData.WORD_ZENY),
                new ChrStatRequestPacket());

        yield return StreetStallManager.inst.LoadPremiumTicketCount();

        m_PremiumTicketCount = StreetStallManager.inst.PremiumTicketCount;
        // Without an item number m_PremiumTicketEle stays null, and the premium label is then
        // never updated.
        if (StreetStallManager.inst.PremiumTicketItemNo.HasValue)
        {
            m_PremiumTicketEle = GlobalResources.GLOBAL_RESOURCES.itemData.find(StreetStallManager.inst.PremiumTicketItemNo.Value);
        }
        CommonUtilBase.DeleteConnectDialog();

        // Focus is set only after loading, once the partner window's focus list exists.
        SetFocus();
    }

    /// <summary>
    /// index is the clicked bar, set in Init. The other filled bars' bags are gathered and passed
    /// on as the already-chosen items.
    /// </summary>
    private void SelectExec(int index)
    {
        var bar = selectItemBar[index];
        var bag = bar.Bag;
        var isPremium = false;

        var list = new List<InventoryListResponsePacket.Bag>();

        for (int i = 0; i < selectItemBar.Length; i++)
        {
            if (selectItemBar[i].Bag != null && i != index)
            {
                list.Add(selectItemBar[i].Bag.Value);
            }
        }

        // Both windows are hidden while the selection windows are open; each callback path
        // reactivates them.
        partnerContent.gameObject.SetActive(false);
        this.gameObject.SetActive(false);

        // Example: 2 tickets owned and 1 used leaves 1, so the choice window opens; with 2 used it
        // is skipped and the pick is normal.
        if (!m_IgnorePremiumTrade && m_PremiumTicketCount - m_UsePremiumTicketCount > 0)
        {
            // プレミアムチケットの利用権あり,プレミアムの選択窓を出す
            TradeExhibitTypeSelectWindow.Create((eve) =>
            {
                // Back only restores the two windows; no item window opens and nothing changes.
                if(eve == TradeExhibitTypeSelectWindow.ClickEvent.Back)
                {
                    this.gameObject.SetActive(true);
                    this.partnerContent.gameObject.SetActive(true);
                    return;
                }

                // Any event other than Premium counts as a normal pick.
                isPremium = eve == TradeExhibitTypeSelectWindow.ClickEvent.Premium;
                ItemSelectWindowCreateTask(index, bar, bag, list.ToArray(), isPremium);
            }, m_UsePremiumTicketCount);
        }
        else
        {
            isPremium = false;
            ItemSelectWindowCreateTask(index, bar, bag, list.ToArray(), isPremium);
        }
    }

    /// <summary>
    /// The first callback handles the pick result; the second receives how many premium tickets the
    /// pick used and updates the total and label.
    /// </summary>
    private void ItemSelectWindowCreateTask(int index, TradeItemBar tgtBar, InventoryListResponsePacket.Bag? s_Item, InventoryListResponsePacket.Bag[] s_Items, bool isPremium)
    {
        AttachItemSelectBagWindow.Create(
            (res, selectItem, count) =>
            {
                // Reactivation happens for every result, including cancel.
                partnerContent.gameObject.SetActive(true);
                this.gameObject.SetActive(true);
                if (res == GameConstants.WindowResult.OK)
                {
                    // A chosen item goes into the first empty bar before the clicked one, so items
                    // stay packed at the front. Example: bar 0 filled, bar 1 empty, bar 3 clicked,
                    // so the item lands in bar 1.
                    if (selectItem.HasValue)
                    {
                        bool isSet = false;
                        for (int i = 0; i < index; i++)
                        {
                            if (selectItemBar[i].Bag == null)
                            {
                                selectItemBar[i].SetBag(selectItem, count);
                                isSet = true;
                                break;
                            }
                        }
                        if (!isSet)
                        {
                            tgtBar.SetBag(selectItem, count);
                        }
                    }
                    else
                    {
                        // No item means the slot was cleared: later bars shift left by one and the
                        // last bar gets the empty value. Example with 4 bars, clearing index 1:
                        // bar1←bar2, bar2←bar3, bar3←empty.
                        for (int i = index + 1; i < selectItemBar.Length; i++)
                        {
                            selectItemBar[i - 1].SetBag(selectItemBar[i].Bag, selectItemBar[i].SelectItemCount);
                        }
                        selectItemBar[selectItemBar.Length - 1].SetBag(selectItem, count);
                    }
                }
            },
            (use) =>
            {
                m_UsePremiumTicketCount += use;
                if (m_PremiumTicketEle != null)
                {
                    // The label shows the ticket name and the total used, and hides again once the
                    // total is zero or below.
                    if (m_UsePremiumTicketCount > 0)
                    {
                        PremiumTextLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.A26_TradePreparation_PremiumExInfo), m_PremiumTicketEle.jpName, m_UsePremiumTicketCount);
                        PremiumTextLabel.enabled = true;
                    }
                    else
                    {
                        PremiumTextLabel.enabled = false;
                    }
                }
            },
            s_Item, s_Items, isPremium);
    }

    /// <summary>
    /// Builds two parallel arrays with one entry per bar that has a bag and a positive count: the
    /// item info, and a premium ticket unique id or 0.
    /// </summary>
    private IEnumerator TradeApplyExec() // 出品処理
    {
        List<MinimumItemInfo> minimum = new List<MinimumItemInfo>();
        List<long> uniqueids = new List<long>();

        // Premium bars consume tickets from the bag first, then from the garage, counting down
        // local copies. Example: 1 in bag and 2 in garage with three premium bars gives bag id,
        // garage id, garage id; a fourth would get 0.
        InventoryListResponsePacket.Bag? s_Item = StreetStallManager.inst.PremiumTicket_Bag;
        var preRemoveCount = s_Item.HasValue ? s_Item.Value.itemCount : 0;
        InventoryListResponsePacket.Bag? s_RemovedItem = StreetStallManager.inst.PremiumTicket_Garage;
        var removedCount = s_RemovedItem.HasValue ? s_RemovedItem.Value.itemCount : 0;

        for (int i = 0; i < selectItemBar.Length; i++)
        {
            if(selectItemBar[i].Bag == null)
            {
                continue;
            }
            MinimumItemInfo info = new MinimumItemInfo();
            var bag = selectItemBar[i].Bag.Value;
            info.item_uid = bag.itemUniqueNo;
            // A bar with a bag but count 0 adds to neither list, keeping both arrays aligned.
            if (selectItemBar[i].SelectItemCount > 0)
            {
                info.item_no = bag.itemNo;
                info.item_amount = selectItemBar[i].SelectItemCount;
                minimum.Add(info);
                if (selectItemBar[i].IsPremium)
                {
                    if (preRemoveCount > 0 && s_Item.HasValue)
                    {
                        uniqueids.Add(s_Item.Value.itemUniqueNo);
                        --preRemoveCount;
                    }
                    else if (removedCount > 0 && s_RemovedItem.HasValue)
                    {
                        uniqueids.Add(s_RemovedItem.Value.itemUniqueNo);
                        --removedCount;
                    }
                    else
                    {
                        uniqueids.Add(0);
                    }
                }
                else
                {
                    uniqueids.Add(0);
                }
            }
        }

        // Sends the partner's display_no, a false flag, sumValue and both arrays; the callback
        // hides both windows before showing the outcome.
        yield return CommonApi.TradeResponseUploadStart(res =>
        {
            partnerContent.gameObject.SetActive(false);
            this.gameObject.SetActive(false);
            if (res == ServerApiResult.GAMEAPIRESULT_OK)
            {
                // Quest progress is told each offered item's count as a negative change, for every
                // filled bar.
                for (int i = 0; i < selectItemBar.Length; i++)
                {
                    if (selectItemBar[i].Bag != null)
                    {
                        SceneManager.questProgressManager.SetTargetItemInfo(selectItemBar[i].Bag.Value.itemNo, -selectItemBar[i].SelectItemCount);
                    }
                }
                // Success and failure both report Cancel to the caller, and both windows are
                // destroyed only after the OK dialog is dismissed.
                OkWindowExec.Create(delegate (bool ok)
                {
                    this.result(GameConstants.WindowResult.Cancel);
                    Destroy(this.partnerContent.gameObject);
                    Destroy(this.gameObject);
                }, StringTable.GetStringTable(StringTable.TableData.A26_TradePreparation_SuccessTitle), StringTable.GetStringTable(StringTable.TableData.A26_TradePreparation_Success));
            }
            else
            {
                OkWindowExec.Create(delegate (bool ok)
                {
                    this.result(GameConstants.WindowResult.Cancel);
                    Destroy(this.partnerContent.gameObject);
                    Destroy(this.gameObject);
                }, StringTable.GetStringTable(StringTable.TableData.A26_TradePreparation_ErrorTitle), StringTable.GetStringTable(StringTable.TableData.A26_TradePreparation_Error));
            }
           
        }, tradeInfo.display_no, false, sumValue, minimum.ToArray(), uniqueids.ToArray());

    }

    /// <summary>
    /// Clicks are dispatched by the child GameObject's name inside a coroutine.
    /// </summary>
    public override void OnChildClick(GameObject component)
    {
        this.StartCoroutine(this.OnClickTask(component));
    }

    protected virtual IEnumerator OnClickTask(GameObject component)
    {
        if (component.name == "ButtonNext")
        {
            // Only bar 0 is checked because the selection callback keeps items packed from the
            // first bar. An offer needs an item or a positive amount.
            if (selectItemBar[0].Bag == null && sumValue <= 0)
            {
                OkWindowExec.Create(delegate (bool ok) { }, StringTable.GetStringTable(StringTable.TableData.A26_TradePreparation_ErrorTitle), StringTable.GetStringTable(StringTable.TableData.A26_TradePreparation_CheckItemInputError));
            }
            else
            {
                YesNoExec.Create(delegate (bool res)
                {
                    if (res)
                    {
                        // Yes leads to the valuable-item check, which then starts the upload.
                        StartCoroutine(CheckValuableItem());
                    }
                }, StringTable.GetStringTable(StringTable.TableData.WORD_TRADE), StringTable.GetStringTable(StringTable.TableData.A26_TradePreparation_ApplyTradeYesNo));
            }
        }
        else if (component.name == "ButtonBack") // 戻る
        {
            // Back reports None, unlike the Cancel sent after an upload.
            result(GameConstants.WindowResult.None);

            Destroy(this.partnerContent.gameObject);
            Destroy(this.gameObject);
        }
        yield break;
    }

    /// <summary>
    /// Gathers unique ids and amounts in bar order, converts them to full item infos, and runs a
    /// valuable-item finder over them. If anything is found, the upload starts only after the
    /// player confirms; otherwise it starts at once.
    /// </summary>
    private IEnumerator CheckValuableItem()
    {
        var uniqueIds = new List<long>();
        var itemAmounts = new List<int>();
        FullItemInfo[] items = new FullItemInfo[0];

        for (int i = 0; i < selectItemBar.Length; i++)
        {
            var bar = selectItemBar[i];
            if (bar.Bag != null && bar.SelectItemCount > 0)
            {
                uniqueIds.Add(bar.Bag.Value.itemUniqueNo);
                itemAmounts.Add(bar.SelectItemCount);
            }
        }

        CommonUtilBase.CreateConnectDialog();
        yield return CommonUtil.ConvertUniqueIdsToFullItemInfos(uniqueIds.ToArray(), InventoryType.BAG, fullItems =>
        {
            // Amounts are copied by index, which relies on fullItems matching the order and length
            // of uniqueIds.
            for (int i = fullItems.Length - 1; i >= 0; i--)
            {
                fullItems[i].item_amount = (short)itemAmounts[i];
            }
            ItemFinderDirector director = new ItemFinderDirector();
            ItemFinder finder = director.Create(new ValuableItemFinderBuilder());
            items = finder.FindItems(fullItems);
        });
        CommonUtilBase.DeleteConnectDialog();

        // items keeps its empty initial value if the callback never assigns it, and then the
        // upload goes ahead directly.
        if (items.Length > 0)
        {
            CommonUtil.CreateValuableItemConfirmationWindow(confirm =>
            {
                if (confirm == ValuableItemConfirmationResult.kConfirmationOK)
                {
                    StartCoroutine(TradeApplyExec());
                }
            }, StringTable.GetStringTable(StringTable.TableData.WORD_TRADE), StringTable.GetStringTable(StringTable.TableData.A26_TradePreparation_ValuableItemText), string.Empty, StringTable.GetStringTable(StringTable.TableData.A16_TradeList_ValuableItemWarning), items, this.gameObject, false);
        }
        else
        {
            StartCoroutine(TradeApplyExec());
        }
    }

    private void SetFocus()
    {
        // Rebuilt from GetFocusObjList and handed to UIFocusableComponent in NORMAL mode, owned by
        // this window.
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject);
    }

    /// <summary>
    /// 左パネルのフォーカス対象リストを作る
    /// </summary>
    /// <returns></returns>
    public List<GameObject> GetFocusObjList()
    {
        // Order: amount input, Next button, Back button, the partner window's targets, then each
        // bar.
        List<GameObject> result = new List<GameObject>();

        result.Add(SumInput.gameObject);
        // The buttons are reached as the parents of their labels.
        result.Add(ReadinessButtonLabel.transform.parent.gameObject);
        result.Add(BackButtonLabel.transform.parent.gameObject);

        result.AddRange(partnerContent.GetFocusObjList());

        TradeItemBar[] tradeItemBarArray = selectItemBar;
        for (int i = 0; i < tradeItemBarArray.Length; i++)
        {
            TradeItemBar tradeItemBar = tradeItemBarArray[i];
            result.Add(tradeItemBar.gameObject);
        }

        return result;
    }

    public override void OnChildSubmit(GameObject component)
    {
        var c_Name = component.name;

        if (c_Name == "SumInput")
        {
            // The text is parsed through CommonUtilBase.StringToInt with the bounds 0 and the
            // player's current money.
            sumValue = CommonUtilBase.StringToInt(0, PlayerController.inst.playerStatus.money, SumInput.text);

            // 手数料計算
            var commissionValue = (int)(sumValue * TradeMenuWindow.GetCommissionPer(sumValue));
            // 星屑割引マーチャント使用時はその分の割引が入る
            if (TradeMenuWindow.IsUsingGuildStyleMerchant.HasValue && TradeMenuWindow.IsUsingGuildStyleMerchant.Value)
            {
                var guildStyleMerchantEffect = TradeMenuWindow.UseGuildStyleEffect2;
                if (guildStyleMerchantEffect.HasValue)
                {
                    commissionValue = commissionValue - (int)(commissionValue * guildStyleMerchantEffect.Value);
                }
            }
            CommissionLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.A16_TradeList_Commission), CommonUtil.GetTextOfMoneyAmount(commissionValue, true));
            // A commission of 0 hides the line.
            CommissionLabel.enabled = commissionValue > 0;

            // The input is rewritten as formatted money text, while sumValue keeps the parsed
            // number.
            SumInput.text = CommonUtil.GetTextOfMoneyAmount(sumValue, true);
        }
    }

    public override void OnBackKey()
    {
        // Ignored while an overlay panel is open, so the key does not close this window behind it.
        if (OverlayUiPanelControl.isExist)
        {
            return;
        }

        // Same as the Back button: report None and destroy both windows.
        result(GameConstants.WindowResult.None);

        Destroy(partnerContent.gameObject);
        Destroy(this.gameObject);
    }
}
