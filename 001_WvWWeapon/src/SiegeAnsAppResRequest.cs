/// <summary>
/// Sends an answer to a siege application. The body is ans followed by res_guild_no, both as ints.
/// </summary>
public class SiegeAnsAppResRequest : RequestPacket
{
    public int ans;
    public int res_guild_no;
    public SiegeAnsAppResRequest(int ansW, int res_guild_noW)
    {
        ans = ansW;
        res_guild_no = res_guild_noW;
    }
    public PacketType packetType
    {
        get
        {
            return PacketType.PACKET_TYPE_SIEGE_ANS_APP_RES;
        }
    }
    public void WriteRequestBody(BinaryOutputStream request)
    {
        request.WriteInt(ans);
        request.WriteInt(res_guild_no);
    }
}
