/// <summary>
/// The result of a battle-room request: the server's result, then the map server's answer as one
/// byte.
/// </summary>
public class PvpMakeRoomResponsePacket : ResponsePacket
{
	public ServerApiResult result;

	public MapApiResult map_result;

	public override bool ReadResponse(BinaryInputStream response)
	{
		result = (ServerApiResult)response.ReadInt();
		map_result = (MapApiResult)response.ReadByte();
		return true;
	}
}
