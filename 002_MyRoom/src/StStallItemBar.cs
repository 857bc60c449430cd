/*
 * A Unity row that shows one inventory bag entry in a stall list: icon, frame, name, count, effect
 * text, element icon and an "E" mark for equipped items. SetItemInfo, also reached through the
 * Item setter, resets the row and fills it from the global item table. For weapons and armor it
 * then starts a coroutine that takes per-item details from the caches given to Init, or asks the
 * server and waits for the matching reply. Init must run before the first item is set, because
 * these steps read the caches and equip list it stores. Equipped rows are greyed by NotSell and
 * restored by ChangeNormalBar, and StopInfoFetch cancels any pending wait when the row is refilled
 * or destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StStallItemBar : MonoBehaviour
{
	private const string FILL_SLOT_ICON = "Jewel_yellow";
	private const string EMPTY_SLOT_ICON = "Jewel_space";

	[SerializeField] private UISprite m_ElementIcon;
	[SerializeField] private UILabel m_NameInput;
	[SerializeField] private UILabel m_CountInput;
	[SerializeField] private UILabel m_EffectInputLabel;

	/// <summary>
	/// Bag now shown. Item and GetItem return it, the fetch coroutines and packet handlers read its
	/// unique number, and SetNonName sets its itemNo to 0.
	/// </summary>
	private InventoryListResponsePacket.Bag m_Item;
	private GameObject m_IconImage;
	private GameObject m_Back;
	private GameObject m_EMark;
	private bool m_isEquip;
	private bool m_isNotAuction;
	private int m_BuildCount;

	[SerializeField] private UISprite m_IconWaku;

	/// <summary>
	/// Reply caches keyed by itemUniqueNo and supplied by Init; each server reply is added here so
	/// later rows for the same unique number skip the request.
	/// </summary>
	private CompactDictionary<long, ItemInfoWeaponResponsePacket> m_WeaponDict;
	private CompactDictionary<long, ItemInfoClothingResponsePacket> m_ClothDict;
	private EquipListResponsePacket m_EquipList;

	/// <summary>
	/// The pending fetch for the current item: the running coroutine and its subscribed handler.
	/// StopInfoFetch clears both.
	/// </summary>
	private Coroutine m_InfoRoutine;
	private PacketRecieveHandler m_InfoHandler;

	[SerializeField] private UILabel m_SlashLabel;
	[SerializeField] private UIGrid m_RankRoot;

	protected ItemBarCommonParts CommonParts;

	/// <summary>
	/// The E mark is dark red on a greyed (equipped) row and the brighter red on a normal row.
	/// </summary>
	private readonly Color32 DARK_RED = new Color32(128, 0, 0, 255);
	private readonly Color32 NORMAL_RED = new Color32(255, 80, 80, 255);

	/// <summary>
	/// Frame sprites: kinds 6 and 7 use the blue frame, every other kind the white one.
	/// </summary>
	private readonly string WAKU_WHITE = "TreasureChest_s_00";
	private readonly string WAKU_BLUE = "TreasureChest_s_02";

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

	//装備中かどうか
	public bool IsEquip
	{
		get
		{
			return m_isEquip;
		}
		set
		{
			m_isEquip = value;
		}
	}

	//売却できるかどうか
	public bool IsNotAuction
	{
		get
		{
			return m_isNotAuction;
		}
		set
		{
			m_isNotAuction = value;
		}
	}

	public int BuildCount
	{
		get
		{
			return m_BuildCount;
		}
		set
		{
			m_BuildCount = value;
		}
	}

	public InventoryListResponsePacket.Bag Item
	{
		get
		{
			return m_Item;
		}
		// Assigning Item runs the full SetItemInfo, including its resets and a possible server
		// request, rather than only storing the value.
		set
		{
			SetItemInfo(value);
		}
	}

	/// <summary>
	/// The child paths must exist under this object, since .gameObject is read straight from each
	/// Find result.
	/// </summary>
	private void Awake()
	{
		m_Back = transform.Find("Panel_space").gameObject;
		m_IconImage = transform.Find("Panel_space/Icon_space").gameObject;
		m_ElementIcon.enabled = false;
		m_EMark = transform.Find("Panel_space/EMark").gameObject;
		CommonUtilBase.SetActiveRecursively(m_EMark, false);
		m_isEquip = false;
		m_isNotAuction = false;
		m_BuildCount = 0;
		CommonParts.GetRankIcon(m_RankRoot, m_SlashLabel);
	}

	/// <summary>
	/// Stores the weapon cache, clothing cache and equip list that SetItemInfo and both fetch
	/// coroutines read later.
	/// </summary>
	public void Init(
		CompactDictionary<long, ItemInfoWeaponResponsePacket> weapon,
		CompactDictionary<long, ItemInfoClothingResponsePacket> cloth,
		EquipListResponsePacket packet)
	{
		m_WeaponDict = weapon;
		m_ClothDict = cloth;
		m_EquipList = packet;
	}

	public void SetItemInfo(InventoryListResponsePacket.Bag in_Item)
	{
		// Cancelling first keeps a reply for the previous item from being written into the row
		// after m_Item changes.
		StopInfoFetch();

		// アイテム情報保存
		m_Item = in_Item;
		m_isEquip = false;
		m_isNotAuction = false;

		CommonUtilBase.SetActiveRecursively(m_EMark, false);

		// Colours are restored here because the previous item may have been equipped and greyed by
		// NotSell.
		ChangeNormalBar();
		m_EffectInputLabel.text = string.Empty;
		m_CountInput.text = string.Empty;
		m_BuildCount = 0;
		m_ElementIcon.enabled = false;

		// アイテム情報取得
		var item_element = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_Item.itemNo);

		//アイテム画像設定
		var icon_spr = m_IconImage.GetComponent<UISprite>();
		AtlasResources.inst.SetItemSpriteAtlas(icon_spr, item_element.iconPath);
		m_IconWaku.atlas = icon_spr.atlas;

		// Example: kind 7 or 6 gets WAKU_BLUE; kind 1 gets WAKU_WHITE.
		if (item_element.itemKind != 7 && item_element.itemKind != 6)
		{
			m_IconWaku.spriteName = WAKU_WHITE;
		}
		else
		{
			m_IconWaku.spriteName = WAKU_BLUE;
		}

		//名前設定
		m_NameInput.text = item_element.jpName;
		m_CountInput.text = m_Item.itemCount.ToString();
		CommonUtilBase.SetActiveRecursively(m_CountInput.gameObject, true);
		// Clears rank and slot display so nothing from the previous item remains before a
		// coroutine fills it again.
		CommonParts.Reset();

		// Unity runs a coroutine up to its first yield inside StartCoroutine, so a cache hit fills
		// the row before this method continues. A server request keeps waiting across frames. For
		// other kinds m_InfoRoutine stays null.
		if (item_element.itemKind == (int)ItemElementBase.NewItemKind.WEAPON)
		{
			m_InfoRoutine = StartCoroutine(SetWeaponInfo());
		}
		else if (item_element.itemKind == (int)ItemElementBase.NewItemKind.ARMOR)
		{
			m_InfoRoutine = StartCoroutine(SetClothingInfo());
		}

		// Only isTrade equal to 1 sets the flag; 0 or any other value leaves it false.
		if (item_element.isTrade != 1)
		{
			m_isNotAuction = false;
		}
		else
		{
			m_isNotAuction = true;
		}

		m_isEquip = false;

		if (item_element.itemKind == (int)ItemElementBase.NewItemKind.WEAPON || item_element.itemKind == (int)ItemElementBase.NewItemKind.ARMOR)
		{
			//装備中ならE
			var item_nos = m_EquipList.inEquipItemList;

			// Each entry is compared with the bag's unique number; a match sets the flag and calls
			// IsEMark, which shows the mark and greys the row.
			for (int i = 0; i < item_nos.Length; i++)
			{
				if (item_nos[i] == m_Item.itemUniqueNo)
				{
					m_isEquip = true;
					IsEMark();
				}
			}
		}
		else if (item_element.itemKind == 6 || item_element.itemKind == 7)
		{
			//アバター装備中ならE
			var avatar_ids = m_EquipList.avatarItemList;
			for (int i = 0; i < avatar_ids.Length; i++)
			{
				if (avatar_ids[i] == m_Item.itemUniqueNo)
				{
					m_isEquip = true;
					IsEMark();
				}
			}
		}
	}

	public InventoryListResponsePacket.Bag GetItem()
	{
		return m_Item;
	}

	IEnumerator SetWeaponInfo()
	{
		var itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_Item.itemNo);

		// Unique number 0 means no per-item record, so the generic text from the item table is
		// appended to the label SetItemInfo emptied.
		if (m_Item.itemUniqueNo != 0)
		{
			ItemInfoWeaponResponsePacket wepPacket = null;

			bool isCached = m_WeaponDict.TryGetValue(m_Item.itemUniqueNo, out wepPacket);

			if (isCached)
			{
				SetWeaponUniqueInfo(wepPacket);
			}
			else
			{
				//キャッシュに無いならサーバーに問い合わせ
				wepPacket = null;

				NetManager.inst.SendPacket(new ItemInfoRequestPacket(m_Item.itemUniqueNo));

				// The lambda reads m_Item when each packet arrives; SetItemInfo stops this wait
				// and removes the handler before switching this row to another item.
				PacketRecieveHandler weaponItemHandler = (PaketType, packet) =>
				{
					if (PaketType == PacketType.PACKET_TYPE_WEAPON_ITEM_INFO)
					{
						if (((ItemInfoWeaponResponsePacket)packet).inUniqueNo == m_Item.itemUniqueNo)
						{
							wepPacket = (ItemInfoWeaponResponsePacket)packet;
						}
					}
				};

				NetManager.inst.packetRecieveEvent += weaponItemHandler;
				m_InfoHandler = weaponItemHandler;

				// Spins until the handler stores a reply whose unique number matches this row's
				// item; if no matching packet ever arrives, the handler stays subscribed until the
				// row is reused or destroyed.
				while (wepPacket == null)
				{
					yield return null;
				}

				// Caching before applying means a later row for the same unique number takes the
				// TryGetValue path and sends no request.
				m_WeaponDict.Add(m_Item.itemUniqueNo, wepPacket);

				// Unsubscribing and nulling m_InfoHandler here means StopInfoFetch has nothing
				// left to remove for this finished fetch.
				NetManager.inst.packetRecieveEvent -= weaponItemHandler;
				m_InfoHandler = null;

				SetWeaponUniqueInfo(wepPacket);
			}
		}
		else
		{
			m_EffectInputLabel.text += CommonUtil.GetWeaponParamText(null, itemElement, null);
		}
	}

	/// <summary>
	/// Same flow as SetWeaponInfo, but for armor: it uses m_ClothDict, the clothing reply type and
	/// the clothing text helpers.
	/// </summary>
	IEnumerator SetClothingInfo()
	{
		var itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_Item.itemNo);

		if (m_Item.itemUniqueNo != 0)
		{
			ItemInfoClothingResponsePacket clothPacket = null;

			bool isCached = m_ClothDict.TryGetValue(m_Item.itemUniqueNo, out clothPacket);

			if (isCached)
			{
				SetClothingUniqueInfo(clothPacket);
			}
			else
			{
				//キャッシュに無いならサーバーに問い合わせ
				clothPacket = null;

				NetManager.inst.SendPacket(new ItemInfoRequestPacket(m_Item.itemUniqueNo));

				PacketRecieveHandler handler = (PaketType, packet) =>
				{
					if (PaketType == PacketType.PACKET_TYPE_CLOTHING_ITEM_INFO)
					{
						if (((ItemInfoClothingResponsePacket)packet).inUniqueNo == m_Item.itemUniqueNo)
						{
							clothPacket = (ItemInfoClothingResponsePacket)packet;
						}
					}
				};

				NetManager.inst.packetRecieveEvent += handler;
				m_InfoHandler = handler;

				// Spins until a clothing reply for this row's unique number arrives; with no reply
				// the handler stays until the row is reused or destroyed.
				while (clothPacket == null)
				{
					yield return null;
				}

				m_ClothDict.Add(m_Item.itemUniqueNo, clothPacket);

				NetManager.inst.packetRecieveEvent -= handler;
				m_InfoHandler = null;

				SetClothingUniqueInfo(clothPacket);
			}
		}
		else
		{
			m_EffectInputLabel.text += CommonUtil.GetClothParamText(null, itemElement);
		}
	}

	/// <summary>E表示するかどうか</summary>
	public void IsEMark()
	{
		// A false flag only hides the mark; colours are restored only by ChangeNormalBar, which
		// SetItemInfo and SetNonName call.
		if (m_isEquip)
		{
			CommonUtilBase.SetActiveRecursively(m_EMark, true);
			NotSell();   //装備中は売却不可
		}
		else
		{
			CommonUtilBase.SetActiveRecursively(m_EMark, false);
		}
	}

	/// <summary>売却可能判定</summary>
	void SellJudge()
	{
		//売却不可判定
		if (m_isNotAuction)
		{
		}
	}

	private void OnEnable()
	{
	}

	/// <summary>
	/// Removes a still-subscribed handler so the network event stops calling into a destroyed row.
	/// </summary>
	private void OnDestroy()
	{
		StopInfoFetch();
	}

	/// <summary>
	/// With nothing pending both checks skip; nulling each field after use stops a second call from
	/// stopping or unsubscribing again.
	/// </summary>
	private void StopInfoFetch()
	{
		if (m_InfoRoutine != null)
		{
			StopCoroutine(m_InfoRoutine);
			m_InfoRoutine = null;
		}
		if (m_InfoHandler != null)
		{
			NetManager.inst.packetRecieveEvent -= m_InfoHandler;
			m_InfoHandler = null;
		}
	}

	/// <summary>
	/// 強化された武器の場合にユニークな情報を適用させる
	/// </summary>
	public void SetWeaponUniqueInfo(ItemInfoWeaponResponsePacket packet)
	{
		// The callback replaces the generic name and effect text with the per-item result, and an
		// empty ElementIconPath hides the element icon.
		CommonUtil.GetWeaponUniqueInfo(m_Item, packet,
			(res) =>
			{
				//アイテム情報設定
				m_NameInput.text = res.name;
				m_EffectInputLabel.text = res.param;

				if (res.ElementIconPath != string.Empty)
				{
					m_ElementIcon.enabled = true;
					m_ElementIcon.spriteName = res.ElementIconPath;
				}
				else
				{
					m_ElementIcon.enabled = false;
				}

				CommonParts.SetSlotIcon(res);
			}, true);

		//レア装備枠のアイコン
		var itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_Item.itemNo);

		// Rare-frame and rank display come from the item table entry, not from the server packet.
		CommonParts.SetInfo(itemElement, false);
	}

	/// <summary>
	/// 強化された防具の場合にユニークな情報を適用させる
	/// </summary>
	public void SetClothingUniqueInfo(ItemInfoClothingResponsePacket packet)
	{
		CommonUtil.GetClothUniqueInfo(m_Item, packet,
			(res) =>
			{
				m_NameInput.text = res.name;

				if (res.ElementIconPath != string.Empty)
				{
					m_ElementIcon.enabled = true;
					m_ElementIcon.spriteName = res.ElementIconPath;
				}
				else
				{
					m_ElementIcon.enabled = false;
				}

				m_EffectInputLabel.text = res.param;

				CommonParts.SetSlotIcon(res);
			}, true);

		//レア装備枠のアイコン
		var itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_Item.itemNo);

		CommonParts.SetInfo(itemElement, false);
	}

	/// <summary>
	/// Shows a placeholder row with fixed sprites, the name from text entry 132 and no count,
	/// effect, element icon or E mark.
	/// </summary>
	public void SetNonName()
	{
		ChangeNormalBar();

		StreetStallManager m = StreetStallManager.inst;

		//アイテム画像設定
		var item_wk = m_IconWaku;
		item_wk.atlas = AtlasResources.inst.item_atlas1;
		item_wk.spriteName = "TreasureChestExplain_01";

		var item_spr = m_IconImage.GetComponent<UISprite>();
		item_spr.atlas = AtlasResources.inst.item_atlas1;
		item_spr.spriteName = "Item_00000";

		//名前設定
		m_NameInput.text = m.m_TextDict[132];
		// The count label is hidden here, and SetItemInfo turns it back on.
		CommonUtilBase.SetActiveRecursively(m_CountInput.gameObject, false);
		m_EffectInputLabel.text = string.Empty;
		// Only itemNo is zeroed; the bag's other fields, including itemUniqueNo, keep their
		// earlier values.
		m_Item.itemNo = 0;
		CommonParts.Reset();

		m_isEquip = false;
		m_isNotAuction = false;
		CommonUtilBase.SetActiveRecursively(m_EMark, false);
		m_ElementIcon.enabled = false;
	}

	/// <summary>
	/// Greys every visible part, including rank icons through CommonParts, and darkens the E mark
	/// to show the item cannot be sold.
	/// </summary>
	private void NotSell()
	{
		m_Back.GetComponent<UISprite>().color = Color.black;
		m_NameInput.color = Color.gray;
		m_CountInput.color = Color.gray;
		m_EffectInputLabel.color = Color.gray;
		m_EMark.GetComponent<UILabel>().color = DARK_RED;
		m_IconImage.GetComponent<UISprite>().color = Color.gray;
		m_IconWaku.color = Color.gray;

        RankIconsColorChange(Color.gray);

		m_ElementIcon.color = Color.gray;
	}

	/// <summary>
	/// Undoes NotSell: every part goes back to white and the E mark to NORMAL_RED.
	/// </summary>
	private void ChangeNormalBar()
	{
		m_Back.GetComponent<UISprite>().color = Color.white;
		m_NameInput.color = Color.white;
		m_CountInput.color = Color.white;
		m_EffectInputLabel.color = Color.white;
		m_EMark.GetComponent<UILabel>().color = NORMAL_RED;
		m_ElementIcon.color = Color.white;
		m_IconImage.GetComponent<UISprite>().color = Color.white;
		m_IconWaku.color = Color.white;

        RankIconsColorChange(Color.white);
	}

    /// <summary>
    /// Rank icons are owned by CommonParts, so their colour is changed there.
    /// </summary>
    private void RankIconsColorChange(Color32 color) => CommonParts.ChangeColor(color);
}
