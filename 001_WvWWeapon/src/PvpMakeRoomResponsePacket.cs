/// <summary>
/// The result of a battle-room request.
/// </summary>
public class PvpMakeRoomResponsePacket : ResponsePacket
{
	public ServerApiResult result;

	public override bool ReadResponse(BinaryInputStream response)
	{
		result = (ServerApiResult)response.ReadInt();
		return true;
	}
}
