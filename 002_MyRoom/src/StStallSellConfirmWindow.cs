/*
 * Confirmation panel for listing one bag item for sale at a stall. Init clears earlier state,
 * stores the bag, price and optional pass, shows the doubled commission and starts loading the
 * item description; isInitialized becomes true only when that load calls back, and OK and Cancel
 * do nothing until then. OK disables the buttons and uploads through CommonApi.AuctionUploadStart,
 * choosing ticket arguments by StreetStallManager's sell type. On success it refreshes shortcuts
 * and quest targets and shows a completion window; on failure it shows an error window and returns
 * to sell input or to the first selection. StreetStallManager.inst is shared state read for texts,
 * sell type, garage flag, ticket and commission rates.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 露天商売陳列画面に置いているウィンドウ
/// </summary>
public class StStallSellConfirmWindow : UiPanelControl
{
    /// <summary>指定色</summary>
    private const string BLUE_COLOR = "[4CCCFF]";
    /// <summary>警告文ラベル</summary>
    private UILabel m_AlartMessage = null;

    /// <summary>メッセージラベル</summary>
    private UILabel m_Message = null;

    /// <summary>アイテム情報</summary>
    private ItemElement m_ItemInfo = null;

    /// <summary>バッグアイテム</summary>
    private InventoryListResponsePacket.Bag m_Item;

    /// <summary>ラベル名</summary>
    private string m_Description = null;
    /// <summary>価格</summary>
    private int m_Price = 0;
    /// <summary>手数料</summary>
    private int m_Commission = 0;

    /// <summary>
    /// Shows the formatted price plus the currency word; set in Init and emptied in Clear.
    /// </summary>
    private UILabel m_PriceLabelCom;

    /// <summary>
    /// Holds the pass given to Init; PushOK sends it, or null when the label is empty.
    /// </summary>
    private UILabel m_PassInputLabel;//パス表示用

    /// <summary> 戻るキーが有効かどうか </summary>
    private bool m_isBackKey;

    /// <summary>
    /// OnBackKey checks this collider's enabled flag, so it also gates the back key.
    /// </summary>
    private BoxCollider m_CancelButtonCol;
    private BoxCollider m_OKButtonCol;

    private DispItemBarBase m_DispBarBase;
    private ItemDescription.ItemDescInfo m_ItemDescInfo;
    private float m_attDeltaTime;
    private ItemDescPanel m_ItemDescPanel;
    /// <summary>
    /// Set true only in the DescSet callback and false in Clear; PushOK and PushCancel return at
    /// once while it is false.
    /// </summary>
    private bool isInitialized;

    /// <summary>
    /// Child objects are found by fixed names, so renaming a child in the prefab makes the lookup
    /// return null and the GetComponent call fail.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        m_Message = transform.Find("SellMessage").GetComponent<UILabel>();
        m_AlartMessage = transform.Find("AlartMessage").GetComponent<UILabel>();

        m_PriceLabelCom = transform.Find("SellMessagePrcie").GetComponent<UILabel>();
        m_PassInputLabel = transform.Find("SellPassInput").gameObject.GetComponent<UILabel>();

        m_CancelButtonCol = transform.Find("Cancel").GetComponent<BoxCollider>();
        m_OKButtonCol = transform.Find("OK").GetComponent<BoxCollider>();
        m_DispBarBase = transform.Find("UI_DISP_ITEM_BAR").GetComponent<DispItemBarBase>();
        m_ItemDescPanel = transform.gameObject.transform.Find("ItemDescPanel").GetComponent<ItemDescPanel>();
        SetFocus();
        m_isBackKey = true;
    }

    /// <summary>
    /// テーブルから必要なテキストを引っ張って表示する
    /// </summary>
    private void SetText()
    {
        StreetStallManager ssm = StreetStallManager.inst;
        transform.Find("UI_L_POP/ItemDescScreen/TitleText").GetComponent<UILabel>().text = ssm.m_TextDict[135];

        transform.Find("UI_L_POP/TEXT_BT_CANCEL").GetComponent<UILabel>().text = ssm.m_TextDict[47];
        transform.Find("TEXT_CONTENT").GetComponent<UILabel>().text = ssm.m_TextDict[43];
        transform.Find("TEXT_BT_OK").GetComponent<UILabel>().text = ssm.m_TextDict[42];
        transform.Find("UI_T_NAME").GetComponent<UILabel>().text = ssm.GetText(StreetStallManager.TEXT_KEY.SLC_PASS_NAME);
    }

    private void Start()
    {
        SetText();
        CommonApi.AddDeleteUIObject(gameObject);
    }

    public void SetItemElement(ItemElement in_Element)
    {
        m_ItemInfo = in_Element;
    }


    /// <summary>
    /// ボタンが押された時に呼ばれる
    /// </summary>
    public override void OnChildClick(GameObject component)
    {
        switch (component.name)
        {
            case "OK":
                // Runs as a coroutine on this component; PushOK disables the buttons itself once
                // it passes its guard.
                StartCoroutine(PushOK());
                break;

            case "Cancel":
                PushCancel();
                break;
        }
    }

    /// <summary>
    /// バックキーボタンがおされたら
    /// ウィンドウを消去する
    /// </summary>
    public override void OnBackKey()
    {
        // Cancel's collider is off during an upload and while a result window is open, so the back
        // key is ignored then.
        if (m_CancelButtonCol.enabled == true)
        {
            PushCancel();
        }
    }
    /// <summary>
    /// 格納ボタンが押されたら
    /// </summary>
    private IEnumerator PushOK()
    {
        if (isInitialized == false)
        {
            yield break;
        }

        StreetStallManager ssm = StreetStallManager.inst;
        ButtonOnOff(false);

        System.Nullable<ServerApiResult> result = null;
        string pass = null;
        // An empty label sends a null pass instead of an empty string.
        if (m_PassInputLabel.text != string.Empty)
        {
            pass = m_PassInputLabel.text;
        }

        CommonUtilBase.CreateConnectDialog();

        // Only the premium types pass a ticket. Premium-appoint sends ticket 0 as a premium
        // buyer listing, and premium sends the selected ticket's UID.
        if (StreetStallManager.inst.m_SellType == StreetStallManager.SellType.PREMIUM_APPOINT)
        {
            yield return CommonApi.AuctionUploadStart(
                                (arg1) =>
                                { result = arg1; },
                                StreetStallManager.inst.m_isSelectGarage,
                                m_Item.itemUniqueNo,
                                m_Item.itemCount,
                                m_Price,
                                null,
                                null,
                                pass,
                                0L,
                                true);
        }
        else if (StreetStallManager.inst.m_SellType == StreetStallManager.SellType.PREMIUM)
        {
            yield return CommonApi.AuctionUploadStart(
                                (arg1) =>
                                { result = arg1; },
                                StreetStallManager.inst.m_isSelectGarage,
                                m_Item.itemUniqueNo,
                                m_Item.itemCount,
                                m_Price,
                                null,
                                null,
                                pass,
                                StreetStallManager.inst.PremiumTicketUID);
        }
        else
        {
            // Other sell types send a null ticket and leave out the last argument.
            yield return CommonApi.AuctionUploadStart(
                                (arg1) =>
                                { result = arg1; },
                                StreetStallManager.inst.m_isSelectGarage,
                                m_Item.itemUniqueNo,
                                m_Item.itemCount,
                                m_Price,
                                null,
                                null,
                                pass,
                                null);
        }

        // The connect dialog is removed before the result is checked, on both the success and
        // failure paths.
        CommonUtilBase.DeleteConnectDialog();

        // result stays null if the callback never ran; null does not equal OK, so that case takes
        // the failure path with the generic message.
        if (result == ServerApiResult.GAMEAPIRESULT_OK)
        {
            // Kind 1 items update shortcuts by item number; equipment updates them by unique
            // number instead, run on GameSystem.inst.
            if (m_ItemInfo.itemKind == 1)
            {
                yield return ShortCutManager.m_inst.ItemShortCutUpdate(m_ItemInfo.itemNo);
            }
            else if (m_ItemInfo.isEquipItem)
            {
                yield return GameSystem.inst.StartCoroutine(ShortCutManager.m_inst.ItemShortCutUpdate(m_Item.itemUniqueNo));
            }

            yield return CommonUtilBase.StartCoroutine(SceneManager.questProgressManager.UpdateTargetInfo(null, null));

            // The name shown in the message is read from the display bar's label.
            string itemName = m_DispBarBase.NameLabel.text;
            OKWindowWithFrame owwf = OKWindowWithFrame.Create(false);

            owwf.SetMsg(ssm.m_TextDict[49], string.Format(ssm.m_TextDict[50], itemName, m_Item.itemCount), StringTable.GetStringTable(StringTable.TableData.MESSAGE_REGISTER));
            owwf.SetModal();
            // Buttons come back only when the user closes the completion window; the yield break
            // below keeps the failure handling from running after success.
            owwf.ClickAction = () =>
            {
                StreetStallManager.inst.ChangeFirstSelect();
                ButtonOnOff(true);
            };
            CommonApi.AddDeleteUIObject(owwf.gameObject);
            yield break;
        }

        GameObject okWindowObj = CommonApi.CreateUi("OkWindowWithFrame", "WindowFrame");
        OKWindow okWindow = okWindowObj.AddComponent<OKWindow>();
        CommonApi.AddDeleteUIObject(okWindowObj);

        if (result == ServerApiResult.GAMEAPIRESULT_AUCTION_INPUT_ERROR)
        {
            okWindow.SetText(ssm.m_TextDict[51], ssm.m_TextDict[52]);
        }
        else
        {
            okWindow.SetText(ssm.m_TextDict[51], ssm.m_TextDict[53]);
        }

        // Polls once per frame until the window hides itself, then destroys it immediately.
        while (okWindowObj.activeSelf)
        {
            yield return null;
        }
        DestroyImmediate(okWindowObj);

        // On an input error the same bag goes back to the input screen for correction; any other
        // failure returns to the first selection.
        if (result == ServerApiResult.GAMEAPIRESULT_AUCTION_INPUT_ERROR)
        {
            StreetStallManager.inst.ChangeSellInput(true, m_Item);
        }
        else
        {
            StreetStallManager.inst.ChangeFirstSelect();
        }
        ButtonOnOff(true);
    }
    /// <summary>
    /// キャンセルが押された時に呼ばれる処理
    /// </summary>
    private void PushCancel()
    {
        if (isInitialized == false)
        {
            return;
        }
        // m_isBackKey is false while buttons are disabled; then the return to input is skipped but
        // the panel is still cleared.
        if (m_isBackKey == true)
        {
            StreetStallManager.inst.ChangeSellInput(true, m_Item);
        }
        Clear();
    }

    /// <summary>
    /// Resets display and data to empty values; m_Commission is left as is because Init recomputes
    /// it.
    /// </summary>
    private void Clear()
    {
        isInitialized = false;
        m_ItemInfo = null;
        m_Message.text = string.Empty;
        m_AlartMessage.text = string.Empty;
        m_ItemDescPanel.DescText = string.Empty;
        m_Item = new InventoryListResponsePacket.Bag();

        m_Price = 0;
        m_PriceLabelCom.text = string.Empty;
        m_ItemDescInfo = new ItemDescription.ItemDescInfo();
        m_DispBarBase.SetItemDescInfo(m_ItemDescInfo, m_ItemInfo);
        m_DispBarBase.ItemCountLabel.text = string.Empty;
        m_PassInputLabel.text = string.Empty;
    }

    /// <summary>
    /// ウィンドウを初期化、消去する
    /// </summary>
    public void Init(string pass, InventoryListResponsePacket.Bag bag, int price)
    {
        // Clear leaves isInitialized false, so the panel ignores OK and Cancel until DescSet's
        // callback finishes.
        Clear();
        StreetStallManager ssm = StreetStallManager.inst;
        m_Item = bag;

        // アイテム情報を取得
        m_ItemInfo = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_Item.itemNo);

        m_Price = price;

        m_Message.text = ssm.m_TextDict[46];
        m_PriceLabelCom.text = CommonUtil.GetTextOfMoneyAmount (m_Price, true) + StringTable.GetStringTable(StringTable.TableData.WORD_ZENY);
        m_DispBarBase.ItemCountLabel.text = m_Item.itemCount.ToString();

        // Example: with price 10000 and a rate of 0.05, the commission is 500; the int cast
        // truncates any fraction.
        if (StreetStallManager.inst.m_SellType == StreetStallManager.SellType.PREMIUM_APPOINT)
            m_Commission = (int)(m_Price * StreetStallManager.PREMIUM_APPOINT_COMMISSION_RATE);
        else
            m_Commission = (int)(m_Price * StreetStallManager.inst.GetCommissionPer(m_Price));

        // ギルドスタイル商人を利用している場合は
        // 手数料を割引
        if (StreetStallManager.inst.IsUsingGuildStyleMerchant == true)
        {
            // Continuing the example, an effect of 0.2 removes 100, leaving 400.
            m_Commission -= (int)(m_Commission * StreetStallManager.inst.UseGuildStyleEffect2);
        }

        // The shown amount is doubled; 400 becomes 800 in the warning text.
        m_Commission *= 2;
        m_AlartMessage.text = string.Format(ssm.m_TextDict[44], m_Commission);

        if (pass != string.Empty)
        {
            m_PassInputLabel.text = pass;
        }
        else
        {
            m_PassInputLabel.text = string.Empty;
        }

        DescSet();
    }

    /// <summary>
    /// 説明欄を書き換える処理
    /// </summary>
    private void DescSet()
    {
        // Looked up again here and captured by the callback for the display bar.
        ItemElement item_ele = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_Item.itemNo);
        // The callback stores the description, resets m_attDeltaTime, fills the panel and bar, and
        // sets isInitialized last.
        StartCoroutine(ItemDescription.SetDescription(m_Item, 0, (item) =>
        {
            m_ItemDescInfo = item;
            m_attDeltaTime = 0;
            m_ItemDescPanel.DescText = item.desc;
            m_DispBarBase.SetItemDescInfo(item, item_ele);
            isInitialized = true;
        }, false, false, false));
    }

    /// <summary>
    /// ボタンのされた時の処理付きボタンのオンオフ
    /// 間違って押されないために使用
    /// </summary>
    private void ButtonOnOff(bool isFlag)
    {
        // Turns off both buttons and the back-key path together while a request or result window
        // is active.
        m_OKButtonCol.enabled = isFlag;
        m_CancelButtonCol.enabled = isFlag;
        m_isBackKey = isFlag;
    }
    private void SetFocus()
    {
        UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.HORIZONTAL, gameObject);
    }

    /// <summary>
    /// Focus order is the description panel's objects, then OK, then Cancel, navigated
    /// horizontally.
    /// </summary>
    private List<GameObject> GetFocusObjList()
    {
        var focusObjs = new List<GameObject>();
        focusObjs.AddRange(m_ItemDescPanel.GetFocusObjList());
        focusObjs.Add(transform.Find("OK").gameObject);
        focusObjs.Add(transform.Find("Cancel").gameObject);

        return focusObjs;
    }
}
