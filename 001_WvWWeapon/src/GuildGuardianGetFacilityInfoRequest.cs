/// <summary>
/// Asks for guild guardian facility info. Only the packet type is sent, and the body is empty.
/// </summary>
public class GuildGuardianGetFacilityInfoRequest : RequestPacket
{
    public GuildGuardianGetFacilityInfoRequest()
    {
    }
    public PacketType packetType
    {
        get
        {
            return PacketType.PACKET_TYPE_GUILD_GUARDIAN_GET_FACILITY_INFO;
        }
    }
    public void WriteRequestBody(BinaryOutputStream request)
    {
    }
}
