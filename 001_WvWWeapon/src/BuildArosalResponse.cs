/// <summary>
/// Reads a result code, then a boolean flag stored in sucess.
/// </summary>
public class BuildArosalResponse : ResponsePacket
{
	public ServerApiResult result;

	public bool sucess;

	public override bool ReadResponse(BinaryInputStream response)
	{
		result = (ServerApiResult)response.ReadInt();
		sucess = response.ReadBool();
		return true;
	}
}
