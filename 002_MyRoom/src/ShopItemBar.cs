/*
 * Drives one row of a shop item list. Awake caches the label components and builds an item icon;
 * SetItemInfo then fills in the name, count, effect text, element icon and price, taken from a bag
 * entry or from the master item table. For equipment, callers can follow with SetWeaponUniqueInfo
 * or SetClothingUniqueInfo, which append per-item stats and set the slot and element icons. Both
 * read m_ItemStack and m_ReleaseCharaNo as stored by SetItemInfo, so they must come after it.
 * IsEquip, IsEquipMark, EnableSelect, DisableSelect and SetNone switch the row between a normal
 * and a dark style, while Select swaps only the frame sprite and color.
 */
using UnityEngine;

public class ShopItemBar : MonoBehaviour
{
    /// <summary>
    /// Weapon type number treated as the weak type: SetWeakWeapon looks it up, and
    /// SetWeaponUniqueInfo skips appending a type name when m_Type equals it.
    /// </summary>
    const int WEAK_TYPE = 1;

    const string NON_SELECT_SPRITE = "windowFrameBlack";
    const string SELECT_SPRITE = "windowFrameWhite";

    /// <summary>
    /// Frame colors used by Select; each is applied together with the matching sprite name above.
    /// </summary>
    readonly Color32 NON_SELECT_COLOR = new Color32(255, 255, 255, 255);
    readonly Color32 SELECT_COLOR = new Color32(84, 255, 0, 80);

	/// <summary>
	/// Colors for the equip mark label: DARK_RED in the dark style, NORMAL_RED in the normal style.
	/// </summary>
	readonly Color32 DARK_RED   = new Color32(128, 0, 0, 255);
	readonly Color32 NORMAL_RED = new Color32(255, 80, 80, 255);

    const string FILL_SLOT_ICON = "Jewel_yellow";
    const string EMPTY_SLOT_ICON = "Jewel_space";

	/// <summary>
	/// Value snapshot returned by GetShopItem; it carries only the three identifying fields, not
	/// price or display state.
	/// </summary>
	public struct SHOP_ITEM
	{
		public int  m_ItemNo;
		public long m_UniqueNo;
		public int  m_Count;
	}

	public GameObject	m_NameInput;
	public GameObject	m_CountInput;
	public GameObject	m_PriceInput;
	[SerializeField] private GameObject m_EffectInputLabel;

	/// <summary>
	/// Set by SetItemInfo. m_Price holds the buy price when the count is zero and the sell price
	/// otherwise; a sell history total or the guild style price can replace it.
	/// </summary>
	public int			m_ItemNo;
	public long			m_UniqueNo;
	public int			m_Count;
	public int			m_Price;
	public int			m_Payment;
	public int			m_ReleaseCharaNo;
	/// <summary>
	/// Child object named eMark, found in Awake; the color of its UILabel follows the normal or
	/// dark style.
	/// </summary>
	private GameObject  m_EMark;

	/// <summary>
	/// m_isElemant records that an element icon was set, so SwitchStatusDetail can restore the
	/// icon's visibility.
	/// </summary>
	private bool m_isEquip;
	private bool m_isElemant;

	/// <summary>
	/// Setting this restyles the row at once but does not show or hide the eMark; IsEquipMark does
	/// both from the stored flag.
	/// </summary>
	public bool			IsEquip {
		get { return m_isEquip; }
		set {
			m_isEquip = value;

			if (value)
			{
				ChangeDarkBar();
            }
            else
            {
                ChangeNormalBar();
            }
        }
	}
	public int	Price { get { return m_Price;   } }
	public int	Payment { get { return m_Payment; } }

	/// <summary>
	/// Returns an empty string until Awake has cached the label.
	/// </summary>
	public string	EffectText {
		get {
			if ( m_EffectLabel == null )
			{
				return string.Empty;
			}
			return m_EffectLabel.text;
		}
	}
	public bool			GuildPointGet {
		set { m_GuildPointGet = value; }
	}

	private UILabel		m_NameLabel;
	private UILabel		m_CountLabel;
	private UILabel		m_PriceLabel;
	private UILabel		m_EffectLabel;

