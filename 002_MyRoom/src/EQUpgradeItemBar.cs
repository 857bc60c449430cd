/*
 * A Unity row component for the equipment upgrade material list. It shows one inventory bag
 * entry's icon, name, parameters, count, experience gauge, equip mark and lock icon, and brightens
 * or dims the row to mark whether it can be picked. Assigning Item refreshes the icon and then
 * fills the row from item master data and the window manager's equipped list and per-unique-number
 * weapon and clothing dictionaries. SetWeapon and SetCloth fill the row from a detail packet
 * passed in by the caller instead. ChangeNormalBar and ChangeDarkBar color every element and set
 * isEnableSelect, so on most paths the last of them called decides selectability.
 */
using UnityEngine;

/// <summary>
/// 装備強化で素材(アイテム) を選択した時の行表示を管理するクラス
/// </summary>
public class EQUpgradeItemBar : MonoBehaviour
{
    public const string BarResourcePath = "ui/EquipUpgrade/EQUpgradeItemBar";

	const string FILL_SLOT_ICON			= "Jewel_yellow";			//スロットにジュエルがはめ込まれている時のスロットのスプライト
	const string EMPTY_SLOT_ICON		= "Jewel_space";			//スロットにジュエルがはめ込まれていない時のスロットのスプライト

    #region SERIALIZEFIELD
    [SerializeField] UILabel m_NameLabel;				//名前
    [SerializeField] UILabel m_ParamLabel;				//パラメータ
    [SerializeField] UILabel m_CountLabel;				//個数

    [SerializeField] UILabel m_ExpLabel;				//付与経験値

    [SerializeField] UILabel m_DisableSelectLabel;		//選択不可文	

    [SerializeField] UISlicedSprite m_Back;				//背景

    [SerializeField] UILabel m_EMark;					//装備中の文
    [SerializeField] BoxCollider m_collider;			//行全体のコライダー

    [SerializeField] UISlider m_ExpBar;					//強化素材用ゲージ
    [SerializeField] UIFilledSprite m_ExpIcon;			//強化素材用ゲージのSprite	

	[SerializeField] UILabel m_SlashLabel;				//星の表示用のラベル

    [SerializeField] UIGrid	m_RankRoot;					// ランク表示用アイコンの親

    [SerializeField] UISprite m_ElementIcon;			//属性アイコン
    [SerializeField] UISprite m_LockIcon;				//ロック中表示アイコン

    [SerializeField]
    Transform itemIconRoot ;			// アイテムアイコンを配置するTransform
    #endregion

    #region STATE
    //パネルの制限用のVector
    Vector2 m_PanelLimit;
    //左のパネルを制御するためのもの
    UIDraggablePanel m_Panel;
    
    InventoryListResponsePacket.Bag m_Item;
    /// <summary>
    /// The setter stores the bag first because SetItemIcon and SetUniqueInfo both read m_Item
    /// rather than the value. The icon is refreshed before the text and colors.
    /// </summary>
    public InventoryListResponsePacket.Bag Item
    {
        get { return m_Item; }
        set
        {
            m_Item = value;
            SetItemIcon();
            SetUniqueInfo();
        }
    }

    #endregion

    ItemIcon itemIcon ;
	
	//プロパティ
    public bool isEnableSelect
    {
        get;
        protected set;
    }

	// コンポーネントのプロパティ =================================================

	// ランク表示用アイコンのコンポーネントのプロパティ
	public UIGrid RankIconRoot
	{
		get { return m_RankRoot ; }
		set { m_RankRoot = value ; }
	}

	// 経験値ラベルの表示のプロパティ
	public bool ExpLabelEnable 
	{
		set { m_ExpLabel.enabled = value ; }
	}

    /// <summary>
    /// Write-only. It must be set before Item is assigned, because SetItemIcon reads it only at
    /// that moment.
    /// </summary>
    public bool isCase
    {
        set
        {
            _isCase = value;
        }
    }

    /// <summary>
    /// True dims the row and shows the equip mark. False calls ChangeNormalBar, which makes the row
    /// selectable again even when m_isUpg is false.
    /// </summary>
    public bool IsEquip
    {
        get { return m_isEquip; }
        set
        {
            m_isEquip = value;
            if (value == true)
            {
                ChangeDarkBar();
                m_EMark.enabled = true;
                return;
            }
            ChangeNormalBar();
            m_EMark.enabled = false;
        }
    }

