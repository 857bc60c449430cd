/*
 * Drives the confirmation panel for changing a piece of equipment to another type, and then the
 * server call that makes the change. Init stores the original item and the chosen-type item, then
 * builds two material bars: one for the original equipment and one for the change item with its
 * required count. It also fills the left display with the selected-type weapon and compares the
 * change fee with the player's money. Clicking OK runs the ClickOK coroutine, which asks Yes/No,
 * calls the server, then shows either an error notice or the result window before closing through
 * CreateWepTypeManager. m_isClick limits child clicks to one per frame, and m_isBackKey blocks the
 * back key while that coroutine is running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

/// <summary>
/// 作る素体強化選択してOKを押したあとの確認ウィンドウ.
/// </summary>
public class CreateWepConfirmWindow : UiPanelControl
{
    private const string SELECT_METHOD_NAME = "ClickBar";   // 選択系のイベントハンドラメソッド名

    //Ｘ座標幅から
    private const float WINDOW_HALF_SIZE = 150f;

    /// <summary>
    /// Item kind value for weapons; only bars for items of this kind fetch per-unique weapon info
    /// and receive SetWeaponInfo.
    /// </summary>
    private const int ITEM_KIND_WEAPON = 2;         // 武器のアイテム種別.

    /// <summary>
    /// Divisor applied to the original item's cost in SetLeftInfo; the quotient is floored, so a
    /// cost of 1001 gives a fee of 500.
    /// </summary>
    readonly float COST_DIVISION_INDEX = 2;         // 強化ポイントを割る数.

    /// <summary>
    /// Set by the first accepted child click and cleared every Update, so a second click in the
    /// same frame is ignored.
    /// </summary>
    private bool m_isClick = false;                 // クリックしているかどうか.

    /// <summary>
    /// 左部装備名ラベル.
    /// </summary>
    [SerializeField]
    private UILabel m_LeftTitleLabel = null;

    /// <summary>
    /// 右部装備名ラベル.
    /// </summary>
    [SerializeField]
    private UILabel m_RightTitleLabel = null;

    /// <summary>
    /// 左部装備情報バー.
    /// </summary>
    [SerializeField]
    private DispItemBarBase m_LeftDispBar = null;

    /// <summary>
    /// 右部装備情報バー.
    /// </summary>
    [SerializeField]
    private DispItemBarBase m_RightDispBar = null;

    /// <summary>
    /// 改造バーパネル.
    /// </summary>
    [SerializeField]
    private ScrollBarPanel_lambda m_ScrollBarPanel = null;

    /// <summary>
    /// 強化額ラベル.
    /// </summary>
    [SerializeField]
    private UILabel m_CostLabel = null;

    /// <summary>
    /// 必要額ラベル.
    /// </summary>
    [SerializeField]
    private UILabel m_CostValLabel = null;

    /// <summary>
    /// ＯＫラベル.
    /// </summary>
    [SerializeField]
    private UILabel m_OKLabel = null;

    /// <summary>
    /// キャンセルラベル.
    /// </summary>
    [SerializeField]
    private UILabel m_CancelLabel = null;

    [SerializeField]
    private ItemDescPanel m_ItemDescPanel = null;

    [SerializeField]
    private UIDraggablePanel m_ParentPanel = null;

    [SerializeField]
    private UILabel m_playerMoneyTextLabel;         // 所持金テキストラベル.

    [SerializeField]
    private UILabel m_playerMoneyLabel;             // 所持金表示ラベル.

    [SerializeField]
    private UILabel m_playerMoneyUnitLabel;         // 所持金単位ラベル.

    /// <summary>
    /// Supplies the item number for the fee and name lookups and the itemUniqueNo sent to the
    /// server.
    /// </summary>
    private InventoryListResponsePacket.Bag m_SelectOrgItem;
    /// <summary>
    /// Supplies the target type (uneven_reduce) for the server call and the unique number used to
    /// look up weapon info for the left display.
    /// </summary>
    private InventoryListResponsePacket.Bag m_SelectTypeItem;

    //強化装備を入れるリスト
    private List<CreateMaterialBar> m_MatBarList;

    /// <summary>
    /// 戻るキー許可フラグ.
    /// </summary>
    private bool m_isBackKey = false;

    // フォーカスコンポーネント
    private UIFocusableComponent m_FocusCom;

    /// <summary>
    /// アウェイク.
    /// </summary>
    protected override void Awake()
    {
        //パネルコントロールのアウェイク
        base.Awake();

        m_LeftTitleLabel.text = StringTable.GetStringTable((int)StringTable.TableData.STS_ITEMCHANGE_CHANGECONFIRM_TITLE);     // ウィンドウタイトル文字列.
        m_RightTitleLabel.text = StringTable.GetStringTable((int)StringTable.TableData.STS_ITEMCHANGE_MATERIAL);              // タイトル文字列.
        m_OKLabel.text = StringTable.GetStringTable((int)StringTable.TableData.DESC_ITEMBTN_ITEMCHG);                           // OKボタン文字列.
        m_CancelLabel.text = StringTable.GetStringTable((int)StringTable.TableData.DESC_ITEMBTN_STALLITEM);                    // キャンセルボタン文字列.
        m_CostLabel.text = StringTable.GetStringTable((int)StringTable.TableData.GUI_CHANGE_COST);                             // 改造額文字列.
        m_playerMoneyTextLabel.text = StringTable.GetStringTable((int)StringTable.TableData.GUI_DRIVE_PACKETPRICE_T);          // 所持金テウキスト文字列.

        // Must exist before SetFocus below, because GetFocusObjList iterates it; at this point it
        // is empty, so focus starts with only the description panel and buttons.
        m_MatBarList = new List<CreateMaterialBar>();

        m_isClick = false;                      // クリックしていない状態にする.

        m_isBackKey = true;                     // 戻るキー許可.

        // Runs after the list is created; Init later refreshes the focus parts once bars exist.
        SetFocus();                             // フォーカスしている状態にする.
    }

    /// <summary>
    /// 更新.
    /// </summary>
    private void Update()
    {
        // 毎フレームクリック状態を解除
        m_isClick = false;
    }

    /// <summary>
    /// 初期化.
    /// </summary>
    /// <param name="orgItem">元々の装備</param>
    /// <param name="selectTypeItem">改造選択中の装備</param>
    public void Init(InventoryListResponsePacket.Bag orgItem, InventoryListResponsePacket.Bag selectTypeItem)
    {
        // 戻るキー許可.
        m_isBackKey = true;

        // Both items must be stored before CreateBar, which reads them.
        m_SelectOrgItem = orgItem;
        m_SelectTypeItem = selectTypeItem;

        CreateBar();

        // Re-registers focus targets so the bars that CreateBar just added become focusable.
        m_FocusCom.SetParts(GetFocusObjList(), true);
    }

    /// <summary>
    /// ボタン毎のイベント
    /// </summary>
    /// <param name="component"></param>
    public override void OnChildClick(UnityEngine.GameObject component)
    {
        string name;
        // m_isClick is not set when the connecting dialog blocks the click, so the next click in
        // that frame can still be handled.
        if (!m_isClick)
        {
            // 通信中は処理しない.
            if (ConnectingDialogBase.Inst != null)
            {
                return;
            }

            m_isClick = true;

            name = component.name;

            // Buttons are told apart by GameObject name; other children are ignored here but still
            // consume the frame's click.
            if (name == "CancelBase")
            {
                ClickCancel();
            }
            else if (name == "OKBase")
            {
                // Back-key handling is switched off inside the coroutine until it finishes or the
                // user declines.
                StartCoroutine(ClickOK());
            }
        }
    }

    /// <summary>
    /// ウィンドウ毎の戻る処理
    /// </summary>
    public override void OnBackKey()
    {
        // False while ClickOK is in progress, so back cannot cancel mid-request.
        if (m_isBackKey)
        {
            ClickCancel();
        }
    }

    /// <summary>
    /// OKを押した
    /// </summary>
    private IEnumerator ClickOK()
    {
        // 戻るキー禁止.
        m_isBackKey = false;

        // ダイアログ生成.
        YesNoWindow window = YesNoWindow.Create();
        window.SetText(StringTable.GetStringTable((int)StringTable.TableData.STS_ITEMCHANGE_CHANGECONFIRM_TITLE),
            StringTable.GetStringTable((int)StringTable.TableData.STS_ITEMCHANGE_CHANGECONFIRM_SENTENCE));
        window.SetButtonText(StringTable.GetStringTable((int)StringTable.TableData.CMN_NOT_CANCEL_YES),
            StringTable.GetStringTable((int)StringTable.TableData.CMN_NOT_CANCEL_NO));
        window.SetModal();

        // ダイアログが消えるまで待つ.
        while (window.gameObject.activeSelf)
        {
            yield return null;
        }

        // Read before Destroy, because the window's field is no longer reachable once the object
        // is gone.
        bool bYes = window.m_result;

        Destroy(window.gameObject);

        // Noの場合にはここで終了.
        if (!bYes)
        {
            // 戻るキー許可.
            m_isBackKey = true;
            yield break;
        }

        // Starts as FAIL, so if the callback never assigns a value, the code takes the generic
        // error branch.
        ServerApiResult res = ServerApiResult.GAMEAPIRESULT_FAIL;

        CommonUtil.CreateConnectDialog();

        // Sends the original item's unique number with the chosen type; uneven_reduce is cast to
        // UnevenType.
        yield return CommonApi.ChangeUnevenTypeStart((ServerApiResult _result) => { res = _result; }, m_SelectOrgItem.itemUniqueNo, (UnevenType)m_SelectTypeItem.uneven_reduce);

        // Removed before the result is checked, so any notice window shows without the connecting
        // dialog.
        CommonUtil.DeleteConnectDialog();

        if (res != ServerApiResult.GAMEAPIRESULT_OK)
        {
            //お金か個数が足りてない
            if (res == ServerApiResult.GAMEAPIRESULT_TOO_LOW_MONEY)
            {
                // 残金が足りません.
                OKWindow ow = OKWindow.Create();
                ow.SetModal();
                ow.SetText(StringTable.GetStringTable((int)StringTable.TableData.STS_NOTICE_TITLE),
                    StringTable.GetStringTable((int)StringTable.TableData.MSG_ITEMCHANGE_CHANGE_MONEY_END));
                ow.SetButtonText(StringTable.GetStringTable((int)StringTable.TableData.CMN_OKONLY));

                while (ow.gameObject.activeSelf)
                {
                    yield return null;
                }

                DestroyImmediate(ow.gameObject);

            }
            else if (res == ServerApiResult.GAMEAPIRESULT_TOO_LOW_COSTITEM)
            {
                // 改造強化ポイントが足りません.
                OKWindow ow2 = OKWindow.Create();
                ow2.SetModal();
                ow2.SetText(StringTable.GetStringTable((int)StringTable.TableData.STS_NOTICE_TITLE),
                    StringTable.GetStringTable((int)StringTable.TableData.MSG_ITEMCHANGE_CHANGE_NUMBER_END));
                ow2.SetButtonText(StringTable.GetStringTable((int)StringTable.TableData.CMN_OKONLY));

                while (ow2.gameObject.activeSelf)
                {
                    yield return null;
                }

                DestroyImmediate(ow2.gameObject);
            }
            else
            {
                // Any other failure shows the notice title as both heading and body.
                OKWindow ow3 = OKWindow.Create();
                ow3.SetModal();
                ow3.SetText(StringTable.GetStringTable((int)StringTable.TableData.STS_NOTICE_TITLE),
                    StringTable.GetStringTable((int)StringTable.TableData.STS_NOTICE_TITLE));
                ow3.SetButtonText(StringTable.GetStringTable((int)StringTable.TableData.CMN_OKONLY));

                while (ow3.gameObject.activeSelf)
                {
                    yield return null;
                }

                DestroyImmediate(ow3.gameObject);
            }

            // 戻るキー許可.
            m_isBackKey = true;
            yield break;
        }

        StStallReturnItemWindow returnItemWindow;
        // The result window is created only after the server returns OK.
        returnItemWindow = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "Prefabs/UI/Main/Windows/StallReturnitemWindowD").GetComponent<StStallReturnItemWindow>();

        ItemElement ele = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_SelectTypeItem.itemNo);
        returnItemWindow.SetModal();
        ItemInfoWeaponResponsePacket wep = CreateWindowManager.m_inst.GetWeaponUniqueInfo(m_SelectTypeItem.itemUniqueNo);

        // Builds the message from the left bar's name, icon and parameters, which SetLeftInfo
        // filled in earlier.
        returnItemWindow.SetText(StringTable.GetStringTable((int)StringTable.TableData.MSG_ITEMCHANGE_CHANGE_RESULT),
                                string.Format(StringTable.GetStringTable((int)StringTable.TableData.MSG_ITEMCHANGE_CHANGE_FIRST), m_LeftDispBar.NameLabel.text), m_LeftDispBar.NameLabel.text,
                                1, m_LeftDispBar.IconSprite.spriteName, ele, 0);

        returnItemWindow.SetItemInfo(m_SelectOrgItem, wep, ele, m_LeftDispBar.ParamLabel.text);

        // ダイアログが消えるまで待つ.
        while (returnItemWindow.gameObject.activeSelf)
        {
            yield return null;
        }

        Destroy(returnItemWindow.gameObject);
        // Started on GameSystem.inst rather than this component, so the close sequence does not
        // depend on this panel staying active.
        GameSystem.inst.StartCoroutine(CreateWepTypeManager.inst.Close());

        // 戻るキー許可.
        m_isBackKey = true;
    }

    /// <summary>
    /// 閉じる方/開く方
    /// </summary>
    private void ClickCancel()
    {
        // A default Bag with false hands control back to the type-selection manager instead of
        // closing this panel directly.
        CreateWepTypeManager.inst.ChangeTypeSelect(default(InventoryListResponsePacket.Bag), false);
    }

    /// <summary>
    /// 全ボタンの色を一度チェックし、押されたバーのボタンカラーをチェックに変更する
    /// </summary>
    /// <param name="in_no">押されたボタンの番号</param>
    private void ClickBar(int in_no)
    {
        // Every bar gets the pressed number so each can set its own checked or unchecked colour;
        // only the matching bar updates the right display.
        foreach (CreateMaterialBar item in m_MatBarList)
        {
            item.BackColorCheck(in_no);

            //チェックマークが入ったものなら
            if (item.MyNo == in_no)
            {
                SetRightInfo(item);
            }
        }
    }

    /// <summary>
    /// 改造するバーとタイプ選択に使用したバーを表示する
    /// </summary>
    private void CreateBar()
    {
        // スクロールバーの破棄＆非表示.
        m_ScrollBarPanel.AllBarDestroy();
        m_MatBarList.Clear();

        ItemElement orgele = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_SelectOrgItem.itemNo);
        // A bag built only for display: it carries the change item's number and the required
        // change cost as its count.
        InventoryListResponsePacket.Bag testbag = new InventoryListResponsePacket.Bag();
        m_ScrollBarPanel.ScrollReset(false);

        //元の装備のバーを作る
        CreateMaterialBar(orgele, 1, m_SelectOrgItem);

        //使用したものを作る
        orgele = GlobalResources.GLOBAL_RESOURCES.itemData.find(GlobalResources.GLOBAL_RESOURCES.wepTypeData.changeItemNo);
        testbag.itemNo = GlobalResources.GLOBAL_RESOURCES.wepTypeData.changeItemNo;
        testbag.itemCount = GlobalResources.GLOBAL_RESOURCES.wepTypeData.changecost;
        CreateMaterialBar(orgele, 2, testbag);

        // Each bar is checked against the first bar's number, so the original equipment starts out
        // selected and shown on the right.
        foreach (CreateMaterialBar item in m_MatBarList)
        {
            //最初はチェックしたところにしておく
            item.BackColorCheck(m_MatBarList[0].MyNo);
        }
        SetRightInfo(m_MatBarList[0]);

        SetLeftInfo();
    }

    /// <summary>
    /// 左部のバー情報を設定
    /// </summary>
    private void SetLeftInfo()
    {
        // The name and icon item comes from the original item, but the weapon info and parameters
        // come from the selected-type item, so the left side shows the equipment after the change.
        ItemElement ele = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_SelectOrgItem.itemNo);
        ItemInfoWeaponResponsePacket wep = CreateWindowManager.m_inst.GetWeaponUniqueInfo(m_SelectTypeItem.itemUniqueNo);
        CommonUtil.GetWeaponUniqueInfo(m_SelectTypeItem, wep, (CommonUtilBase.WeaponUniqueInfos info) =>
        {
            m_LeftDispBar.NameLabel.text = info.name;
            m_LeftDispBar.ElementIconPath = info.ElementIconPath;
            // The parameter text is computed inside the info callback, using the same
            // selected-type item and weapon info.
            CommonUtil.WepTypeParamCalc(m_SelectTypeItem, wep, (string ret) =>
            {
                m_LeftDispBar.ParamLabel.text = ret;
            });
            m_LeftDispBar.CommonParts.SetInfoEx(m_SelectOrgItem, wep.slot_cap, wep.slot_cnt, wep.slot_item_no);
            m_LeftDispBar.SetItemIcon(ele);
        }, true);

        // The fee comes from the original item's cost; for example, a cost of 300 gives 150, which
        // is then formatted for display.
        int cost = Mathf.FloorToInt(ele.cost / COST_DIVISION_INDEX);                // 強化額表記.
        m_CostValLabel.text = CommonUtil.GetTextOfMoneyAmount(cost, false);

        int playerMoney = 0;              // 所持金.
        // Reads the money of the local player's PlayerController at the moment the panel is built.
        playerMoney = SceneManager.fieldPlayerManager.GetMyPlayer().GetComponent<PlayerController>().playerStatus.money;

        // 所持金が足りない場合は所持金の表記を変える.
        if (playerMoney < cost)
        {
            m_playerMoneyLabel.text = StringTable.GetStringTable((int)StringTable.TableData.GUI_CHANGE_MONEYUNIT) + CommonUtil.GetTextOfMoneyAmount(playerMoney, false);     // 所持金額表記.
            m_playerMoneyUnitLabel.text = StringTable.GetStringTable((int)StringTable.TableData.CMN_MONEY);                // 所持金単位.
        }
        else
        {
            m_playerMoneyLabel.text = CommonUtil.GetTextOfMoneyAmount(playerMoney, false);           // 所持金表記.
            m_playerMoneyUnitLabel.text = StringTable.GetStringTable((int)StringTable.TableData.CMN_MONEY);                // 所持金単位.
        }
    }

    /// <summary>
    /// 右部のバー情報を設定
    /// </summary>
    /// <param name="bar"></param>
    private void SetRightInfo(CreateMaterialBar bar)
    {
        // For the second bar this is the display-only bag, so the right side describes the change
        // item with its cost count.
        ItemElement ele = GlobalResources.GLOBAL_RESOURCES.itemData.find(bar.BagItem.itemNo);
        m_RightDispBar.SetItemIcon(ele);
        // The description is produced by a coroutine; the labels are filled when its callback
        // runs.
        StartCoroutine(ItemDescription.SetDescription(bar.BagItem, 0, (ItemDescription.ItemDescInfo arg1) =>
        {
            m_RightDispBar.NameLabel.text = arg1.name;
            m_RightDispBar.ParamLabel.text = arg1.param;
            // The count label is blanked, so no count shows on the right display.
            m_RightDispBar.ItemCountLabel.text = string.Empty;
            m_RightDispBar.ElementIconPath = arg1.attIconName;
            m_RightDispBar.CommonParts.SetDescription(arg1);
            m_ItemDescPanel.DescText = arg1.desc;
        }));
    }

    /// <summary>
    /// 強化対象バーを作る
    /// </summary>
    /// <param name="ele">バーの名前情報</param>
    /// <param name="index">バーの順番を決める番号</param>
    /// <param name="item">表示の所持数を決めるアイテムのデータ</param>
    private void CreateMaterialBar(ItemElement ele, int index, InventoryListResponsePacket.Bag item)
    {
        // Stays at its default value for non-weapon items, because only the weapon branch assigns
        // it.
        CommonUtilBase.WeaponUniqueInfos info = default(CommonUtilBase.WeaponUniqueInfos);
        ItemInfoWeaponResponsePacket wep = null;

        // 武器の場合は固有情報を取得.
        if (ele.itemKind == ITEM_KIND_WEAPON)
        {
            wep = CreateWindowManager.m_inst.GetWeaponUniqueInfo(item.itemUniqueNo);
            CommonUtil.GetWeaponUniqueInfo(item, wep, (CommonUtilBase.WeaponUniqueInfos ret) =>
            {
                info = ret;
            }, true);
        }

        // アイテムオブジェクトの作成.
        GameObject obj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "Prefabs/UI/Create/StCreateMaterialBar", true);
        if (obj == null)
        {
            return;
        }

        // Registers the bar as drag content of the parent panel, so dragging a bar scrolls the
        // list.
        UIDragPanelContents dragItem = obj.AddComponent<UIDragPanelContents>();
        dragItem.draggablePanel = m_ParentPanel;

        CreateMaterialBar bar = obj.GetComponent<CreateMaterialBar>();

        // Passes this GameObject and the handler name, so the bar calls ClickBar with its number;
        // possession count comes from CreateWindowManager, and the flag is true when
        // unlimitLvCharaName differs from an empty string.
        bar.SetInfo(gameObject, "ClickBar", ele, index, CreateWindowManager.m_inst.GetPossessionNum(ele.itemNo), WINDOW_HALF_SIZE,
            (info.unlimitLvCharaName != string.Empty), item);

        // 武器の場合は武器情報を設定.
        if (ele.itemKind == ITEM_KIND_WEAPON)
        {
            CreateMaterialSelectWindow.WeaponItemInfo wepInfo = new CreateMaterialSelectWindow.WeaponItemInfo();
            wepInfo.bag = item;
            wepInfo.effect = wep;
            bar.SetWeaponInfo(wepInfo, ele, item, false);
        }

        // Bars are added in creation order, so m_MatBarList[0] is the original equipment.
        m_MatBarList.Add(bar);

        m_ScrollBarPanel.AddBar(obj);

        // 表示の更新.
        obj.SetActive(false);
        obj.SetActive(true);
    }

    /// <summary>
    /// フォーカスのセット.
    /// </summary>
    private void SetFocus()
    {
        // フォーカスコンポーネントの設定.
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject);
        // The cancel key only moves focus to the Cancel button; pressing it still goes through
        // OnChildClick.
        m_FocusCom.onCancelKeyAction = () =>
        {
            m_FocusCom.SelectObject(m_CancelLabel.transform.parent.gameObject, false);
        };
    }

    /// <summary>
    /// フォーカスオブジェクトのリストを取得.
    /// </summary>
    /// <returns>フォーカスオブジェクトのリスト.</returns>
    private List<GameObject> GetFocusObjList()
    {
        // Focus order is the material bars, then the description panel's own targets, then the OK
        // and Cancel button objects (the parents of their labels).
        List<GameObject> focusObjList = new List<GameObject>();

        foreach (var mat in m_MatBarList)
        {
            focusObjList.Add(mat.gameObject);
        }

        focusObjList.AddRange(m_ItemDescPanel.GetFocusObjList());
        focusObjList.Add(m_OKLabel.transform.parent.gameObject);
        focusObjList.Add(m_CancelLabel.transform.parent.gameObject);

        return focusObjList;
    }
}
