/// <summary>
/// The deliveries the guild has asked for; the list follows the result.
/// </summary>
public class GuildGuardianGetDeliveResponse : ResponsePacket
{
	public ServerApiResult result;
	public GuardianDeliveData[] deliveData = new GuardianDeliveData[0];

	public override bool ReadResponse(BinaryInputStream response)
	{
		result = (ServerApiResult)response.ReadInt();
		if (!response.EndOfStream())
		{
			deliveData = new GuardianDeliveData[response.ReadShortAsInt()];
			for (int i = 0; i < deliveData.Length; i++)
			{
				deliveData[i].guardian = response.ReadInt();
				deliveData[i].item_no = response.ReadInt();
				deliveData[i].amout = response.ReadInt();
			}
		}
		return true;
	}
}
