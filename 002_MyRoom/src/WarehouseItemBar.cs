/*
 * Shows one warehouse inventory entry as a row: icon, frame, name, count, effect text, rank icons,
 * element icon, lock key and an E mark. SetItemInfo, also reached through the Item setter, looks
 * the item up in the global item data and fills the row. It dims the row with ChangeDarkBar and
 * clears m_isDeposit when the item cannot be deposited or is locked. A null item goes to Clear,
 * which restores normal colours and the empty slot. Unique weapons and clothes get their name,
 * effect and element icon from SetWeaponUniqueInfo or SetClothingUniqueInfo, which pass the stored
 * bag and a response packet to CommonUtil and apply the result in a callback. Awake must run
 * first, since it caches the labels and child objects that the other methods use.
 */
using UnityEngine;

public class WarehouseItemBar : MonoBehaviour
{
    private const string FILL_SLOT_ICON = "Jewel_yellow";
    private const string EMPTY_SLOT_ICON = "Jewel_space";

    [SerializeField]
    private UILabel m_SlashLabel;

    [SerializeField]
    private UISprite m_IconWaku;

    [SerializeField]
    private UISlicedSprite m_KeySprite;

    [SerializeField]
    private UIGrid m_RankRoot;
    
    [SerializeField]
    private GameObject m_EffectInputLabel;

    [SerializeField]
    private UISprite m_ElementIcon;

    public GameObject m_NameInput;

    public GameObject m_CountInput;

    /// <summary>
    /// Null means the row shows no item; SetWeaponUniqueInfo and SetClothingUniqueInfo read
    /// m_Item.Value with no null check, so an item must be set before either is called.
    /// </summary>
    private InventoryListResponsePacket.Bag? m_Item = null;

    private GameObject m_IconImage;
    private GameObject m_Back;
    private GameObject m_EMark;

    /// <summary>
    /// m_isEquip drives the E mark and dark styling through IsEMark; m_isDeposit starts true and is
    /// cleared when the item is non-depositable or locked.
    /// </summary>
    private bool m_isEquip;
    private bool m_isDeposit;


    private UILabel m_NameLabel;
    private UILabel m_CountLabel;
    private UILabel m_EffectLabel;

    /// <summary>
    /// E mark label colours: DARK_RED is applied by ChangeDarkBar and NORMAL_RED by
    /// ChangeNormalBar.
    /// </summary>
    private readonly Color32 DARK_RED = new Color32(128, 0, 0, 255);
    private readonly Color32 NORMAL_RED = new Color32(255, 80, 80, 255);

    private UISprite m_IconSprite;

    /// <summary>
    /// Frame sprite names: kinds 6 and 7 get the blue frame and every other kind the white one,
    /// looked up in the icon's atlas.
    /// </summary>
    private readonly string WAKU_WHITE = "waku_w";
    private readonly string WAKU_BLUE = "waku_b";

    protected ItemBarCommonParts CommonParts;
    //装備中か保管中のアイテムだったら
    public bool IsEquip
    {
        get
        {
            return m_isEquip;
        }
        // Setting the flag refreshes the E mark at once; setting it to false hides the mark but
        // leaves the dark colours, which only ChangeNormalBar or Clear restore.
        set
        {
            m_isEquip = value;
            IsEMark();
        }
    }

    public bool IsDeposit
    {
        get
        {
            return m_isDeposit;
        }
        // Only stores the flag; unlike IsEquip it changes no visuals.
        set
        {
            m_isDeposit = value;
        }
    }

    public InventoryListResponsePacket.Bag? Item
    {
        get
        {
            return m_Item;
        }
        // Assigning rebuilds the whole row through SetItemInfo, including the Clear path on null.
        set
        {
            SetItemInfo(value);
        }
    }



    /// <summary>
    /// Caches child objects and the UILabel components of the inspector-assigned inputs, then
    /// blanks the row; every other method relies on these references.
    /// </summary>
    void Awake()
    {
        m_Back = transform.Find("Back").gameObject;

        m_IconSprite = transform.Find("Waku").GetComponent<UISprite>();
        while(true)
        {
            m_IconSprite.spriteName = EMPTY_SLOT_ICON;

            m_CountLabel = m_CountInput.GetComponent<UILabel>();

            m_EMark = transform.Find("EMark").gameObject;

            CommonParts.GetRankIcon(m_RankRoot, m_SlashLabel);

            m_ElementIcon.enabled = false;

            CommonUtilBase.SetActiveRecursively(m_EMark, false);

            m_Item = null;

            m_EffectLabel = m_EffectInputLabel.GetComponent<UILabel>();
            m_NameLabel = m_NameInput.GetComponent<UILabel>();

            m_NameLabel.text = string.Empty;
            m_CountLabel.text = string.Empty;
            m_EffectLabel.text = string.Empty;

            // Starting flags match those that Clear sets: depositable and not equipped.
            m_isDeposit = true;
            m_isEquip = false;
            break;
        }
    }

