/// <summary>
/// The result of withdrawing from a sport and the sport and team withdrawn.
/// </summary>
public class SportCancelEntryResponse : ResponsePacket
{
	public ServerApiResult result;

	public int SportNo;

	public int TeamNo;

	public override bool ReadResponse(BinaryInputStream response)
	{
		result = (ServerApiResult)response.ReadInt();
		SportNo = response.ReadInt();
		TeamNo = response.ReadInt();
		return true;
	}
}
