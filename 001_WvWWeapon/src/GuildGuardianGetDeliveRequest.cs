/// <summary>
/// Asks for guild guardian delive info. The request has no fields, and WriteRequestBody writes
/// nothing.
/// </summary>
public class GuildGuardianGetDeliveRequest : RequestPacket
{
    public GuildGuardianGetDeliveRequest()
    {
    }
    public PacketType packetType
    {
        get
        {
            return PacketType.PACKET_TYPE_GUILD_GUARDIAN_GET_DELIVE;
        }
    }
    public void WriteRequestBody(BinaryOutputStream request)
    {
    }
}
