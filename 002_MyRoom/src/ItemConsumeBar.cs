/*
 * A Unity list row that shows one inventory stack: icon and frame, name, counts, parameters,
 * element icon, and the lock and equipped marks, plus selected and dimmed looks. ItemConsumeInfo
 * carries the stack, its inventory, a preview work amount and an equipped flag. Assigning MetaData
 * stores that info and raises a flag, and LateUpdate then redraws once through
 * SetInfo(ItemConsumeInfo). SetInfo(InventoryType, Bag) calls Reset, then builds the info from a
 * raw bag. SetInfoEx is a coroutine that draws the same way, then overlays armor or weapon details
 * that a callback delivers.
 */
using UnityEngine;
using System.Collections;

// アイテムコンシュームバー用のインベントリ情報
public struct ItemConsumeInfo {
    /// <summary>
    /// スロットにあるバッグの情報
    /// </summary>
    public FullItemInfo stack;

    /// <summary>
    /// バッグが存在するインベントリ
    /// </summary>
    public InventoryType inventory_type;

    /// <summary>
    /// プレビューで消費する量
    /// </summary>
    public int work_amount;

    /// <summary>
    /// 装備中表示かどうか
    /// </summary>
    public bool is_equipping;

    /// <summary>
    /// The work amount starts at the full stack, so a stack of 12 previews consuming all 12. The
    /// equipped flag starts false.
    /// </summary>
    public ItemConsumeInfo(InventoryType inventory_type, FullItemInfo stack)
    {
        this.inventory_type = inventory_type;
        this.stack = stack;
        this.work_amount = this.stack.item_amount;
        this.is_equipping = false;
    }

    /// <summary>
    /// Converts the packet bag to FullItemInfo, then runs the main constructor.
    /// </summary>
    public ItemConsumeInfo(InventoryType inventory_type, InventoryListResponsePacket.Bag stack) : this(inventory_type, new FullItemInfo(stack)) { }
}

/// <summary>
/// Row view that overrides BarBase's MetaData and IsSelected. All drawing works on the serialized
/// UI parts below.
/// </summary>
public class ItemConsumeBar : BarBase {

    /// <summary>
    /// 選択されていないアイテムバーの背景色
    /// </summary>
    static readonly Color NON_SELECT_COLOR = new Color32(255, 255, 255, 255);

    /// <summary>
    /// 選択されているアイテムバーの背景色
    /// </summary>
    static readonly Color SELECT_COLOR = new Color32(84, 255, 0, 80);

    /// <summary>
    /// IsSelected compares against these same names written as literals, so a rename must change
    /// both places.
    /// </summary>
    const string NON_SELECT_SPRITE = "windowFrameBlack";
    const string SELECT_SPRITE = "windowFrameWhite";
    /// <summary>
    /// Both SetInfo overloads choose between these frame sprites by the item's isAvatar flag.
    /// </summary>
    const string NORAML_ITEM_WAKU = "waku";
    const string AVATER_ITEM_WAKU = "waku_blue";

    [SerializeField]
    UILabel m_InventoryLabelOption;   //インベントリ説明ラベル
    [SerializeField]
    UILabel m_NameLabel;              //アイテム名ラベル
    [SerializeField]
    UISprite m_IconSprite;            //アイコンスプライト
    [SerializeField]
    UISprite m_IconWaku;              //アイコン枠スプライト
    [SerializeField]
    UILabel m_StackCount;             //所持個数ラベル
    [SerializeField]
    UILabel m_WorkCount;              //作業個数ラベル
    [SerializeField]
    UIGrid m_RankRoot;                //ランクスプライトの親
    [SerializeField]
    UILabel m_ParamLabel;             //パラメータラベル
    [SerializeField]
    UISprite m_BackSprite;            //背景スプライト
    [SerializeField]
    UILabel m_Emark;                  //装備中表示ラベル
    [SerializeField]
    UISprite m_ElementIcon;           //属性アイコン
    [SerializeField]
    UISprite m_KeySprite;             //誤操作防止用フラグアイコン

