/// <summary>
/// One siege alliance; it follows the result when the server sends it.
/// </summary>
public class SiegeGetAllianceInfoResponse : ResponsePacket
{
	public ServerApiResult result;
	public AllianceData data;

	public override bool ReadResponse(BinaryInputStream response)
	{
		result = (ServerApiResult)response.ReadInt();
		if (!response.EndOfStream())
		{
			data = AllianceData.Read(response);
		}
		return true;
	}
}
