/*
 * Shows a returned item in a panel: its name, count, icon, parameter text and slot info, an
 * optional line naming a premium ticket item, and one OK button. Awake makes the OK button the
 * only focus target, and Start sets the OK label's text and registers the panel for frame click
 * handling. Callers fill the content through SetText and SetItemInfo, pick the ticket line with
 * SetPremiumTicketText, and may call SetModal to stop clicks from reaching what lies behind.
 */
using System.Collections.Generic;
using UnityEngine;

public class StStallReturnItemWindow : UiPanelControl
{
    // アイテム表示（共通パーツ）
    [SerializeField]
    private DispItemBarBase m_DispItemBar;
    // OKボタン
    [SerializeField]
    private GameObject m_OKButtonObj;
    // タイトルラベルオブジェクト
    [SerializeField]
    private GameObject m_TitleLabelObj;
    // メッセージラベルオブジェクト
    [SerializeField]
    private GameObject m_MessageObj;
    //「露店プレミアムチケット」入手できなかった時のメッセージオブジェクト
    [SerializeField]
    private GameObject m_PremiumTicketMessageObj;

    // 窓枠素材名、白
    private readonly string WAKU_WHITE = "batsu_window_03";
    // 窓枠素材名、青
    private readonly string WAKU_BLUE = "batsu_window_03_b";

    // awake
    protected override void Awake()
    {
        base.Awake();

        // Focus is built in Awake, so it already exists when Start runs.
        SetFocus();
    }

    /// <summary>
    /// 開始（初期化）
    /// </summary>
    void Start()
    {
        GameObject OKButtonLabel = m_OKButtonObj.transform.Find("Label").gameObject;
        OKButtonLabel.GetComponent<UILabel>().text = StringTable.GetStringTable( StringTable.TableData.CM_INFO_01);

        // 窓枠のクリック対象に追加
        CommonApiBase.AddDeleteUIObject(this.gameObject);
    }

    /// <summary>
    /// UIボタンクリック時のイベント通知を受け取る
    /// </summary>
    /// <param name="component">イベントを送ったComponent</param>
    public override void OnChildClick(GameObject component)
    {
        // クリックイベントを送ったオブジェクト名参照
        var name = component.name;
        // Any child click with a non-null name hides the panel, whichever child sent it.
        if (name != null)
        {
            // 窓枠削除
            this.gameObject.SetActive(false);

            if (name == "Button")
            {
                // これ以上シーケンス関連は実行させない
                return;
            }
        }
    }

    /// <summary>
    /// テキスト反映
    /// </summary>
    public void SetText( string in_Title , string in_Message , string in_Name , int in_ItemCount , string in_IconPath , ItemElement ele , int totalslot  )
    {
        m_TitleLabelObj.GetComponent<UILabel>().text = in_Title;

        m_MessageObj.GetComponent<UILabel>().text = in_Message;
        m_DispItemBar.NameLabel.text = in_Name;
        m_DispItemBar.ItemCountLabel.text = in_ItemCount.ToString();

        // The icon and the slot info both come from the same element; totalslot goes only to
        // SetInfo.
        m_DispItemBar.SetItemIcon(ele);
        m_DispItemBar.CommonParts.SetInfo(ele , totalslot);

    }

    /// <summary>
    /// 返却されたアイテム表示
    /// </summary>
    public void SetItemInfo(InventoryListResponsePacket.Bag info, ItemInfoWeaponResponsePacket wep , ItemElement itemElement , string param)
    {
        m_DispItemBar.ParamLabel.text = param;
        // The icon here comes from itemElement, while the slot data comes from the weapon packet's
        // capacity, count and slot item numbers.
        m_DispItemBar.SetItemIcon(itemElement);

        // 得られる情報がぐちゃぐちゃなので重複キーは気にしないようにSetInfoExを使う
        m_DispItemBar.CommonParts.SetInfoEx(info, wep.slot_cap, wep.slot_cnt, wep.slot_item_no);
    }

    /// <summary>
    /// 露店プレミアムチケット文言反映　
    /// </summary>
    public void SetPremiumTicketText(bool enable)
    {
        ItemElement element = null;

        if (enable)
        {
            var itemNo = StreetStallManager.inst.PremiumTicketItemNo;

            // PremiumTicketItemNo is nullable, so the item lookup runs only when enable is true
            // and a number is set.
            if (itemNo != null)
            {
                element = GlobalResources.GLOBAL_RESOURCES.itemData.find(itemNo.Value);
            }

        }

        // The label is cleared in three cases: enable is false, there is no ticket number, or the
        // lookup finds no item.
        if (element == null)
        {
            m_PremiumTicketMessageObj.GetComponent<UILabel>().text = string.Empty;
            return;
        }

        // メッセージ表示
        m_PremiumTicketMessageObj.GetComponent<UILabel>().text = string.Format(StringTable.GetStringTable(StringTable.TableData.OSENDEN_52) , element.jpName);
    }

    /// <summary>
    /// アイテム情報のモーダル化　
    /// </summary>
    public void SetModal()
    {
        var obj = this.transform.Find("Waku").gameObject;
        var box = obj.AddComponent<BoxCollider>();
        // Each side is the UI root size divided by Waku's local scale, times 1.5. For example, a
        // width of 1280 at scale 2 gives 960 local units, which is 1920 in world terms, so the
        // collider spans 1.5 screens.
        box.size = new Vector3((GameSystemBase.UIRootWidth / obj.transform.localScale.x) * 1.5f , (GameSystemBase.UIRootHeight / obj.transform.localScale.y) * 1.5f, 1);

        // 裏押し
        var pos = this.gameObject.transform.position;
        // Multiplying by lossyScale.z keeps the -600 offset the same relative to the scaled
        // hierarchy.
        pos.z = -600f * this.gameObject.transform.lossyScale.z;
        this.gameObject.transform.position = pos;
    }


    /// <summary>
    /// フォーカス設定
    /// </summary>
    private void SetFocus()
    {
        // ボタンアイテムリスト
        List<GameObject> itemList = new List<GameObject>();

        // ボタンアイテム追加
        itemList.Add(m_OKButtonObj);

        // The OK button is the only entry, used in NORMAL mode.
        UIFocusableComponent.CreateAndSetFocus(itemList.ToArray(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject);
    }
}
