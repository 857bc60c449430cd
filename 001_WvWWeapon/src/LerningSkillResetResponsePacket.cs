/// <summary>
/// Reply to LerningSkillResetRequest: the result of resetting the learned skills.
/// </summary>
public class LerningSkillResetResponsePacket : ResponsePacket
{
	public ServerApiResult result;

	public override bool ReadResponse(BinaryInputStream response)
	{
		result = (ServerApiResult)response.ReadInt();
		return true;
	}
}
