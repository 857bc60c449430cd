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

	/// <summary>
	/// The item as an owned item is described: no unique id, the listed amount, build level and slots.
	/// </summary>
	public FullItemInfo ToFullItem()
	{
		return new FullItemInfo
		{
			item_no = item_no,
			item_amount = (short)item_amount,
			build_lv = build_lv,
			uneven_reduce = uneven_reduce,
			slot_capcity = slot_capcity,
			slot_amount = slot_amount,
		};
	}
}