    /// <summary>
    /// This is the inverse mapping of IsEquip: true brightens the row and false dims it. The equip
    /// mark is left as it is.
    /// </summary>
    public bool IsUpg
    {
        get { return m_isUpg; }
        set
        {
            m_isUpg = value;
            if (value == true)
            {
                ChangeNormalBar();
                return;
            }
            ChangeDarkBar();
        }
    }

    bool                                m_isEquip;                          // 装備済みフラグ
    bool                                m_isUpg;                            // 強化素材として選択可能かどうか
    /// <summary>
    /// Cached from the element icon's enabled state once row info is filled in. SwitchStatusDetail
    /// uses it to restore that icon after hiding it.
    /// </summary>
    bool                                m_isElemant;                        // 属性武器かどうか

    #region NONSERIALIZE
    int m_Count;
    public int Count
    {
        get { return m_Count; }
    }
    #endregion

    #region CONST_SPRITE

    //背景のスプライト
    readonly string     NON_SELECT_SPRITE   = "select_bg_box00";
    readonly string     SELECT_SPRITE       = "select_bg_box01";

    //背景のカラー
    readonly Color32    NON_SELECT_COLOR    = new Color32(255, 255, 255, 255);
    readonly Color32    SELECT_COLOR        = new Color32(0x54, 0xFF, 0x00, 80);

    //各アイコンのスプライト
    //明るいアイコン
    readonly Color32    NORMAL_GREEN        = new Color32(0x35, 0xFF, 0x5E, 255);
    //暗いアイコン
    readonly Color32    DARK_GREEN          = new Color32(0x1A, 0x80, 0x2F, 255);
    //暗い赤アイコン
    readonly Color32    DARK_RED            = new Color32(0x80, 0x00, 0x00, 255);
    //明るい赤アイコン
    readonly Color32    NORMAL_RED          = new Color32(0xFF, 0x50, 0x50, 255);

    #endregion

    bool _isCase;

    #region COMMONPARTS
    protected ItemBarCommonParts CommonParts;
    #endregion

    #region UNITY
    /// <summary>
    /// Runs before any Item assignment, which matters because SetItemIcon and ChangeNormalBar both
    /// call into itemIcon, created here under itemIconRoot.
    /// </summary>
    void Awake()
    {
        m_NameLabel.text = string.Empty;

        CommonParts.GetRankIcon( m_RankRoot, m_SlashLabel);

        m_ElementIcon.enabled = false;

        // アイテムアイコンの生成
        itemIcon = ItemIcon.Create( itemIconRoot );
    }

    void Start()
    {
        // Assumes the row's grandparent carries a UIDraggablePanel.
        m_Panel = transform.parent.parent.gameObject.GetComponent<UIDraggablePanel>();

        Vector3     pos         = m_Panel.gameObject.transform.localPosition;
        // The limits are the panel's vertical center plus and minus half of clipRange.z. For
        // example, pos.y 100 and clipRange.y -50 give centerY 50, and with clipRange.z 400 the
        // limits are 250 and -150.
        float       centerY     = pos.y + m_Panel.panel.clipRange.y;

        m_PanelLimit.x          = centerY + m_Panel.panel.clipRange.z / 2f;
        m_PanelLimit.y          = centerY - m_Panel.panel.clipRange.z / 2f;
    }
    #endregion

    //共通表示
    void SetItemIcon()
    {
        var itemData = GlobalResources.GLOBAL_RESOURCES.itemData.find( m_Item.itemNo );

        // Case rows get a fixed icon path instead of the icon from item master data.
        if (_isCase)
        {
            itemIcon.SetIcon( "load_tex@itemico_" );
        }
        else
        {
            itemIcon.SetItemInfo( itemData );
        }
    }

