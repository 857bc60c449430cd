/// <summary>
/// Builds a guild guardian stat-up request that carries a uid and six stat values.
/// GuildGuardianStUpConfirmRequest sends the same layout under a different packet type.
/// </summary>
public class GuildGuardianStUpRequest : RequestPacket
{
    private long uid;
    private int mhp;
    private int atk;
    private int matk;
    private int def;
    private int mdef;
    private int cri;
    public GuildGuardianStUpRequest(long uid, int mhp, int atk, int matk, int def, int mdef, int cri)
    {
        this.uid = uid;
        this.mhp = mhp;
        this.atk = atk;
        this.matk = matk;
        this.def = def;
        this.mdef = mdef;
        this.cri = cri;
    }
    public PacketType packetType
    {
        get
        {
            return PacketType.PACKET_TYPE_GUILD_GUARDIAN_ST_UP;
        }
    }
    /// <summary>
    /// After the 64-bit uid, the six stats follow as ints in constructor-parameter order. Swapping
    /// two writes would hand one stat's value to another.
    /// </summary>
    public void WriteRequestBody(BinaryOutputStream request)
    {
        request.WriteLongLong(uid);
        request.WriteInt(mhp);
        request.WriteInt(atk);
        request.WriteInt(matk);
        request.WriteInt(def);
        request.WriteInt(mdef);
        request.WriteInt(cri);
    }
}
