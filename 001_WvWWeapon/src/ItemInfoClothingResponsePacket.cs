/// <summary>
/// Holds a clothing item's stats, filled either from a response stream by ReadResponse or copied
/// from an inventory Bag by SetInfo. Both paths set the same fields, so the callers that read them
/// need not know which one ran.
/// </summary>
public class ItemInfoClothingResponsePacket : ResponsePacket
{
	public int inDEF;

	public int inMDEF;

	public long inUniqueNo;

	public int inUpgradeCount;

	public int adjusted_exp;

	public int element_no;

	private int exp;

	public int[] slot_item_no;

	public int slot_cap;

	public int slot_cnt;

	public ItemInfoClothingResponsePacket()
	{
	}

	public int Exp
	{
		get
		{
			return this.exp;
		}
		set
		{
			this.exp = value;
		}
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		this.inUniqueNo = response.ReadLongLong();
		this.inUpgradeCount = response.ReadInt();
		this.inDEF = response.ReadInt();
		this.inMDEF = response.ReadInt();
		if (!response.EndOfStream())
		{
			this.adjusted_exp = response.ReadInt();
		}
		this.element_no = response.ReadInt();
		// A single byte gives the number of slot item ints that follow, so at most 255 are read.
		this.slot_item_no = new int[(int)response.ReadByte()];
		for (int i = 0; i < this.slot_item_no.Length; i++)
		{
			this.slot_item_no[i] = response.ReadInt();
		}
		this.slot_cap = response.ReadInt();
		this.slot_cnt = response.ReadInt();
		// exp is the only field after the slot counters and is optional; without it exp keeps its
		// earlier value.
		if (!response.EndOfStream())
		{
			this.exp = response.ReadInt();
		}
		return true;
	}

	/// <summary>
	/// The Bag is passed by ref, so no struct copy is made for the call; every field is copied, but
	/// slot_item_no is an array reference, so both objects then share one array.
	/// </summary>
	public void SetInfo(ref InventoryListResponsePacket.Bag info)
	{
		this.inUniqueNo = info.itemUniqueNo;
		this.inUpgradeCount = info.upgrade_count;
		this.inDEF = info.def;
		this.inMDEF = info.magdef;
		this.exp = info.exp;
		this.element_no = info.element;
		this.slot_item_no = info.slot_item_no;
		this.slot_cap = info.slot_cap;
		this.slot_cnt = info.slot_cnt;
		this.adjusted_exp = info.adjusted_exp;
	}
}
