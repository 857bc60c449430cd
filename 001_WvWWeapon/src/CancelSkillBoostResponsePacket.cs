/// <summary>
/// Reads one int from the response and stores it, cast to ServerApiResult, in Result.
/// </summary>
public class CancelSkillBoostResponsePacket : ResponsePacket
{
	public ServerApiResult Result;

	public CancelSkillBoostResponsePacket()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		Result = (ServerApiResult)response.ReadInt();
		return true;
	}
}
