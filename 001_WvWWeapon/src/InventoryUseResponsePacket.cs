/// <summary>
/// Reads the result of using an item as one byte mapped to the nested Result enum. Only when that
/// byte means NG_RANDOMBOX_MYBE_CANNOT_STACK does it read a list of item numbers; otherwise itemNoS
/// stays null.
/// </summary>
public class InventoryUseResponsePacket : ResponsePacket
{
	public InventoryUseResponsePacket.Result inResult;

	public int[] itemNoS;

	public InventoryUseResponsePacket()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		this.inResult = (InventoryUseResponsePacket.Result)response.ReadByte();
		// The list is an int count followed by that many ints; a count of 0 gives an empty array.
		if (this.inResult == InventoryUseResponsePacket.Result.NG_RANDOMBOX_MYBE_CANNOT_STACK)
		{
			int num = response.ReadInt();
			this.itemNoS = new int[num];
			for (int i = 0; i < num; i++)
			{
				this.itemNoS[i] = response.ReadInt();
			}
		}
		return true;
	}

	/// <summary>
	/// Members without an explicit value continue from the previous one: NG_USER_RAID_NOT_FOUND is
	/// 8, NG_USER_RAID_NOT_TABLE is 18 and NG_RANDOMBOX_MYBE_CANNOT_STACK is 24, the byte value
	/// tested above.
	/// </summary>
	public enum Result
	{
		OK = 16,
		NG = 0,
		NG_NON = 1,
		NG_BUFFEX_LIMIT_SAME_COUNT = 3,
		NG_BUFFEX_LIMIT_VALUE = 4,
		NG_BUFFEX_SLOT_NOFREE = 5,
		NG_INVENTRY_OVER = 2,
		NG_USER_RAID_MAX = 7,
		NG_USER_RAID_NOT_FOUND,
		NG_USER_RAID_NEAR_PORTAL,
		NG_USER_RAID_NOT_FOUND_RECEPTION = 17,
		NG_USER_RAID_NOT_TABLE,
		NG_USER_RAID_NOT_USE,
		NG_MAX_EXPAND,
		NG_MAX_LEAGUE_STAMINA,
		NG_BEYOND_LIMIT_LEVEL,
		NG_MAX_LEAGUE_ITEM_USE,
		NG_RANDOMBOX_MYBE_CANNOT_STACK,
		NG_MAX_DEFENSE_ITEM_USE,
		NG_MAX_DEFENSE_STAMINA = 32,
		NG_MAX_TOTAL_POINT_RANKING_EVENT_STAMINA,
		NG_MAX_TOTAL_POINT_RANKING_EVENT_ITEM_USE
	}
}
