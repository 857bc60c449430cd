/// <summary>
/// Builds a siege alliance release request. It writes a guild number and an alliance number as two
/// ints, in that order.
/// </summary>
public class SiegeAllianceReleaseRequest : RequestPacket
{
    public int guild_no;
    public int alli_no;
    public SiegeAllianceReleaseRequest(int guild_noW, int alli_noW)
    {
        guild_no = guild_noW;
        alli_no = alli_noW;
    }
    public PacketType packetType
    {
        get
        {
            return PacketType.PACKET_TYPE_SIEGE_ALLIANCE_RELEASE;
        }
    }
    public void WriteRequestBody(BinaryOutputStream request)
    {
        request.WriteInt(guild_no);
        request.WriteInt(alli_no);
    }
}
