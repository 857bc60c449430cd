/// <summary>
/// The result of an official PvP team request.
/// </summary>
public class OPvPSecessionResponse : ResponsePacket
{
	public ServerApiResult result;

	public override bool ReadResponse(BinaryInputStream response)
	{
		result = (ServerApiResult)response.ReadInt();
		return true;
	}
}