    //分割表示
    void SetUniqueInfo()
    {
        // Text and gauge are cleared first so values from a previously shown item do not survive
        // when the row is reused.
        m_NameLabel.text = string.Empty;
        m_ParamLabel.text = string.Empty;
        m_CountLabel.text = string.Empty;
        m_ExpBar.sliderValue = 0.0f;

        // The row starts bright, and later steps can only darken it. For example, an equipped item
        // with upgExp 500 is darkened by the equip check and stays dark, even though m_isUpg ends
        // up true.
        ChangeNormalBar();

        EQUpgradeWindowManager window = EQUpgradeWindowManager.inst;

        ItemElement itemData = GlobalResources.GLOBAL_RESOURCES.itemData.find( m_Item.itemNo );

		//m_Countの決定
		m_Count = m_Item.itemCount;

		//m_isEquipの決定
		if(window.m_EquipUpgradeItemInfo.Contains(m_Item))
		{
			// An item counts as equipped when the window's m_EquipUpgradeItemInfo contains this
			// bag.
			m_isEquip = true;
			m_EMark.enabled = true;
			ChangeDarkBar();
		}
		else
		{
			m_isEquip = false;
			m_EMark.enabled = false;
		}

        //m_isUpgの決定
        if ( itemData.upgExp == 0 )
        {
            // An item with no upgrade experience cannot feed another item, so it is dimmed.
            m_isUpg = false;
            ChangeDarkBar();
        }
        else
        {
            m_isUpg = true;
        }

        CommonParts.SetInfoEx( m_Item );

        // 武器の場合
        if ( itemData.itemKind == 2 )
        {
            // Kind 2 reads the weapon detail stored in the window manager under the item's unique
            // number. That entry must already be present.
            ItemInfoWeaponResponsePacket weaponInfo = window.m_WeaponUniqueDict[m_Item.itemUniqueNo];
            SetWeaponUniqueInfo( ref m_Item, weaponInfo, false );
        }
        // 装備品の場合
        else if (( itemData.itemKind == 3 ) && ( itemData.itemsubKind != 42 ))
        {
            // Kind 3 uses the clothing detail, except subkind 42, which falls through to the
            // plain-name branch.
            ItemInfoClothingResponsePacket clothInfo = window.m_ClothUniqueDict[m_Item.itemUniqueNo];
            SetClothUniqueInfo( ref m_Item, clothInfo, false );
        }
        else
        {
            // Other kinds show only the master name, with no parameters or element icon.
            m_NameLabel.text = string.Format( "{0}", itemData.jpName );
            m_ElementIcon.enabled = false;
        }

        // Only kinds 1, 4 and 5 show a stack count. Other kinds keep the empty text set at the
        // top.
        if ( ( itemData.itemKind == 1 ) || ( itemData.itemKind == 4 ) || ( itemData.itemKind == 5 ) )
        {
            m_CountLabel.text = m_Count.ToString();
        }

        //属性武器か判定
        m_isElemant = m_ElementIcon.enabled;

		//経験値の設定
		m_ExpLabel.text = string.Format("Exp:{0}", itemData.upgExp);
    }

    /// <summary>
    /// The caller decides the equip state here, and it does not dim the row by itself. The final
    /// condition alone sets brightness and m_isUpg.
    /// </summary>
    public void SetWeapon(  InventoryListResponsePacket.Bag     item,
                            ItemInfoWeaponResponsePacket        weaponInfo,
                            bool                                isEquip,
                            bool                                isExpDisp )
    {
        //装備済みか、強化素材かのアイコン設定
        m_EMark.enabled = isEquip;

        m_isEquip   = isEquip;
        m_LockIcon.enabled = item.locked;
        CommonParts.SetInfoEx( item );

        // The returned percentage drives the material check below. For example, expRatio 40 with
        // inUpgradeCount 5, upgMaxLv 5 and isAstra false leaves the row dark.
        int expRatio = SetWeaponUniqueInfo( ref item, weaponInfo, isExpDisp );

        //個数ラベルはオフにしておく
        m_CountLabel.enabled = false;

        //属性武器かどうか
        m_isElemant = m_ElementIcon.enabled;

		// The count and exp labels are switched off rather than emptied. The reset methods in this
		// class change only their text, so they stay hidden until re-enabled through
		// ExpLabelEnable or SwitchStatusDetail.
		m_ExpLabel.enabled = false;

        //素材の場合設定
        if ( ( expRatio < 100 ) && ( item.itemElement.isAstra || ( weaponInfo.inUpgradeCount < item.itemElement.upgMaxLv ) ) )
        {
            ChangeNormalBar();
            m_isUpg = true;
        }
        else
        {
            ChangeDarkBar();
            m_isUpg = false;
        }
    }

