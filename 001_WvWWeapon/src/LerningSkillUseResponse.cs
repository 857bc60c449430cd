/// <summary>
/// Reply to LerningSkillUseRequest: the result of switching a skill on or off.
/// </summary>
public class LerningSkillUseResponse : ResponsePacket
{
	public ServerApiResult result;

	public override bool ReadResponse(BinaryInputStream response)
	{
		result = (ServerApiResult)response.ReadInt();
		return true;
	}
}
