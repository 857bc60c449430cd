/*
 * A NGUI item row that shows an item's name, correction text, count, element sprite, rank and slot
 * parts, and icon. Awake hands the rank grid and slash label to CommonParts and creates the
 * ItemIcon under m_ItemIconRoot, so every member that touches the icon works only after Awake.
 * Most setters call Reset first, which clears the labels, CommonParts and the element sprite. The
 * data can come from a master ItemElement, an inventory Bag entry, a unique weapon or clothing
 * lookup, or a description record, and shop-coin and gacha-ticket entries fill empty slots.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DispItemBarBase : MonoBehaviour
{
    private const string NML_ITEM_WAKU = "waku";                // アイテム枠通常時の画像名
    private const string BLUE_ITEM_WAKU = "waku_blue";           // アイテム枠青の時の画像名

    /// <summary>
    /// 職業画像
    /// </summary>
    public static string[] RaceIconPash =
    {
        ""
        , StringTable.StringTableGetValue("ItemRaceSoltier")
        , StringTable.StringTableGetValue("ItemRaceMage")
        , StringTable.StringTableGetValue("ItemRacePriest")
        , StringTable.StringTableGetValue("ItemRaceRogue")
        , StringTable.StringTableGetValue("ItemRaceSage")
        , StringTable.StringTableGetValue("ItemRaceRural")
        , StringTable.StringTableGetValue("ItemRaceMerchant")
        , StringTable.StringTableGetValue("ItemRaceCleric")
    };

    /// <summary>Names of the rank root's children: star icons, slot icons and the arousal icon.</summary>
    public const string STAR_ICON = "Star";
    public const string SLOT_ICON = "Slot";
    public const string AROSAL_ICON = "Arosal";

    private const string FILL_SLOT_ICON = "Jewel_yellow";       // 穴がある防具のスロット部分（穴あり）
    private const string EMPTY_SLOT_ICON = "Jewel_space";       // 穴がある防具のスロット部分（穴なし）

    [SerializeField]
    protected UILabel     m_NameLabel;   // 武器やアイテム名

    public UILabel NameLabel
    {
        get { return m_NameLabel; }
        set { m_NameLabel = value; }
    }

    [SerializeField]
    private UILabel       m_ItemCount;   // 武器やアイテムの持ち数
    [SerializeField]
    private UIGrid m_RankRoot;     // ランクを表す画像を生成するのに使用する親オブジェクト
    [SerializeField]
    private UILabel m_ParamLabel;     // 補正値
    [SerializeField]
    private UILabel       m_SlashLabel;     // 属性アイコンの間に入るスラッシュ
    [SerializeField]
    private UISprite m_BackSprite;      // アイテムの枠
    [SerializeField]
    private UISprite m_ElementIcon;     // 属性画像

    [SerializeField]
    private GameObject m_ItemIconRoot;     // 武器やアイテムのアイコンの親オブジェクト

    /// <summary>
    /// Created in Awake and null before it; IconSprite, IconWaku and every icon setter below read
    /// it without a null check.
    /// </summary>
    private ItemIcon m_ItemIcon;
    public UISprite IconSprite
    {
        get
        {
            return m_ItemIcon.itemSprite;
        }
        set
        {
            m_ItemIcon.itemSprite = value;
        }
    }
    public UISprite IconWaku
    {
        get
        {
            return m_ItemIcon.frameSprite;
        }
        set
        {
            m_ItemIcon.frameSprite = value;
        }
    }
    public UILabel ItemCountLabel
    {
        get
        {
            return m_ItemCount;
        }
        set
        {
            m_ItemCount = value;
        }
    }

    public UILabel ParamLabel
    {
        get
        {
            return this.m_ParamLabel;
        }
        set
        {
            this.m_ParamLabel = value;
        }
    }

    /// <summary>
    /// ランクアイコンの親GO
    /// </summary>
    public UIGrid RankIconRoot
    {
        get
        {
            return m_RankRoot;
        }

        set
        {
            m_RankRoot = value;
        }
    }

    /// <summary>
    /// 属性アイコン
    /// </summary>
    public UISprite ElementIcon
    {
        get
        {
            return m_ElementIcon;
        }

        set
        {
            m_ElementIcon = value;
        }
    }

    /// <summary>
    /// 属性アイコンのパス
    /// </summary>
    public string ElementIconPath
    {
        // The setter stores the sprite name before it decides visibility, so an empty name hides
        // the sprite but still leaves it stored; a null value is not equal to "" and so enables
        // the sprite.
        get { return m_ElementIcon.spriteName; }
        set
        {
            m_ElementIcon.spriteName = value;
            if (value == "")
            {
                m_ElementIcon.enabled = false;
            }
            else
            {
                m_ElementIcon.enabled = true;
            }
        }
    }

    public ItemBarCommonParts CommonParts;

    /// <summary>
    /// CommonParts is not null-checked, so it must be assigned in the inspector; m_ElementIcon is
    /// optional and stays hidden until a setter supplies a sprite.
    /// </summary>
    void Awake()
    {
        CommonParts.GetRankIcon(RankIconRoot, m_SlashLabel);
        if (m_ElementIcon != null)
        {
            m_ElementIcon.enabled = false;
        }

        m_ItemIcon = ItemIcon.Create(m_ItemIconRoot.transform);
    }

    /// <summary>
    /// 未装備を詰める
    /// </summary>
    public void ItemNone()
    {
        // Clears the labels and CommonParts, hides the element sprite, and shows the frame-only
        // look: item_atlas1 with an empty item sprite and the normal "waku" frame.
        ParamLabel.text = string.Empty;
        NameLabel.text = StringTable.GetStringTable(StringTable.TableData.EmptyItem);
        ItemCountLabel.text = string.Empty;
        CommonParts.Reset();

        if (m_ElementIcon != null)
        {
            m_ElementIcon.enabled = false;
        }

        IconSprite.atlas = AtlasResources.inst.item_atlas1;
        IconWaku.atlas = AtlasResources.inst.item_atlas1;
        IconSprite.spriteName = string.Empty;
        IconWaku.spriteName = DispItemBarBase.NML_ITEM_WAKU;
        if (m_ElementIcon != null)
        {
            m_ElementIcon.enabled = false;
        }
    }

    /// <summary>
    /// アイテム情報を設定
    /// </summary>
    /// <param name="item">設定するアイテム情報</param>
    public void SetItemInfo(InventoryListResponsePacket.Bag item)
    {
        // Looks up the master element by itemNo and passes the bag on, so CommonParts takes the
        // SetInfoEx path. The count label is written afterwards because the overload clears it as
        // its last step; a bag with itemCount 3 ends with the label "3".
        var ele = GlobalResources.GLOBAL_RESOURCES.itemData.find(item.itemNo);
        SetItemInfo(ele, item);
        ItemCountLabel.text = item.itemCount.ToString();
    }

    /// <summary>
    /// アイテム情報を設定
    /// </summary>
    /// <param name="ele">設定するアイテム情報</param>
    public void SetItemInfo(ItemElement ele, InventoryListResponsePacket.Bag? item = null, bool enable_pet_special = false)
    {
        // Clears the state left by any earlier item, because this bar can be reused for different
        // entries.
        Reset();

        // A bag entry drives CommonParts from the owned instance. Without one, only the master
        // data and enable_pet_special are used.
        if (item.HasValue)
        {
            CommonParts.SetInfoEx(item.Value);
        }
        else
        {
            CommonParts.SetInfo(ele, enable_pet_special);
        }

        m_ItemIcon.SetItemInfo(ele);
        this.NameLabel.text = ele.jpName;

        // 装備の補正値
        if (ele.isWeapon)
        {
            ParamLabel.text = string.Empty;
            ParamLabel.text += CommonUtil.GetWeaponParamText(null, ele);
        }
        else if (ele.isArmor)
        {
            ParamLabel.text = string.Empty;

            if (!ele.isAccessory)
            {
                ParamLabel.text += CommonUtil.GetClothParamText(null, ele);
            }
        }
        else if (ele.isAvatar)
        {
            ParamLabel.text = string.Empty;
        }
        else
        {
            ParamLabel.text = string.Empty;
        }

        // The count is cleared for every caller; the Bag overload above writes it back.
        ItemCountLabel.text = string.Empty;
    }

    /// <summary>
    /// ユニークな武器の時こっちのセッターを呼びましょう
    /// </summary>
    /// <param name="item"></param>
    /// <param name="wepPacket"></param>
    public virtual void SetWeaponUniInfo(InventoryListResponsePacket.Bag item, ItemInfoWeaponResponsePacket wepPacket)
    {
        // Does not call Reset, so the previous contents stay visible until the callback applies
        // the name, parameter text, slot icons and element sprite. An empty ElementIconPath hides
        // the sprite, and any other value enables it with that name.
        CommonUtil.GetWeaponUniqueInfo(item, wepPacket, (arg1) =>
        {
            NameLabel.text = arg1.name;
            ParamLabel.text = arg1.param;
            CommonParts.SetSlotIcon(arg1);

            if (arg1.ElementIconPath == "")
            {
                ElementIcon.enabled = false;
            }
            else
            {
                ElementIcon.enabled = true;
                ElementIcon.spriteName = arg1.ElementIconPath;
            }
        }, true);
    }
    /// <summary>
    /// Coroutine form of the same lookup. It does nothing unless it is started with StartCoroutine
    /// and only finishes when the yielded lookup completes.
    /// </summary>
    public IEnumerator SetWeaponUniInfo(InventoryListResponsePacket.Bag item)
    {
        yield return CommonUtil.GetWeaponUniqueInfo(item, (arg1) =>
        {
            NameLabel.text = arg1.name;
            ParamLabel.text = arg1.param;
            CommonParts.SetSlotIcon(arg1);
            if (arg1.ElementIconPath == "")
            {
                ElementIcon.enabled = false;
            }
            else
            {
                ElementIcon.enabled = true;
                ElementIcon.spriteName = arg1.ElementIconPath;
            }
        });
    }

	/// <summary>
	/// ユニークな服の時こっちのセッターを呼びましょう
	/// </summary>
	/// <param name="item"></param>
	/// <param name="clothPacket"></param>
	public virtual void SetClothUniInfo(InventoryListResponsePacket.Bag item,ItemInfoClothingResponsePacket clothPacket)
    {
        // The sprite is enabled first and then disabled again when the path is empty, which gives
        // the same visible result as the weapon version.
        CommonUtil.GetClothUniqueInfo(item, clothPacket, (arg1) =>
        {
            NameLabel.text = arg1.name;
            ParamLabel.text = arg1.param;
            CommonParts.SetSlotIcon(arg1);
            ElementIcon.enabled = true;
            if (arg1.ElementIconPath == "")
            {
                ElementIcon.enabled = false;
            }
            else
            {
                ElementIcon.spriteName = arg1.ElementIconPath;
            }
        }, true);
    }
	public IEnumerator SetClothUniInfo(InventoryListResponsePacket.Bag item)
	{
		yield return CommonUtil.GetClothUniqueInfo(item, (arg1) =>
		{
			NameLabel.text = arg1.name;
			ParamLabel.text = arg1.param;
			CommonParts.SetSlotIcon(arg1);
			ElementIcon.enabled = true;
			if (arg1.ElementIconPath == "")
			{
				ElementIcon.enabled = false;
			}
			else
			{
				ElementIcon.spriteName = arg1.ElementIconPath;
			}
		});
	}

    /// <summary>
    /// 説明文とかで使用するときだけ呼ぶそっち用
    /// </summary>
    /// <param name="info"></param>
    public void SetItemDescInfo(ItemDescription.ItemDescInfo info, ItemElement ele)
    {
        // For accessories, info.param is blanked before it is shown, so they display no correction
        // text, as in SetItemInfo. A null ele skips that check and hides the item icon.
        NameLabel.text = info.name;

        if (ele != null)
        {
            // 補正値
            if (ele.isAccessory)
            {
                info.param = string.Empty;
            }
        }

        ParamLabel.text = info.param;

        if (ele != null)
        {
            m_ItemIcon.SetIconEnable(true);
            m_ItemIcon.SetItemInfo(ele);
        }
        else
        {
            m_ItemIcon.SetIconEnable(false);
        }

        // The element check below uses IsNullOrEmpty, so a null attIconName hides the sprite here,
        // unlike in ElementIconPath.
        CommonParts.SetDescription(info);

        // 属性
        if (string.IsNullOrEmpty(info.attIconName))
        {
            ElementIcon.enabled = false;
        }
        else
        {
            ElementIcon.enabled = true;
            m_ElementIcon.spriteName = info.attIconName;
        }
    }

    /// <summary>
    /// Leaves the item icon untouched. Callers that need a different image set it themselves
    /// afterwards, as the shop and gacha setters do.
    /// </summary>
    void Reset()
    {
        NameLabel.text = string.Empty;
        ParamLabel.text = string.Empty;
        ItemCountLabel.text = string.Empty;

        CommonParts.Reset();

        if (m_ElementIcon != null)
        {
            m_ElementIcon.enabled = false;
        }
    }

    /// <summary>
    /// ショップの空きを埋める時
    /// </summary>
    /// <param name="num">消費コイン数</param>
    public void SetShopCoinInfo(int num)
    {
        // Fills a shop slot: the name comes from the GetCoin table entry, num is shown as the
        // count (for example 50 shows "50"), and the icon switches to the magic-stone image.
        Reset();

        NameLabel.text = StringTable.GetStringTable(StringTable.TableData.GetCoin);
        ItemCountLabel.text = num.ToString();

        m_ItemIcon.SetMagicStone();
    }

    /// <summary>
    /// ガシャの空きを埋める時
    /// </summary>
    /// <param name="num">消費チケット数</param>
    public void SetGachaTicketInfo(int num)
    {
        // Same pattern for gacha: the GetGachaTicket text, the ticket count and the ticket icon.
        Reset();

        NameLabel.text = StringTable.GetStringTable(StringTable.TableData.GetGachaTicket);
        ItemCountLabel.text = num.ToString();

        m_ItemIcon.SetGachaTicket();
    }

    /// <summary>
    /// アイテムの画像設定
    /// </summary>
    public void SetItemIcon(ItemElement item)
    {
        // Changes only the icon; the labels and CommonParts keep whatever was set before.
        m_ItemIcon.SetItemInfo(item);
    }

    public void SetItemIconEnable(bool isEnable)
    {
        m_ItemIcon.SetIconEnable(isEnable);
    }

    public void SetItemIconPath(string path)
    {
        // The path is passed to ItemIcon.SetIcon unchanged, and no label or part is updated.
        m_ItemIcon.SetIcon(path);
    }
}
