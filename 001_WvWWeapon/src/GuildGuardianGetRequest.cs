/// <summary>
/// Builds a guild guardian get request. The body is only guardian_no, set by the constructor and
/// written as one int.
/// </summary>
public class GuildGuardianGetRequest : RequestPacket
{
    private int guardian_no;
    public GuildGuardianGetRequest(int guardian_no)
    {
        this.guardian_no = guardian_no;
    }
    public PacketType packetType
    {
        get
        {
            return PacketType.PACKET_TYPE_GUILD_GUARDIAN_GET;
        }
    }
    public void WriteRequestBody(BinaryOutputStream request)
    {
        request.WriteInt(guardian_no);
    }
}
