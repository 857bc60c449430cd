/// <summary>
/// Reads a result code and then the job experience, both as ints, in that order.
/// </summary>
public class SkillBoostUseResponsePacket : ResponsePacket
{
	public ServerApiResult Result;
	public int JobExp;

	/// <inheritdoc cref="ResponsePacket.ReadResponse(BinaryInputStream)"/>
	public override bool ReadResponse(BinaryInputStream response)
	{
		Result = (ServerApiResult)response.ReadInt();
		JobExp = response.ReadInt();

		return true;
	}
}
