/// <summary>
/// Builds a trade upload request for a target display. It carries a player limit, a flag for items
/// coming from the garage, the money paid, and a list of item payments, each paired with a premium
/// ticket uid. WriteRequestBody writes the fixed fields, a one-byte item count and the uid/amount
/// pairs, then the premium uids in the same item order.
/// </summary>
public class TradeUploadRequest : RequestPacket {
	public enum PremiumTicket
	{
		NO_USE = 0,
		FROM_BAG,
		FROM_GARAGE
	};

	private long target_display_no;
	private int limit_player_no;
	private bool from_garage;
	private int pay_money;
	private MinimumItemInfo[] pay_itemS;
	private long[] pay_premium_uidS;
	
	/*
	 * pay_premium_uidS は pay_itemSが対応するプレミアチケット
	 */
	public TradeUploadRequest(long target_display_no, int limit_player_no, bool from_garage, int pay_money, MinimumItemInfo[] pay_itemS, long[] pay_premium_uidS)
	{
		this.target_display_no = target_display_no;
		this.limit_player_no = limit_player_no;
		this.from_garage = from_garage;
		this.pay_money = pay_money;
		this.pay_itemS = pay_itemS;
		// pay_itemS must be non-null. When no premium uids are given, an all-zero array of the
		// same length is used, so one value per item is still written.
		this.pay_premium_uidS = pay_premium_uidS == null ? new long[pay_itemS.Length] : pay_premium_uidS;
	}

	public PacketType packetType {
		get {
			return PacketType.PACKET_TYPE_TRADE_UPLOAD;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request) {
		request.WriteLongLong(target_display_no);
		request.WriteInt(limit_player_no);
		request.WriteBool(from_garage);
		request.WriteInt(pay_money);
		request.WriteByte((byte) pay_itemS.Length); // 要求数
		// Amounts are cast to short. pay_premium_uidS must have at least as many entries as
		// pay_itemS, because the second loop reads one entry per item.
		for (int i = 0; i < pay_itemS.Length; ++i) {
			request.WriteLongLong(pay_itemS[i].item_uid);
			request.WriteShort((short)pay_itemS[i].item_amount);
		}
		for (int i = 0; i < pay_itemS.Length; ++i) {
			request.WriteLongLong(pay_premium_uidS[i]);	
		}
	}
}
