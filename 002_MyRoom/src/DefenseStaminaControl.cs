/*
 * Restores defense stamina with a recovery item. Init filters the inventory for recovery items and
 * checks the defense status. It then either shows a one-button message and reports Cancel, offers
 * a shop purchase, or opens the charge window. The window's select, charge and back events drive
 * coroutines that open an item picker, send the use request and show a result dialog. The message
 * paths and the back and charge buttons finish by calling the resultAction passed to Init with
 * Charged or Cancel. The status, item list, chosen item and busy flag are kept in the private
 * properties for these steps to share.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DefenseStaminaControl : MonoBehaviour
{
    #region method

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="resultAction">開いたDialogの結果を返すAction</param>
    /// <param name="itemList">アイテムリスト</param>
    /// <param name="defenseStatusPacket">ディフェンスのステータス</param>
    public void Init(System.Action<ResultType> resultAction, List<InventoryListResponsePacket.Bag> itemList, DefenseStatusGetResponse defenseStatusPacket)
    {
        // 選択した結果を返すためのAction
       this.resultAction = resultAction;

        // アイテムリストから回復アイテムを切り出し
        this.recoverItemList = itemList.FindAll(item =>
        {
            // Looks up the master data record for the inventory entry; the null check below drops
            // entries that have no record.
            var temp = GlobalResources.GLOBAL_RESOURCES.itemData.find(item.itemNo);

            // Keeps only entries whose master record has subkind 89, so recoverItemList holds only
            // those items.
            return temp != null && temp.itemsubKind == 89;
        });

        // スタミナがいっぱいならウィンドウを表示させずにメッセージを出す
        if (defenseStatusPacket.stamina >= defenseStatusPacket.stamina_max)
        {
            StartCoroutine(AlreadyStaminaMaxTask());
            return;
        }
        // 回復アイテムを持っていない
        if (this.recoverItemList.Count <= 0)
        {
            StartCoroutine(NotHaveItemRecoverTask());
            return;
        }
        // 回復アイテムを使える回数がいっぱいならウィンドウを表示せずにメッセージを出す
        if (defenseStatusPacket.item_use_count >= defenseStatusPacket.item_use_count_max)
        {
            // Uses the counts from the status packet, so with item_use_count 3 and
            // item_use_count_max 3 the window is skipped and Cancel is reported after the message.
            StartCoroutine(ReachRecoverMaxCountTask());

            return;
        }

        // ディフェンスのステータスを保存
        this.defenseStatusPacket = defenseStatusPacket;
        // 選択するアイテムのリセット
        this.selectedItem = default;

        StartCoroutine(HasItemRecoverTask());
    }

    /// <summary>
    /// Each listener added here is removed in DestroyWindow, so the two must stay in step if events
    /// are added.
    /// </summary>
    protected virtual void CreateWindow()
    {
        var window = CommonApiBase.CreateUi(GameSystemBase.UIRoot.gameObject, null, "Bag/DefenseStamina/DefenseStaminaChargeWindow", true);
        this.window = window.GetComponent<DefenseStaminaChargeWindow>();
        this.window.onClickSelect.AddListener(OnClickBar);
        this.window.onClickCharge.AddListener(OnClickCharge);
        this.window.onClickBack.AddListener(OnClickBack);
    }

    protected virtual void DestroyWindow()
    {
        // Unity's overloaded bool makes this false once the window object has been destroyed, so a
        // second call returns early.
        if (!window) { return; }
        window.onClickSelect.RemoveListener(OnClickBar);
        window.onClickCharge.RemoveListener(OnClickCharge);
        window.onClickBack.RemoveListener(OnClickBack);
        Destroy(window.gameObject);
    }

    /// <summary>
    /// スタミナ最大メッセージを出力する
    /// </summary>
    IEnumerator AlreadyStaminaMaxTask()
    {
        var dialog = OkWindowExec.Create(null, StringTable.GetStringTable(StringTable.TableData._Dgt_item_use_ng_lbl),  StringTable.GetStringTable(StringTable.TableData._Dft_stamina_full));

        // ユーザーの操作を待つ
        yield return new WaitWhile(() => dialog);

        resultAction(ResultType.Cancel);
    }

    /// <summary>
    /// 回復アイテムを持っていないメッセージを出力する
    /// </summary>
    IEnumerator NotHaveItemRecoverTask()
    {
        bool buyResult = false;
        var okDialog = OkWindowExec.Create(flag => { }, StringTable.GetStringTable(StringTable.TableData._stamina), StringTable.GetStringTable(StringTable.TableData._Dft_have_item_not));

        // ユーザーの操作を待つ
        yield return new WaitWhile(() => okDialog);

        // The shop is offered only when neither the platform setting nor AcShopManager disables
        // it; otherwise the flow ends with Cancel.
        if (TorrelixSetting.Instance.GetDataOnPlatform().IgnoreACShop == false && !AcShopManager.ignore_ac_shop)
        {
            // Set by the purchase callback, which is also the only thing that sets buyResult to
            // true.
            InventoryListResponsePacket.Bag buyItem = default;
            var buyMenu = AcShopItemBuyMenu.Create(
                (_res, _bag) => {
                    buyResult = _res;
                    buyItem = _bag;
                },
                TorrelixSetting.Instance.GetDataOnPlatform().ACShopItemIdDefenseStamina,
                IndividualWebItemBuyDialog.ProductSituationCodeType.dp_repair,
                StringTable.GetStringTable(StringTable.TableData._stamina));
            // ユーザーの操作を待つ
            yield return new WaitWhile(() => buyMenu);
            if (buyResult)
            {
                // After a successful purchase the bought item is used at once, without opening the
                // charge window.
                yield return ItemUseTask(buyItem);
            }
            else
            {
                resultAction(ResultType.Cancel);
            }
        }
        else
        {
            resultAction(ResultType.Cancel);
        }
    }

    /// <summary>
    /// ウインドウを表示させる
    /// </summary>
    IEnumerator HasItemRecoverTask()
    {
        CreateWindow();
        window.SetStatus(defenseStatusPacket);
        // The window opens with no item shown, which matches selectedItem having been cleared in
        // Init.
        window.SetItem(null);

        yield break;
    }

    /// <summary>
    /// 回復アイテム使用回数上限メッセージを出力する
    /// </summary>
    IEnumerator ReachRecoverMaxCountTask()
    {
        var okDialog = OkWindowExec.Create(null, StringTable.GetStringTable(StringTable.TableData._Dgt_item_use_ng_lbl), StringTable.GetStringTable(StringTable.TableData._Db_use_num_up_Msg));

        // ユーザーの操作を待つ
        yield return new WaitWhile(() => okDialog);

        resultAction(ResultType.Cancel);
    }

    /// <summary>
    /// アイテム選択
    /// </summary>
    void OnClickBar()
    {
        StartCoroutine(SelectItemTask());
    }

    /// <summary>
    /// アイテム充電
    /// </summary>
    void OnClickCharge()
    {
        // Charge is ignored until an item is picked, and the window stays open.
        if (selectedItem.HasValue)
        {
            // The window is destroyed before the request, so its buttons can't start a second use
            // while the request is running.
            DestroyWindow();

            StartCoroutine(ItemUseTask((InventoryListResponsePacket.Bag)selectedItem));
        }
    }

    /// <summary>
    /// 戻るボタンクリック
    /// </summary>
    void OnClickBack()
    {
        DestroyWindow();

        resultAction(ResultType.Cancel);
    }

    /// <summary>
    /// アイテム選択メニューの生成
    /// </summary>
    IEnumerator SelectItemTask()
    {
        // Repeated select clicks while the picker is open return here, so only one picker window
        // exists at a time.
        if (isExecuting)
        {
            yield break;
        }
        isExecuting = true;

        bool isSelect = false;
        InventoryListResponsePacket.Bag? selectItem = default;

        // 選択中はウィンドウを隠す
        window.gameObject.SetActive(false);

        var selectObject = CommonApiBase.CreateUi(GameSystemBase.UIRoot.gameObject, null, "Bag/DefenseStamina/DefenseStaminaItemSelectWindow", true);
        var selectWindow = selectObject.GetComponent<DefenseStaminaItemSelectWindow>();
        selectWindow.Init((result, item) => {
            isSelect = result;
            selectItem = item;
        }, recoverItemList);

        // ユーザーの操作を待つ
        yield return new WaitWhile(() => selectWindow);

        // 次回のために選択結果を保存
        selectedItem = selectItem;

        if (isSelect)
        {
            window.SetItem(selectItem);
        }
        else
        {
            window.SetItem(null);
        }

        // The busy flag is cleared only after the picker has closed and the window is shown again.
        window.gameObject.SetActive(true);
        isExecuting = false;
    }

    /// <summary>
    /// アイテム使用の通信と結果ダイアログの生成
    /// </summary>
    IEnumerator ItemUseTask(InventoryListResponsePacket.Bag item)
    {
        InventoryUseResponsePacket.Result result = default;

        // 通信中
        CommonUtilBase.CreateConnectDialog();

        //アイテム使用開始
        yield return CommonApi.DefenseStaminaRecoverItemUseStart(res => {
            result = res.result;
            }, item.itemNo);

        CommonUtilBase.DeleteConnectDialog();

        // Dialogの生成
        var okDialog = CreateDialogFromResult(result);

        // ユーザーの操作を待つ
        yield return new WaitWhile(() => okDialog);

        // 正常終了
        if (result == InventoryUseResponsePacket.Result.OK)
        {
            resultAction(ResultType.Charged);
        }
        else
        {
            resultAction(ResultType.Cancel);
        }
    }

    /// <summary>
    /// 使用結果からダイアログを生成
    /// </summary>
    /// <param name="itemUseResult"></param>
    OkWindowExec CreateDialogFromResult(InventoryUseResponsePacket.Result itemUseResult)
    {
        string utyLbl = null;
        string utyMsgLbl = null;

        // Builds the title and message for the dialog. The two limit errors reuse the titles and
        // messages of Init's pre-checks, so a limit reached on the server reads the same as one
        // caught locally.
        switch (itemUseResult)
        {
            case InventoryUseResponsePacket.Result.OK:
                utyLbl = StringTable.GetStringTable(StringTable.TableData._stamina);
                utyMsgLbl = StringTable.GetStringTable(StringTable.TableData._Dft_stamina_recover);
                break;
            case InventoryUseResponsePacket.Result.NG_MAX_DEFENSE_STAMINA:
                utyLbl = StringTable.GetStringTable(StringTable.TableData._Dgt_item_use_ng_lbl);
                utyMsgLbl = StringTable.GetStringTable(StringTable.TableData._Dft_stamina_full);
                break;
            case InventoryUseResponsePacket.Result.NG_MAX_DEFENSE_ITEM_USE:
                utyLbl = StringTable.GetStringTable(StringTable.TableData._Dgt_item_use_ng_lbl);
                utyMsgLbl = StringTable.GetStringTable(StringTable.TableData._Db_use_num_up_Msg);
                break;

            // Any result not listed above gets the generic item-use failure message.
            default:
                utyLbl = StringTable.GetStringTable(StringTable.TableData._Dgt_item_use_ng_lbl);
                utyMsgLbl = StringTable.GetStringTable(StringTable.TableData._Dgt_item_use_ng_Msg1);
                break;
        }
        return OkWindowExec.Create(null, utyLbl, utyMsgLbl);
    }

    #endregion

    #region property

    /// <summary>
    /// ディフェンスのステータス
    /// </summary>
    DefenseStatusGetResponse defenseStatusPacket { get; set; }
    /// <summary>
    /// Windowのベース
    /// </summary>
    protected virtual DefenseStaminaChargeWindow window { get; set; }
    /// <summary>
    /// 開いたDialogの結果を返すAction
    /// </summary>
    System.Action<ResultType> resultAction { get; set; }
    /// <summary>
    /// 回復に使えるアイテム達
    /// </summary>
    List<InventoryListResponsePacket.Bag> recoverItemList { get; set; }
    /// <summary>
    /// True while SelectItemTask's picker is open; it guards against starting a second picker.
    /// </summary>
    bool isExecuting { get; set; }
    /// <summary>
    /// 選択したアイテム
    /// </summary>
    InventoryListResponsePacket.Bag? selectedItem { get; set; }

    #endregion
    /// <summary>
    /// Values passed to resultAction; this class reports only Charged or Cancel.
    /// </summary>
    public enum ResultType
    {
        None,
        Charged,
        Cancel,
    }
} 