    /// <summary>
    /// Its enabled state is the only record of the dark state that IsDark reads.
    /// </summary>
    [SerializeField] BoxCollider m_collider;

    private ItemConsumeInfo m_ConsumeInfo;

    public ItemBarCommonParts CommonParts;
    /// <summary>
    /// Set by the MetaData setter and cleared in LateUpdate. Several assignments in one frame lead
    /// to a single redraw with the last value.
    /// </summary>
    bool metadata_seted = false;

    // ■AbsBarPreview Property●○●○

    /// <summary>
    /// メタデータ
    /// </summary>
    public override object MetaData {
        get { return this.m_ConsumeInfo; }
        // Unboxing throws if value is null or is not an ItemConsumeInfo.
        set { this.m_ConsumeInfo = (ItemConsumeInfo)value; metadata_seted = true; }
    }

    // ■ItemConsumeBar Property●○●○

    /// <summary>
    /// アイテム名ラベル
    /// </summary>
    protected string NameLabelText {
        get { return this.m_NameLabel.text; }
        set { this.m_NameLabel.text = value; }
    }

    /// <summary>
    /// 作業数  nullableが削除されるのは別の問題が発生するので
    /// </summary>
    protected int? ItemWorkCount {
        // The getter parses the work-count label; non-numeric or empty text gives null.
        get { int v; return int.TryParse(this.m_WorkCount.text, out v) ? v : (int?)null; }
        set
        {
            // Label and work_amount change together. Null gives an empty label and a work_amount
            // of 0, which the getter then reads back as null.
            this.m_WorkCount.text = value.HasValue ? "" + value.Value : string.Empty;
            this.m_ConsumeInfo.work_amount = value.HasValue ? value.Value : 0;
        }
    }

    /// <summary>
    /// 装備中の表示
    /// </summary>
    protected bool EmarkVisible {
        get { return this.m_Emark.enabled; }
        set {
            this.m_Emark.enabled = value;
            // Keeps the stored info in step with the display, so MetaData read back reports the
            // equipped state.
            this.m_ConsumeInfo.is_equipping = value;
            return;
        }
    }

    /// <summary>
    /// 属性アイコン画像パス
    /// </summary>
    string ElementIconPath {
        // A hidden icon reads as empty even if a sprite name is still assigned.
        get { return this.m_ElementIcon.enabled ? this.m_ElementIcon.spriteName : string.Empty; }
        set
        {
            if(this.m_ElementIcon != null)
            {
                // A null or empty path hides the icon, but the name is still assigned.
                this.m_ElementIcon.enabled = string.IsNullOrEmpty(value) ? false : true;
                this.m_ElementIcon.spriteName = value;
            }
        }
    }

    public override bool IsSelected {
        // Selection is held only in the background sprite's name.
        get { return this.m_BackSprite.spriteName == "windowFrameWhite"; }
        set {
            if(value == false) {
                this.m_BackSprite.spriteName = "windowFrameBlack";
                this.m_BackSprite.color = NON_SELECT_COLOR;
                return;
            }
            this.m_BackSprite.spriteName = "windowFrameWhite";
            this.m_BackSprite.color = SELECT_COLOR;
            return;
        }
    }

    /// <summary>
    /// アイテムバーを暗くする
    /// </summary>
    public bool IsDark {
        // Dark means the collider is off, so raycasts no longer hit the row.
        get { return !this.m_collider.enabled; }
        set {
            this.m_collider.enabled = !value;
            // The equipped mark dims to dark red instead of gray.
            if (m_Emark != null)
                this.m_Emark.color = value ? new Color32(128, 0, 0, 255) : Color.red;
            Color col = value ? Color.gray : Color.white;
            if (this.m_ParamLabel != null)
                this.m_ParamLabel.color = col;
            if (m_StackCount != null)
                this.m_StackCount.color = col;
            this.m_NameLabel.color = col;
            if (m_InventoryLabelOption != null)
                this.m_InventoryLabelOption.color = col;
            if (m_KeySprite != null)
                this.m_KeySprite.color = col;
            if (m_WorkCount != null)
                this.m_WorkCount.color = col;
            // The shared parts take the same gray or white as the labels.
            CommonParts.ChangeColor(col);
            this.m_IconSprite.color = col;
            this.m_IconWaku.color = col;
        }
    }