    /// <summary>
    /// Stores the bag as m_Item and refreshes its icon. The callback fills in the name, element
    /// icon, parameter text and slot icons. Then the experience percentage is computed and shown on
    /// the gauge.
    /// </summary>
    int SetWeaponUniqueInfo(    ref InventoryListResponsePacket.Bag    item,
                                ItemInfoWeaponResponsePacket           weaponInfo,
                                bool isExpDisp )
    {
        byte arousal_count = 0;
        int expRatio = 0;
        m_Item = item;
        SetItemIcon();

        CommonUtil.GetWeaponUniqueInfo( m_Item, weaponInfo, 
            ( CommonUtilBase.WeaponUniqueInfos arg1 )=>
            {
                m_NameLabel.text = arg1.name;

                if ( arg1.ElementIconPath != string.Empty )
                {
                    m_ElementIcon.enabled = true;
                    m_ElementIcon.spriteName = arg1.ElementIconPath;
                }
                else
                {
                    m_ElementIcon.enabled = false;
                }

                m_ParamLabel.text = arg1.param ;

                CommonParts.SetSlotIcon( arg1 ) ;
            },true);

        // A null arousal count is treated as 0.
        if (item.arousal_count != null) 
        {
            arousal_count = item.arousal_count.Value;
        }
        expRatio = EQUpgradeWindowManager.GetExpRatio( weaponInfo.inUpgradeCount, weaponInfo.Exp, item.itemElement ,arousal_count);

        if (isExpDisp)
        {
            // The suffix goes after the callback's name. For example, "Sword" at 75 becomes "Sword
            // (EXP:75%)".
            m_NameLabel.text = m_NameLabel.text + "   (EXP:" + expRatio + "%)";
        }

		// Float division maps the percentage onto the slider's 0 to 1 range, so 75 gives 0.75.
		m_ExpBar.sliderValue = (expRatio/100f);

        return expRatio;
    }

    /// <summary>
    /// Same flow as SetWeapon, using the clothing detail packet and the same material condition.
    /// </summary>
    public void SetCloth( InventoryListResponsePacket.Bag item, ItemInfoClothingResponsePacket clothInfo, bool isEquip, bool isExpDisp )
    {
        //装備済みか、強化素材かのアイコン設定
        m_EMark.enabled = isEquip;
        m_isEquip   = isEquip;
        m_LockIcon.enabled = item.locked;
        CommonParts.SetInfoEx( item );

        int expRatio = SetClothUniqueInfo( ref item, clothInfo, isExpDisp );

        //個数ラベルはオフにしておく
        m_CountLabel.enabled = false;

        //属性武器かどうか
        m_isElemant = m_ElementIcon.enabled;

		m_ExpLabel.enabled = false;

        //素材の場合設定
        if ( ( expRatio < 100 ) && ( item.itemElement.isAstra || ( clothInfo.inUpgradeCount < item.itemElement.upgMaxLv ) ) )
        {
            ChangeNormalBar();
            m_isUpg = true;
        }
        else
        {
            ChangeDarkBar();
            m_isUpg = false;
        }
    }

    /// <summary>
    /// Mirrors SetWeaponUniqueInfo for clothing, returning the percentage shown on the gauge.
    /// </summary>
    int SetClothUniqueInfo( ref InventoryListResponsePacket.Bag item, ItemInfoClothingResponsePacket clothInfo, bool isExpDisp )
    {
        byte arousal_count = 0;
        int expRatio = 0;
        m_Item = item;
        SetItemIcon();

        CommonUtil.GetClothUniqueInfo( m_Item, clothInfo, 
            ( CommonUtilBase.ClothUniqueInfos arg1 )=>
            {
                m_NameLabel.text = arg1.name;

                if ( arg1.ElementIconPath != string.Empty )
                {
                    m_ElementIcon.enabled = true;
                    m_ElementIcon.spriteName = arg1.ElementIconPath;
                }
                else
                {
                    m_ElementIcon.enabled = false;
                }

                m_ParamLabel.text = arg1.param ;

                CommonParts.SetSlotIcon( arg1 ) ;
            },true);

        if (item.arousal_count != null) 
        {
            arousal_count = item.arousal_count.Value;
        }
        expRatio = EQUpgradeWindowManager.GetExpRatio( clothInfo.inUpgradeCount, clothInfo.Exp, item.itemElement ,arousal_count);

        if (isExpDisp)
        {
            m_NameLabel.text = m_NameLabel.text + "   (EXP:" + expRatio + "%)";
        }

		m_ExpBar.sliderValue = (expRatio/100f);

        return expRatio;
    }

    #region COLOR
    /// <summary>
    /// Sets the background color to white without touching its sprite, so it overwrites any
    /// highlight color set by SelectState. It also restores the bright red equip mark and marks the
    /// row selectable.
    /// </summary>
    public void ChangeNormalBar()
    {
        m_Back.color = Color.white;

        m_NameLabel.color = Color.white;
        itemIcon.SetColor( Color.white );
        m_ParamLabel.color = Color.white;
        m_CountLabel.color = Color.white;

        m_ExpLabel.color = Color.white ;

        m_ExpIcon.color = NORMAL_GREEN;

        m_ElementIcon.color = Color.white;

        RankIconsColorChange( Color.white );

        m_EMark.color = NORMAL_RED;

        m_LockIcon.color = Color.white;

        isEnableSelect = true;
    }

