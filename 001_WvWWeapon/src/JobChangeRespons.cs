/// <summary>
/// Reply to JobChangeRequest: the result, then a return code that is zero or less on an error
/// (a status force limit, for one).
/// </summary>
public class JobChangeRespons : ResponsePacket
{
	public ServerApiResult result;

	public int return_code;

	public override bool ReadResponse(BinaryInputStream response)
	{
		result = (ServerApiResult)response.ReadInt();
		return_code = response.ReadInt();
		return true;
	}
}
