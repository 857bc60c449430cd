/// <summary>
/// Holds a weapon item's stats, from either a response stream or an inventory Bag. ReadResponse
/// takes uid, upgrade count and four attack bounds, then element, slot data, weapon type and
/// optional experience. SetInfo copies the same fields from a Bag.
/// </summary>
public class ItemInfoWeaponResponsePacket : ResponsePacket
{
	public int inMaxATK;

	public int inMaxMATK;

	public int inMinATK;

	public int inMinMATK;

	public long inUniqueNo;

	public int inUpgradeCount;

	public int adjusted_exp;

	public int element_no;

	private int exp;

	public int slot_cap;

	public int[] slot_item_no;

	public int slot_cnt;

	public byte weapon_type;

	public ItemInfoWeaponResponsePacket()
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
		this.inMinATK = response.ReadInt();
		this.inMaxATK = response.ReadInt();
		this.inMinMATK = response.ReadInt();
		this.inMaxMATK = response.ReadInt();
		if (!response.EndOfStream())
		{
			this.adjusted_exp = response.ReadInt();
		}
		this.element_no = response.ReadInt();
		// The slot item count is one byte, so an item can list 0 to 255 slot item numbers.
		this.slot_item_no = new int[(int)response.ReadByte()];
		for (int i = 0; i < this.slot_item_no.Length; i++)
		{
			this.slot_item_no[i] = response.ReadInt();
		}
		this.slot_cap = response.ReadInt();
		this.slot_cnt = response.ReadInt();
		// weapon_type sits after the slot counters and before the optional exp, unlike the
		// clothing layout, which has no type byte.
		this.weapon_type = response.ReadByte();
		// The trailing exp is optional; a payload that ends here leaves exp unchanged.
		if (!response.EndOfStream())
		{
			this.exp = response.ReadInt();
		}
		return true;
	}

	public void SetInfo(ref InventoryListResponsePacket.Bag bag)
	{
		this.inUniqueNo = bag.itemUniqueNo;
		this.inUpgradeCount = bag.upgrade_count;
		this.inMinATK = bag.min_atk;
		this.inMaxATK = bag.max_atk;
		this.inMinMATK = bag.min_magatk;
		this.inMaxMATK = bag.max_magatk;
		this.exp = bag.exp;
		this.element_no = bag.element;
		this.slot_cap = bag.slot_cap;
		// Only the array reference is copied, so later edits to either array show up in both
		// objects.
		this.slot_item_no = bag.slot_item_no;
		this.slot_cnt = bag.slot_cnt;
		this.weapon_type = bag.weapon_type;
		this.adjusted_exp = bag.adjusted_exp;
	}
}
