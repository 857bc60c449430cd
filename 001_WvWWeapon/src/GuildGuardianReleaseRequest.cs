/// <summary>
/// Builds a guild guardian release request. The body is the uid from the constructor, written as a
/// single 64-bit value.
/// </summary>
public class GuildGuardianReleaseRequest : RequestPacket
{
    private long uid;
    public GuildGuardianReleaseRequest(long uid)
    {
        this.uid = uid;
    }

    public PacketType packetType
    {
        get
        {
            return PacketType.PACKET_TYPE_GUILD_GUARDIAN_RELEASE;
        }
    }
    public void WriteRequestBody(BinaryOutputStream request)
    {
        request.WriteLongLong(uid);
    }
}
