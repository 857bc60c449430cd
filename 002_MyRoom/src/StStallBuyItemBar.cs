/*
 * Drives one row of a street-stall purchase list, showing a listed auction item's name, count,
 * effect text, price, lock icon and ticket icon. SetItemInfo, also reached through the Item
 * setter, fills the row from the catalog entry found by item number. It must run before
 * SetWeaponUniqueInfo or SetClothingUniqueInfo, which read the stored item to build a bag request
 * and then overwrite the name, effect text, element icon and slot icons in their callbacks.
 * SetNonName turns the row into an empty placeholder, and ChangeNormalbar brings back the labels
 * it hid.
 */
using UnityEngine;



public class StStallBuyItemBar : ItemBarBase {

  // 入力用データストア
  [SerializeField]
  private BoxCollider m_Col = null;

  [SerializeField]
  private UILabel m_NameInput = null;

  [SerializeField]
  private UILabel m_CountInput = null;

  [SerializeField]
  private UILabel m_EffectInputLabel = null;

  [SerializeField]
  private UILabel m_PriceLabelObj = null;

  // 出品物情報
  private AuctionDisplayInfo m_Item = null;

  [SerializeField]
  private UISprite m_IconImage = null;

  // アイテム種別アイコン
  [SerializeField]
  private UISprite m_TicketIcon = null;

  /// <summary>
  /// Holds the last value given to Price; the PriceLabelText setter changes only the label, so the
  /// label and this value can differ.
  /// </summary>
  private int m_Price = 0;
  public int BarID { get; set; }

  /// <summary>
  /// Set by SetNonName and cleared only by ChangeNormalbar.
  /// </summary>
  private bool m_isItemNone = false;
  public bool IsItemNone {
    get {
      return m_isItemNone;
    }
  }

// 値札設定
  public int Price {
    // The label becomes the formatted amount followed by the currency word from the string table.
    set {
      m_Price = value;

      // 通貨マーク合成
      m_PriceLabelObj.text = CommonUtil.GetTextOfMoneyAmount(m_Price, true) + StringTable.GetStringTable(StringTable.TableData.WORD_ZENY);
    }
    get {
      return m_Price;
    }
  }

  public string PriceLabelText {
    set {
      m_PriceLabelObj.text = value;
    }
  }

  // アイテム情報設定
  public AuctionDisplayInfo Item {
    set {
      // アイテム情報設定
      SetItemInfo(value);
    }
    get {
      return m_Item;
    }
  }

  /// <summary>
  /// The ticket icon starts hidden, so no row shows it before SetItemInfo sets it from the premium
  /// buyer flag.
  /// </summary>
  protected override void Awake() {
    base.Awake();

    m_Price = 0;

    // アイテム種別アイコン
    m_TicketIcon.enabled = false;
  }

  /// <summary>
  /// アイテム情報設定
  /// </summary>
  public void SetItemInfo(AuctionDisplayInfo in_Item) {

    // Clears what the previous item left behind, because the kind checks below refill the effect
    // text only for weapons and for clothing whose subkind is not 4.
    m_EffectInputLabel.text = string.Empty;
    m_CountInput.text = string.Empty;
    m_NameInput.text = string.Empty;
    m_ElementIcon.enabled = false;

    m_Item = in_Item;

    // 基本情報
    ItemElement item = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_Item.item_no);

    m_KeySprite.enabled = false;

    CommonParts.Reset();

    m_NameInput.text = item.jpName;

    // Kind 2 takes the weapon path and kind 3 the clothing path unless its subkind is 4; any other
    // kind keeps the effect text empty.
    byte itemkind = (byte)item.itemKind;
    if (itemkind == 2) {
      SetWeaponInfo();
    }
    else if (itemkind == 3) {
      if (item.itemsubKind != 4) {
        SetClothingInfo();
      }
    }

    itemIcon.SetItemInfo(item);

    m_CountInput.text = m_Item.current_item_count.ToString();

    // 鍵アイコン
    if (m_Item.has_password) {
      m_KeySprite.enabled = true;
    }
    else {
      m_KeySprite.enabled = false;
    }