    protected virtual void Awake()
    {
        // Rank icons are prepared under m_RankRoot once, on wake.
        CommonParts.GetRankIcon(m_RankRoot, null);

        if (this.m_Emark != null) this.m_Emark.enabled = false;   //スロット強化画面で装備中外しが見えていた。AwakeでSetInfoが実行されるお陰で、装備中のアイテムは見えてしまっていた。対策で追加

        if (this.m_KeySprite != null) this.m_KeySprite.enabled = false;

        // Goes through the property, so the element icon starts hidden.
        this.ElementIconPath = string.Empty;
    }

    void LateUpdate()
    {
        if (metadata_seted)
        {
            // Cleared before drawing, so a MetaData set during SetInfo would schedule another
            // redraw in the next frame.
            metadata_seted = false;
            SetInfo(m_ConsumeInfo);
        }
    }

    /// <summary>
    /// アイテムデータ情報でラベルを初期化する
    /// </summary>
    public void Reset()
    {
        // Drops the previous info, so MetaData reads a default value until a SetInfo runs.
        m_ConsumeInfo = default(ItemConsumeInfo);
        this.m_NameLabel.text = string.Empty;
        if (this.m_InventoryLabelOption != null)
            this.m_InventoryLabelOption.text = string.Empty;
        if (this.m_StackCount != null)
            this.m_StackCount.text = string.Empty;
        if (this.m_WorkCount != null)
            this.m_WorkCount.text = string.Empty;
        if (this.m_ParamLabel != null)
            this.m_ParamLabel.text = string.Empty;
        CommonParts.Reset();
        if (this.m_ElementIcon != null)
            this.m_ElementIcon.enabled = false;
        if (this.m_Emark != null)
            this.m_Emark.enabled = false;
    }


    /// <summary>
    /// Always draws the row first through SetInfo. Weapons, and armor with unique equip info when
    /// isGetUniqueInfo is true, then yield the lookup object so the calling coroutine waits for it.
    /// The callback overwrites the name, parameters, element icon and slot icon. Every other case
    /// rewrites the parameter label with the plain item format.
    /// </summary>
    public IEnumerator SetInfoEx(InventoryType inventory_type, InventoryListResponsePacket.Bag bag, bool isGetUniqueInfo)
    {
        ItemElement elm = GlobalResources.GLOBAL_RESOURCES.itemData.find(bag.itemNo);
        this.SetInfo(inventory_type, bag);
        // Armor without unique equip info, or with fetching turned off, keeps the plain parameter
        // text and ends here.
        if (elm.itemKind == (int)ItemElementBase.NewItemKind.ARMOR)
        {
            object obj = null;

            if (elm.isEquipUniqueInfo == false)
            {
                if (this.m_ParamLabel != null)
                    this.m_ParamLabel.text = CommonUtil.FormatItemParam(elm);
                yield break;
            }
            if (isGetUniqueInfo == false)
            {
                if (this.m_ParamLabel != null)
                    this.m_ParamLabel.text = CommonUtil.FormatItemParam(elm);
                yield break;
            }

            // 着衣
            obj = CommonUtil.GetClothUniqueInfo(bag, (res) =>
            {
                this.m_NameLabel.text = res.name;
                if (this.m_ParamLabel != null)
                    this.m_ParamLabel.text = res.param;
                this.ElementIconPath = res.ElementIconPath;
                this.CommonParts.SetSlotIcon(res);
            });
            // The lookup's result is yielded to the caller. The callback, not this method, updates
            // the labels.
            yield return obj;
            yield break;
        }

        // Weapons fetch their unique info without checking isGetUniqueInfo.
        if (elm.itemKind == (int)ItemElementBase.NewItemKind.WEAPON)
        {
            // 武器
            var obj = CommonUtil.GetWeaponUniqueInfo(bag, (res) =>
            {
                this.m_NameLabel.text = res.name;
                if (this.m_ParamLabel != null)
                    this.m_ParamLabel.text = res.param;
                this.ElementIconPath = res.ElementIconPath;
                this.CommonParts.SetSlotIcon(res);
            });
            yield return obj;
            yield break;
        }

        // その他
        if (this.m_ParamLabel != null)
            this.m_ParamLabel.text = CommonUtil.FormatItemParam(elm);
    }


