/// <summary>
/// The result of starting the team's first final.
/// </summary>
public class OPvPFinalFirstResponse : ResponsePacket
{
	public ServerApiResult result;

	public override bool ReadResponse(BinaryInputStream response)
	{
		result = (ServerApiResult)response.ReadInt();
		return true;
	}
}
