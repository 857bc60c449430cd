/// <summary>
/// The result of a warp inside the main tower.
/// </summary>
public class MainTowerTransportResponsePacket : ResponsePacket
{
	public ServerApiResult result;

	public override bool ReadResponse(BinaryInputStream response)
	{
		result = (ServerApiResult)response.ReadInt();
		return true;
	}
}