    /// <summary>
    /// The equip mark keeps its current color. Every other element turns gray, with the gauge dark
    /// green.
    /// </summary>
    void ChangeDarkBar()
    {
        m_Back.color = Color.black;

        m_NameLabel.color = Color.gray;
        itemIcon.SetColor( Color.gray );
        m_ParamLabel.color = Color.gray;
        m_CountLabel.color = Color.gray;

        m_ExpLabel.color = Color.gray;

        m_ExpIcon.color = DARK_GREEN;

        m_ElementIcon.color = Color.gray;

        RankIconsColorChange( Color.gray );

        m_LockIcon.color = Color.gray;

        isEnableSelect = false;
    }
    #endregion

    #region STATE_CONTROLL

    public void EnableSelect()
    {
        ChangeNormalBar();

        m_DisableSelectLabel.enabled = false;
    }

    /// <summary>
    /// The reason text stays in the label after EnableSelect, which only hides it.
    /// </summary>
    public void DisableSelect(string reason)
    {
        ChangeDarkBar();

        m_DisableSelectLabel.enabled = true;
        m_DisableSelectLabel.text = reason;

        m_DisableSelectLabel.color = Color.cyan;
    }

    public void SwitchStatusDetail( bool isViewStatus )
    {
        // Rows with no parameter text, such as plain items, keep the rank and exp view whichever
        // way this is toggled.
        if ( string.IsNullOrEmpty( m_ParamLabel.text ) )
        {
            return;
        }

        m_ParamLabel.enabled = isViewStatus;
        m_RankRoot.gameObject.SetActive( !isViewStatus );
        m_ExpLabel.enabled = !isViewStatus;
        // With the status view hidden, the element icon comes back only for rows whose m_isElemant
        // was true.
        m_ElementIcon.enabled = m_isElemant & !isViewStatus;
    }

    void RankIconsColorChange( Color32 color )
    {
        CommonParts.ChangeColor( color );
    }
    #endregion

    public void SetText( string text )
    {
        m_NameLabel.text = text;
    }

    public void NotExist( string str )
    {
        // ChangeNormalBar sets isEnableSelect to true, so the false assignment further down must
        // come after it. Disabling the collider stops the empty row from receiving clicks.
        ChangeNormalBar();
        m_ElementIcon.enabled = false;
        m_DisableSelectLabel.enabled = true;
        m_DisableSelectLabel.color = Color.white;
        m_DisableSelectLabel.text = str;
        m_NameLabel.text = string.Empty;
        m_ParamLabel.text = string.Empty;
        m_CountLabel.text = string.Empty;
        m_ExpLabel.text = string.Empty;
        m_ExpBar.sliderValue = 0.0f;
        m_EMark.enabled = false;
        m_Item.itemNo = 0;

        CommonParts.Reset();

        m_LockIcon.enabled = false;

        m_collider.enabled = false;

        isEnableSelect = false;

        itemIcon.NonItemState() ;
    }

    /// <summary>
    /// Clears the row like NotExist, but keeps the collider on, hides the message label and leaves
    /// the row selectable.
    /// </summary>
    public void NormalBar()
    {
        ChangeNormalBar();
        m_ElementIcon.enabled = false;
        m_DisableSelectLabel.enabled = false;
        m_DisableSelectLabel.color = Color.white;
        m_NameLabel.text = string.Empty;
        m_ParamLabel.text = string.Empty;
        m_CountLabel.text = string.Empty;
        m_ExpLabel.text = string.Empty;
        m_ExpBar.sliderValue = 0.0f;
        m_EMark.enabled = false;
        m_Item.itemNo = 0;

        itemIcon.NormalState() ;

        CommonParts.Reset();

        m_LockIcon.enabled = false;

        m_collider.enabled = true;

        isEnableSelect = true;
    }

    #region BACKCOLOR
    /// <summary>
    /// Later calls to ChangeNormalBar or ChangeDarkBar replace this color but keep the sprite.
    /// </summary>
    public void SelectState()
    {
        m_Back.spriteName = SELECT_SPRITE;
        m_Back.color = SELECT_COLOR;
    }

    public void NonSelectState()
    {
        m_Back.spriteName = NON_SELECT_SPRITE;
        m_Back.color = NON_SELECT_COLOR;
    }
    #endregion
}
