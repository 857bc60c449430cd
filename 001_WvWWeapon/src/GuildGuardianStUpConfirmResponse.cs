/// <summary>
/// Whether the stat raise may go ahead, and the text that asks the player to confirm it.
/// </summary>
public class GuildGuardianStUpConfirmResponse : ResponsePacket
{
	public ServerApiResult result;
	public string reqData = string.Empty;

	public override bool ReadResponse(BinaryInputStream response)
	{
		result = (ServerApiResult)response.ReadInt();
		if (!response.EndOfStream())
		{
			reqData = response.ReadStdString();
		}
		return true;
	}
}