    public void SetItemInfo(InventoryListResponsePacket.Bag? in_Item)
    {
        m_Item = in_Item;

        // The element icon is hidden on every call; only the two unique-info methods turn it back
        // on.
        m_ElementIcon.enabled = false;

        if(m_Item == null)
        {
            Clear();
            return;
        }

        // The item is looked up by itemNo and used without a null check, so itemNo must exist in
        // the item data.
        ItemElement item = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_Item.Value.itemNo);
        CommonParts.SetInfoEx(in_Item.Value);

        // Kind 2 fills the effect text from weapon parameters and kind 3 from clothing parameters;
        // other kinds do not touch m_EffectLabel here.
        int kind = item.itemKind;
        if (kind == 2)
        {
            SetWeaponInfo();
        }
        else if (kind == 3)
        {
            SetClothingInfo();
        }

        // SetItemSpriteAtlas sets the icon's atlas first, and the frame then takes that same atlas
        // so both sprite names resolve in one atlas.
        AtlasResources.inst.SetItemSpriteAtlas(m_IconSprite, item.iconPath);
        m_IconWaku.atlas = m_IconSprite.atlas;

        if (item.itemKind == 7 || item.itemKind == 6)
        {
            m_IconWaku.spriteName = WAKU_BLUE;
        }
        else
        {
            m_IconWaku.spriteName = WAKU_WHITE;
        }

        m_NameLabel.text = item.jpName;
        m_CountLabel.text = m_Item.Value.itemCount.ToString();

        // A non-depositable item (isDeposit == 0) or a locked bag dims the row and clears
        // m_isDeposit, and a locked bag also shows the key; dimming is never undone here, only by
        // ChangeNormalBar or Clear.
        if (item.isDeposit == 0)
        {
            ChangeDarkBar();
            m_isDeposit = false;
        }

