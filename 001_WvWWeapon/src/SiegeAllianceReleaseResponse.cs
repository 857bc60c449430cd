/// <summary>
/// The result of a siege alliance request.
/// </summary>
public class SiegeAllianceReleaseResponse : ResponsePacket
{
	public ServerApiResult result;

	public override bool ReadResponse(BinaryInputStream response)
	{
		result = (ServerApiResult)response.ReadInt();
		return true;
	}
}
