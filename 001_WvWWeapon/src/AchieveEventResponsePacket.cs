/// <summary>
/// The result of reporting an achievement event.
/// </summary>
public class AchieveEventResponsePacket : ResponsePacket
{
	public ServerApiResult result;

	public override bool ReadResponse(BinaryInputStream response)
	{
		result = (ServerApiResult)response.ReadInt();
		return true;
	}
}
