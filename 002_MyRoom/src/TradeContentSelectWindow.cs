/*
 * Runs the window where the player builds a trade offer from a recipient, the items placed in the
 * selectItemBar bars and an amount of money. Create instantiates the prefab and calls Init at
 * once, so the labels and bars are set before Unity runs the Start coroutine, which fetches the
 * player's money and premium ticket data. Tapping a bar goes through SelectExec, then an optional
 * premium-or-normal choice, then an item picker whose callback keeps the chosen items packed
 * toward the first bars. Apply checks the recipient and contents and asks for confirmation.
 * CheckValuableItem then warns about valuable items, and TradeApplyExec uploads the offer. Every
 * path that finishes the window calls the stored result callback and destroys the window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// トレードコンテンツ作成画面
/// </summary>
public class TradeContentSelectWindow : UiPanelControl
{
    [SerializeField]
    private UILabel TitleLabel;

    [SerializeField]
    private UILabel ApplyButtonLabel;

    [SerializeField]
    private UILabel CancelButtonLabel;

    [SerializeField]
    private UILabel AddressTextLabel;

    [SerializeField]
    private UILabel ItemTextLabel;

    [SerializeField]
    private UILabel SumTextLabel;

    /// <summary>
    /// Filled by Start with the player's formatted money once the status request answers.
    /// </summary>
    [SerializeField]
    private UILabel OwnManeyLabel;

    [SerializeField]
    private UILabel OwnManeyTextLabel;

    [SerializeField]
    private UILabel PremiumTextLabel;

    [SerializeField]
    private UILabel CommissionLabel;

    [SerializeField]
    private UILabel AddressInputLabel;

    /// <summary>
    /// Its text is parsed into sumValue by SumInputSubmit and then rewritten as a formatted amount.
    /// </summary>
    [SerializeField]
    private InputCheck SumInput;

    /// <summary>
    /// Hint shown while no valid sum is entered; tapping the input hides it and invalid input shows
    /// it again.
    /// </summary>
    [SerializeField]
    private UILabel m_SumTapMsgLabel;

    /// <summary>
    /// Shown only when an empty sum is submitted; every other submit outcome hides it.
    /// </summary>
    [SerializeField]
    private UILabel m_GLabel;

    /// <summary>
    /// Bars stay packed, with filled bars before empty ones, because of the selection and
    /// deselection logic in ItemSelectWindowCreateTask; OnClickTask relies on this when it checks
    /// only bar 0.
    /// </summary>
    [SerializeField]
    private TradeItemBar[] selectItemBar;

    //送信先PlayerNo
    private int sendPlayerNo = 0;

    //送金値
    private int sumValue = 0;

    //プレミアム取引券の取得バック数
    private int m_PremiumTicketCount = 0;

    //プレミアム取引券で使用しているバック数
    private int m_UsePremiumTicketCount = 0;

    //プレミアム取引券
    private ItemElement m_PremiumTicketEle;

    //プレミアム倉庫からの取引をスキップさせるか否か
    private bool m_IgnorePremiumTrade;

    //フォーカスコンポーネント
    private UIFocusableComponent m_FocusCom;

    //選択完了時処理
    private System.Action<GameConstants.WindowResult> result = null;
    /// <summary>
    /// Passed to each bar's SetEventReceiver, so it must match the SelectExec method name exactly
    /// or bar taps reach nothing.
    /// </summary>
    private readonly string SELECT_METHOD_NAME = "SelectExec";
    /// <summary>
    /// 生成
    /// </summary>
    /// <param name="res"> 操作終了結果戻り値 </param>
    /// <returns></returns>
    public static TradeContentSelectWindow Create(System.Action<GameConstants.WindowResult> res)
    {
        // Init runs before Create returns, so the fields Start and the click handlers use are set
        // before Unity calls Start.
        TradeContentSelectWindow window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, DataName.TradeContentSelectCommon).GetComponent<TradeContentSelectWindow>();
        window.Init(res);
        return window;
    }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="res"> 操作終了結果戻り値 </param>
    private void Init(System.Action<GameConstants.WindowResult> res)
    {
        //選択完了関数追加
        result = res;

        //タイトル表示
        TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.TABLE_INDEX_EVENT_3060);
        
        //適用ボタン初期化
        ApplyButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.TABLE_INDEX_EVENT_3061);
        
        //キャンセルボタン初期化
        CancelButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.TABLE_INDEX_ADVTRIBUTE_MAT_SELECT_CANCEL);
        
        //送信先宛名表示
        AddressTextLabel.text = StringTable.GetStringTable(StringTable.TableData.TABLE_INDEX_EVENT_3062);

        //トレード品表示
        ItemTextLabel.text = StringTable.GetStringTable(StringTable.TableData.TABLE_INDEX_EVENT_3063);

        //送金用品
        SumTextLabel.text = StringTable.GetStringTable(StringTable.TableData.TABLE_INDEX_EVENT_3064);

        OwnManeyTextLabel.text = StringTable.GetStringTable(StringTable.TableData.TABLE_INDEX_COMMON_1682) + StringTable.GetStringTable(StringTable.TableData.TABLE_INDEX_EVENT_3065);
        // The input starts blank so the first submit parses only what the player typed.
        SumInput.text = string.Empty;
        SumInput.defaultText = string.Empty;

        AddressInputLabel.text = StringTable.GetStringTable(StringTable.TableData.TABLE_INDEX_EVENT_3066);

        // The commission and premium labels stay hidden until a sum or premium ticket use gives
        // them content.
        CommissionLabel.enabled = false;
        PremiumTextLabel.enabled = false;
        m_SumTapMsgLabel.text = StringTable.GetStringTable(StringTable.TableData.TABLE_INDEX_EVENT_3068);
        m_GLabel.enabled = false;

        int i = 0;
        for(; i < selectItemBar.Length; i++)
        {
            // Every bar starts empty with a count of 0, which the null Bag checks throughout treat
            // as unselected.
            selectItemBar[i].SetBag(null, 0);
            selectItemBar[i].Index = i;
            selectItemBar[i].IsPremium = false;
            // Index set above is what lets a bar's tap be matched back to selectItemBar through
            // SelectExec's index argument.
            selectItemBar[i].SetEventReceiver(this.gameObject, SELECT_METHOD_NAME);
        }

        // When this platform setting is true, SelectExec never offers the premium choice.
        m_IgnorePremiumTrade = TorrelixSetting.Instance.GetDataOnPlatform().IgnorePremiumTrade;

        // Built after the bars are initialized so the focus list includes them.
        SetFocus();
    }

	// Use this for initialization
	IEnumerator Start() 
    {
        // One connect dialog covers the status request and the ticket load, and it is removed only
        // after both finish.
        CommonUtilBase.CreateConnectDialog();
        yield return NetManager.inst.ExchangePacket(
            (ChrStatResponsePacket res) =>
            {
                // The label reads money from PlayerController's status inside the response
                // callback, not from the packet.
                OwnManeyLabel.text = CommonUtil.GetTextOfMoneyAmount(PlayerController.inst.playerStatus.money, false) + StringTable.GetStringTable(StringTable.TableData.TABLE_INDEX_COMMON_1682);
            },
            new ChrStatRequestPacket());
        yield return StreetStallManager.inst.LoadPremiumTicketCount();
        // Remaining tickets are this count minus m_UsePremiumTicketCount, which SelectExec checks.
        this.m_PremiumTicketCount = StreetStallManager.inst.PremiumTicketCount;
        var premiumTicketRequestKey = StreetStallManager.inst.PremiumTicketItemNo;
        // Without an item number m_PremiumTicketEle stays null, and the premium label in
        // ItemSelectWindowCreateTask is never shown.
        if(premiumTicketRequestKey.HasValue)
        {
            m_PremiumTicketEle = GlobalResources.GLOBAL_RESOURCES.itemData.find(premiumTicketRequestKey.Value);
        }
        CommonUtilBase.DeleteConnectDialog();
    }

    /// <summary>
    /// Itemバーが選択されたときの処理
    /// </summary>
    private void SelectExec(int index)
    {
        TradeItemBar bar = this.selectItemBar[index];
        InventoryListResponsePacket.Bag? bag = bar.Bag;
        // Collects the bags of the other filled bars, which are passed to the picker as s_Items.
        List<InventoryListResponsePacket.Bag> list = new List<InventoryListResponsePacket.Bag>();
        for(int i = 0; i < this.selectItemBar.Length; i++)
        {
            //選択中のバーと未選択のバーはスキップ
            if(i == index || this.selectItemBar[i].Bag == null)
            {
                continue;
            }

            // Value is read only after the null check above.
            list.Add(this.selectItemBar[i].Bag.Value);
        }

        // The window is hidden while child windows are open; the Back branch below or the picker
        // callback shows it again.
        this.gameObject.SetActive(false);
        bool isPremium = false;
        if(!this.m_IgnorePremiumTrade)
        {
            // For example, with 3 tickets and 3 already used, 0 remain, the choice is skipped and
            // the item is exhibited as normal.
            if(this.m_PremiumTicketCount - this.m_UsePremiumTicketCount > 0)
            {
                TradeExhibitTypeSelectWindow.Create(
                    (TradeExhibitTypeSelectWindow.ClickEvent eve) =>
                    {
                        if(eve == TradeExhibitTypeSelectWindow.ClickEvent.Back)
                        {
                            this.gameObject.SetActive(true);
                            return;
                        }

                        // Any event other than Back and Premium selects a normal exhibit.
                        isPremium = eve == TradeExhibitTypeSelectWindow.ClickEvent.Premium;

                        this.ItemSelectWindowCreateTask(index, bar, bag, list.ToArray(), isPremium);
                    }, this.m_UsePremiumTicketCount);
                return;
            }
        }

        // Reached when premium trade is ignored or no tickets remain, always with isPremium false.
        this.ItemSelectWindowCreateTask(index, bar, bag, list.ToArray(), isPremium);
    }

    /// <summary>
    /// 所持アイテム選択画面を生成する
    /// </summary>
    private void ItemSelectWindowCreateTask(int index, TradeItemBar tgtBar, InventoryListResponsePacket.Bag? s_Item, InventoryListResponsePacket.Bag[] s_Items, bool isPremium)
    {
        AttachItemSelectBagWindow.Create((GameConstants.WindowResult res, InventoryListResponsePacket.Bag? selectItem, int count) =>
        {
            // Shown again on every picker result, including cancel.
            gameObject.SetActive(true);
            if (res == GameConstants.WindowResult.OK)
            {
                // A null selection with OK means the bar was deselected.
                if (selectItem == null)
                {
                    //選択解除時は後ろのアイテムを前に詰める
                    for (int j = index + 1; j < selectItemBar.Length; j++)
                    {
                        // With 4 bars and index 1 deselected, bar 1 takes bar 2's item and bar 2
                        // takes bar 3's, which keeps the bars packed.
                        selectItemBar[j - 1].SetBag(selectItemBar[j].Bag, selectItemBar[j].SelectItemCount);
                    }

                    // The last bar is cleared, since selectItem is null here.
                    selectItemBar[selectItemBar.Length - 1].SetBag(selectItem, count);
                    return;
                }

                bool check = false;

                // The item goes to the first empty bar before the tapped one. For example, tapping
                // bar 3 while bar 1 is empty fills bar 1.
                for (int i = 0; i < index; i++)
                {
                    //選択済みならスキップ
                    if (selectItemBar[i].Bag != null)
                    {
                        continue;
                    }

                    selectItemBar[i].SetBag(selectItem, count);
                    check = true;
                    break;
                }

                if(!check)
                {
                    // With no earlier empty bar, the tapped bar itself takes the item.
                    tgtBar.SetBag(selectItem, count);
                }
            }
        }, (int use) =>
        {
            // The reported use is added to the running total, and the label reflects that total.
            m_UsePremiumTicketCount += use;
            if(m_UsePremiumTicketCount > 0 && m_PremiumTicketEle != null)
            {
                PremiumTextLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.TABLE_INDEX_EVENT_3116), m_PremiumTicketEle.jpName, m_UsePremiumTicketCount);
                PremiumTextLabel.enabled = true;
            }
            else
            {
                PremiumTextLabel.enabled = false;
            }
        }, s_Item, s_Items, isPremium);
    }

    /// <summary>
    /// トレード資料の作成
    /// </summary>
    /// <returns></returns>
    private IEnumerator TradeApplyExec()
    {
        // Entries are added to this list and to pay_itemS for the same bars in the same order, so
        // equal indices describe one bar.
        List<long> sendItemIdSet = new List<long>();

        InventoryListResponsePacket.Bag? premiumTicket_Bag = StreetStallManager.inst.PremiumTicket_Bag;
        InventoryListResponsePacket.Bag? premiumTicket_Garage = StreetStallManager.inst.PremiumTicket_Garage;
        // Local copies of the ticket stacks, counted down as premium bars use tickets; the
        // manager's data is not changed.
        int pay_premiumBagCount = premiumTicket_Bag.HasValue ? premiumTicket_Bag.Value.itemCount : 0;
        int pay_premiumGarageCount = premiumTicket_Garage.HasValue ? premiumTicket_Garage.Value.itemCount : 0;

        List<MinimumItemInfo> pay_itemS = new List<MinimumItemInfo>();

        for(int i = 0; i < selectItemBar.Length; i++)
        {
            //選択していなければスキップ
            if(selectItemBar[i].Bag == null)
            {
                continue;
            }

            InventoryListResponsePacket.Bag? bag = selectItemBar[i].Bag;

            // A bar with an item but a count of 0 is left out of both lists, the same filter
            // CheckValuableItem uses.
            if(selectItemBar[i].SelectItemCount <= 0)
            {
                continue;
            }

            pay_itemS.Add(
                new MinimumItemInfo()
                {
                    item_no = bag.Value.itemNo,
                    item_uid = bag.Value.itemUniqueNo,
                    item_amount = selectItemBar[i].SelectItemCount
                }
            );

            // Each premium bar spends one ticket, taken from the bag first and then from the
            // storage. The same ticket unique number may appear several times, once per ticket
            // spent. A premium bar with no tickets left adds 0.
            if(selectItemBar[i].IsPremium)
            {
                if(pay_premiumBagCount > 0)
                {
                    sendItemIdSet.Add(premiumTicket_Bag.Value.itemUniqueNo);
                    pay_premiumBagCount--;
                }
                else if(pay_premiumGarageCount > 0)
                {
                    sendItemIdSet.Add(premiumTicket_Garage.Value.itemUniqueNo);
                    pay_premiumGarageCount--;
                }
                else
                {
                    sendItemIdSet.Add(0);
                }
            }
            else
            {
                sendItemIdSet.Add(0);
            }
        }

        //相手への送信データの設定
        yield return CommonApi.TradeFirstUploadStart(
            (ServerApiResult res) =>
            {
                // The window is hidden before the result dialog; the dialog's callback destroys
                // it.
                gameObject.SetActive(false);
                // On a failed-limit result the shortcuts are refreshed and quest item progress is lowered by
                // each sent amount (hence the negative value), as on the item-removal path.
                if (res == ServerApiResult.GAMEAPIRESULT_TRADE_FAILED_LIMIT)
                {
                    OkWindowExec.Create((bool ok) =>
                    {
                        CommonUtilBase.StartCoroutine(ShortCutManager.m_inst.AllItemShortCutUpdate());
                        //クエストチェック
                        for (int i = 0; i < pay_itemS.Count; i++)
                        {
                            SceneManager.questProgressManager.SetTargetItemInfo(pay_itemS[i].item_no, -pay_itemS[i].item_amount);
                        }
                        // Close is reported on every upload outcome; only the message shown first
                        // differs.
                        result(GameConstants.WindowResult.Close);
                        Destroy(this.gameObject);
                    }, 
                    StringTable.GetStringTable(StringTable.TableData.TABLE_INDEX_EVENT_3069), 
                    string.Format(StringTable.GetStringTable(StringTable.TableData.TABLE_INDEX_EVENT_3071), AddressInputLabel.text));
                }
                else if (res == ServerApiResult.GAMEAPIRESULT_OK || res == ServerApiResult.GAMEAPIRESULT_TRADE_ACCEPTED)//トレードの資料を作成に成功した場合
                {
                    // Both OK and TRADE_ACCEPTED count as success.
                    OkWindowExec.Create((bool ok) =>
                    {
                        result(GameConstants.WindowResult.Close);
                        Destroy(this.gameObject);
                    }, StringTable.GetStringTable(StringTable.TableData.TABLE_INDEX_EVENT_3072), StringTable.GetStringTable(StringTable.TableData.TABLE_INDEX_EVENT_3074));
                }
                else
                {
                    // Any other server result shows the failure message.
                    OkWindowExec.Create((bool ok) =>
                    {
                        result(GameConstants.WindowResult.Close);
                        Destroy(this.gameObject);
                    },
                    StringTable.GetStringTable(StringTable.TableData.TABLE_INDEX_EVENT_3072), StringTable.GetStringTable(StringTable.TableData.TABLE_INDEX_EVENT_3073));
                }
            }, sendPlayerNo, false, sumValue, pay_itemS.ToArray(), sendItemIdSet.ToArray());
    }

    /// <summary>
    /// UIラベルをクリックしたときの処理
    /// </summary>
    /// <param name="component"></param>
    public override void OnChildClick(GameObject component)
    {        
        // Click handling runs as a coroutine started here.
        StartCoroutine(OnClickTask(component));
    }

    /// <summary>
    /// クリック時の非同期処理
    /// </summary>
    /// <param name="component"></param>
    /// <returns></returns>
    protected virtual IEnumerator OnClickTask(GameObject component)
    {
        // Buttons are recognized by GameObject name, so renaming objects in the prefab breaks this
        // dispatch.
        string objName = component.name;
        if (objName == "StreetTradeSelectUi_ApplyButtonLabel")
        {
            // Only bar 0 is checked: because the bars stay packed, an empty bar 0 means no item
            // was chosen.
            InventoryListResponsePacket.Bag? bag = selectItemBar[0].Bag;

            // sendPlayerNo stays 0 until a recipient is picked from the address window.
            if (sendPlayerNo <= 0)
            {
                //送信先指定がないときの表示
                OkWindowExec.Create((bool ok) => { }, StringTable.GetStringTable(StringTable.TableData.TABLE_INDEX_EVENT_3072), StringTable.GetStringTable(StringTable.TableData.TABLE_INDEX_EVENT_3075));
            }
            else if (bag == null && sumValue <= 0)
            {
                //トレード品も送金もないときの表示
                OkWindowExec.Create((bool ok) => { }, StringTable.GetStringTable(StringTable.TableData.TABLE_INDEX_EVENT_3072), StringTable.GetStringTable(StringTable.TableData.TABLE_INDEX_EVENT_3095));
            }
            else
            {
                YesNoExec.Create(
                    (bool res) =>
                    {
                        if(res)
                        {
                            // Confirmation leads to the valuable-item check, which then starts the
                            // upload.
                            StartCoroutine(CheckValuableItem());
                        }
                    }, StringTable.GetStringTable(StringTable.TableData.TABLE_INDEX_EVENT_3069), StringTable.GetStringTable(StringTable.TableData.TABLE_INDEX_EVENT_3070));
            }
        }
        else if (objName == "Label_Button_Address")
        {
            // The current sendPlayerNo is passed in; the recipient and label change only on a
            // positive result with a FriendInfo.
            MailAddressSelectWindow.Create((bool res, FriendInfo? info) =>
            {
                if (res && info.HasValue)
                {
                    sendPlayerNo = info.Value.inCharaNo;
                    AddressInputLabel.text = info.Value.inCharaName;
                }
                // The window is shown again whether or not a recipient was chosen.
                CommonUtilBase.SetActiveRecursively(gameObject, true);
            }, sendPlayerNo, true);
            // The window is hidden right after the address window is created; the callback above
            // shows it again later.
            CommonUtilBase.SetActiveRecursively(gameObject, false);
        }
        else if (objName == StringTable.GetStringTable(StringTable.TableData.TABLE_INDEX_ADVTRIBUTE_MAT_SELECT_TITLE))       //戻る
        {
            // Clicks on an object named with this string table entry act as the back/cancel
            // button.
            ClickCancelButton();
        }
        else if (objName == SumInput.gameObject.name)
        {
            // Tapping the sum input hides the hint; SumInputSubmit shows it again on invalid
            // input.
            m_SumTapMsgLabel.enabled = false;
        }

        yield break;
    }

    /// <summary>
    /// 貴重品選択時処理
    /// </summary>
    /// <returns></returns>
    IEnumerator CheckValuableItem()
    {
        // The two lists are filled together, so the same index refers to the same bar.
        List<long> item_id_list = new List<long>();
        List<int> item_amounts = new List<int>();
        // Starts empty so the Length check below takes the direct upload path if the callback
        // assigns nothing.
        FullItemInfo[] items = new FullItemInfo[0];
        TradeItemBar[] selectItemBar = this.selectItemBar;

        for(int i =0; i < selectItemBar.Length; i++)
        {
            var bar = selectItemBar[i];
            InventoryListResponsePacket.Bag? bag = bar.Bag;
            if (bag == null)
            {
                continue;
            }

            if (bar.SelectItemCount <= 0)
            {
                continue;
            }

            item_id_list.Add(bag.Value.itemUniqueNo);
            item_amounts.Add(bar.SelectItemCount);
        }

        CommonUtilBase.CreateConnectDialog();
        yield return CommonUtil.ConvertUniqueIdsToFullItemInfos(item_id_list.ToArray(), InventoryType.BAG, (result) =>
        {
            // Amounts are written back by index, which assumes the results come in the order of
            // item_id_list; each amount is cast to short.
            int result_i = result.Length - 1;

            while (result_i >= 0)
            {
                result[result_i].item_amount = (short)item_amounts[result_i];
                --result_i;
            }
            // The ValuableItemFinderBuilder decides which of the converted items count as
            // valuable, and only those stay in items.
            var finder_director = new ItemFinderDirector();
            var finder          = finder_director.Create(new ValuableItemFinderBuilder());
            items               = finder.FindItems(result);
        });
        // The dialog is removed after the conversion coroutine has finished.
        CommonUtilBase.DeleteConnectDialog();

        if (items.Length > 0)
        {
            CommonUtil.CreateValuableItemConfirmationWindow((ValuableItemConfirmationResult result) =>
            {
                if (result == ValuableItemConfirmationResult.kConfirmationOK) 
                {
                    // The upload starts only when the player confirms.
                    StartCoroutine(TradeApplyExec());
                }
            }, 
            StringTable.GetStringTable(StringTable.TableData.TABLE_INDEX_EVENT_3083),  // 確認
            StringTable.GetStringTable(StringTable.TableData.TABLE_INDEX_EVENT_4430),  // 貴重品がトレードに含まれています
            string.Empty,
            StringTable.GetStringTable(StringTable.TableData.TABLE_INDEX_EVENT_3061),  // トレード申請しますか？
            items,
            gameObject);
        }
        else
        {
            // With no valuable items, the upload starts without any further prompt.
            StartCoroutine(TradeApplyExec());
        }
    }

    /// <summary>
    /// キャンセルボタンを押した場合の処理
    /// </summary>
    private void ClickCancelButton()
    {
        // BUTTON_2 reports a cancel, which differs from the Close reported after an upload.
        result(GameConstants.WindowResult.BUTTON_2);
        Destroy(this.gameObject);
    }

    public override void OnChildSubmit(GameObject component)
    {
        // Only submits from the sum input are handled; other submits are ignored.
        if (component.name == SumInput.gameObject.name)
        {
            SumInputSubmit(component);
        }
    }

    /// <summary>
    /// メニューウィンドウが表示されている状態でBackKeyを押した場合の処理(継承)
    /// </summary>
    public override void OnBackKey()
    {
        // While OverlayUiPanelControl.isExist is true the back key does nothing, so it does not
        // close this window.
        if(OverlayUiPanelControl.isExist)
        {
            return;
        }
        // Otherwise the back key behaves like the cancel button.
        result(GameConstants.WindowResult.BUTTON_2);
        Destroy(this.gameObject);
    }

    /// <summary>
    /// フォーカスをセットする
    /// </summary>
    void SetFocus()
    {
        // The focus component is kept in m_FocusCom, with navigation order given by
        // GetFocusObjList.
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, gameObject);
    }


    /// <summary>
    /// フォーカス対象物をリストに格納する
    /// </summary>
    public List<GameObject> GetFocusObjList()
    {
        List<GameObject> focusObjList = new List<GameObject>();

        // The labels' parent objects are the focusable buttons.
        focusObjList.Add(ApplyButtonLabel.transform.parent.gameObject);
        focusObjList.Add(CancelButtonLabel.transform.parent.gameObject);
        focusObjList.Add(AddressInputLabel.transform.parent.gameObject);

        TradeItemBar[] selectItemBar = this.selectItemBar;

        // Bars are added in array order, between the address button and the sum input.
        for(int i = 0; i < selectItemBar.Length; i++)
        {
            TradeItemBar bar = selectItemBar[i];
            focusObjList.Add(bar.gameObject);
        }

        focusObjList.Add(SumInput.gameObject);


        return focusObjList;
    }

    /// <summary>
    /// 送金欄の入力を取得
    /// </summary>
    /// <param name="conpnent"></param>
    private void SumInputSubmit(GameObject conpnent)
    {
        //入力箇所がなければ終了
        if(SumInput.text.ToCharArray().Length == 0)
        {
            // On empty input only the G label is shown, and sumValue keeps its previous value.
            m_GLabel.enabled = true;
            return;
        }

        int money = PlayerController.inst.playerStatus.money;

        // StringToInt gets -1 and the player's money along with the text; a negative result is
        // handled below as invalid input.
        sumValue = CommonUtilBase.StringToInt(-1, money, SumInput.text);

        // The input is rewritten in the same money format as the other amount labels.
        SumInput.text = CommonUtil.GetTextOfMoneyAmount(sumValue, false);

        // The commission is truncated to an int. For example, a sum of 10000 at a rate of 0.05
        // gives 500.
        int GetCommissionPer = (int)(sumValue * TradeMenuWindow.GetCommissionPer(sumValue));

        if (TradeMenuWindow.IsUsingGuildStyleMerchant == true && TradeMenuWindow.UseGuildStyleEffect2.HasValue)
        {
            // The guild effect reduces the commission by its fraction. For example, 500 with 0.2
            // becomes 500 - 100 = 400.
            GetCommissionPer -= (int)(GetCommissionPer * TradeMenuWindow.UseGuildStyleEffect2.Value);
        }

        // Invalid input clears the field and shows the hint again, and sumValue stays negative.
        if(sumValue < 0)
        {
            SumInput.text = string.Empty;
            m_SumTapMsgLabel.enabled = true;
            CommissionLabel.enabled = false;
            m_GLabel.enabled = false;
        }
        else
        if (GetCommissionPer > 0)
        {
            // A positive commission is shown as a formatted amount; a commission of 0 hides the
            // label below.
            CommissionLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.TABLE_INDEX_EVENT_1800), CommonUtil.GetTextOfMoneyAmount(GetCommissionPer, false));
            CommissionLabel.enabled = true;
            m_GLabel.enabled = false;
        }
        else
        {
            CommissionLabel.enabled = false;
            m_GLabel.enabled = false;
        }
    }
}
