/*
 * Drives one row of an item list, showing an inventory bag's item or a weapon or armor description
 * through labels, icon, frame, element icon and marks. SetBag is the main entry point. It either
 * switches the row to the empty look via SetOffMode, or looks the item up in the global item data,
 * fills the widgets and hands the bag to the shared CommonParts helper. SetWeaponInfo,
 * SetArmorInfo and the mark and color methods are called separately by the row's owner and only
 * touch their own widgets. Awake hides the element icon and register mark and sets up rank icons
 * first, so later calls start from that state.
 */
using UnityEngine;

public class AttachItemBar : MonoBehaviour
{
    // <summary>アイテムの名前</summary>
    [SerializeField]
    private UILabel m_ItemNameLabel = null;

    // <summary>アイテムの所有数</summary>
    [SerializeField]
    private UILabel m_ItemNumLabel = null;

    // <summary>アイテムの効果</summary>
    [SerializeField]
    private UILabel m_ItemEffectLabel = null;

    // <summary>アイテムのテクスチャ</summary>
    [SerializeField]
    private UISprite m_ItemTexture = null;

    // <summary>アイテムの枠テクスチャ</summary>
    [SerializeField]
    private UISprite m_FrameTexture = null;


    // <summary>装備中テクスチャ</summary>
    [SerializeField]
    private UILabel m_EquipMark = null;

    // <summary>属性テクスチャ</summary>
    [SerializeField]
    private UISprite m_ElementIcon = null;

    // <summary>3DのSpriteScript</summary>
    [SerializeField]
    private UISlicedSprite m_Background = null;

    // <summary>星の親Transform</summary>
    [SerializeField]
    private UIGrid m_RankRoot = null;

    // <summary>刻印アイコンスラッシュ</summary>
    [SerializeField]
    private UILabel m_SlashLabel = null;

    /// <summary>
    /// Optional label, like the item count and equip mark; every use is guarded by a null check,
    /// and it stays hidden from Awake until SetRegisterMark enables it.
    /// </summary>
    [SerializeField]
    private UILabel m_RegisterMark = null;

    // <summary>情報パケット</summary>
    private InventoryListResponsePacket.Bag m_Bag;

    // <summary>親パネル</summary>
    private UIPanel m_ParentPanel = null;

    // <summary>親のTransform</summary>
    private Transform m_ParentTr = null;

    // <summary>アイテム情報</summary>
    private ItemElement m_Element;

    // <summary>非装備状態か</summary>
    private bool m_IsOffMode = false;


    /// <summary>
    /// Both background sprite names are the same string, so ChangeColor tells selection apart only
    /// by tint.
    /// </summary>
    private readonly string NON_SELECT_SPRITE = "box_tenmetu";                         // <summary>非選択画像</summary>
    private readonly string SELECT_SPRITE = "box_tenmetu";                             // <summary>選択中画像</summary>
    private readonly string FILL_SLOT_ICON = "party_icon_weapon_normal";               // <summary>アイテム埋ってるアイコン</summary>
    private readonly string EMPTY_SLOT_ICON = "party_icon_weapon_novapon";             // <summary>アイテム埋まってないアイコン</summary>
    private readonly Color32 NON_SELECT_COLOR = new Color32(255, 255, 255, 255);
    /// <summary>
    /// Selected tint is a green at alpha 80 out of 255, so the background turns mostly see-through
    /// when selected.
    /// </summary>
    private readonly Color32 SELECT_COLOR = new Color32(84, 255, 0, 80);

    // <summary>共通パート用パーツ</summary>
    protected ItemBarCommonParts CommonParts;


    // <summary>バッグ所有</summary>
    public InventoryListResponsePacket.Bag Bag
    {
        get { return m_Bag; }
    }

    // <summary>アイテムテーブルの要素</summary>
	public ItemElement Element
    {
        get { return m_Element; }
        set { m_Element = value; }
    }

    // <summary>非装備状態か</summary>
    public bool IsOffMode
    {
        // Stays true only after a direct SetOffMode call; SetBag clears it on both of its paths.
        get { return m_IsOffMode; }
    }


	/// <summary>
	/// 初期化
	/// </summary>
	void Awake()
	{
		//星のアイコン取ってくる
		CommonParts.GetRankIcon(m_RankRoot, m_SlashLabel);

		m_ElementIcon.enabled = false;

        if(m_RegisterMark != null)
        {
            m_RegisterMark.enabled = false;
        }
    }

    void Start()
    {
        m_ParentTr = transform.parent;
        // Expects the row to sit two levels under a UIPanel: row, then parent, then the panel
        // object.
        m_ParentPanel = m_ParentTr.parent.GetComponent<UIPanel>();
    }


    /// <summary>
    /// ラベルの文字列変更
    /// </summary>
    /// <param name="in_name"></param>
    /// <param name="in_effect"></param>
    public void SetLabel(string in_name, string in_effect)
    {
        m_ItemNameLabel.text = in_name;
        m_ItemEffectLabel.text = in_effect;
    }

    /// <summary>
    /// 非装備状態にする
    /// </summary>
    public void SetOffMode()
    {
        m_IsOffMode = true;
        // Name shows the shared empty text and the effect line is cleared; the empty-slot sprite
        // replaces the item icon.
        SetLabel(StringTable.GetStringTable(StringTable.TableData.CommonEmpty), string.Empty);
        m_ItemTexture.spriteName = EMPTY_SLOT_ICON;
        m_FrameTexture.enabled = false;
        m_ElementIcon.enabled  = false;

        if (m_ItemNumLabel != null)
        {
            m_ItemNumLabel.enabled = false;
        }

        if (m_EquipMark != null)
        {
            m_EquipMark.enabled = false;
        }

        // Clears the shared parts so ranks or other data from a previously shown item do not
        // remain.
        CommonParts.Reset();
    }