	[SerializeField] private UISlicedSprite m_Back;
    [SerializeField] private UILabel    m_SlashLabel;
    [SerializeField] private UIGrid     m_RankRoot;
    [SerializeField] private UISprite   m_ElementIcon;
    [SerializeField] private UILabel    m_DisableSelectLabel;

    [SerializeField]
    private GameObject m_ItemIconRoot;
    /// <summary>
    /// Weapon type number passed to SetItemInfo; SetWeaponUniqueInfo appends that type's name
    /// unless it is WEAK_TYPE.
    /// </summary>
    public int                                      m_Type;
    public InventoryListResponsePacket.Bag?         m_ItemStack;
    protected ItemBarCommonParts                    CommonParts;
    public bool                                     m_GuildPointGet    = false;



    private ItemIcon m_ItemIcon;

    /// <summary>
    /// Caches components once, and every setter below uses the cached labels, so they depend on
    /// Awake having run. A child named eMark must exist, or the Find result has no gameObject to
    /// read.
    /// </summary>
    void Awake()
	{
        m_EMark = transform.Find("eMark").gameObject;
        m_EMark.SetActive(false);
		m_isEquip = false;

        m_EffectLabel = m_EffectInputLabel.GetComponent<UILabel>();

		m_PriceLabel  = m_PriceInput.GetComponent<UILabel>();
		m_NameLabel   = m_NameInput.GetComponent<UILabel>();
		m_CountLabel  = m_CountInput.GetComponent<UILabel>();

        CommonParts.GetRankIcon(m_RankRoot, m_SlashLabel);
        m_ElementIcon.enabled = false;
		m_isElemant = false;
        m_ItemIcon = ItemIcon.Create(m_ItemIconRoot.transform);
    }

    /**
     * 指定アイテムの内容を元に表示を更新する
     * @param   in_ItemNo       アイテム番号
     * @param   in_Count        表示する個数情報
     */
    public void SetItemInfo(int in_ItemNo, int in_Count)
    {
        // Passes no bag entry, unique number 0, no guild style and type 0, so the item is read
        // from the master table and shows master stats.
        SetItemInfo(null, in_ItemNo, 0, in_Count, false, 0, 0, 0);
    }

    /**
     * 指定アイテムの内容を元に表示を更新する
     * @param   in_ItemNo       アイテム番号
     * @param   in_Count        表示する個数情報
     */
    public void SetItemInfo(InventoryListResponsePacket.Bag? in_stack, int in_ItemNo, long in_UniqueNo, int in_Count, bool in_usingGuildStyle, float in_style_effect, int releaseCharaNo, int type)
    {
		// Hides the element icon first, so a reused row keeps no earlier item's icon unless this
		// item has a fixed element.
		m_ElementIcon.enabled = false;

        m_ItemStack = in_stack;

        m_ItemNo = in_ItemNo;
        m_UniqueNo = in_UniqueNo;
        m_Count = in_Count;

        m_ReleaseCharaNo = releaseCharaNo;
        m_Type = type;

        CommonParts.Reset();

        // Element data carried by the bag entry takes priority; otherwise the master table is
        // searched by item number.
        ItemElement item_element;
        if (in_stack.HasValue && in_stack.Value.itemElement != null)
        {
            item_element = in_stack.Value.itemElement;
        }
        else
        {
            item_element = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_ItemNo);
        }

        ItemElementFixEquipElement fix_element = item_element.GetElementFixEquipElement();
        if ( fix_element != null )
        {
            m_ElementIcon.spriteName = fix_element.GetElementIconPath();
            m_isElemant = true;
            m_ElementIcon.enabled = true;
        }

        // Items with per-unit info get rank and slot parts: from the bag entry when one is
        // present, else from the master slot capacity with 0 as the third argument.
        if( item_element.isEquipUniqueInfo )
        {
            if( in_stack.HasValue )
            {
                CommonParts.SetInfoEx(in_stack.Value);
            }
            else
            {
                CommonParts.SetInfo(item_element, item_element.slot_cap, 0);
            }
        }

