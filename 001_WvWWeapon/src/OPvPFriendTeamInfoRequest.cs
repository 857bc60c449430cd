/// <summary>
/// Asks for friend team info in one official PvP tournament. The body is the tournament number,
/// written as one int.
/// </summary>
public class OPvPFriendTeamInfoRequest : RequestPacket
{
    public int tournamentNo;
    public OPvPFriendTeamInfoRequest(int tounNo)
    {
        tournamentNo = tounNo;
    }

    public PacketType packetType
    {
        get
        {
            return PacketType.PACKET_TYPE_OFFICIAL_PVP_GET_FRIEND_TEAM_INFO;
        }
    }
    public void WriteRequestBody(BinaryOutputStream request)
    {
        request.WriteInt(tournamentNo);

    }
}
