/// <summary>
/// Builds the O_TPVP battle-info-list request, which names no team. The body is only the tournament
/// number, as an int.
/// </summary>
public class OTPvPGetNextBattleInfoRequestTeamOutside : RequestPacket
{
    public int tournamentNo;
    public OTPvPGetNextBattleInfoRequestTeamOutside(int tounNoW)
    {
        tournamentNo = tounNoW;
    }
    public PacketType packetType
    {
        get
        {
            return PacketType.PACKET_TYPE_OTPVPGET_BATTLEINFO_LIST;
        }
    }
    public void WriteRequestBody(BinaryOutputStream request)
    {
        request.WriteInt(tournamentNo);
    }
}
