/// <summary>
/// Trade offers: a byte count of offers, each with its numbers, money, items and state, then
/// whether the list was cut at its maximum.
/// </summary>
public class TradeListResponse : ResponsePacket
{
	/// <summary>
	/// One offer as read off the wire. itemS and used_premium_flgS are parallel arrays of equal
	/// length, and entry j of one belongs to entry j of the other.
	/// </summary>
	public struct TradeDisplayInfo
	{
		public long display_no;
		public long exchange_display_no;
		public long request_display_no;
		public int owner_player_no;
		public int limit_player_no;
		public int money;
		public int commission_amount;
		public MinimumItemInfo[] itemS;
		public bool[] used_premium_flgS;
		public bool finished;
		public bool refused;
	}

	/// <summary>
	/// Starts empty, so readers see zero offers rather than null before the first read; each read
	/// replaces the whole array.
	/// </summary>
	public TradeDisplayInfo[] trade_list = new TradeDisplayInfo[0];

	public bool is_max;

	public override bool ReadResponse(BinaryInputStream response)
	{
		// The offer count is a single byte, so one response carries at most 255 offers.
		trade_list = new TradeDisplayInfo[response.ReadByteAsInt()];
		for (int i = 0; i < trade_list.Length; i++)
		{
			trade_list[i].display_no = response.ReadLongLong();
			trade_list[i].exchange_display_no = response.ReadLongLong();
			trade_list[i].request_display_no = response.ReadLongLong();
			trade_list[i].owner_player_no = response.ReadInt();
			trade_list[i].limit_player_no = response.ReadInt();
			trade_list[i].money = response.ReadInt();
			trade_list[i].commission_amount = response.ReadInt();
			// The item count is also one byte, and the flag array is sized from it so both arrays
			// line up.
			trade_list[i].itemS = new MinimumItemInfo[response.ReadByteAsInt()];
			trade_list[i].used_premium_flgS = new bool[trade_list[i].itemS.Length];
			for (int j = 0; j < trade_list[i].itemS.Length; j++)
			{
				// Per item the order is uid, number, amount (a short) and then the premium flag.
				trade_list[i].itemS[j].item_uid = response.ReadLongLong();
				trade_list[i].itemS[j].item_no = response.ReadInt();
				trade_list[i].itemS[j].item_amount = response.ReadShortAsInt();
				trade_list[i].used_premium_flgS[j] = response.ReadBool();
			}
			trade_list[i].finished = response.ReadBool();
			trade_list[i].refused = response.ReadBool();
		}
		// is_max is an optional trailing byte; when the stream ends after the last offer, the
		// field is left as it was, which is false on a new packet.
		if (!response.EndOfStream())
		{
			is_max = response.ReadBool();
		}
		return true;
	}
}
