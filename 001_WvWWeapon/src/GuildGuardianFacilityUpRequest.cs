/// <summary>
/// Builds a guild guardian facility-up request from parallel arrays of item numbers, amounts and
/// optional types. Both constructors copy the first num entries of the caller's arrays into new
/// arrays, so later changes to the caller's arrays do not reach the packet. WriteRequestBody sends
/// num, then every item/amount pair, then all the types as a separate block after the pairs.
/// </summary>
public class GuildGuardianFacilityUpRequest : RequestPacket
{
    private int num;
    private int[] item_no;
    private int[] amout;
    private int[] type;
    /// <summary>
    /// item and amout must each hold at least num entries, or the copy loop throws
    /// IndexOutOfRangeException. A negative num fails when the arrays are created.
    /// </summary>
    public GuildGuardianFacilityUpRequest(int num, int[] item, int[] amout)
    {
        this.num = num;
        this.item_no = new int[num];
        this.amout = new int[num];
        this.type = new int[num];
        for (int i = 0; i < num; i++)
        {
            this.item_no[i] = item[i];
            this.amout[i] = amout[i];
        }
        // When no type array is given, every entry gets type -1.
        for (int i = 0; i < num; i++)
        {
            this.type[i] = -1;
        }
    }

    /// <summary>
    /// Copies the same way as the other constructor, but type must also hold at least num entries.
    /// </summary>
    public GuildGuardianFacilityUpRequest(int num, int[] item, int[] amout, int[] type)
    {
        this.num = num;
        this.item_no = new int[num];
        this.amout = new int[num];
        this.type = new int[num];
        for (int i = 0; i < num; i++)
        {
            this.item_no[i] = item[i];
            this.amout[i] = amout[i];
        }
        for (int i = 0; i < num; i++)
        {
            this.type[i] = type[i];
        }
    }

    public PacketType packetType
    {
        get
        {
            return PacketType.PACKET_TYPE_GUILD_GUARDIAN_FACILITY_UP;
        }
    }
    /// <summary>
    /// Example: num 2, items {10, 20}, amounts {1, 3} and no types give the int sequence 2, 10, 1,
    /// 20, 3, -1, -1.
    /// </summary>
    public void WriteRequestBody(BinaryOutputStream request)
    {
        request.WriteInt(num);
        for (int i = 0; i < num; i++)
        {
            request.WriteInt(item_no[i]);
            request.WriteInt(amout[i]);
        }
        for (int i = 0; i < num; i++)
        {
            request.WriteInt(type[i]);
        }
    }
}
