/// <summary>
/// The result of entering a sport and the sport entered.
/// </summary>
public class SportEntryResponse : ResponsePacket
{
	public ServerApiResult result;

	public int SportNo;

	public override bool ReadResponse(BinaryInputStream response)
	{
		result = (ServerApiResult)response.ReadInt();
		SportNo = response.ReadInt();
		return true;
	}
}
