/// <summary>
/// An item as a catalogue lists it: number, amount, build level and slots.
/// </summary>
public struct CatalogItemInfo
{
	public int item_no;
	public int item_amount;
	public int build_lv;
	public byte uneven_reduce;
	public byte slot_capcity;
	public byte slot_amount;
}
