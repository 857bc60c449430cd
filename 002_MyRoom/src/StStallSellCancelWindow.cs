/*
 * Shows one of the player's street-stall listings and lets them withdraw it from sale. Init clears
 * earlier state, copies the listing into an inventory bag record, and fills the price, count,
 * password and premium-ticket labels. DescSet then loads the item description asynchronously. Only
 * its callback sets isInitialized, so Cancel, OK and the back key do nothing until then. OK runs
 * ItemReturn on the manager's coroutine host, and Cancel or back key clear the panel and hand
 * control back to the manager through ChangeSellCheckItem.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StStallSellCancelWindow : UiPanelControl
{

    /// <summary>
    /// NGUI colour markup put in front of the extra notice in the retried-withdrawal completion
    /// text; the "[-]" appended after that notice ends the colour.
    /// </summary>
    private const string BLUE_COLOR = "[4CCCFF]";

    // アラートメッセージ
    UILabel m_AlartMessage;

    // メッセージ
    UILabel m_Message;

    // アイテム情報
    ItemElement m_ItemInfo;
    /// <summary>
    /// Built field by field in Init from the listing rather than read from the inventory, then
    /// passed to ItemDescription.SetDescription.
    /// </summary>
    InventoryListResponsePacket.Bag m_Item;
    string m_Description;
    /// <summary>
    /// Copied from the manager's m_CompareItem in Init and handed unchanged to the description
    /// loader.
    /// </summary>
    int m_CompareItemNo = 0;

    // 値段
    int m_Price;

    // ラベル
    UILabel m_PriceLabelCom;

    // パスワード
    UILabel m_PassInputLabel;
    /// <summary>
    /// Set true in Awake and changed only by ButtonOnOff; OnBackKey checks it before PushCancel
    /// applies its own isInitialized check.
    /// </summary>
    bool m_isBackKey = false;

    // 表示バー
    DispItemBarBase m_DispBar;

    // アイテム情報
    ItemDescription.ItemDescInfo m_ItemDescInfo;

    /// <summary>
    /// Reset to zero both in Clear and when a description arrives.
    /// </summary>
    float m_attDeltaTime;

    // アイテム詳細
    AuctionDisplayInfo m_AucInfo;

    ItemDescPanel m_ItemDescPanel;

    /// <summary>
    /// False from Clear until DescSet's callback runs; both button cases and PushCancel test it, so
    /// input while the description loads is dropped.
    /// </summary>
    bool isInitialized = false;

    /// <summary>
    /// Caches child components by hierarchy path, so renaming any of these children breaks the
    /// lookups; SetFocus runs last because it needs m_ItemDescPanel.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        // アラートメッセージ
        m_AlartMessage = transform.Find("Message_Alert").GetComponent<UILabel>();
        // メッセージ
        m_Message = transform.Find("Message").GetComponent<UILabel>();

        // 値段
        m_PriceLabelCom = transform.Find("MoneyImage/Label_Yen").GetComponent<UILabel>();
        // パスワード
        m_PassInputLabel = transform.Find("PassImage/Label_Password1").GetComponent<UILabel>();

        m_isBackKey = true;

        m_DispBar = transform.Find("DispArea").GetComponent<DispItemBarBase>();

        m_ItemDescPanel = this.gameObject.transform.Find("ItemInfoPanel").GetComponent<ItemDescPanel>();

        SetFocus();
    }

    private void SetText()
    {
        // Captions come from the manager's text table by numeric key; only Start calls this, so
        // they are set once and not refreshed when the panel is shown again.
        StreetStallManager manager = StreetStallManager.inst;
		// メッセージ
		transform.Find("Message").GetComponent<UILabel>().text = manager.m_TextDict[54];
		// Init and Clear later overwrite both of these message labels with their own values.
		transform.Find("Message_Alert").GetComponent<UILabel>().text = manager.m_TextDict[55];

		// パスワードのテキスト
        transform.Find("PassImage/Label_Password").GetComponent<UILabel>().text = manager.GetText(StreetStallManager.TEXT_KEY.SCA_PASS_NAME);

		// 出品する
		transform.Find("Button_OK1/Label").GetComponent<UILabel>().text = manager.m_TextDict[58];
        transform.Find("Button_Cancel/Label").GetComponent<UILabel>().text = manager.m_TextDict[135];
    }

    // Use this for initialization　＊初期化時一回のみ呼び出される（表示非表示で呼び出されません）
    new void Start()
    {
        SetText();
        CommonApi.AddDeleteUIObject(this.gameObject);
    }

    // 初期アイテムの設定
    public void SetItemElement(ItemElement in_Element)
    {
        // Init replaces m_ItemInfo with a lookup by item number, so a value set here lasts only
        // until the next Init.
        m_ItemInfo = in_Element;
    }

    // ボタンリスナー
    public override void OnChildClick(GameObject component)
    {
        // Cases match the clicked GameObject's name, so the button objects must keep exactly these
        // names.
        string componentName = component.name;

        switch (componentName)
        {
            // 閉じるボタン
            case "Button_Cancel":
				// Taps on Cancel before the description has loaded are ignored; otherwise the
				// panel is hidden before PushCancel runs.
				if (!isInitialized) break;
				this.gameObject.SetActive(false);
				PushCancel();
                break;
            // 取下げボタン
            case "Button_OK1":
                if (!isInitialized) break;
                // 取下げる
                StreetStallManager.inst.StartCoroutine(PushOK());
                break;
        }
    }

    /// <summary>
    /// BackKeyが押されたら
    /// </summary>
    public override void OnBackKey()
    {
        // Unlike the Cancel button, this path does not deactivate the panel; it only clears it and
        // notifies the manager.
        if (m_isBackKey)
        {
            PushCancel();
        }
    }

    // 取下げる
    IEnumerator PushOK()
    {
        // m_AucInfo is only meaningful after Init; the isInitialized check on the OK button keeps
        // the default value from reaching here.
        yield return StreetStallManager.inst.StartCoroutine(ItemReturn(m_AucInfo));
    }

    /// <summary>
    /// 取下げる処理
    /// </summary>
    /// <param name="in_Item"></param>
    /// <returns></returns>
    IEnumerator ItemReturn(AuctionDisplayInfo in_Item)
    {
        // First asks the server to withdraw with flag false and, on success, reports
        // current_item_count. On any other result it retries with flag true and reports
        // first_item_count with an extra coloured notice. If that also fails, a NotCancelWindow
        // shows texts 62 and 63.
        CommonUtil.CreateConnectDialog();
        StreetStallManager m_resource = StreetStallManager.inst;
        ItemElement m_itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(in_Item.item_no);

        // Preset to the invalid-parameter code so that, if the callback never assigns a result,
        // the request counts as failed.
        ServerApiResult result = ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER;
        yield return CommonApi.AuctionWithdrawalStart((r, d) => result = r, in_Item.display_no, false);

        CommonUtil.DeleteConnectDialog();

        if (result == ServerApiResult.GAMEAPIRESULT_OK)
        {
            GameObject cancelCompUi = CommonApi.CreateUi("Window", "SellCancelCompleteWindow");
            cancelCompUi.GetComponent<StStallReturnItemWindow>().SetText(
                                    m_resource.m_TextDict[59],
                                    m_resource.m_TextDict[60],
                                    m_DispBar.NameLabel.text,
                                    in_Item.current_item_count,
                                    m_itemElement.iconPath,
                                    m_itemElement,
                                    0);
            // プレミアムアイテムの落札とき
            cancelCompUi.GetComponent<StStallReturnItemWindow>().SetPremiumTicketText(in_Item.premium_flg);

            // Polls once per frame until the completion window hides itself, then destroys it, so
            // the shortcut and quest updates run only after the player dismisses it.
            while (cancelCompUi.activeSelf)
            {
                yield return null;
            }
            DestroyImmediate(cancelCompUi);

            // m_ItemInfo comes from Init's lookup; only kind 1 triggers the shortcut refresh.
            if (m_ItemInfo.itemKind == 1)
            {
                yield return StreetStallManager.inst.StartCoroutine(ShortCutManager.m_inst.ItemShortCutUpdate(m_itemElement.itemNo));
            }

            // Quest progress is credited only in this first-attempt success branch, with
            // current_item_count.
            SceneManager.questProgressManager.AddTargetItemInfo(in_Item.item_no, in_Item.current_item_count);
        }
        else
        {
            CommonUtil.CreateConnectDialog();
            // Same display number as the first attempt, now with the flag set to true.
            yield return CommonApi.AuctionWithdrawalStart((r, d) => result = r, in_Item.display_no, true);
            CommonUtil.DeleteConnectDialog();

            if (result == ServerApiResult.GAMEAPIRESULT_OK)
            {
                GameObject cancelCompUi = CommonApi.CreateUi("Window", "SellCancelCompleteWindow");
                cancelCompUi.GetComponent<StStallReturnItemWindow>().SetText(
                                        m_resource.m_TextDict[59],
                                        m_resource.m_TextDict[60] + BLUE_COLOR + m_resource.m_TextDict[61] + "[-]",
                                        m_DispBar.NameLabel.text,
                                        in_Item.first_item_count,
                                        m_itemElement.iconPath,
                                        m_itemElement,
                                        0);
                // プレミアムアイテムの落札とき
                cancelCompUi.GetComponent<StStallReturnItemWindow>().SetPremiumTicketText(in_Item.premium_flg);

                while (cancelCompUi.activeSelf)
                {
                    yield return null;
                }
                DestroyImmediate(cancelCompUi);
            }
            else
            {
                GameObject notOpenWindowObj = CommonApi.CreateUi("Window", "NotCancelWindow");
                // OKWindow is added at runtime, not taken from the prefab.
                OKWindow notOpen = notOpenWindowObj.AddComponent<OKWindow>();
                notOpen.SetText(m_resource.m_TextDict[62], m_resource.m_TextDict[63]);

                while (notOpenWindowObj.activeSelf)
                {
                    yield return null;
                }
                DestroyImmediate(notOpenWindowObj);
            }
        }
	}

    /// <summary>
    /// 既に売れていた場合の処理
    /// </summary>
    /// <param name="in_AuctionItem"></param>
    /// <returns></returns>
    IEnumerator AlreadySell(AuctionDisplayInfo in_AuctionItem)
    {
        StreetStallManager m_resource = StreetStallManager.inst;
        ServerApiResult result = ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER;

        // 値段
        int price = in_AuctionItem.unitprice;
        CommonUtil.CreateConnectDialog();
        yield return CommonApi.AuctionWithdrawalStart((r, d) => result = r, in_AuctionItem.display_no, false);
        CommonUtil.DeleteConnectDialog();

        // Only the invalid-parameter code aborts; any other result, including other errors, goes
        // on to the buyer lookup.
        if (result == ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER)
        {
            yield break;
        }

        result = ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER;

        // 購入者
        int playerNo = 0;
        CommonUtil.CreateConnectDialog();
        yield return CommonApi.AuctionBidListByDisplayNo((bidInfo) =>
        {
            if (bidInfo.HasValue)
            {
                playerNo = bidInfo.Value.buyer_no;
            }
        }, in_AuctionItem.display_no);

        GetCharacterProfileRespons.CharacterProfileInfo charaInfo = default(GetCharacterProfileRespons.CharacterProfileInfo);
        // charaInfo starts as default, so if the callback never assigns it, character_name is the
        // default value.
        yield return CommonApi.GetCharacterProfileStart((info) => charaInfo = info, playerNo);
        CommonUtil.DeleteConnectDialog();

        ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(in_AuctionItem.item_no);
        name = itemElement.jpName;

        // 強化値の表示
        if (itemElement.itemKind == 2 ||
            (itemElement.itemKind == 3 && itemElement.itemsubKind != 4 && itemElement.itemsubKind != 42))
        {
            if (in_AuctionItem.build_count != 0)
            {
                name = name + string.Format("+{0}", in_AuctionItem.build_count);
            }
        }

        GameObject sellCompUi = CommonApi.CreateUi("Window", "SellCompleteWindow");
        sellCompUi.GetComponent<StStallSellCompleteWindow>().SetText(
                                m_resource.m_TextDict[64],
                                charaInfo.character_name,
                                price,
                                m_DispBar.NameLabel.text,
                                in_AuctionItem.current_item_count,
                                itemElement.iconPath,
                                itemElement,
                                0,
                                in_AuctionItem.premium_buyer_flg);

        while (sellCompUi.activeSelf)
        {
            yield return null;
        }
    }

    private void PushCancel()
    {
		// The back-key route reaches here with only the m_isBackKey check, so this guard also
		// covers it.
		if (isInitialized == false) return;

        Clear();
        // The panel is cleared first, then control returns to the manager.
        StreetStallManager.inst.ChangeSellCheckItem();
    }

    private void Clear()
    {
        // Reset first so input is blocked again until the next description load completes.
        isInitialized = false;
        m_Message.text = string.Empty;
        m_AlartMessage.text = string.Empty;
        m_DispBar.ItemCountLabel.text = string.Empty;
        m_PriceLabelCom.text = string.Empty;
        m_PassInputLabel.text = string.Empty;
        m_ItemDescInfo = default(ItemDescription.ItemDescInfo);
        m_attDeltaTime = 0.0f;
        m_Price = 0;
        m_AlartMessage.text = string.Empty;
        m_AucInfo = default(AuctionDisplayInfo);
        m_ItemDescPanel.DescText = string.Empty;
        m_Item = default(InventoryListResponsePacket.Bag);
        // A null element is passed to blank the bar.
        m_DispBar.SetItemDescInfo(m_ItemDescInfo, null);
    }

    /// <summary>
    /// 見れるようにする
    /// </summary>
    /// <param name="info"></param>
    public void Init(AuctionDisplayInfo info)
    {
        // Clearing first keeps values from an earlier listing out of this one.
        Clear();

        m_AucInfo = info;

        StreetStallManager manager = StreetStallManager.inst;

        m_Item.itemNo = info.item_no;
        m_Item.itemUniqueNo = info.item_uid;
        // 個数
        m_Item.itemCount = info.first_item_count;

        m_Item.uneven_reduce = info.uneven_type;

        m_CompareItemNo = StreetStallManager.inst.m_CompareItem;

        // ItemElementを取得　ここで最初にとる。
        m_ItemInfo = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_Item.itemNo);

        // 値段
        m_Price = info.unitprice;

        // メッセージセット
        m_Message.text = manager.m_TextDict[57];
        m_AlartMessage.text = string.Empty;

        // The amount is formatted by GetTextOfMoneyAmount with the flag true, then "円" is
        // appended.
        m_PriceLabelCom.text = CommonUtil.GetTextOfMoneyAmount(info.unitprice, true) + "円";

         // 持っている数
        m_DispBar.ItemCountLabel.text = info.current_item_count.ToString();

        // パスワードあるかないか
        if (info.has_password)
        {
            // If has_password is true but the option is empty, the label keeps the empty text set
            // by Clear.
            if (info.password_option != string.Empty)
            {
                m_PassInputLabel.text = info.password_option;
            }
        }
        else
        {
            m_PassInputLabel.text = string.Empty;
        }

        // With the premium flag, the alert shows a string-table message formatted with the ticket
        // item's name. If the manager has no ticket item number, the alert stays empty.
        if (info.premium_flg)
        {
            int? ticketItemNo= StreetStallManager.inst.PremiumTicketItemNo;

            if (ticketItemNo.HasValue)
            {
                ItemElement ticketItem = GlobalResources.GLOBAL_RESOURCES.itemData.find(StreetStallManager.inst.PremiumTicketItemNo.Value);
                m_AlartMessage.text = "[-]" + StringTable.Format(StringTable.TableData.OperationMessage, 420210, (ticketItem as ItemElementBase).jpName); // プレミアムチケットは
            }
        }

        // 説明文取得
        DescSet();
    }

    void DescSet()
    {
            // The element is looked up before the coroutine starts, and the callback captures it.
            ItemElement ele = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_Item.itemNo);
            // The callback fills the bar and panel before setting isInitialized, so buttons
            // respond only once the display is complete. The coroutine runs on this panel, so
            // deactivating the panel stops the load.
            StartCoroutine(ItemDescription.SetDescription(m_Item, m_CompareItemNo, (info) =>
            {
                m_ItemDescInfo = info;
                m_attDeltaTime = 0.0f;
                m_ItemDescPanel.DescText = info.desc;
                m_DispBar.SetItemDescInfo(info, ele);
                // セットが完了したよ
                isInitialized = true;
            }, true));
    }
    
    void ButtonOnOff(bool isFlag)
    {
        // Turning off the colliders blocks clicks on both buttons, and m_isBackKey blocks the back
        // key.
        transform.Find("Button_OK1").GetComponent<BoxCollider>().enabled = isFlag;
        transform.Find("Button_Cancel").GetComponent<BoxCollider>().enabled = isFlag;
        m_isBackKey = isFlag;
    }

    void SetFocus()
    {
        // Called once from Awake, so the focus set is fixed then.
        UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject);
    }

    /// <summary>
    /// フォーカス対象のオブジェクト一覧
    /// </summary>
    /// <returns></returns>
    private List<GameObject> GetFocusObjList()
    {
        // Order is the description panel's focusable objects, then OK, then Cancel.
        var list = new List<GameObject>();
        list.AddRange(m_ItemDescPanel.GetFocusObjList());

        list.Add(transform.Find("Button_OK1").gameObject);
        list.Add(transform.Find("Button_Cancel").gameObject);

        return list;
    }
}
