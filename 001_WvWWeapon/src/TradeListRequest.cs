/// <summary>
/// Builds a paged trade display list request. ListType picks which list is wanted, limit_start and
/// limit_amount page through it, and option_display_noS can name specific display numbers. The body
/// is the type, the start, the amount, and then a counted list of display numbers.
/// </summary>
public class TradeListRequest : RequestPacket {
    public enum ListType
    {
        OWN = 0,
        RECENT = 1,
        FOR_ME = 2,
        ID = 3,
        RESPONS_OF = 4
    };  

	private ListType type;
    private int limit_start;
	private int limit_amount;
	private long[] option_display_noS;

    public TradeListRequest(int limit_start, int limit_amount, ListType type, long[] option_display_noS)
	{   
		this.type = type;
        this.limit_start = limit_start;
		this.limit_amount = limit_amount;
        // A null list is replaced by an empty array. WriteRequestBody can then always read Length,
        // and it writes a count of 0 with no entries.
        this.option_display_noS = option_display_noS != null ? option_display_noS : new long[0];
	}

    public PacketType packetType
    {
        get
        {
            return PacketType.PACKET_TYPE_TRADE_DISPLAY_LIST;
        }
    }

    public void WriteRequestBody(BinaryOutputStream request)
    {
        // type and limit_amount go out as single bytes, and the start goes out as an int. For
        // example, type ID, start 0, amount 20 and list {5} give byte 3, int 0, byte 20, byte 1,
        // long 5.
        request.WriteByte((byte)type);
        request.WriteInt(limit_start);
		request.WriteByte((byte)limit_amount);
		request.WriteByte((byte)option_display_noS.Length);
        for (int i = 0; i < option_display_noS.Length; ++i)
        {
            request.WriteLongLong(option_display_noS[i]);
        }
    }
}
