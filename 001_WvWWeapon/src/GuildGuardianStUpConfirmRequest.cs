/// <summary>
/// Builds the confirm step of a guild guardian stat-up: a uid followed by six stat values, mhp,
/// atk, matk, def, mdef and cri. The body layout is the same as GuildGuardianStUpRequest's, and
/// only the packet type differs.
/// </summary>
public class GuildGuardianStUpConfirmRequest : RequestPacket
{

    private long uid;
    private int mhp;
    private int atk;
    private int matk;
    private int def;
    private int mdef;
    private int cri;
    public GuildGuardianStUpConfirmRequest(long uid, int mhp, int atk, int matk, int def, int mdef, int cri)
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
            return PacketType.PACKET_TYPE_GUILD_GUARDIAN_ST_UP_CONFIRM;
        }
    }
    /// <summary>
    /// The 64-bit uid comes first, then the six ints in fixed order. The receiver reads them by
    /// position, so swapping two writes would hand one stat's value to another.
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
