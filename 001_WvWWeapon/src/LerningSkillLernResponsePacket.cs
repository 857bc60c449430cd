/// <summary>
/// Reply to LerningSkillLernRequest: the result of learning a skill.
/// </summary>
public class LerningSkillLernResponsePacket : ResponsePacket
{
	public ServerApiResult result;

	public override bool ReadResponse(BinaryInputStream response)
	{
		result = (ServerApiResult)response.ReadInt();
		return true;
	}
}
