/// <summary>
/// Builds a guild guardian change request. The body is the uid passed to the constructor, written
/// as one 64-bit value.
/// </summary>
public class GuildGuardianChangeRequest : RequestPacket
{
    private long uid;
    public GuildGuardianChangeRequest(long uid)
    {
        this.uid = uid;
    }
    public PacketType packetType
    {
        get
        {
            return PacketType.PACKET_TYPE_GUILD_GUARDIAN_CHANGE;
        }
    }
    public void WriteRequestBody(BinaryOutputStream request)
    {
        request.WriteLongLong(uid);
    }
}
