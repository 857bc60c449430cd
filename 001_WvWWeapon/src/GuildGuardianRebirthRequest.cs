/// <summary>
/// Builds a guild guardian rebirth request. WriteRequestBody writes the 64-bit uid first and then
/// obj_id as an int, whatever order the constructor assigns them in.
/// </summary>
public class GuildGuardianRebirthRequest : RequestPacket
{
    private long uid;
    private int obj_id;
    public GuildGuardianRebirthRequest(long uid, int obj_id)
    {
        this.obj_id = obj_id;
        this.uid = uid;
    }
    public PacketType packetType
    {
        get
        {
            return PacketType.PACKET_TYPE_GUILD_GUARDIAN_REBIRTH;
        }
    }
    public void WriteRequestBody(BinaryOutputStream request)
    {
        request.WriteLongLong(uid);
        request.WriteInt(obj_id);
    }
}
