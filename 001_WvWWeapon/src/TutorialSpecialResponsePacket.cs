/// <summary>
/// Reply to TutorialSpecialRequest: the result of the special command.
/// </summary>
public class TutorialSpecialResponsePacket : ResponsePacket
{
	public ServerApiResult result;

	public override bool ReadResponse(BinaryInputStream response)
	{
		result = (ServerApiResult)response.ReadInt();
		return true;
	}
}
