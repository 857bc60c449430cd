/// <summary>
/// Asks for the official GvG guild table of one tournament. Only the tournament number is sent, as
/// an int.
/// </summary>
public class OGvGGetGuildRequest : RequestPacket
{
    public int tournamentNo;
    public OGvGGetGuildRequest(int tounNo)
    {
        tournamentNo = tounNo;
    }
    public PacketType packetType
    {
        get
        {
            return PacketType.PACKET_TYPE_OFFICIAL_GVG_GUILD_TABLE;
        }
    }
    public void WriteRequestBody(BinaryOutputStream request)
    {
        request.WriteInt(tournamentNo);
    }
}
