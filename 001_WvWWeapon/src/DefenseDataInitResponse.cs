/// <summary>
/// Reads one int and casts it to ServerApiResult.
/// </summary>
public class DefenseDataInitResponse : ResponsePacket
{
	public ServerApiResult result;

	public override bool ReadResponse(BinaryInputStream response)
	{
		this.result = (ServerApiResult)response.ReadInt();
		return true;
	}
}
