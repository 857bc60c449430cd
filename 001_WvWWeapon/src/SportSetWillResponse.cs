/// <summary>
/// The result of saying whether the character wants to enter a sport.
/// </summary>
public class SportSetWillResponse : ResponsePacket
{
	public ServerApiResult result;

	public override bool ReadResponse(BinaryInputStream response)
	{
		result = (ServerApiResult)response.ReadInt();
		return true;
	}
}
