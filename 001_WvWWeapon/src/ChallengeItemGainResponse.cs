/// <summary>
/// Stores the leading integer as a ServerApiResult and reports success.
/// </summary>
public class ChallengeItemGainResponse : ResponsePacket
{
	public ServerApiResult result;

	public override bool ReadResponse(BinaryInputStream response)
	{
		result = (ServerApiResult)response.ReadInt();
		return true;
	}
}
