/// <summary>
/// The guild guardians asked for; the list follows the result.
/// </summary>
public class GuildGuardianGetInfoLAllAllianceResponse : ResponsePacket
{
	public ServerApiResult result;
	public GuardianData[] data = new GuardianData[0];

	public override bool ReadResponse(BinaryInputStream response)
	{
		result = (ServerApiResult)response.ReadInt();
		if (!response.EndOfStream())
		{
			data = GuardianData.ReadList(response);
		}
		return true;
	}
}
