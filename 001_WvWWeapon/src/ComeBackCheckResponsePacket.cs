/// <summary>
/// Reads an int result code, then a string message. ReadStdString gets true here, where most other
/// readers pass false.
/// </summary>
public class ComeBackCheckResponsePacket : ResponsePacket
{
	public ServerApiResult result;

	public string message;

	public override bool ReadResponse(BinaryInputStream response)
	{
		this.result = (ServerApiResult)response.ReadInt();
		this.message = response.ReadStdString(true);
		return true;
	}
}
