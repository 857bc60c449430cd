/// <summary>
/// Asks for guild guardian info for a single alliance. The body is alliance_no, taken at
/// construction and written as one int.
/// </summary>
public class GuildGuardianGetInfoLAlliRequest : RequestPacket
{
    private int alliance_no;
    public GuildGuardianGetInfoLAlliRequest(int alliance_no)
    {
        this.alliance_no = alliance_no;
    }
    public PacketType packetType
    {
        get
        {
            return PacketType.PACKET_TYPE_GUILD_GUARDIAN_GET_INFO_L_ALLI;
        }
    }
    public void WriteRequestBody(BinaryOutputStream request)
    {
        request.WriteInt(alliance_no);
    }
}
