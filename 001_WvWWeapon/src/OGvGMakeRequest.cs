/// <summary>
/// Sends an official GvG entry for one tournament. The body is just the tournament number as an
/// int.
/// </summary>
public class OGvGMakeRequest : RequestPacket
{
    public int tournamentNo;
    public OGvGMakeRequest(int tounNo)
    {
        tournamentNo = tounNo;
    }
    public PacketType packetType
    {
        get
        {
            return PacketType.PACKET_TYPE_OFFICIAL_GVG_ENTRY;
        }
    }
    public void WriteRequestBody(BinaryOutputStream request)
    {
        request.WriteInt(tournamentNo);
    }
}
