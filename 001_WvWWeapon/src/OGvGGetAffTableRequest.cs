/// <summary>
/// Asks for the official GvG aff table of one tournament. The body is the tournament number as a
/// single int.
/// </summary>
public class OGvGGetAffTableRequest : RequestPacket
{
    public int tournamentNo;
    public OGvGGetAffTableRequest(int tounNo)
    {
        tournamentNo = tounNo;
    }
    public PacketType packetType
    {
        get
        {
            return PacketType.PACKET_TYPE_OFFICIAL_GVG_AFF_TABLE;
        }
    }
    public void WriteRequestBody(BinaryOutputStream request)
    {
        request.WriteInt(tournamentNo);
    }
}
