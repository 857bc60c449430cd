/// <summary>
/// Reads one byte cast to Result. OK is 16 and NG is 0, so NG_EQUIP and NG_NON take the implicit
/// values 1 and 2.
/// </summary>
public class InventoryItemDumpResponsePacket : ResponsePacket
{
	public override bool ReadResponse(BinaryInputStream response)
	{
		this.result = (InventoryItemDumpResponsePacket.Result)response.ReadByte();
		return true;
	}

	public InventoryItemDumpResponsePacket.Result result;

	public enum Result
	{
		OK = 16,
		NG = 0,
		NG_EQUIP,
		NG_NON
	}
}