    /// <summary>
    /// アイテムバー情報変更
    /// </summary>
	/// <param name="in_Bag"></param>
    public void SetBag(InventoryListResponsePacket.Bag in_Bag)
    {
        m_Bag = in_Bag;

        //アイテムオフか
        if(m_Bag.itemUniqueNo <= 0 || m_Bag.itemNo <= 0)
        {
            SetOffMode();
            // The empty bag is the "attach nothing" choice: it looks empty but stays selectable.
            m_IsOffMode = false;
            return;
        }

        // Cleared again so a row that was put into off mode earlier reports itself as filled once
        // a real bag arrives.
        m_IsOffMode = false;
        //アイテム情報取ってくる
        m_Element = GlobalResources.GLOBAL_RESOURCES.itemData.find(in_Bag.itemNo);

        if (m_ItemNumLabel != null)
        {
            m_ItemNumLabel.enabled = true;
            m_ItemNumLabel.text = m_Bag.itemCount.ToString();
        }

        // Must run before the frame lines: the frame copies the item texture's atlas, so its
        // sprite names are looked up in that same atlas.
        AtlasResources.inst.SetItemSpriteAtlas(m_ItemTexture, m_Element.iconPath);
        m_FrameTexture.enabled = true;
        m_FrameTexture.atlas = m_ItemTexture.atlas;
        m_ElementIcon.enabled  = false;

        // Only item kinds 6 and 7 get a frame sprite here; any other kind keeps whatever frame
        // sprite name the widget already had.
        if (m_Element.itemKind == 6)
        {
            m_FrameTexture.spriteName = "frame_red";
        }
        else
        if (m_Element.itemKind == 7)
        {
            m_FrameTexture.spriteName = "frame_blue";
        }

        // Passed the bag rather than m_Element, so CommonParts works from the inventory data.
        CommonParts.SetInfoEx(in_Bag);
    }

    /// <summary>
    /// 武器の情報変更
    /// </summary>
    /// <param name="weapon"></param>
    public void SetWeaponInfo(CommonUtilBase.WeaponUniqueInfos weapon)
    {
        SetLabel(weapon.name, weapon.param);

        // The element icon is shown only when a path is given, and it is hidden otherwise so an
        // icon from an earlier item does not linger.
        if (weapon.ElementIconPath != string.Empty)
        {
            m_ElementIcon.enabled = true;
            m_ElementIcon.spriteName = weapon.ElementIconPath;
        }
        else
        {
            m_ElementIcon.enabled = false;
        }
        // The equipment info goes to the same CommonParts call that SetBag uses, so whichever
        // setter runs last decides what the shared parts show.
        CommonParts.SetInfoEx(weapon);
    }

    /// <summary>
    /// 防具の情報変更
    /// </summary>
    /// <param name="cloth"></param>
    public void SetArmorInfo(CommonUtilBase.ClothUniqueInfos cloth)
    {
        SetLabel(cloth.name, cloth.param);

        if (cloth.ElementIconPath != string.Empty)
        {
            m_ElementIcon.enabled = true;
            m_ElementIcon.spriteName = cloth.ElementIconPath;
        }
        else
        {
            m_ElementIcon.enabled = false;
        }
        CommonParts.SetInfoEx(cloth);
    }

    /// <summary>
    /// 装備中マーク変更
    /// </summary>
	/// <param name="in_enable"></param>
	/// <param name="in_mark"></param>
	/// <param name="in_color"></param>
	/// <param name="in_effectColor"></param>
    public void SetEquipMark(bool in_enable,string in_mark, Color in_color, Color in_effectColor)
    {
        if (m_EquipMark == null)
        {
            return;
        }

        m_EquipMark.enabled = in_enable;
        // Disabling leaves text and colors as they are; enabling always overwrites text, fill
        // color and outline color together.
        if (!in_enable)
        {
            return;
        }

        // テキスト文変更
        m_EquipMark.text = in_mark;

        // 文字色変更
        m_EquipMark.color = in_color;

        //輪郭の色変更
        m_EquipMark.effectColor = in_effectColor;
    }

    /// <summary>
    /// 登録マーク変更
    /// </summary>
    /// <param name="in_enable"></param>
    /// <param name="in_right"></param>
    /// <param name="in_color"></param>
    /// <param name="in_effectColor"></param>
    public void SetRegisterMark(bool in_enable, bool in_right, Color in_color, Color in_effectColor)
    {
        if (m_RegisterMark == null)
        {
            return;
        }

        m_RegisterMark.enabled = in_enable;
        if (!in_enable)
        {
            return;
        }

        //左
        if (!in_right)
        {
            // テキスト文変更
            m_RegisterMark.text = StringTable.GetStringTable(StringTable.TableData.PartyLeftRegister);
        }
        //右
        else
        { 
            // テキスト文変更
            m_RegisterMark.text = StringTable.GetStringTable(StringTable.TableData.PartyRightRegister);
        }
        // 文字色変更
        m_RegisterMark.color = in_color;

        //輪郭の色変更
        m_RegisterMark.effectColor = in_effectColor;

    }

    /// <summary>
    /// 色を変える
    /// </summary>
	/// <param name="isSelect"></param>
	public void ChangeColor(bool isSelect)
    {
        // Only the background changes; labels and icons keep their look whatever the selection
        // state.
        if(isSelect)
        {
            m_Background.spriteName = SELECT_SPRITE;
            m_Background.color = SELECT_COLOR;
        }
        else
        {
            m_Background.spriteName = NON_SELECT_SPRITE;
            m_Background.color = NON_SELECT_COLOR;
        }
    }
}
