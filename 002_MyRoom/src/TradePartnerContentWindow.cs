/*
 * Shows a trade partner's offer in a window: a title, the sender's player number, a name label, a
 * row of item bars and the coin total after commission. Create instantiates the prefab and calls
 * Init, which fills the header labels, keeps the partner object and starts the InfoUpdate
 * coroutine. InfoUpdate clears every bar, then fills each bar whose trade entry has a positive
 * item number and amount. For weapons it first waits on a lookup. Each bar calls SelectExec by
 * name with its index; a filled bar hides this window and the partner object, opens a detail
 * window, and when that window closes shows both again and reruns InfoUpdate.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
///     交易環境設定-交易用道具選択表示パネル画面
/// </summary>
public class TradePartnerContentWindow : UiPanelControl
{
    //===== SerializeField =====

    [SerializeField]
    private UILabel TitleLabel;

    [SerializeField]
    private UILabel PlayerNoLabel;

    [SerializeField]
    private UILabel ItemTextLabel;

    [SerializeField]
    private UILabel SumTextLabel;

    [SerializeField]
    private UILabel AddressLabel;

    [SerializeField]
    private UILabel SumLabel;

    /// <summary>
    ///     表示する交易アイテムバー
    /// </summary>
    [SerializeField]
    private TradeItemBar[] selectItemBar;

    /// <summary>
    ///     選択ボタン表示メソッド
    /// </summary>
    private readonly string SELECT_METHOD_NAME = "SelectExec";

    /// <summary>
    ///     ボタン色(OFF)
    /// </summary>
    private readonly Color32 OFF_BUTTON_COLOR = new Color32(121, 121, 121, 255);

    /// <summary>
    ///     交易情報
    /// </summary>
    private TradeListResponse.TradeDisplayInfo tradeInfo;

    /// <summary>
    ///     親補完用オブジェクト
    /// </summary>
    private GameObject partnerObj;

    /// <summary>
    ///     生成
    /// </summary>
    public static TradePartnerContentWindow Create(TradeListResponse.TradeDisplayInfo info, string title,
        string name, int sendPlayerNo,
        GameObject in_partner_obj)
    {
        // Init runs before the window is returned, so the caller never gets a window with unset
        // labels or no running coroutine.
        var win = CommonApiBase
            .CreateUi(GameConstants.UI_ROOT_PATH, "Window/TradePartnerContentWindow")
            .GetComponent<TradePartnerContentWindow>();
        win.Init(info, title, name, sendPlayerNo, in_partner_obj);

        return win;
    }

    /// <summary>
    ///     初期化
    /// </summary>
    private void Init(TradeListResponse.TradeDisplayInfo info, string title, string name, int sendPlayerNo,
        GameObject in_partner_obj)
    {
        tradeInfo = info;

        // テーブル取得
        TitleLabel.text = title;
        // With sendPlayerNo 1234, the label holds the table word, a dot and 1234, all inside
        // parentheses.
        PlayerNoLabel.text = string.Format("({0}.{1})",
            StringTable.GetStringTable(StringTable.TableData.PLAYER_ID), sendPlayerNo);
        ItemTextLabel.text = StringTable.GetStringTable(StringTable.TableData.TITLE_TRADE_GET_ITEM);
        SumTextLabel.text = StringTable.GetStringTable(StringTable.TableData.COIN);

        AddressLabel.text = name;

        // SelectExec hides and restores this object together with the window, so it must be set
        // before any bar can be clicked.
        partnerObj = in_partner_obj;
        // This is a coroutine because weapon entries wait on a lookup before their bar is filled.
        StartCoroutine(this.InfoUpdate());
    }

    /// <summary>
    ///     交易情報を更新
    /// </summary>
    /// <returns></returns>
    private IEnumerator InfoUpdate()
    {
        // The loop walks every bar, not just the trade entries; bars past the end of
        // tradeInfo.itemS stay cleared but still get the click receiver.
        var selectIndex = 0;
        while (true)
        {
            // インデックスが配列管理外になったら抜ける
            if (selectIndex >= selectItemBar.Length)
            {
                break;
            }

            // ラベル情報を初期化
            selectItemBar[selectIndex].SetLabel(string.Empty, string.Empty);
            // Clearing first means a rerun after the detail window closes leaves no old bag in a
            // slot whose entry is now empty.
            selectItemBar[selectIndex].SetBag(null, 0);
            selectItemBar[selectIndex].ButtonOffMode(OFF_BUTTON_COLOR);

            // 選択角倍情報を更新する
            if (selectIndex < tradeInfo.itemS.Length)
            {
                // An entry with an item number or amount of zero or less leaves its bar without a
                // bag, so SelectExec ignores clicks on it.
                if (tradeInfo.itemS[selectIndex].item_no > 0)
                {
                    if (tradeInfo.itemS[selectIndex].item_amount > 0)
                    {
                        var bag = new InventoryListResponsePacket.Bag();
                        bag.itemNo = tradeInfo.itemS[selectIndex].item_no;
                        bag.itemCount = tradeInfo.itemS[selectIndex].item_amount;
                        bag.itemUniqueNo = tradeInfo.itemS[selectIndex].item_uid;
                        bag.locked = false;

                        // If the item is not found in the item data, the bag is still shown, just
                        // without the weapon value.
                        var itemEl = GlobalResources.GLOBAL_RESOURCES.itemData.find(tradeInfo.itemS[selectIndex].item_no);
                        if (itemEl != null)
                        {
                            // The coroutine waits here until the lookup finishes; its callback
                            // writes weapon_type into bag.uneven_reduce before SetBag hands the
                            // bag to the bar.
                            if (itemEl.isWeapon)
                            {
                                // 武器の不均衡補正を取得したい
                                yield return CommonUtil.GetWeaponUniqueInfoInAuction(tradeInfo.itemS[selectIndex].item_uid,
                                    0L
                                    , (uid, res) =>
                                    {
                                        bag.uneven_reduce = res.weapon_type;
                                    });
                            }
                        }

                        selectItemBar[selectIndex].SetBag(bag, bag.itemCount);
                    }
                }
            }

            // メソッド設定
            selectItemBar[selectIndex].SetEventReceiver(gameObject, SELECT_METHOD_NAME);
            // The bar passes this index back to SelectExec, which uses it to find the same bar
            // again.
            selectItemBar[selectIndex].Index = selectIndex;

            ++selectIndex;
        }

        // 合計金額
        SumLabel.text = CommonUtil.GetTextOfMoneyAmount(tradeInfo.money - tradeInfo.commission_amount, true) +
                        StringTable.GetStringTable(StringTable.TableData.WORD_ZENY);
    }

    /// <summary>
    ///     選択実行
    /// </summary>
    private void SelectExec(int index)
    {
        // A null Bag marks an empty slot, so the click does nothing.
        var bag = selectItemBar[index].Bag;
        if (bag != null)
        {
            partnerObj.SetActive(false);
            gameObject.SetActive(false);

            // 交易アイテム
            TradeItemDetailWindow.Create(res =>
                {
                    gameObject.SetActive(true);
                    partnerObj.SetActive(true);
                    // Reruns the full fill, including weapon lookups, so the bars show the current
                    // trade data.
                    StartCoroutine(this.InfoUpdate());
                }
                , (InventoryListResponsePacket.Bag)bag);
        }
    }

    /// <summary>
    ///     viewUpdate用のフォーカス対象オブジェクトリストの取得
    /// </summary>
    /// <returns>フォーカスオブジェクトリスト</returns>
    public List<GameObject> GetFocusObjList()
    {
        // Holds one entry per bar in array order, empty bars included.
        var list = new List<GameObject>();

        // 各BOXのゲームオブジェクト配列
        var objs = selectItemBar;
        for (var i = 0; i < objs.Length; ++i)
        {
            var tdata = objs[i];
            list.Add(tdata.gameObject);
        }

        return list;
    }
}
