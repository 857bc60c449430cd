/// <summary>
/// Reads two ints in order: a ServerApiResult into Result, then the job experience value.
/// </summary>
public class BoostAllSkillResponsePacket : ResponsePacket
{
	public ServerApiResult Result;

	public int JobExp;

	public BoostAllSkillResponsePacket()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		Result = (ServerApiResult)response.ReadInt();
		JobExp = response.ReadInt();
		return true;
	}
}
