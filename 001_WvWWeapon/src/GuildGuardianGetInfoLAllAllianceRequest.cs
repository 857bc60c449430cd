/// <summary>
/// Asks for guild guardian info across all alliances. The request has no parameters, so
/// WriteRequestBody writes no bytes.
/// </summary>
public class GuildGuardianGetInfoLAllAllianceRequest : RequestPacket
{
    public GuildGuardianGetInfoLAllAllianceRequest()
    {
    }
    public PacketType packetType
    {
        get
        {
            return PacketType.PACKET_TYPE_GUILD_GUARDIAN_GET_INFO_L_ALLI_ALL;
        }
    }
    public void WriteRequestBody(BinaryOutputStream request)
    {
    }
}