        byte item_kind = (byte)item_element.itemKind;
        if (item_kind == 2)
        {
            // 武器
            string effect_text = string.Empty;
            // Master stats are shown only when there is no unique number; for unique items the
            // label stays empty here, and SetWeaponUniqueInfo later appends to it.
            if (m_UniqueNo == 0)
            {
                effect_text += CommonUtil.GetWeaponParamText(null, item_element, null);
            }
            m_EffectLabel.text = effect_text;
        }
        else if (item_kind == 3)
        {
            // 装備品
            string effect_text = string.Empty;
            if (m_UniqueNo == 0)
            {
                effect_text += CommonUtil.GetClothParamText(null, item_element);
            }
            m_EffectLabel.text = effect_text;
        }

        m_ItemIcon.SetItemInfo(item_element);

        // A non-zero count marks a sale row: the sell price is used, replaced by the history total
        // when historyIndex is positive. A count of zero hides the count and uses the buy price.
        if (m_Count != 0)
        {
            m_CountLabel.text = m_Count.ToString();
            m_Price = item_element.sellPrice;
            m_Payment = item_element.paymentValue;

            if (in_stack.HasValue && in_stack.Value.sellHistoryData.historyIndex > 0)
            {
                m_Price = in_stack.Value.sellHistoryData.sellTotalPrice;
            }
        }
        else
        {
            m_CountInput.SetActive(false);
            m_Price   = item_element.buyPrice;
            m_Payment = item_element.paymentValue;
        }

        // Guild style overrides whichever price was chosen above, computing it from the master
        // sell price and the style effect with 1 as the last argument.
        if (in_usingGuildStyle)
        {
            m_Price = ShopUtil.CalcUsingStyleSellPrice(in_style_effect, item_element.sellPrice, 1);
        }

        m_NameLabel.text = item_element.jpName;

