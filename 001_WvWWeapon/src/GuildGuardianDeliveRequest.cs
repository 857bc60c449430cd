/// <summary>
/// Builds a guild guardian delive request that carries an item number, an amount and a guardian
/// number, all stored at construction and sent as ints.
/// </summary>
public class GuildGuardianDeliveRequest : RequestPacket
{
    private int item_no;
    private int amout;
    private int guardian_no;
    public GuildGuardianDeliveRequest(int item_no, int amout, int guardian_no)
    {
        this.item_no = item_no;
        this.amout = amout;
        this.guardian_no = guardian_no;
    }
    public PacketType packetType
    {
        get
        {
            return PacketType.PACKET_TYPE_GUILD_GUARDIAN_DELIVE;
        }
    }
    /// <summary>
    /// The fields go out in the constructor's argument order. The receiver reads them by position,
    /// so reordering these writes changes what each value means.
    /// </summary>
    public void WriteRequestBody(BinaryOutputStream request)
    {
        request.WriteInt(item_no);
        request.WriteInt(amout);
        request.WriteInt(guardian_no);
    }
}
