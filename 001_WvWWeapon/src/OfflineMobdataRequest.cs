/// <summary>
/// Asks for offline mob data for a character. It sends the character number and the evolution id as
/// ints, then the room mode and the floor count as single bytes.
/// </summary>
public class OfflineMobdataRequest : RequestPacket
{
    private int charactor_no;
    private int evolution_id;
    private PvpRoomMode roomMode;
    private int floor_count;

    public OfflineMobdataRequest(int charactor_no, PvpRoomMode roomMode, int evolution_id, int floor_count)
    {
        this.charactor_no = charactor_no;
        this.evolution_id = evolution_id;
        this.roomMode = roomMode;
        this.floor_count = floor_count;
    }

    public PacketType packetType
    {
        get
        {
            return PacketType.PACKET_TYPE_OFFLINE_MOBDATA;
        }
    }
    public void WriteRequestBody(BinaryOutputStream request)
    {
        request.WriteInt(charactor_no);
        request.WriteInt(evolution_id);
        // roomMode and floor_count are cast to byte, so only their low 8 bits are sent. A floor
        // count of 300, for example, arrives as 44.
        request.WriteByte((byte)roomMode);
        request.WriteByte((byte)floor_count);
    }
}
