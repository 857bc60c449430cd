/// <summary>
/// Reads one int and exposes it through the read-only Result property as a ServerApiResult.
/// </summary>
public class ApplyCampaignResponsePacket : ResponsePacket
{
	private ServerApiResult result;

	public ServerApiResult Result => result;

	public ApplyCampaignResponsePacket()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		result = (ServerApiResult)response.ReadInt();
		return true;
	}
}
