/// <summary>
/// Reads a result code, an int count and then that many skill item numbers into
/// learningSkillItemNoS.
/// </summary>
public class ReinCarnationLearningBonusSkillResponsePacket : ResponsePacket
{
	public ServerApiResult result;
	public int[] learningSkillItemNoS;

	/// <inheritdoc cref="ResponsePacket.ReadResponse(BinaryInputStream)"/>
	public override bool ReadResponse(BinaryInputStream response)
	{
		result = (ServerApiResult)response.ReadInt();
		learningSkillItemNoS = new int[response.ReadInt()];
		for (int __i = 0; __i < learningSkillItemNoS.Length; __i++)
		{
			learningSkillItemNoS[__i] = response.ReadInt();
		}

		return true;
	}
}