    // アイテム種別アイコン
    m_TicketIcon.enabled = in_Item.premium_buyer_flg;
  }

  public AuctionDisplayInfo GetItem() {
    return m_Item;
  }

  /// <summary>
  /// 武器プレート情報設定
  /// </summary>
  private void SetWeaponInfo() {

    string addText = string.Empty;

    // Catalog parameters are shown only for items whose unique id is 0; a unique item keeps empty
    // effect text here until SetWeaponUniqueInfo fills it from the packet.
    if (m_Item.item_uid == 0) {
      var item = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_Item.item_no);
      addText = addText + CommonUtil.GetWeaponParamText(null, item);
    }

    var effectInputLabel = m_EffectInputLabel.GetComponent<UILabel>();

    effectInputLabel.text = addText;
  }

  /// <summary>
  /// 防具プレート情報設定
  /// </summary>
  private void SetClothingInfo() {

    string addText = string.Empty;

    // Same rule as the weapon path: only items with unique id 0 get catalog-based clothing text.
    if (m_Item.item_uid == 0) {
      ItemElement item = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_Item.item_no);
      addText = addText + CommonUtil.GetClothParamText(null, item);

    }

    // 効果情報
    m_EffectInputLabel.text = addText;

  }

  // 現在選択中のアイテム情報書き換える(ShortCutで呼び出し)
  public void SetWeaponUniqueInfo(ItemInfoWeaponResponsePacket packet) {


    // The bag copies item number, unique id and uneven type from m_Item, so an item must already
    // be stored through SetItemInfo.
    InventoryListResponsePacket.Bag _Bag = new InventoryListResponsePacket.Bag();
    _Bag.itemNo = m_Item.item_no;
    _Bag.itemUniqueNo = m_Item.item_uid;
    _Bag.uneven_reduce = m_Item.uneven_type;


    ItemElement ele = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_Item.item_no);
    CommonParts.SetInfo(ele);

    itemIcon.SetItemInfo(ele);

    // The callback replaces the name and effect text that SetItemInfo wrote; an empty element icon
    // path hides the icon.
    CommonUtil.GetWeaponUniqueInfo(_Bag, packet, (arg1) => {
      m_NameInput.text = arg1.name;

      // 属性アイコン
      if (arg1.ElementIconPath != string.Empty) {
        m_ElementIcon.enabled = true;
        m_ElementIcon.spriteName = arg1.ElementIconPath;
      }
      else {
        m_ElementIcon.enabled = false;
      }

      m_EffectInputLabel.text = arg1.param;

      // クラス制限
      CommonParts.SetSlotIcon(arg1);

    }, true);
  }

  // 現在選択中のアイテム情報書き換える
  public void SetClothingUniqueInfo(ItemInfoClothingResponsePacket packet) {

    InventoryListResponsePacket.Bag _Bag = new InventoryListResponsePacket.Bag();
    _Bag.itemNo = m_Item.item_no;
    _Bag.itemUniqueNo = m_Item.item_uid;
    _Bag.uneven_reduce = m_Item.uneven_type;

    ItemElement ele = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_Item.item_no);
    CommonParts.SetInfo(ele);

    itemIcon.SetItemInfo(ele);

    CommonUtil.GetClothUniqueInfo(_Bag, packet, (arg1) => {
      m_NameInput.text = arg1.name;

      // 効果
      if (ele.itemsubKind != 4) {
        m_EffectInputLabel.text = arg1.param;
      }
      else {
        m_EffectInputLabel.text = string.Empty;
      }

      // 属性アイコン
      if (arg1.ElementIconPath != string.Empty) {
        m_ElementIcon.enabled = true;
        m_ElementIcon.spriteName = arg1.ElementIconPath;
      }
      else {
        m_ElementIcon.enabled = false;
      }

      CommonParts.SetSlotIcon(arg1);

    }, true);
  }

  /// <summary>
  /// なしにする
  /// </summary>
  public void SetNonName() {

    // アイコン
    itemIcon.SetNonItemIcon();

    // 要素
    m_KeySprite.enabled = false;
    if (m_ElementIcon != null) {
      m_ElementIcon.enabled = false;
    }

    // 武器
    CommonParts.Reset();

    // The placeholder name is entry 132 of the stall manager's text dictionary.
    m_NameInput.text = StreetStallManager.inst.m_TextDict[132];

    m_isItemNone = true;

    // 個数
    m_CountInput.enabled = false;

    // 値段表示
    m_PriceLabelObj.enabled = false;

    // 効果表示
    m_EffectInputLabel.enabled = false;

    // アイテム種別アイコン
    m_TicketIcon.enabled = false;

    // The placeholder row is also drawn with the unselected background.
    NonSelect();
  }

  /// <summary>
  /// 通常のバーへ戻す
  /// </summary>
  public void ChangeNormalbar() {
    // アイコン
    itemIcon.NormalState();

    // 値段表示
    m_PriceLabelObj.enabled = true;

    // 個数表示
    m_CountInput.enabled = true;

    // 効果表示
    m_EffectInputLabel.enabled = true;

    m_isItemNone = false;
  }

  public void Select() {
    // 選択状態の背景色を変更
    m_BackSprite.spriteName = SELECT_SPRITE;
    m_BackSprite.color = SELECT_COLOR;
  }

  public void NonSelect() {
    // 未選択状態の背景色を変更
    m_BackSprite.spriteName = NON_SELECT_SPRITE;
    m_BackSprite.color = NON_SELECT_COLOR;
  }
}
