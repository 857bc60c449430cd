/// <summary>
/// The result of a guild guardian request.
/// </summary>
public class GuildGuardianRebirthResponse : ResponsePacket
{
	public ServerApiResult result;

	public override bool ReadResponse(BinaryInputStream response)
	{
		result = (ServerApiResult)response.ReadInt();
		return true;
	}
}