    /// <summary>
    /// Reset runs before the new info is stored. The work and stack labels both show bag.itemCount,
    /// and the name comes from jpName, not the formatted name the other overload uses.
    /// </summary>
    public void SetInfo(InventoryType inventory_type, InventoryListResponsePacket.Bag bag)
    {
        ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(bag.itemNo);
        this.Reset();
        this.m_ConsumeInfo = new ItemConsumeInfo(inventory_type, bag);
        CommonParts.SetInfoEx(bag);
        if (this.m_WorkCount != null)
            this.m_WorkCount.text = "" + bag.itemCount;
        if (this.m_ParamLabel != null)
            this.m_ParamLabel.text = CommonUtil.FormatItemParam(itemElement);

        if (this.m_InventoryLabelOption != null)
            this.m_InventoryLabelOption.text = "" + inventory_type;
        if (this.m_StackCount != null)
            this.m_StackCount.text = "" + bag.itemCount;

        // Goes through the property, so the stored info's is_equipping is written false as well.
        this.EmarkVisible = false;
        this.ElementIconPath = string.Empty;

        this.m_NameLabel.text = itemElement.jpName;
        AtlasResources.inst.SetItemSpriteAtlas(m_IconSprite, itemElement.iconPath);
        // The frame uses the atlas that SetItemSpriteAtlas just gave the icon, so both frame
        // sprites must be in every item atlas.
        m_IconWaku.atlas = m_IconSprite.atlas;
        m_IconWaku.spriteName = itemElement.isAvatar ? AVATER_ITEM_WAKU : NORAML_ITEM_WAKU;

        // The lock icon mirrors the bag's locked flag.
        this.m_KeySprite.enabled = bag.locked;
    }


    /// <summary>
    /// コンシュームバーへアイテム情報を描画する
    /// </summary>
    public void SetInfo(ItemConsumeInfo info)
    {
        // Unlike the bag overload this does not call Reset. It overwrites each label directly, so
        // a label it skips keeps its old text.
        ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(info.stack.item_no);
        this.m_ConsumeInfo = info;
        CommonParts.SetInfoEx(info.stack, 0);
        if (this.m_WorkCount != null)
            this.m_WorkCount.text = "" + info.work_amount;
        // The property writes the same flag back into m_ConsumeInfo.
        EmarkVisible = info.is_equipping;
        // The element icon name comes from the stack's element_item_no. An empty result hides the
        // icon through the property.
        this.ElementIconPath = CommonUtil.GetElementIconName(info.stack.element_item_no);
        this.m_NameLabel.text = CommonUtil.FormatItemName(itemElement, info.stack);
        if (this.m_ParamLabel != null)
            this.m_ParamLabel.text = CommonUtil.FormatItemParam(itemElement, info.stack);

        if (this.m_InventoryLabelOption != null)
            this.m_InventoryLabelOption.text = "" + info.inventory_type;
        if (this.m_StackCount != null)
            this.m_StackCount.text = "" + info.stack.item_amount;

        // Same icon and frame steps as the bag overload.
        AtlasResources.inst.SetItemSpriteAtlas(m_IconSprite, itemElement.iconPath);
        m_IconWaku.atlas = m_IconSprite.atlas;
        m_IconWaku.spriteName = itemElement.isAvatar ? AVATER_ITEM_WAKU : NORAML_ITEM_WAKU;

        // The lock icon follows the stack's locked flag.
        this.m_KeySprite.enabled = info.stack.locked;

        return;
    }
}
