/*
 * Builds and runs the room-creation window for a total-point ranking event. Create instantiates
 * the UI prefab, copies the caller's inventory bags into the panel and calls Init, which fills the
 * labels from the room element, event data and event status and wires the return and create
 * buttons. GetItemBonus both computes the inventory bonus and sets m_haveBonusItem, so the point
 * text must be set before the bonus text. Pressing create runs the CreateRoom coroutine, guarded
 * by m_roomMakeing, which checks the key item and stamina, may open the stamina window and retry,
 * then calls the server and enters the room map. Both exits report a WindowResult through the
 * stored callback and destroy the panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// トータルポイントマッチルーム作成画面
/// </summary>
public class TotalPointRankingMakeRoom : UiPanelControl
{
    /// <summary>
    /// 名称
    /// </summary>
    [SerializeField]
    private UILabel m_titleLabel;

    /// <summary>
    /// 獲得ポイント
    /// </summary>
    [SerializeField]
    private UILabel m_getPointLabel;

    /// <summary>
    /// 獲得ポイント値
    /// </summary>
    [SerializeField]
    private UILabel m_getPointValueLabel;

    /// <summary>
    /// 獲得ボーナスアイテム
    /// </summary>
    [SerializeField]
    private UILabel m_bonusItemLabel;

    /// <summary>
    /// 制限時間
    /// </summary>
    [SerializeField]
    private UILabel m_timeLimitLabel;

    /// <summary>
    /// 制限時間値
    /// </summary>
    [SerializeField]
    private UILabel m_timeLimitValueLabel;

    /// <summary>
    /// 推定監査値
    /// </summary>
    [SerializeField]
    private UILabel m_supInspectionLabel;

    /// <summary>
    /// 推定監査値値
    /// </summary>
    [SerializeField]
    private UILabel m_supInspectionvalueLabel;

    /// <summary>
    /// スタミナ
    /// </summary>
    [SerializeField]
    private UILabel m_staminaLabel;

    /// <summary>
    /// スタミナ値
    /// </summary>
    [SerializeField]
    private UILabel m_staminaValueLabel;

    /// <summary>
    /// 条件アイテム
    /// </summary>
    [SerializeField]
    private UILabel m_keyItemLabel;

    /// <summary>
    /// 条件アイテム値
    /// </summary>
    [SerializeField]
    private UILabel m_keyItemValueLabel;

    /// <summary>
    /// 条件アイテムラベルObj
    /// </summary>
    [SerializeField]
    private GameObject m_keyItemLabelObj;

    /// <summary>
    /// 戻るボタン
    /// </summary>
    [SerializeField]
    private UITextButton m_returnButton;

    /// <summary>
    /// ルーム作成ボタン
    /// </summary>
    [SerializeField]
    private UITextButton m_createButton;

    /// <summary>
    /// 子供リスト
    /// </summary>
    [SerializeField]
    private List<GameObject> m_childList;

    /// <summary>
    /// フォーカス
    /// </summary>
    private UIFocusableComponent m_focus;

    /// <summary>
    /// 結果
    /// </summary>
    private Action<GameConstants.WindowResult> m_result;

    /// <summary>
    /// スタミナ管理
    /// </summary>
    private TotalPointRankingStaminaControl m_staminaControl;

    /// <summary>
    /// 持ち物リスト
    /// </summary>
    private List<InventoryListResponsePacket.Bag> m_inventoryList;

    /// <summary>
    /// ガレージリスト
    /// </summary>
    private List<InventoryListResponsePacket.Bag> m_garageList;

    /// <summary>
    /// ボーナスアイテム持ち
    /// </summary>
    private bool m_haveBonusItem;

    /// <summary>
    /// ルーム作成中
    /// </summary>
    private bool m_roomMakeing;

    /// <summary>
    /// ルーム要素
    /// </summary>
    public TotalPointRankingEventRoomElement ROOMELEMENT { get; set; }

    /// <summary>
    /// 生成
    /// </summary>
    public static TotalPointRankingMakeRoom Create(Action<GameConstants.WindowResult> in_result, TotalPointRankingEventRoomElement ele, List<InventoryListResponsePacket.Bag> list)
    {
        var go = GameSystemBase.UIRoot.gameObject;
        var result = CommonApiBase.CreateUi(go, GameConstants.UI_ROOT_PATH, Module.gxn<string>(2373629504u), true).GetComponent<TotalPointRankingMakeRoom>();

        // m_inventoryList is created in Awake, so this AddRange relies on Awake having run while
        // CreateUi instantiated the object; the bags are copied, so later changes to the caller's
        // list do not reach this panel.
        result.m_inventoryList.AddRange(list);

        // Init comes after the inventory copy because SetText computes the point and bonus values
        // from m_inventoryList.
        result.Init(in_result, ele);
        return result;
    }

    protected override void Awake()
    {
        base.Awake();

        // The stamina control is a sibling component on the same object; StaminaWindowTask
        // initialises it when stamina has run out.
        m_staminaControl = this.gameObject.GetComponent<TotalPointRankingStaminaControl>();

        m_inventoryList = new List<InventoryListResponsePacket.Bag>();
        m_garageList = new List<InventoryListResponsePacket.Bag>();
        // The garage contents are captured once, when the panel is created, and CheckHaveKeyItem
        // searches this copy as the fallback after the inventory.
        m_garageList.AddRange(TotalPointRankingManager.Inst.GarageList);

        m_haveBonusItem = false;

        // Cleared here and set while CreateRoom runs; OnBackKey and a second press of the create
        // button are ignored while it is true.
        m_roomMakeing = false;
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public void Init(Action<GameConstants.WindowResult> in_result, TotalPointRankingEventRoomElement ele)
    {
        m_result = in_result;
        ROOMELEMENT = ele;

        SetText();

        SetButtonCommand();

        // Focus navigation covers just the return and create buttons, in that order.
        m_focus = UIFocusableComponent.CreateAndSetFocus(new GameObject[] { m_returnButton.gameObject, m_createButton.gameObject }, UIFocusableComponent.OperationMode.NORMAL, this.gameObject);
    }

    #region テキスト処理

    /// <summary>
    /// テキスト設定
    /// </summary>
    private void SetText()
    {
        m_titleLabel.text = TotalPointRankingManager.Inst.EVENTDATA.eventName;

        m_getPointLabel.text = StringTable.GetStringTable(StringTable.TableData.SS_NAME_YOBO_POINT);

        m_returnButton.label_text = StringTable.GetStringTable(StringTable.TableData.GLOBAL_BUTTON_RETURN);

        // This must run before SetItemBonusText: CalcCanGetPoint calls GetItemBonus, which is what
        // sets m_haveBonusItem.
        SetGetPointText();

        SetItemBonusText();

        m_timeLimitLabel.text = StringTable.GetStringTable(StringTable.TableData.PARTY_EVENT_TIME_LIMIT);

        m_supInspectionLabel.text = StringTable.GetStringTable(StringTable.TableData.PARTY_EVENT_SUPINSPECTION);

        SetTimeLimitText();

        SetSupInspectionText();

        m_staminaLabel.text = StringTable.GetStringTable(StringTable.TableData.PARTY_EVENT_STAMINA);

        SetStaminaText();

        m_keyItemLabel.text = StringTable.GetStringTable(StringTable.TableData.PARTY_EVENT_KEYITEM);

        SetKeyItemText();

        m_createButton.label_text = StringTable.GetStringTable(StringTable.TableData.PARTY_EVENT_CREATE);
    }

    /// <summary>
    /// 獲得ポイントテキスト設定
    /// </summary>
    private void SetGetPointText()
    {
        m_getPointValueLabel.text = CalcCanGetPoint();
    }

    /// <summary>
    /// アイテムボーナステキスト設定
    /// </summary>
    private void SetItemBonusText()
    {
        if (m_haveBonusItem)
        {
            // The bonus is stored as a fraction above 1, so a bonus rate of 1.5 gives 0.5 and the
            // label shows 50.
            int itemBonus = Mathf.RoundToInt(GetItemBonus() * 100);
            m_bonusItemLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.PARTY_EVENT_ITEMBONUS), itemBonus.ToString());
        }
        else
        {
            // With no matching bonus item the label is hidden rather than given empty text.
            m_bonusItemLabel.enabled = false;
        }
    }

    /// <summary>
    /// 制限時間テキスト設定
    /// </summary>
    private void SetTimeLimitText()
    {
        m_timeLimitValueLabel.text = CalcTimeLimit();
    }

    /// <summary>
    /// 推定監査値テキスト設定
    /// </summary>
    private void SetSupInspectionText()
    {
        m_supInspectionvalueLabel.text = ROOMELEMENT.suppositionInspection.ToString();
    }

    /// <summary>
    /// スタミナテキスト設定
    /// </summary>
    private void SetStaminaText()
    {
        TotalPointRankingEventStatusGetResponse eventStatus = TotalPointRankingManager.Inst.EVENTSTATUS;

        // The format string receives the current stamina and the maximum stamina as its two
        // arguments.
        m_staminaValueLabel.text = string.Format(Module.gxl<string>(2031957068u), eventStatus.stamina, eventStatus.stamina_max);
    }

    /// <summary>
    /// キーアイテムテキスト設定
    /// </summary>
    private void SetKeyItemText()
    {
        // A key item number of 0 means the room needs no key item, so the whole key-item row is
        // hidden.
        if (ROOMELEMENT.key_item_no != 0)
        {
            m_keyItemLabelObj.SetActive(true);
            // The item master lookup supplies the display name shown for the required item.
            ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(ROOMELEMENT.key_item_no);
            m_keyItemValueLabel.text = itemElement.jpName;
        }
        else
        {
            m_keyItemLabelObj.SetActive(false);
        }
    }

    #endregion

    #region 計算処理

    /// <summary>
    /// 制限時間計算
    /// </summary>
    private string CalcTimeLimit()
    {
        // The limit is given in seconds and formatted as hours, minutes and seconds; for example
        // 90 seconds gives 00:01:30, and 90000 seconds gives 1.01:00:00 because TimeSpan adds a
        // day part.
        return new System.TimeSpan(0, 0, ROOMELEMENT.limitTimeSec).ToString();
    }

    /// <summary>
    /// ルーム作成者のアイテムボーナス取得
    /// </summary>
    private float GetItemBonus()
    {
        // Only items in the carried inventory are counted, not the garage, and the highest bonus
        // among matching items wins instead of bonuses being added together.
        float itemBounus = 0;
        List<TotalPointRankingEventElement.BonusItemData> bonusItemList = new List<TotalPointRankingEventElement.BonusItemData>();
        bonusItemList.AddRange(TotalPointRankingManager.Inst.EVENTDATA.bonusItemDataList);

        if (m_inventoryList != null)
        {
            for (int i = 0; i < m_inventoryList.Count; i++)
            {
                InventoryListResponsePacket.Bag bag = m_inventoryList[i];

                for (int j = 0; j < bonusItemList.Count; j++)
                {
                    if (bag.itemNo == bonusItemList[j].itemNo)
                    {
                        // A rate of 1 or less yields no bonus and leaves m_haveBonusItem
                        // unchanged; with rates 1.2 and 1.5 both held, the result is 0.5.
                        if (itemBounus < bonusItemList[j].bonusRate - 1)
                        {
                            itemBounus = bonusItemList[j].bonusRate - 1;

                            m_haveBonusItem = true;
                        }
                    }
                }
            }
        }

        return itemBounus;
    }

    /// <summary>
    /// 獲得出来るポイント計算
    /// </summary>
    private string CalcCanGetPoint()
    {
        int getPoint = 0;
        // The base is the rate points plus the subjugation points of the room element.
        float resultPoint = (ROOMELEMENT.ratePoint + ROOMELEMENT.subjugationPoint);

        // The bonus is applied as a multiplier of 1 plus the bonus, so 120 base points with a 0.5
        // bonus become 180.
        resultPoint *= (GetItemBonus() + 1f);

        // Rounding is upward, so 121 points with a 0.25 bonus (151.25) are shown as 152.
        getPoint = Mathf.CeilToInt(resultPoint); ;

        return getPoint.ToString();
    }

    #endregion

    #region ボタン処理

    /// <summary>
    /// ボタンコマンド設定
    /// </summary>
    private void SetButtonCommand()
    {
        SetReturnButtonCommand(() =>
        {
            Return();
        });

        SetCreateButtonCommand(() =>
        {
            ClickCreateRoomTask();
        });
    }

    /// <summary>
    /// 戻るボタンコマンド登録
    /// </summary>
    private void SetReturnButtonCommand(Action command)
    {
        // The command is attached as a component on the button object, where OnChildClick later
        // finds and executes it.
        var com = m_returnButton.gameObject.AddComponent<ActionCommandComponent>();

        com.action = command;
    }

    /// <summary>
    /// ルーム作成ボタンコマンド登録
    /// </summary>
    private void SetCreateButtonCommand(Action command)
    {
        var com = m_createButton.gameObject.AddComponent<ActionCommandComponent>();

        com.action = command;
    }

    private void ChangeButtonActive(bool isActive)
    {
        if (!isActive)
        {
            BoxCollider col = m_createButton.GetComponent<BoxCollider>();
        }
    }

    /// <summary>
    /// クリック処理
    /// </summary>
    public override void OnChildClick(GameObject component)
    {
        // A click runs only when the object has both a ButtonCommandComponent and an enabled
        // collider, so disabling the collider blocks the button.
        var command = component.GetComponent<ButtonCommandComponent>();
        var col = component.GetComponent<Collider>();

        if (command != null && col != null && col.enabled == true)
        {
            command.Execute();
        }
    }
    #endregion

    #region 汎用処理

    /// <summary>
    /// 戻る処理
    /// </summary>
    public override void OnBackKey()
    {
        // The back key does nothing while a connecting dialog is shown or room creation is in
        // progress.
        if (!ConnectingDialogBase.IsExist)
        {
            if (m_roomMakeing == false)
            {
                // Back is routed through the return button so it follows the same command path as
                // a tap.
                OnChildClick(m_returnButton.gameObject);
            }
        }
    }

    /// <summary>
    /// 閉じる処理
    /// </summary>
    private void Return()
    {
        // The inventory list is cleared and released before the close result is reported. After
        // this, only the destroy follows.
        if (m_inventoryList != null)
        {
            m_inventoryList.Clear();
            m_inventoryList = null;
        }

        // The callback is invoked before the panel is destroyed, and DestroyImmediate removes it
        // within this call.
        m_result(GameConstants.WindowResult.Close);
        DestroyImmediate(this.gameObject);
    }
    #endregion

    #region サーバー通信

    /// <summary>
    /// ルーム作成クリック処理
    /// </summary>
    private void ClickCreateRoomTask()
    {
        StartCoroutine(CreateRoom());
    }

    /// <summary>
    /// ルーム作成処理
    /// </summary>
    private IEnumerator CreateRoom()
    {
        // Guards against a second coroutine starting while one is already running from an earlier
        // press.
        if (m_roomMakeing)
        {
            yield break;
        }

        m_roomMakeing = true;

        ServerApiResult result = ServerApiResult.GAMEAPIRESULT_FAIL;
        MapApiResult result_as_mapapi = MapApiResult.STANDBY;

        // ルーム作成IF呼び出し
        if (ROOMELEMENT != null)
        {
            bool isHaveKeyItem = false;

            // When a key item is required, the player must hold an unlocked copy and confirm using
            // it; otherwise the check passes at once.
            if (ROOMELEMENT.key_item_no != 0)
            {
                yield return CheckHaveKeyItem((res) =>
                {
                    isHaveKeyItem = res;
                });
            }
            else
            {
                isHaveKeyItem = true;
            }

            if (!isHaveKeyItem)
            {
                // The flag is reset on every early exit so the create button works again.
                m_roomMakeing = false;
                yield break;
            }

            if (TotalPointRankingManager.Inst.EVENTSTATUS.stamina <= 0)
            {
                OkWindowExec okExec = OkWindowExec.Create(null, StringTable.GetStringTable(StringTable.TableData.PARTY_EVENT_CAUTION_TITLE), StringTable.GetStringTable(StringTable.TableData.PARTY_EVENT_NOTSTAMINA));

                // Waits, a frame at a time, until the caution dialog has been closed and its
                // object is gone.
                while (okExec)
                {
                    yield return null;
                }

                // The panel's child objects are hidden while the stamina window is open and shown
                // again in the callback.
                ChangeChildActive(false);

                yield return this.StaminaWindowTask((type) =>
                {
                    // The flag is cleared before any retry so that the new CreateRoom run is not
                    // rejected by the guard at its start.
                    m_roomMakeing = false;

                    if (type == TotalPointRankingStaminaControl.ResultType.Charged)
                    {
                        // After stamina has been charged, creation starts over, running the
                        // key-item and stamina checks again against the refreshed event status.
                        StartCoroutine(CreateRoom());
                    }

                    ChangeChildActive(true);
                });
            }
            else
            {
                CommonUtilBase.CreateConnectDialog();

                //他ユーザーからのアイテム借用メッセージに対応していない古いバージョンのアプリを制限する
                yield return CommonApi.TotalPointRankingEventMakeRoomStart(
                    (arg1, arg2) => { result = arg1; result_as_mapapi = arg2; },
                    0,
                    1,
                    ROOMELEMENT.limitTimeSec,
                    ROOMELEMENT.waitTimeSec,
                    string.Empty,
                    string.Empty,
                    ROOMELEMENT.roomID,
                    1,
                    ReincarnationUtilBase.GetMaxLevelFromReinCountMax(),
                    0,
                    ReincarnationUtilBase.GetReincarnationCountMax(),
                    0,
                    0);

                CommonUtilBase.DeleteConnectDialog();

                // On success the flag stays set, since the panel is destroyed at the end of this
                // branch.
                if (result == ServerApiResult.GAMEAPIRESULT_OK)
                {
                    var go = CommonApiBase.CreateUi(Module.gxm<string>(109596958u), Module.gxp<string>(2312996504u));
                    OKWindow okWindow = go.AddComponent<OKWindow>();

                    okWindow.SetButtonText(StringTable.GetStringTable(StringTable.TableData.GLOBAL_BUTTON_OK));
                    okWindow.SetText(StringTable.GetStringTable(StringTable.TableData.PARTY_EVENT_INFO_TITLE), StringTable.GetStringTable(StringTable.TableData.PARTY_EVENT_NOTKEYITEM));
                    okWindow.SetModal();

                    // The modal OK window is treated as closed once its object becomes inactive,
                    // and only then is it destroyed.
                    while (go.activeSelf)
                    {
                        yield return null;
                    }

                    DestroyImmediate(go);

                    CommonUtilBase.CreateConnectDialog();

                    long room_uid = 0; // ルームID取得

                    // The room's unique id is obtained through a second call, and its value is
                    // used to enter the map.
                    yield return CommonApi.TotalPointRankingEventListRoomStart((arg1, arg2) => { room_uid = arg1; }, 0);

                    CommonUtilBase.DeleteConnectDialog();

                    CommonApi.PvpEnterMap(room_uid);

                    // ウィンドウ閉じる
                    m_result(GameConstants.WindowResult.OPEN_EVENT_ROOM);
                    // The result is reported before the panel is destroyed, so the caller can open
                    // the event room view.
                    DestroyImmediate(this.gameObject);
                }
                else
                {
                    OkWindowExec errorExec = OkWindowExec.Create(null, StringTable.GetStringTable(StringTable.TableData.ROOM_DIALOG_TITLE_ITEM_BORROW_FAILED), StringTable.GetStringTable(StringTable.TableData.ROOM_DIALOG_MESSAGE_ITEM_BORROW_FAILED));

                    while (errorExec)
                    {
                        yield return null;
                    }

                    // On failure the player must close the error dialog first; the flag is then
                    // cleared so creation can be tried again.
                    m_roomMakeing = false;
                }
            }
        }
    }

    /// <summary>
    /// スタミナウィンドウ作成タスク
    /// </summary>
    private IEnumerator StaminaWindowTask(Action<TotalPointRankingStaminaControl.ResultType> resultAction)
    {
        TotalPointRankingStaminaControl.ResultType resultType = TotalPointRankingStaminaControl.ResultType.None;

        InventoryListResponsePacket.Bag[] garageItems = null;

        CommonUtilBase.CreateConnectDialog();

        yield return CommonApi.ListupGarageStart((items, total_capacity) =>
        {
            garageItems = items;
        });

        // The stamina control receives the carried inventory and the freshly fetched garage items
        // together, inventory first.
        var list = new List<InventoryListResponsePacket.Bag>(m_inventoryList.Count + garageItems.Length);
        list.AddRange(m_inventoryList);
        list.AddRange(garageItems);

        CommonUtilBase.DeleteConnectDialog();

        m_staminaControl.Init((result) =>
        {
            resultType = result;
        }, list, TotalPointRankingManager.Inst.EVENTSTATUS);

        // Waits until the stamina control reports any result other than None through its callback.
        yield return new WaitWhile(() => resultType == TotalPointRankingStaminaControl.ResultType.None);

        CommonUtilBase.CreateConnectDialog();

        // Event status is fetched again after the stamina window closes, so a retried CreateRoom
        // sees the updated stamina.
        yield return CommonApi.TotalPointRankingEventStatusGetStart((res) =>
        {
            TotalPointRankingManager.Inst.EVENTSTATUS = res;
        });

        CommonUtilBase.DeleteConnectDialog();

        if (resultAction != null)
        {
            resultAction(resultType);
        }
    }

    /// <summary>
    /// キーアイテムを持っているかどうか
    /// </summary>
    private IEnumerator CheckHaveKeyItem(Action<bool> res)
    {
        bool isUsable = false;
        ItemElement keyItemData = GlobalResources.GLOBAL_RESOURCES.itemData.find(ROOMELEMENT.key_item_no);

        if (m_inventoryList != null)
        {
            for (int i = 0; i < m_inventoryList.Count; i++)
            {
                InventoryListResponsePacket.Bag bag = m_inventoryList[i];
                // Only the first matching bag in the inventory decides the result; if it is
                // locked, the garage copy is searched next.
                if (bag.itemNo == keyItemData.itemNo)
                {
                    isUsable = !bag.locked;
                    break;
                }
            }
        }

        if (!isUsable)
        {
            for (int i = 0; i < m_garageList.Count; i++)
            {
                InventoryListResponsePacket.Bag bag = m_garageList[i];
                if (bag.itemNo == keyItemData.itemNo)
                {
                    // The first matching garage bag decides the result in the same way.
                    isUsable = !bag.locked;
                    break;
                }
            }
        }

        if (!isUsable)
        {
            // When no unlocked copy is found, a caution naming the item is shown, the callback
            // gets false, and no confirmation is asked.
            ChangeChildActive(false);

            OkWindowExec okExec = OkWindowExec.Create((arg1) =>
            {
            },
            StringTable.GetStringTable(StringTable.TableData.PARTY_EVENT_CAUTION_TITLE), string.Format(
            StringTable.GetStringTable(StringTable.TableData.PARTY_EVENT_ALREADYKEEPKEYITEM), keyItemData.jpName));

            while (okExec != null)
            {
                yield return null;
            }

            ChangeChildActive(true);

            res(false);
            yield break;
        }

        bool flag = false;

        // With a usable copy the player must still confirm; the callback receives the player's
        // answer, so declining stops creation as well.
        YesNoExec yesnoExec = YesNoExec.Create((arg1) => { flag = arg1; },
            StringTable.GetStringTable(StringTable.TableData.GLOBAL_TEXT_CHECK), string.Format(StringTable.GetStringTable(StringTable.TableData.PARTY_EVENT_HAVEKEYITEM), keyItemData.jpName));

        while (yesnoExec)
        {
            yield return null;
        }

        res(flag);
    }

    /// <summary>
    /// 子供の有効化変更
    /// </summary>
    private void ChangeChildActive(bool flg)
    {
        // Switches every object in the serialized child list, used to hide the panel contents
        // while another window is in front.
        for (int i = 0; i < m_childList.Count; i++)
        {
            m_childList[i].SetActive(flg);
        }
    }
    #endregion
}
