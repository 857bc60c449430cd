/// <summary>
/// Builds the official PvP final-first request for one tournament. Its body is only the tournament
/// number as an int.
/// </summary>
public class OPvPFinalFirstRequest : RequestPacket
{
    public int tournamentNo;
    public OPvPFinalFirstRequest(int tounNo)
    {
        tournamentNo = tounNo;
    }

    public PacketType packetType
    {
        get
        {
            return PacketType.PACKET_TYPE_OFFICIAL_PVP_FINAL_FIRST;
        }
    }
    public void WriteRequestBody(BinaryOutputStream request)
    {
        request.WriteInt(tournamentNo);

    }
}
