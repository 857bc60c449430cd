/// <summary>
/// The result of hiring a guardian; the hired guardian follows when there is one.
/// </summary>
public class GuildGuardianGetResponse : ResponsePacket
{
	public ServerApiResult result;
	public GuardianGetData data;

	public override bool ReadResponse(BinaryInputStream response)
	{
		result = (ServerApiResult)response.ReadInt();
		if (!response.EndOfStream())
		{
			data.uid = response.ReadLongLong();
			data.mob_no = response.ReadInt();
		}
		return true;
	}
}
