/// <summary>
/// Asks for the guilds in a siege alliance. The constructor's argument, named guild_noW, is stored
/// as alli_no and sent as one int.
/// </summary>
public class SiegeGetAllianceGuildRequest : RequestPacket
{
    public int alli_no;
    public SiegeGetAllianceGuildRequest(int guild_noW)
    {
        alli_no = guild_noW;
    }
    public PacketType packetType
    {
        get
        {
            return PacketType.PACKET_TYPE_SIEGE_GET_ALLIANCE_GUILD;
        }
    }
    public void WriteRequestBody(BinaryOutputStream request)
    {
        request.WriteInt(alli_no);
    }
}
