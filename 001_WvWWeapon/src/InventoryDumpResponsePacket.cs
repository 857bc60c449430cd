/// <summary>
/// Reads a one-byte result cast to the Result enum, where 16 means OK and 0 to 2 are failure kinds,
/// then a 64-bit unique item number.
/// </summary>
public class InventoryDumpResponsePacket : ResponsePacket
{
	public override bool ReadResponse(BinaryInputStream response)
	{
		this.inResult = (InventoryDumpResponsePacket.Result)response.ReadByte();
		this.inUniqueNo = response.ReadLongLong();
		return true;
	}

	public InventoryDumpResponsePacket.Result inResult;

	public long inUniqueNo;

	public enum Result
	{
		OK = 16,
		NG = 0,
		NG_EQUIP = 1,
		NG_NON = 2
	}
}
