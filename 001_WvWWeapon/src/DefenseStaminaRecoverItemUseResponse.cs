/// <summary>
/// Reads one byte and casts it to InventoryUseResponsePacket.Result, not to ServerApiResult.
/// </summary>
public class DefenseStaminaRecoverItemUseResponse : ResponsePacket
{
	public InventoryUseResponsePacket.Result result;

	public override bool ReadResponse(BinaryInputStream response)
	{
		this.result = (InventoryUseResponsePacket.Result)response.ReadByte();
		return true;
	}
}