        // In guild point mode the payment value is shown with no currency word; otherwise the
        // price is followed by the zeny word, which is dropped on WvW server groups.
        if (m_GuildPointGet)
        {
            m_PriceLabel.text = CommonUtil.GetTextOfMoneyAmount( m_Payment, false ) + "";
        }
        else
        {
            string money_name = StringTable.GetStringTable(StringTable.TableData.WORD_ZENY);
            if (GameConstants.IsWvWServer(ServerInfo.currentServerInfo.serverGroupNo))
            {
                money_name = "";
            }
            m_PriceLabel.text = CommonUtil.GetTextOfMoneyAmount( m_Price, false ) + money_name;
        }
	}

	// アイテム情報構築
	public SHOP_ITEM GetShopItem()
	{
		SHOP_ITEM shop_item = new SHOP_ITEM();
		shop_item.m_ItemNo   = m_ItemNo;
		shop_item.m_UniqueNo = m_UniqueNo;
		shop_item.m_Count    = m_Count;
		return shop_item;
	}

    /**
     * 選択肢にNoneを表示する
     */
    public void SetNone(string text)
    {
        ChangeNormalBar();
        m_ItemIcon.NonItemState();

        m_DisableSelectLabel.enabled = true;
		m_DisableSelectLabel.text = text;
		m_DisableSelectLabel.color = Color.white;

		m_NameInput.GetComponent<UILabel>().text = "";
		m_CountInput.GetComponent<UILabel>().text = "";
		m_PriceInput.GetComponent<UILabel>().text = "";
		m_EMark.SetActive(false);
		m_RankRoot.gameObject.SetActive(false);
	}

    /**
     * 装備中マークの表示を変更する
     */
    public void IsEquipMark()
    {
        if (m_isEquip)
        {
            m_EMark.SetActive(true);
            ChangeDarkBar();
        }
        else
        {
            m_EMark.SetActive(false);
            ChangeNormalBar();
        }
    }

    /**
     * 武器の個体別情報を表示する
     * @param item_element 		master情報
     * @param packet            個体別情報
     */
    public void SetWeaponUniqueInfo(ItemElement item_element, ItemInfoWeaponResponsePacket packet)
    {
		// Appends the packet stats to the effect text already there (empty for unique items after
		// SetItemInfo). The name then gains the weapon type name unless the type is weak, and the
		// upgrade count when it is non-zero.
		UILabel effect = m_EffectLabel;
		effect.text = effect.text + CommonUtil.GetWeaponParamText(packet, null, null);

        if (m_Type != WEAK_TYPE)
		{
			WeaponTypeElement weaponType = GlobalResources.GLOBAL_RESOURCES.wepTypeData.find( m_Type );
			m_NameLabel.text += weaponType.name;
		}

		if (packet.inUpgradeCount != 0)
			m_NameLabel.text += "" + packet.inUpgradeCount;

        string chara_name = CommonUtil.GetUnlockEquipLvItemCharaNameFromCharaNo(m_ReleaseCharaNo);
        if (chara_name != string.Empty || (m_ItemStack.HasValue && CommonUtil.GetItemTypeEnhanced(m_ItemStack.Value)))
        {
            m_NameLabel.text = "" + m_NameLabel.text + "";
        }

        // The slot count becomes 0 when the master item has no slots, else the packet's value.
        // This reads m_ItemStack.Value, so SetItemInfo must have been given a bag entry.
        CommonParts.SetSlotIcon(packet, m_ItemStack.Value.monster_type, ((item_element != null && item_element.slot_cap == 0) ? 0 : packet.slot_cap));

        ElementType element = CommonUtil.GetElemntType( packet.element_no );

        // A fixed element icon from master data takes priority, with the packet's element number
        // as the fallback; an empty result hides the icon.
        string icon_str = item_element.GetFixElementIconPath();
        if( string.IsNullOrEmpty( icon_str ) )
        {
            icon_str = CommonUtil.GetElementIconName( packet.element_no );
        }

        if( icon_str != string.Empty )
        {
            m_ElementIcon.enabled = true;
            m_isElemant = true;
            m_ElementIcon.spriteName = icon_str;
        }
        else
        {
            m_ElementIcon.enabled = false;
        }
	}

    /**
     * 弱体武器の情報を表示する
     */
    public void SetWeakWeapon()
    {
        // Replaces the effect text with master stats computed against the weak weapon type,
        // looking the item up again by m_ItemNo.
        m_EffectLabel.text = "";

        WeaponTypeElement weaponType = GlobalResources.GLOBAL_RESOURCES.wepTypeData.find(WEAK_TYPE);
        ItemElement item_element = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_ItemNo);

        m_EffectLabel.text = m_EffectLabel.text + CommonUtil.GetWeaponParamText(null, item_element, weaponType);
    }

    /**
     * 防具情報を表示する
     */
    public void SetArmor()
    {
        m_EffectLabel.text = "";

        ItemElement item_element = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_ItemNo);

        // Accessories get no stat text; other items get master cloth stats.
        m_EffectLabel.text = m_EffectLabel.text + (item_element.isAccessory ? "" : CommonUtil.GetClothParamText(null, item_element));
    }

    /**
     * 防具の個体別情報を表示する
     * @param item_element 		master情報
     * @param packet            個体別情報
     */
    public void SetClothingUniqueInfo(ItemElement item_element, ItemInfoClothingResponsePacket packet)
    {
        string effect_text = string.Empty;
        effect_text = effect_text + CommonUtil.GetClothParamText(packet, null);

        // For sub kind 4 the effect text is cleared and no upgrade count is added; other items
        // show the packet stats.
        if (item_element.itemsubKind != 4)
        {
            m_EffectLabel.text = effect_text;

            if (packet.inUpgradeCount != 0)
                m_NameLabel.text += "" + packet.inUpgradeCount;
        }
        else
        {
            m_EffectLabel.text = "";
        }

        string chara_name = CommonUtil.GetUnlockEquipLvItemCharaNameFromCharaNo(m_ReleaseCharaNo);
        if (chara_name != string.Empty || (m_ItemStack.HasValue && CommonUtil.GetItemTypeEnhanced(m_ItemStack.Value)))
        {
            m_NameLabel.text = "" + m_NameLabel.text + "";
        }

        // Same slot rule as for weapons: 0 when the master item has no slots; this also needs a
        // bag entry stored by SetItemInfo.
        CommonParts.SetSlotIcon(packet, m_ItemStack.Value.monster_type, ((item_element.slot_cap == 0) ? 0 : packet.slot_cap));
        ElementType element = CommonUtil.GetElemntType(packet.element_no);

        string icon_str = item_element.GetFixElementIconPath();
        if (string.IsNullOrEmpty(icon_str))
        {
            icon_str = CommonUtil.GetElementIconName(packet.element_no);
        }

        if (icon_str != string.Empty)
        {
            m_ElementIcon.enabled = true;
            m_isElemant = true;

            m_ElementIcon.spriteName = icon_str;
        }
        else
        {
            m_ElementIcon.enabled = false;
        }
	}

    /**
     * 表示を空にする
     */
    public void Clear()
    {
		// Resets text and flags so the row can be reused, but leaves the colors, the count
		// object's active state and the stored numbers unchanged. m_isEquip is cleared directly,
		// so the dark style stays until another style call.
		m_ItemIcon.NormalState();
		m_NameLabel.text		= "";
		m_CountLabel.text		= "";
		m_PriceLabel.text		= "";
		m_EffectLabel.text	= "";
        m_ElementIcon.enabled = false;
        m_isElemant = false;
        m_isEquip = false;
		m_ItemStack = null;
        m_DisableSelectLabel.enabled = false;
    }

    /**
     * 数量表示を消す
     */
    public void CountLabelOff()
    {
        m_CountLabel.gameObject.SetActive(false);
    }

    /**
     * 見た目を通常にする
     */
    private void ChangeNormalBar()
    {
        // The normal and dark styles set the same widgets, so either one fully undoes the other.
        m_Back.color = Color.white;
        m_NameLabel.color = Color.white;
        m_CountLabel.color = Color.white;
        m_PriceLabel.color = Color.white;
        m_ElementIcon.color = Color.white;
        m_EffectLabel.color = Color.white;
		m_EMark.GetComponent<UILabel>().color = NORMAL_RED;
        m_ItemIcon.SetNormalColor();
        CommonParts.ChangeColor(Color.white);
    }

    /**
     * 見た目をグレーにする
     */
    private void ChangeDarkBar()
    {
		m_Back.color		= Color.black;
		m_NameLabel.color	= Color.gray;
		m_CountLabel.color	= Color.gray;
		m_PriceLabel.color	= Color.gray;
		m_ElementIcon.color	= Color.gray;
        m_EffectLabel.color = Color.gray;
		m_EMark.GetComponent<UILabel>().color = DARK_RED;
        m_ItemIcon.SetDarkColor();
        CommonParts.ChangeColor(Color.gray);
    }

    /**
     * 選択可能にする
     */
	public void EnableSelect()
	{
		ChangeNormalBar();
        m_DisableSelectLabel.enabled = false;
    }

    /**
     * 選択不可へ切り替え、理由を表示する
     */
    public void DisableSelect( string reason )
    {
        // Dark style plus the reason shown in cyan. EnableSelect restores the normal style and
        // hides the label, which also drops a dark look set through IsEquip.
        ChangeDarkBar();
        m_DisableSelectLabel.enabled = true;
		m_DisableSelectLabel.text = reason;
        m_DisableSelectLabel.color = Color.cyan;
	}

    /**
     * ステータス詳細の表示を切り替える
     */
    public void SwitchStatusDetail(bool isViewStatus)
    {
        // Rows without effect text are left as they are; otherwise the effect, price and rank
        // parts are shown, and the element icon follows m_isElemant.
        if( string.IsNullOrEmpty( m_EffectLabel.text ) )
        {
            return;
        }

        m_EffectLabel.enabled = true;
        m_PriceLabel.enabled = true;
        m_ElementIcon.enabled = m_isElemant;
        m_RankRoot.gameObject.SetActive( true );
    }

	/// <summary>
	/// Changes only the frame sprite and color. A later ChangeNormalBar or ChangeDarkBar overwrites
	/// m_Back.color, so Select must be called after them to keep the selection color.
	/// </summary>
	public void Select( bool _enable )
	{
		if( _enable )
		{
			m_Back.spriteName = SELECT_SPRITE;
			m_Back.color = SELECT_COLOR;
		}
		else
		{
			m_Back.spriteName = NON_SELECT_SPRITE;
			m_Back.color = NON_SELECT_COLOR;
		}
	}
}
