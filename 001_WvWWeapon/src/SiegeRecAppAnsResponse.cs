/// <summary>
/// The pending application to the alliance, if the server sends one.
/// </summary>
public class SiegeRecAppAnsResponse : ResponsePacket
{
	public ServerApiResult result;
	public AllianceApp data;

	public override bool ReadResponse(BinaryInputStream response)
	{
		result = (ServerApiResult)response.ReadInt();
		if (!response.EndOfStream())
		{
			data.guild_no = response.ReadInt();
			data.guild_name = response.ReadStdString();
			if (!response.EndOfStream())
			{
				data.res = response.ReadInt();
			}
		}
		return true;
	}
}
