/// <summary>
/// Sends a ready state under PACKET_TYPE_MYTOWER_PARTY_READY, writing the enum's int value.
/// NOT_READY goes out as 0 and READY_OK as 1.
/// </summary>
public class MyTowerPartyReadyRequestPacket : RequestPacket
{
	public enum ReadyType
	{
		NOT_READY = 0,
		READY_OK = 1,

	};

	private ReadyType outReadyType;

	public MyTowerPartyReadyRequestPacket(ReadyType readyType)
	{
		outReadyType = readyType;
	}

	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_MYTOWER_PARTY_READY; }
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt((int)outReadyType);
	}
}
