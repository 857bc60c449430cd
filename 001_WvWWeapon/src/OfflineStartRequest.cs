/// <summary>
/// Starts an offline run. It sends the evolution id as an int, then the party count, the room mode
/// and the floor count, each as one byte.
/// </summary>
public class OfflineStartRequest : RequestPacket
{
    private int evolution_id;
    private int party_count;
    private PvpRoomMode roomMode;
    private int floor_count;

    public OfflineStartRequest(PvpRoomMode roomMode, int evolution_id, int party_count, int floor_count)
    {
        this.evolution_id = evolution_id;
        this.party_count = party_count;
        this.roomMode = roomMode;
        this.floor_count = floor_count;
    }

    public PacketType packetType
    {
        get
        {
            return PacketType.PACKET_TYPE_OFFLINE_START;
        }
    }

    public void WriteRequestBody(BinaryOutputStream request)
    {
        request.WriteInt(evolution_id);
        // Each of these three values is cast to byte, so only values from 0 to 255 arrive
        // unchanged. A party count of 256 is sent as 0.
        request.WriteByte((byte)party_count);
        request.WriteByte((byte)roomMode);
        request.WriteByte((byte)floor_count);
    }
}
