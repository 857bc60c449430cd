/// <summary>
/// Reply to MobfieldDeadReturnRequest: the result of returning after death.
/// </summary>
public class MobfieldDeadReturnResponse : ResponsePacket
{
	public ServerApiResult result;

	public override bool ReadResponse(BinaryInputStream response)
	{
		result = (ServerApiResult)response.ReadInt();
		return true;
	}
}
