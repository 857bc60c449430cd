/// <summary>
/// The result of a weapon element or slot request.
/// </summary>
public class WeaponSlotInstallingResponse : ResponsePacket
{
	public ServerApiResult result;

	public override bool ReadResponse(BinaryInputStream response)
	{
		result = (ServerApiResult)response.ReadInt();
		return true;
	}
}
