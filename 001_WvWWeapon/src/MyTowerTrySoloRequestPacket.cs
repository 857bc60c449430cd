/// <summary>
/// Sends PACKET_TYPE_MYTOWER_TRYSOLO with the level state as the only body value, written as an
/// int.
/// </summary>
public class MyTowerTrySoloRequestPacket : RequestPacket
{
	public int levelState;

	public MyTowerTrySoloRequestPacket(int in_levelState)
	{
		levelState = in_levelState;
	}

	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_MYTOWER_TRYSOLO; }
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(levelState);
	}
}
