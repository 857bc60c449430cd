/// <summary>
/// The result of claiming one achievement's reward and, when sent, where the reward went.
/// </summary>
public class AchieveGainResponsePacket : ResponsePacket
{
	public ServerApiResult result;

	private InventoryType gainInventoryType;

	public InventoryType GainInventoryType => gainInventoryType;

	public override bool ReadResponse(BinaryInputStream response)
	{
		result = (ServerApiResult)response.ReadInt();
		if (!response.EndOfStream())
		{
			gainInventoryType = (InventoryType)response.ReadByteAsInt();
		}
		return true;
	}
}
