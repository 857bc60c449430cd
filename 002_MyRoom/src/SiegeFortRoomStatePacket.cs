/// <summary>
/// Asks for the fort battle's room state. It is sent with NetManager.SendPacket, and the reply
/// (SiegeFortRoomStateResponsePacket) is kept here once the session receives it.
/// </summary>
public class SiegeFortRoomStatePacket : RequestPacket
{
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_SIEGE_FORT_ROOM_STATE;
		}
	}

	/// <summary>True once the reply has arrived.</summary>
	public bool IsReceived { get; private set; }

	/// <summary>The reply, once it has arrived.</summary>
	public ResponsePacket releasedData { get; private set; }

	public SiegeFortRoomStatePacket()
	{
		NetManager.inst.packetRecieveEvent += OnReceive;
	}

	/// <summary>
	/// The request has no body.
	/// </summary>
	public void WriteRequestBody(BinaryOutputStream request)
	{
	}

	private void OnReceive(PacketType type, ResponsePacket packet)
	{
		if (type != PacketType.PACKET_TYPE_SIEGE_FORT_ROOM_STATE)
		{
			return;
		}
		NetManager.inst.packetRecieveEvent -= OnReceive;
		releasedData = packet;
		IsReceived = true;
	}
}
