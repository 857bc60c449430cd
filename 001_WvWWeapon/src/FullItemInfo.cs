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
}
