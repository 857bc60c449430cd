/*
 * Drives one row of a scrolling item list: it fills the name, parameter, count, element, rank and
 * mark widgets from an inventory bag and the item master data, and switches the row between
 * normal, empty and dimmed looks. Awake builds the item icon under m_ItemIconRoot and hides the
 * optional marks. SetItem fills the row synchronously, while SetItemInfoByItemNo is a coroutine
 * that can also wait for per-item weapon or armor details. The SetWeaponUniqueInfo and
 * SetClothUniqueInfo overloads apply those details through callbacks and record in m_isElemant
 * whether an element icon is shown, which SwitchStatusDetail later reads. m_isNoneItem marks an
 * empty row: NoItemMode sets it, NormalMode clears it, and Update keeps the collider off while it
 * is set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class ItemBarBase : ScrollBarBase
{
	/// <summary>
	/// ノーアイコン時のアイコン名
	/// </summary>
	public const string NO_ITEM_ICON_NAME = "skill";
	public const string NML_ITEM_WAKU = "waku";
	public const string BLUE_ITEM_WAKU = "waku_blue";
	
	/// <summary>
	/// アイテム数ラベル
	/// </summary>
	[SerializeField]
	protected UILabel m_ItemCount;

	/// <summary>
	/// 強化ランクアイコンのルート
	/// </summary>
	[SerializeField]
	protected UIGrid m_RankRoot;

	/// <summary>
	/// 武器の場合対攻A、魔攻Aみたいなステータスを表示させる
	/// </summary>
	[SerializeField]
	protected UILabel m_ParamLabel;

	/// <summary>
	/// /の位置を固定化
	/// </summary>
	[SerializeField]
	protected UILabel m_SlashLabel;

	/// <summary>
	/// 背景
	/// </summary>
	[SerializeField]
	protected UISprite m_BackSprite;

	[SerializeField]
	protected UILabel m_Emark;

	/// <summary>
	/// 属性アイコン
	/// </summary>
	[SerializeField]
	protected UISprite m_ElementIcon;

	/// <summary>
	/// キー印
	/// </summary>
	[SerializeField]
	protected UISprite m_KeySprite;

	[SerializeField]
	protected UILabel m_RegisterMark;

	/// <summary>
	/// アイテムアイコンのルート
	/// MaterialBarのみにロードできるのでセットするよう
	/// </summary>
	[SerializeField]
	protected GameObject m_ItemIconRoot;

	/// <summary>
	/// The bag currently shown. Reset replaces it with a new empty Bag rather than null, so readers
	/// after Reset see default values.
	/// </summary>
	protected InventoryListResponsePacket.Bag m_ItemInfo;
	/// <summary>
	/// True while the row is in its empty state. It keeps the collider off in Update and makes
	/// SwitchStatusDetail return at once.
	/// </summary>
	protected bool m_isNoneItem;

	/// <summary>
	/// Records whether a unique-info callback turned the element icon on; SwitchStatusDetail only
	/// toggles the element icon when this is true.
	/// </summary>
	protected bool m_isElemant;

	protected ItemInfoWeaponResponsePacket m_WeaponUniqueInfo;
	protected ItemInfoClothingResponsePacket m_ClothUniqueInfo;
	protected string m_ExAttr1;
	protected string m_ExAttr2;

	public ItemBarCommonParts CommonParts;

	/// <summary>
	/// Built in Awake. IconSprite, IconWaku and every icon call dereference it, so they need Awake
	/// to have run first.
	/// </summary>
	protected ItemIcon itemIcon = null;

	public static string ResPath
	{
		// Resolves to RESOURCE_PATH followed by
		// "/prefab/atlas/ui_parts_itemlist/Prefab/ItemBar_00".
		get { return CommonResoucePath.RESOURCE_PATH + "/prefab/atlas/" + "ui_parts_itemlist/Prefab/" + "ItemBar_00"; }
	}

	public UISprite KeySprite
	{
		get { return this.m_KeySprite; }
		set { this.m_KeySprite = value; }
	}

	public ItemInfoWeaponResponsePacket WeaponUniqueInfo
	{
		get { return m_WeaponUniqueInfo; }
		set { m_WeaponUniqueInfo = value; }
	}

	public UILabel Emark
	{
		get { return m_Emark; }
		
	}
	public ItemInfoClothingResponsePacket ClothUniqueInfo
	{
		get { return m_ClothUniqueInfo; }
		set { m_ClothUniqueInfo = value; }
	}

	/// <summary>
	/// Unique number reported for the "none" bar: no item, as an empty equipment slot holds.
	/// </summary>
	public const long NONE_EQUIP_UNIQUE_ID = 0L;

	public bool IsNoneBar
	{
		get
		{ return m_isNoneItem; }
		set
		{ m_isNoneItem = value; }
	}

	public UISprite IconSprite
	{
		get { return this.itemIcon.itemSprite; }
		set { this.itemIcon.itemSprite = value; }
	}

	public UISprite IconWaku
	{
		get { return this.itemIcon.frameSprite; }
		set { this.itemIcon.frameSprite = value; }
	}

	public UILabel ItemCountLabel
	{
		get { return this.m_ItemCount; }
		set { this.m_ItemCount = value; }
	}

	public UILabel ParamLabel
	{
		get { return this.m_ParamLabel; }
		set { this.m_ParamLabel = value; }
	}

	public UIGrid RankIconRoot
	{
		get { return this.m_RankRoot; }
		set { this.m_RankRoot = value; }
	}

	public InventoryListResponsePacket.Bag ItemInfo
	{
		get { return this.m_ItemInfo; }
		set { this.m_ItemInfo = value; }
	}

	public UISprite ElementIcon
	{
		get { return this.m_ElementIcon; }
		set { this.m_ElementIcon = value; }
	}

	public UILabel Rmark
	{
		get { return this.m_RegisterMark; }
	}

	public string ExAttr1
	{
		set; get;
	}
	public string ExAttr2
	{
		set; get;
	}
	// Use this for initialization
	protected virtual void Awake()
	{
		// m_ItemIconRoot must be assigned in the inspector, because it is dereferenced without a
		// check, unlike the optional widgets below.
		this.itemIcon = ItemIcon.Create(this.m_ItemIconRoot.transform);
		
		this.m_isNoneItem = false;
		this.m_isElemant = false;

		if (this.m_ElementIcon != null)
		{
			this.m_ElementIcon.enabled = false;
		}

		if (this.m_KeySprite != null)
		{
			this.m_KeySprite.enabled = false;
		}

		if (this.m_Emark != null)
		{
			m_Emark.enabled = false;
		}

		if (this.m_RegisterMark != null)
		{
			m_RegisterMark.enabled = false;
		}

		// CommonParts is dereferenced here as well, so it must be assigned; it receives the rank
		// root and the slash label.
		this.CommonParts.GetRankIcon(this.m_RankRoot, this.m_SlashLabel);
		this.m_WeaponUniqueInfo = null;
		this.m_ClothUniqueInfo = null;

	}

	static public ItemBarBase Create()
	{
		// The replacement turns "ui_scroll/itembar_%d" into "ui_scroll/itembar_000". The created
		// object must carry an ItemBarBase component, or GetComponent returns null.
		return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui_scroll/itembar_%d".Replace("%d", "000"), true).GetComponent<ItemBarBase>();

	}

	// Use this for initialization
	protected virtual void Start()
	{
		// Runs once after Awake, so the icon and hidden marks already exist when the panel range
		// is read.
		this.GetPanelRange();
	}

	// Update is called once per frame
	protected virtual void Update()
	{
		// The collider is disabled again on every frame while the row is empty, so it stays off
		// even if something else enables it. Only NormalMode clears the flag and lets it stay on.
		if (this.m_isNoneItem == true)
		{
			this.m_collider.enabled = false;
			return;
		}
		
	}
	public virtual void NormalMode()
	{
		// When a parameter label exists, only that label is shown again. The rank grid is
		// re-activated only on bars without one, so on a bar that has both, the grid keeps its
		// current state.
		if (this.m_ParamLabel != null)
		{
			this.m_ParamLabel.enabled = true;
		}
		else
		{
			if (this.m_RankRoot != null)
			{
				this.m_RankRoot.gameObject.SetActive(true);
			}
		}

		this.m_collider.enabled = true;
		this.m_isNoneItem = false;
	}

	public virtual void NoItemMode()
	{
		// Colors go back to normal first, so an empty row never stays dimmed from an earlier
		// ChangeDark.
		this.ChangeNormal();

		if (this.m_ItemCount != null)
		{
			this.m_ItemCount.text = string.Empty;
		}

		if (this.m_ElementIcon != null)
		{
			this.m_ElementIcon.enabled = false;
		}

		if (this.m_RankRoot != null)
		{
			this.m_RankRoot.gameObject.SetActive(false);
		}

		if (this.m_ParamLabel != null)
		{
			this.m_ParamLabel.enabled = false;
		}

		if (this.m_Emark != null)
		{
			this.m_Emark.enabled = false;
		}

		if (this.m_KeySprite != null)
		{
			this.m_KeySprite.enabled = false;
		}

		if (this.m_RegisterMark != null)
		{
			m_RegisterMark.enabled = false;
		}

		this.m_collider.enabled = false;
		this.m_isNoneItem = true;
		this.itemIcon.NonItemState();
		// The name is set last, so callers such as NoItemModeAndSetText and NotExistItem must
		// write their own text after this call, not before it.
		this.m_NameLabel.text = StringTable.GetStringTable(StringTable.TableData.UI_ITEMBAR_NONE);

	}

	public void NoItemModeAndSetText(string msg)
	{
		this.NoItemMode();
		this.m_NameLabel.text = msg;

	}

	/// <summary>
	/// アップグレードポイント用のメニューかステータス用のメニューか
	/// </summary>
	/// <param name="isViewStatus"></param>
	public void SwitchStatusDetail(bool isViewStatus)
	{
		if (this.m_isNoneItem == true)
		{
			return;
		}

		// Rows with empty parameter text are left unchanged. m_ParamLabel and m_RankRoot are used
		// without null checks, so this expects both to be assigned on a non-empty row. With
		// isViewStatus true, the parameter label shows and the rank grid hides (and the element
		// icon too, if one was set); false swaps them.
		if (!string.IsNullOrEmpty(this.m_ParamLabel.text))
		{
			this.m_ParamLabel.enabled = isViewStatus;

			if (this.m_isElemant == true)
			{
				this.m_ElementIcon.enabled = !isViewStatus;
			}

			this.m_RankRoot.gameObject.SetActive(!isViewStatus);
		}
	}

	public void ChangeSelectColor()
	{
		// Only the background changes here; text and icon colors are handled by ChangeDark and
		// ChangeNormal.
		this.m_BackSprite.spriteName = SELECT_SPRITE;
		this.m_BackSprite.color = SELECT_COLOR;
	}

	public void ChangeNormalColor()
	{
		this.m_BackSprite.spriteName = NON_SELECT_SPRITE;
		this.m_BackSprite.color = NON_SELECT_COLOR;
	}

	/// <summary>
	/// アイテム情報（itemNoベース）を元に情報を入れ込む
	/// </summary>
	/// <param name="item">アイテム情報をもったアイテム情報</param>
	public IEnumerator SetItemInfoByItemNo(
		InventoryListResponsePacket.Bag item,
		bool isGetUniqueInfo
	)
	{
		// Unlike SetItem, this does not call Reset first, so widgets that a branch does not touch
		// keep their previous values.
		this.m_ItemInfo = item;
		// The master entry is looked up by item number and drives the icon, name and kind; ele is
		// used without a null check.
		ItemElement ele = GlobalResources.GLOBAL_RESOURCES.itemData.find(item.itemNo);
		this.itemIcon.SetItemInfo(ele);
		this.CommonParts.SetInfoEx(item);

		switch (ele.itemKind)
		{
			case (int)ItemElementBase.NewItemKind.WEAPON:

				// Wand rows need a parameter label. Without one, the row becomes an empty row and
				// the coroutine ends before the count is set.
				if (ele.itemsubKind == (int)ItemElementBase.NewItemSubKind.WAND)
				{
					this.m_NameLabel.text = ele.jpName;
					if (this.m_ParamLabel == null)
					{
						this.NoItemMode();
						yield break;
					}
					this.m_ParamLabel.text = CommonUtil.GetWeaponParamText(null, ele);
				}
				else
				{
					this.m_NameLabel.text = ele.jpName;
					if (this.m_ParamLabel != null)
					{
						this.m_ParamLabel.text = string.Empty;
					}
				}

				// The coroutine waits on the weapon detail request. Its callback replaces the
				// master name and parameter with the per-item text, and shows the element icon
				// only when the icon path is not empty.
				if (isGetUniqueInfo == true)
				{
					yield return CommonUtil.GetWeaponUniqueInfo(
						item,
						(arg1) =>
						{
							this.m_WeaponUniqueInfo = arg1.wepPacket;

							this.m_NameLabel.text = arg1.name;

							if (this.m_ParamLabel != null)
							{
								this.m_ParamLabel.text = arg1.param;
							}

							if (this.m_ElementIcon != null)
							{
								if (arg1.ElementIconPath != string.Empty)
								{
									this.m_ElementIcon.enabled = true;
									this.m_ElementIcon.spriteName = arg1.ElementIconPath;
									this.m_isElemant = true;
								}
								else
								{
									this.m_ElementIcon.enabled = false;
									this.m_isElemant = false;
								}
							}

						}
					);
				}

				break;

		case (int)ItemElementBase.NewItemKind.JEWELRY:

			this.m_NameLabel.text = ele.jpName;
			if (this.m_ParamLabel != null)
			{
				this.m_ParamLabel.text = string.Empty;
			}
			break;

		case (int)ItemElementBase.NewItemKind.ARMOR:

			// Armor rows also drop to the empty state when there is no parameter label. With one,
			// the name is shown and the parameter stays blank unless the detail request fills it.
			if (this.m_ParamLabel == null)
			{
				this.m_NameLabel.text = ele.jpName;

				this.NoItemMode();
				yield break;
			}

			this.m_NameLabel.text = ele.jpName;
			this.m_ParamLabel.text = string.Empty;

			if (isGetUniqueInfo == true)
			{
				yield return CommonUtil.GetClothUniqueInfo(
					item,
					(arg1) =>
					{
						this.m_ClothUniqueInfo = arg1.clothPacket;
						this.m_NameLabel.text = arg1.name;

						if (this.m_ParamLabel != null)
						{
							this.m_ParamLabel.text = arg1.param;
						}

						if (this.m_ElementIcon != null)
						{
							if (arg1.ElementIconPath != string.Empty)
							{
								this.m_ElementIcon.enabled = true;
								this.m_ElementIcon.spriteName = arg1.ElementIconPath;
								this.m_isElemant = true;
							}
							else
							{
								this.m_ElementIcon.enabled = false;
								this.m_isElemant = false;
							}
						}

					}
				);
			}

			break;

		default:

			this.m_NameLabel.text = ele.jpName;

			// Other kinds follow the same rule: without a parameter label the row is emptied and
			// the coroutine stops.
			if (this.m_ParamLabel == null)
			{
				this.NoItemMode();
				yield break;
			}

			this.m_NameLabel.text = ele.jpName;
			this.m_ParamLabel.text = string.Empty;

			break;
		}

		// Only branches that did not yield break reach this point. Rows that ended early keep the
		// empty count that NoItemMode wrote.
		if (this.m_ItemCount != null)
		{
			this.m_ItemCount.text = item.itemCount.ToString();
		}
	}

	/// <summary>
	/// アイテム情報を元に情報を入れ込む
	/// </summary>
	/// <param name="item">アイテム情報をもったアイテム情報</param>
	public void SetItem(
		InventoryListResponsePacket.Bag item
	)
	{
		this.m_ItemInfo = item;
		this.Reset();
		// Reset replaces m_ItemInfo with a new empty Bag, so the bag is stored again after it.
		this.m_ItemInfo = item;

		ItemElement ele = GlobalResources.GLOBAL_RESOURCES.itemData.find(item.itemNo);
		this.itemIcon.SetItemInfo(ele);
		this.CommonParts.SetInfoEx(item);

		switch (ele.itemKind)
		{
			case (int)ItemElementBase.NewItemKind.WEAPON:

				this.m_NameLabel.text = ele.jpName;

				if (this.m_ParamLabel != null)
				{
					// The label is cleared and then appended to, so it ends up holding only the
					// weapon parameter text.
					this.m_ParamLabel.text = string.Empty;
					this.m_ParamLabel.text += CommonUtil.GetWeaponParamText(
						null,
						ele,
						null
					);
				}

				break;

			case (int)ItemElementBase.NewItemKind.ARMOR:

				// Non-fixed armor gets the enhanced mark when a character name is found for
				// released_character_no or the item counts as enhanced. Fixed-owner armor always
				// gets the fixed-owner mark.
				if (ele.fixing_owner_flg == false)
				{
					string mark = (CommonUtil.GetUnlockEquipLvItemCharaNameFromCharaNo(this.m_ItemInfo.released_character_no) != string.Empty
						|| CommonUtil.GetItemTypeEnhanced(this.m_ItemInfo))
						? "[ENHANCED_MARK]"
						: string.Empty;
					this.m_NameLabel.text = mark + ele.jpName;
				}
				else
				{
					this.m_NameLabel.text = "[FIXED_OWNER_MARK]" + ele.jpName;
				}

				if (this.m_ParamLabel != null)
				{
					// The += appends to text that Reset already cleared, so the label holds only
					// the clothing parameter text.
					this.m_ParamLabel.text += CommonUtil.GetClothParamText(
						null,
						ele
					);
				}

				break;
			default:

				this.m_NameLabel.text = ele.jpName;

				if (this.m_ParamLabel != null)
				{
					this.m_ParamLabel.text = string.Empty;
				}

				break;
		}

		if (this.m_ItemCount != null)
		{
			this.m_ItemCount.text = item.itemCount.ToString();
		}
	}

	public void SetItemIcon(ItemElement itemInfo)
	{
		this.itemIcon.SetItemInfo(itemInfo);
	}

	public void SetItemIconPath(string path)
	{
		this.itemIcon.SetIcon(path);
	}

	public void SetWeaponUniqueInfo(InventoryListResponsePacket.Bag bag, ItemInfoWeaponResponsePacket wepPacket)
	{
		// The supplied packet is stored before the call; the callback only updates the widgets and
		// the slot icons.
		m_WeaponUniqueInfo = wepPacket;

		CommonUtil.GetWeaponUniqueInfo(bag, wepPacket,
			(arg1) =>
			{
				this.m_NameLabel.text = arg1.name;

				if (this.m_ParamLabel != null)
				{
					this.m_ParamLabel.text = arg1.param;
				}

				if (this.m_ElementIcon != null)
				{
					if (arg1.ElementIconPath == string.Empty)
					{
						this.m_ElementIcon.enabled = false;
						this.m_isElemant = false;
					}
					else
					{
						this.m_ElementIcon.enabled = true;
						this.m_ElementIcon.spriteName = arg1.ElementIconPath;
						this.m_isElemant = true;
					}
				}

				this.CommonParts.SetSlotIcon(arg1);

			}, true
		);

	}

	/// <summary>
	/// 保存を伴わないでユニークデータを生成
	/// </summary>
	public void SetWeaponUniqueInfo(InventoryListResponsePacket.Bag bag)
	{
		// Unlike the overload above, no packet is passed in. m_WeaponUniqueInfo comes from the
		// callback argument, so it keeps its old value until the callback runs.
		CommonUtil.GetWeaponUniqueInfoNotSever(bag,
			(arg1) =>
			{
				this.m_WeaponUniqueInfo = arg1.wepPacket;
				this.m_NameLabel.text = arg1.name;

				if (this.m_ParamLabel != null)
				{
					this.m_ParamLabel.text = arg1.param;
				}

				if (this.m_ElementIcon != null)
				{
					if (arg1.ElementIconPath == string.Empty)
					{
						this.m_ElementIcon.enabled = false;
						this.m_isElemant = false;
					}
					else
					{
						this.m_ElementIcon.enabled = true;
						this.m_ElementIcon.spriteName = arg1.ElementIconPath;
						this.m_isElemant = true;
					}
				}

				this.CommonParts.SetSlotIcon(arg1);

			}, true
		);

	}
	public void SetWeaponUniqueInfo(InventoryListResponsePacket.Bag bag, CommonUtilBase.WeaponUniqueInfos wepUniInfo)
	{
		// Forwards only wepUniInfo.wepPacket to the overload above, so wepUniInfo must not be
		// null.
		this.SetWeaponUniqueInfo(bag, wepUniInfo.wepPacket);
	}

	public void SetClothUniqueInfo(InventoryListResponsePacket.Bag bag, ItemInfoClothingResponsePacket clothPacket)
	{
		m_ClothUniqueInfo = clothPacket;
		CommonUtil.GetClothUniqueInfo(bag, clothPacket,
			(arg1) =>
			{
				this.m_NameLabel.text = arg1.name;

				if (this.m_ParamLabel != null)
				{
					// The bag's own element is preferred, and the master lookup is the fallback.
					// Accessories keep their current parameter text.
					ItemElement ele = bag.itemElement ?? GlobalResources.GLOBAL_RESOURCES.itemData.find(bag.itemNo);

					if (ele.isAccessory == false)
					{
						this.m_ParamLabel.text = arg1.param;
					}
				}

				if (this.m_ElementIcon != null)
				{
					if (arg1.ElementIconPath != string.Empty)
					{
						this.m_ElementIcon.enabled = true;
						this.m_ElementIcon.spriteName = arg1.ElementIconPath;
						this.m_isElemant = true;
					}
					else
					{
						this.m_ElementIcon.enabled = false;
						this.m_isElemant = false;
					}
				}

				this.CommonParts.SetSlotIcon(arg1);

			}, true
		);
	}

	/// <summary>
	/// 保存を伴わないでユニークを生成
	/// </summary>
	public void SetClothUniqueInfo(InventoryListResponsePacket.Bag bag)
	{
		CommonUtil.GetClothUniqueInfoNotSever(bag,
			(arg1) =>
			{
				this.m_ClothUniqueInfo = arg1.clothPacket;
				this.m_NameLabel.text = arg1.name;

				// Here the element is resolved even when there is no parameter label, and the
				// accessory check runs before the label is touched.
				ItemElement ele = bag.itemElement ?? GlobalResources.GLOBAL_RESOURCES.itemData.find(bag.itemNo);

				if (ele.isAccessory == false && this.m_ParamLabel != null)
				{
					this.m_ParamLabel.text = arg1.param;
				}

				if (this.m_ElementIcon != null)
				{
					if (arg1.ElementIconPath != string.Empty)
					{
						this.m_ElementIcon.enabled = true;
						this.m_ElementIcon.spriteName = arg1.ElementIconPath;
						this.m_isElemant = true;
					}
					else
					{
						this.m_ElementIcon.enabled = false;
						this.m_isElemant = false;
					}
				}

				this.CommonParts.SetSlotIcon(arg1);

			}, true
		);
	}
	public void SetClothUniqueInfo(InventoryListResponsePacket.Bag bag, CommonUtilBase.ClothUniqueInfos clothInfo)
	{
		// Forwards only clothInfo.clothPacket, so clothInfo must not be null.
		this.SetClothUniqueInfo(bag, clothInfo.clothPacket);
	}

	public void Reset()
	{
		// A fresh Bag rather than null, so ItemInfo always returns an object after Reset.
		this.m_ItemInfo = new InventoryListResponsePacket.Bag();
		// Reset leaves m_isNoneItem and the collider unchanged, so a row emptied by NoItemMode
		// stays empty until NormalMode runs.
		this.itemIcon.NormalState();
		this.m_isElemant = false;

		this.m_WeaponUniqueInfo = null;
		this.m_ClothUniqueInfo = null;

		this.m_NameLabel.text = string.Empty;

		if (this.m_ParamLabel != null)
		{
			this.m_ParamLabel.text = string.Empty;
		}

		if (this.m_ItemCount != null)
		{
			this.m_ItemCount.text = string.Empty;
		}

		this.CommonParts.Reset();

		if (this.m_RegisterMark != null)
		{
			this.m_RegisterMark.enabled = false;
		}

		if (this.m_Emark != null)
		{
			this.m_Emark.enabled = false;
		}

		if (this.m_ElementIcon != null)
		{
			this.m_ElementIcon.enabled = false;
		}

	}

	/// <summary>
	/// アイテムが存在しない場合の処理
	/// </summary>
	/// <param name="reason"></param>
	public void NotExistItem(string reason)
	{
		this.NoItemMode();

		// The name label is centered at z -1 to show the reason while the icon is hidden.
		// NormalMode and Reset do not restore its position or pivot.
		this.m_NameLabel.transform.localPosition = new Vector3(0, 0, -1f);
		this.m_NameLabel.pivot = UIWidget.Pivot.Center;
		this.m_NameLabel.text = reason;
		this.itemIcon.SetIconEnable(false);
	}

	public virtual void ChangeDark()
	{
		// When dimming, widgets turn gray, but the register and E marks turn to a half-intensity
		// red, 128 of 255, instead of gray.
		this.m_NameLabel.color = Color.gray;

		if (this.m_ParamLabel != null)
		{
			this.m_ParamLabel.color = Color.gray;
		}

		this.CommonParts.ChangeColor(Color.gray);

		itemIcon.SetDarkColor();

		if (this.m_ItemCount != null)
		{
			this.m_ItemCount.color = Color.gray;
		}

		if (this.m_ElementIcon != null)
		{
			this.m_ElementIcon.color = Color.gray;
		}

		if (this.m_KeySprite != null)
		{
			this.m_KeySprite.color = Color.gray;
		}

		if (this.m_RegisterMark != null)
		{
			this.m_RegisterMark.color = new Color32(128, 0, 0, 255);
		}

		if (this.m_Emark != null)
		{
			this.m_Emark.color = new Color32(128, 0, 0, 255);
		}
	}

	public virtual void ChangeNormal()
	{
		// Restores the colors that ChangeDark changed: white for the widgets and full red, 255 of
		// 255, for the two marks.
		this.m_NameLabel.color = Color.white;

		if (this.m_ParamLabel != null)
		{
			this.m_ParamLabel.color = Color.white;
		}


		this.CommonParts.ChangeColor(Color.white);

		this.itemIcon.SetNormalColor();

		if (this.m_ItemCount != null)
		{
			this.m_ItemCount.color = Color.white;
		}

		if (this.m_ElementIcon != null)
		{
			this.m_ElementIcon.color = Color.white;
		}

		if (this.m_KeySprite != null)
		{
			this.m_KeySprite.color = Color.white;
		}

		if (this.m_RegisterMark != null)
		{
			this.m_RegisterMark.color = new Color32(255, 0, 0, 255);
		}

		if (this.m_Emark != null)
		{
			this.m_Emark.color = new Color32(255, 0, 0, 255);
		}
	}

	public void SetItemIconEnable(bool isEnable)
	{
		this.itemIcon.SetIconEnable(isEnable);
	}

	/// <summary>
	/// Delegates to the icon, which exists only after Awake has run.
	/// </summary>
	public void SetNonAvatarIcon()
	{
		this.itemIcon.SetNonAvatarIcon();
	}
}
