/// <summary>
/// Builds a trade exchange request. It sends the display number and the exchange number as two
/// 64-bit values, in that order.
/// </summary>
public class TradeExchangeRequest : RequestPacket {
	private long display_no;
	private long exchange_no;

	public TradeExchangeRequest(long display_no, long exchange_no)
	{
		this.display_no = display_no;
		this.exchange_no = exchange_no;
	}

    public PacketType packetType
    {
        get
        {
            return PacketType.PACKET_TYPE_TRADE_EXCHANGE;
        }
    }

    public void WriteRequestBody(BinaryOutputStream request)
    {
		request.WriteLongLong(display_no);
		request.WriteLongLong(exchange_no);
	}
}
