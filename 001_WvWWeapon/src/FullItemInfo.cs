/// <summary>
/// One item of a full inventory listing with its build, slot, arousal and status details.
/// </summary>
public struct FullItemInfo
{
	public long item_uid;
	public int item_no;
	public short item_amount;
	public int build_lv;
	public int build_exp;
	public bool locked;
	public byte uneven_reduce;
	public int released_character_no;
	public int element_item_no;
	public int slot_capcity;
	public int slot_amount;
	public int[] extend_item_noS;
	public byte? arousal_count;
	public int monster_type;
	public int type_release_character_no;
	public InventoryListResponsePacket.AdditionalStatus_New[] additional_status_array;
	public int tradeState;

	/// <summary>
	/// The same item as a bag entry lists it: build level and exp, element, slots and the rest.
	/// </summary>
	public FullItemInfo(InventoryListResponsePacket.Bag bag)
	{
		item_uid = bag.itemUniqueNo;
		item_no = bag.itemNo;
		item_amount = (short)bag.itemCount;
		build_lv = bag.upgrade_count;
		build_exp = bag.exp;
		locked = bag.locked;
		uneven_reduce = (byte)bag.uneven_reduce;
		released_character_no = bag.released_character_no;
		element_item_no = bag.element;
		slot_capcity = bag.slot_cap;
		slot_amount = bag.slot_cnt;
		extend_item_noS = bag.slot_item_no ?? new int[0];
		arousal_count = bag.arousal_count;
		monster_type = bag.monster_type;
		type_release_character_no = bag.type_release_character_no;
		additional_status_array = bag.additional_status_array;
		tradeState = bag.tradeState;
	}

	/// <summary>
	/// The bag entry of this item, filled from the fields both carry.
	/// </summary>
	public InventoryListResponsePacket.Bag ToBagItem()
	{
		InventoryListResponsePacket.Bag bag = new InventoryListResponsePacket.Bag();
		bag.itemUniqueNo = item_uid;
		bag.itemNo = item_no;
		bag.itemCount = item_amount;
		bag.upgrade_count = build_lv;
		bag.exp = build_exp;
		bag.locked = locked;
		bag.uneven_reduce = uneven_reduce;
		bag.released_character_no = released_character_no;
		bag.element = element_item_no;
		bag.slot_cap = slot_capcity;
		bag.slot_cnt = slot_amount;
		bag.slot_item_no = extend_item_noS;
		bag.arousal_count = arousal_count;
		bag.monster_type = monster_type;
		bag.type_release_character_no = type_release_character_no;
		bag.additional_status_array = additional_status_array;
		bag.tradeState = tradeState;
		return bag;
	}
}
