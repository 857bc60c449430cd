/// <summary>
/// Asks for the guild guardian info. No fields are stored, and the body stays empty.
/// </summary>
public class GuildGuardianGetInfoRequest : RequestPacket
{
    public GuildGuardianGetInfoRequest()
    {
    }
    public PacketType packetType
    {
        get
        {
            return PacketType.PACKET_TYPE_GUILD_GUARDIAN_GET_INFO;
        }
    }
    public void WriteRequestBody(BinaryOutputStream request)
    {
    }
}
