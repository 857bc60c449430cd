/// <summary>
/// A list of siege alliances; the list follows the result when the server sends one.
/// </summary>
public class SiegeGetAllianceGuildResponse : ResponsePacket
{
	public ServerApiResult result;
	public AllianceData[] data = new AllianceData[0];

	public override bool ReadResponse(BinaryInputStream response)
	{
		result = (ServerApiResult)response.ReadInt();
		if (!response.EndOfStream())
		{
			data = AllianceData.ReadList(response);
		}
		return true;
	}
}