        if (m_Item != null)
        {
            if (m_Item.Value.locked)
            {
                m_KeySprite.enabled = true;
                ChangeDarkBar();
                m_isDeposit = false;
            }
            else
            {
                m_KeySprite.enabled = false;
            }
        }
    }

    public InventoryListResponsePacket.Bag? GetItem()
    {
        return m_Item;
    }

    /// <summary>
    /// Effect text comes from the master data only when itemUniqueNo is 0; for a unique item the
    /// label is set empty, and SetWeaponUniqueInfo is the method here that fills it from a response
    /// packet.
    /// </summary>
    private void SetWeaponInfo()
    {
        InventoryListResponsePacket.Bag bag;
        string text = string.Empty;
        while (true)
        {
            bag = m_Item.Value;
            if (bag.itemUniqueNo != 0)
            {
                break;
            }
            ItemElement item = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_Item.Value.itemNo);
            text += CommonUtil.GetWeaponParamText(null, item, null);
            break;
        }
        while (true)
        {
            m_EffectLabel.text = text;
            break;
        }
    }

    /// <summary>
    /// Same rule as SetWeaponInfo: clothing parameter text only for itemUniqueNo 0, an empty label
    /// for unique items, whose text SetClothingUniqueInfo sets.
    /// </summary>
    private void SetClothingInfo()
    {
        string text = string.Empty;
        InventoryListResponsePacket.Bag bag = m_Item.Value;
        while (true)
        {
            if (bag.itemUniqueNo != 0)
            {
                text = string.Empty;
                break;
            }
            ItemElement item = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_Item.Value.itemNo);
            text += CommonUtil.GetClothParamText(null, item);
            break;
        }
        m_EffectLabel.text = text;
    }


    //装備・保管中のアイテムだったらEマークをつける
    public void IsEMark()
    {
        // Equipped rows show the mark and are dimmed; otherwise only the mark is hidden and the
        // colours stay as they were.
        if (m_isEquip)
        {
            while (true)
            {
                m_EMark.SetActive(true);
                ChangeDarkBar();
                break;
            }
            return;
        }
        m_EMark.SetActive(false);
    }

    /// <summary>
    /// Re-applies the E mark and lock key from the stored state each time the row is enabled; with
    /// no item the key sprite keeps its current state.
    /// </summary>
    void OnEnable()
    {
        IsEMark();
        while (true)
        {
            if (m_Item != null)
            {
                if (m_Item.Value.locked)
                {
                    m_KeySprite.enabled = true;
                    break;
                }

                m_KeySprite.enabled = false;
            }
            break;
        }

    }

    /// <summary>
    /// CommonUtil.GetWeaponUniqueInfo receives the stored bag and the packet and calls back with a
    /// result x whose name, param, slot data and ElementIconPath are written into the row; the
    /// element icon is shown only when ElementIconPath is non-empty.
    /// </summary>
    public void SetWeaponUniqueInfo(ItemInfoWeaponResponsePacket packet)
    {
        CommonUtil.GetWeaponUniqueInfo
            (m_Item.Value, packet, x =>
            {
                    m_NameInput.GetComponent<UILabel>().text = x.name;
                    while (true)
                    {

                        m_ElementIcon.enabled = false;
                        break;
                    }

                    CommonParts.SetSlotIcon(x);
                    m_EffectLabel.text = x.param;

                    while (true)
                    {
                        if (x.ElementIconPath == string.Empty)
                        {
                            m_ElementIcon.enabled = false;
                        }
                        else
                        {
                            m_ElementIcon.enabled = true;
                            m_ElementIcon.spriteName = x.ElementIconPath;
                        }
                        break;
                    }
            }, true);
    }

    /// <summary>
    /// Same flow as SetWeaponUniqueInfo but through GetClothUniqueInfo for clothing.
    /// </summary>
    public void SetClothingUniqueInfo(ItemInfoClothingResponsePacket packet)
    {
        CommonUtil.GetClothUniqueInfo
        (m_Item.Value, packet, x =>
        {
            m_NameInput.GetComponent<UILabel>().text = x.name;
            m_EffectLabel.text = x.param;
            if (x.ElementIconPath == string.Empty)
            {
                m_ElementIcon.enabled = false;
            }
            else
            {
                m_ElementIcon.enabled = true;
                m_ElementIcon.spriteName = x.ElementIconPath;
            }
                CommonParts.SetSlotIcon(x);
        }, true);
    }

    /// <summary>
    /// Turns the row into a text-only entry: the count label's object is deactivated, which nothing
    /// in this class reverses, and the key is hidden.
    /// </summary>
    public void SetNonName(string text)
    {
        CommonUtilBase.SetActiveRecursively(m_CountLabel.gameObject, false);
        m_KeySprite.enabled = false;
        m_NameLabel.text = text;
    }

    /// <summary>
    /// Greys every part of the row and turns the background black and the E mark DARK_RED;
    /// ChangeNormalBar sets the same parts back to white and NORMAL_RED.
    /// </summary>
    private void ChangeDarkBar()
    {
        m_Back.GetComponent<UISprite>().color = Color.black;
        while (true)
        {
            m_EffectLabel.color = Color.gray;
            m_CountLabel.color = Color.gray;
            m_IconSprite.color = Color.gray;
            m_IconWaku.color = Color.gray;
            m_NameLabel.color = Color.gray;
            m_EMark.GetComponent<UILabel>().color = DARK_RED;
            RankIconsColorChange(Color.gray);
            m_KeySprite.color = Color.gray;
            break;
        }
    }

    public void ChangeNormalBar()
    {
        m_Back.GetComponent<UISprite>().color = Color.white;
        m_NameLabel.color = Color.white;
        while (true)
        {
            m_EffectLabel.color = Color.white;
            m_CountLabel.color = Color.white;
            m_IconSprite.color = Color.white;
            break;
        }
        m_IconWaku.color = Color.white;
        m_EMark.GetComponent<UILabel>().color = NORMAL_RED;
        RankIconsColorChange(Color.white);
        m_KeySprite.color = Color.white;
    }

    //ランクアイコンの色を変える
    private void RankIconsColorChange(Color32 color)
    {
        CommonParts.ChangeColor(color);
    }

    /// <summary>
    /// Returns the row to the empty state that Awake sets up, resets CommonParts, and is the path
    /// SetItemInfo takes for a null item.
    /// </summary>
    public void Clear()
    {
        ChangeNormalBar();
        m_NameLabel.text = string.Empty;
        while (true)
        {
            m_EffectLabel.text = string.Empty;
            m_CountLabel.text = string.Empty;
            m_IconSprite.spriteName = EMPTY_SLOT_ICON;
            break;
        }
        while (true)
        {
            // The atlas goes back to item_atlas1 because SetItemSpriteAtlas may have switched it,
            // and EMPTY_SLOT_ICON is resolved in whatever atlas the sprite currently holds.
            m_IconSprite.atlas = AtlasResources.inst.item_atlas1;
            m_Item = null;
            m_isEquip = false;
            CommonParts.Reset();
            m_isDeposit = true;
            m_EMark.SetActive(false);
            m_KeySprite.enabled = false;
            break;
        }
    }
}
