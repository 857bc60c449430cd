/*
 * Shows a modal yes/no confirmation for buying a stall item. Create instantiates the prefab under
 * the UI root. Awake fills the fixed labels, hides the ticket alert and makes the Yes and No
 * buttons focusable. One of the three Init overloads then fills the item bar and price, stores the
 * callback and enlarges the modal collider. A Yes click, a No click or the back key calls the
 * stored callback with true or false and then destroys the window at once, so Init must have run
 * before any answer is given.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StStallBuyConfirmWindow : UiPanelControl {

    [SerializeField]
    DispItemBarBase m_DispItembar = null;

    [SerializeField]
    UILabel m_TitleLabel = null;

    [SerializeField]
    UILabel m_YesLabel = null;

    [SerializeField]
    UILabel m_NoLabel = null;

    [SerializeField]
    UILabel m_MsgLabel = null;

    [SerializeField]
    UILabel m_PriceLabel = null;

    [SerializeField]
    BoxCollider m_ModalCol = null;

    [SerializeField]
    UILabel m_TicketAlertLabel = null;

    /// <summary>
    /// Callback stored by Init that receives true for Yes and false for No or the back key; each
    /// Init call replaces it, so only the last caller is notified.
    /// </summary>
    Action<bool> m_ResultFunc;

    /// <summary>
    /// ウィンドウ生成
    /// </summary>
    /// <returns></returns>
    public static StStallBuyConfirmWindow Create()
    {
        // The returned component is null if the instantiated prefab does not carry this script.
        GameObject inst = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "Prefab/UI/Panel/StallBuyConfirmWindow", false);
        StStallBuyConfirmWindow win = inst.GetComponent<StStallBuyConfirmWindow>();
        return win;
    }

    /// <summary>
    /// タイトルラベル
    /// </summary>
    public UILabel titleLabel { get { return m_TitleLabel;} }

    /// <summary>
    /// メッセージラベル
    /// </summary>
    public UILabel messageLabel { get { return m_MsgLabel;} }

    /// <summary>
    /// The setter lets a caller swap the item bar that every Init overload writes into.
    /// </summary>
    public DispItemBarBase DispBar { get { return m_DispItembar; } set { m_DispItembar = value; } }

    /// <summary>
    /// 初期化呼び出し
    /// </summary>
    protected override void Awake() {
        base.Awake ();

        // These are only default texts; callers can replace the title and message afterwards
        // through titleLabel and messageLabel.
        m_TitleLabel.text = StringTable.GetStringTable (StringTable.TableData.PANEL_YESNO_TITLE);
        m_MsgLabel.text = StringTable.GetStringTable (StringTable.TableData.STABLE_0);
        m_YesLabel.text = StringTable.GetStringTable (StringTable.TableData.YES_LABEL);
        m_NoLabel.text = StringTable.GetStringTable (StringTable.TableData.NO_LABEL);
        m_TicketAlertLabel.text = StringTable.GetStringTable(StringTable.TableData.STABLE_1);

        // The ticket alert starts hidden, and only the auction overload of Init can turn it on.
        m_TicketAlertLabel.enabled = false;
        SetFocus();
    }

    /// <summary>
    /// 購入確認ウインドウを初期化して開きます
    /// </summary>
    /// <param name="result">結果通知用</param>
    /// <param name="item_ele">アイテムエレメント</param>
    /// <param name="itemName">アイテム名</param>
    /// <param name="itemPrice">価格</param>
    /// <param name="itemAbility">保有効果</param>
    /// <param name="itemCount">個数</param>
    public void Init(Action<bool> result, ItemElement item_ele, string itemName, string itemPrice, string itemAbility, string itemCount, string iconName,
        string icon_waku, int rank, int slot) {
        // The callback is stored first, and the element icon is hidden because this overload shows
        // only the item icon taken from item_ele.
        m_ResultFunc = result;
        m_DispItembar.NameLabel.text  = itemName;
        m_DispItembar.ParamLabel.text = itemAbility;
        m_DispItembar.ItemCountLabel.text = itemCount;
        m_DispItembar.SetItemIcon(item_ele);
        m_DispItembar.ElementIcon.enabled = false;
        m_DispItembar.CommonParts.SetInfo(item_ele, slot);
        m_PriceLabel.text = itemPrice;
        SetModal();
    }

    /// <summary>
    /// 購入確認ウインドウを初期化して開きます
    /// </summary>
    /// <param name="result">結果通知用</param>
    /// <param name="item_ele">アイテムエレメント</param>
    /// <param name="itemPrice">価格</param>
    /// <param name="itemAbility">保有効果</param>
    /// <param name="itemCount">個数</param>
    public void Init(Action<bool> result, ItemElement item_ele, string itemPrice, string itemAbility, string itemCount, int slot)
    {
        m_ResultFunc = result;
        // Unlike the other overloads, the displayed name is read from the item's jpName through
        // ItemElementBase rather than passed in.
        m_DispItembar.NameLabel.text = ((ItemElementBase)item_ele).jpName;
        m_DispItembar.ParamLabel.text = itemAbility;
        m_DispItembar.ItemCountLabel.text = itemCount;
        m_DispItembar.SetItemIcon(item_ele);
        m_DispItembar.ElementIcon.enabled = false;
        m_DispItembar.CommonParts.SetInfo(item_ele, slot);
        m_PriceLabel.text = itemPrice;
        SetModal();
    }

    /// <summary>
    /// 購入確認ウインドウを初期化して開きます
    /// </summary>
    /// <param name="result">結果通知用</param>
    /// <param name="itemName">アイテム名</param>
    /// <param name="itemPrice">価格</param>
    /// <param name="itemAbility">保有効果</param>
    /// <param name="itemCount">個数</param>
    /// <param name="iconName">属性アイコン名</param>
    /// <param name="icon_waku">指輪を使うかフラグ</param>
    /// <param name="rank">レア度</param>
    /// <param name="slot">SLOT数</param>
    /// <param name="auc_info">オークション表示情報</param>
    public void Init(Action<bool> result, string itemName, string itemPrice, string itemAbility, string itemCount, string iconName,
        string icon_waku, int rank, int slot, ElementType attribute, AuctionDisplayInfo auc_info) {
        // The item is looked up by auc_info.item_no, and that element drives the icon and common
        // parts. Instead of hiding the element icon, this overload sets its path from attribute.
        ItemElement item_ele = GlobalResources.GLOBAL_RESOURCES.itemData.find(auc_info.item_no);
        m_ResultFunc = result;
        m_DispItembar.NameLabel.text = itemName;
        m_DispItembar.ParamLabel.text = itemAbility;
        m_DispItembar.ItemCountLabel.text = itemCount;
        m_PriceLabel.text = itemPrice;
        m_DispItembar.SetItemIcon(item_ele);
        m_DispItembar.ElementIconPath = CommonUtil.GetElementIconName(attribute);
        m_DispItembar.CommonParts.SetInfo(item_ele, slot);
        // The alert follows premium_buyer_flg directly, so it is shown for premium-buyer entries
        // and hidden again otherwise.
        m_TicketAlertLabel.enabled = auc_info.premium_buyer_flg;
    
        SetModal();
    }

    /// <summary>
    /// モーダルコライダーのサイズと表示位置を設定する
    /// </summary>
    private void SetModal() {
        // The collider is 1.5 times the UI root size, so it reaches beyond the visible area. For
        // example, a 1280 by 720 root gives a 1920 by 1080 collider with zero depth.
        m_ModalCol.size = new Vector3(GameSystemBase.UIRootWidth * 1.5f, GameSystemBase.UIRootHeight * 1.5f, 0);
        var pos = this.gameObject.transform.position;
        // The offset scales with the world z scale. For example, a lossy z scale of 0.0025 gives a
        // world z of -1.5, and a scale of 1 gives -600.
        pos.z = -600f * this.gameObject.transform.lossyScale.z;
        this.gameObject.transform.position = pos;
    }

    /// <summary>
    /// フォーカスを受けた子の参照を取得する
    /// </summary>
    /// <param name="component">フォーカスを受けた子のコンポーネント</param>
    public override void OnChildClick(GameObject component) {
        // Button names are matched against fetched strings; the Yes check is skipped once No has
        // destroyed the window.
        if (component.name == Module.gxp<string>(2941136568U)) {
            ClickNoButton();
        }
        else if (component.name == Module.gxl<string>(2472861490U)) {
            ClickYesButton();
        }
    }

    /// <summary>
    /// Yesボタンを押したときの処理
    /// </summary>
    private void ClickYesButton() {
        // The callback runs before the destroy, so it can still read this window. DestroyImmediate
        // removes the object at once rather than at the end of the frame.
        m_ResultFunc(true);
        GameObject.DestroyImmediate(this.gameObject);
        return;
    }

    /// <summary>
    /// Noボタンを押したときの処理
    /// </summary>
    private void ClickNoButton() {
        m_ResultFunc(false);
        GameObject.DestroyImmediate(this.gameObject);
    }

    /// <summary>
    /// バックボタンイベント
    /// </summary>
    public override void OnBackKey() {
        // The back key is treated exactly like No, so the callback receives false.
        ClickNoButton();
    }

    /// <summary>
    /// ウィンドウハンドルに対するフォーカス処理
    /// </summary>
    void SetFocus() {
        // The focus list holds Yes first and No second.
        UIFocusableComponent.CreateAndSetFocus(this.GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject);
    }

    /// <summary>
    /// フォーカス対象のリストを取得する
    /// </summary>
    List<GameObject> GetFocusObjList() {
        var obj_list = new List<GameObject>();
        {
            // The labels' parent objects are added, meaning the button objects that contain the
            // labels rather than the labels themselves.
            obj_list.Add(this.m_YesLabel.transform.parent.gameObject);
            obj_list.Add(this.m_NoLabel.transform.parent.gameObject);
        }
        return obj_list;
    }
} // class StStallBuyConfirmWindow
