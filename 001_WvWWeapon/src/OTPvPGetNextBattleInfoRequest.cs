/// <summary>
/// Builds the O_TPVP next-battle-info request for one team. It sends the tournament number and then
/// the team number, both as ints.
/// </summary>
public class OTPvPGetNextBattleInfoRequest : RequestPacket
{
    public int tournamentNo;
    public int teamNo;
    public OTPvPGetNextBattleInfoRequest(int tounNoW, int teamNoW)
    {
        tournamentNo = tounNoW;
        teamNo = teamNoW;
    }
    public PacketType packetType
    {
        get
        {
            return PacketType.PACKET_TYPE_O_TPVP_GET_NEXT_BATTTLE_INFO;
        }
    }
    public void WriteRequestBody(BinaryOutputStream request)
    {
        request.WriteInt(tournamentNo);
        request.WriteInt(teamNo);
    }
}
