/// <summary>
/// Reports the outcome of an offline run: the items sent, the equipped and avatar item uids, hp and
/// sp, whether the run was cleared, the room mode, a master id and the clear time in milliseconds.
/// The constructor keeps the caller's arrays by reference, so their contents at write time are what
/// gets sent. The body is positional and splits the avatar uids into two groups: four before hp and
/// three at the very end.
/// </summary>
public class OfflineClearingRequest : RequestPacket {
	private int player_no;
	private int hp;
	private int sp;
	private MinimumItemInfo[] send_itemS;
	private long[] equip_uidS;
	private long[] avatar_uidS;
	private bool cleared;
	private PvpRoomMode roomMode;
	private int any_master_id;
	private int clearTime_ms;

    public OfflineClearingRequest(int player_no, MinimumItemInfo[] send_itemS, long[] equip_uidS, long[] avatar_uidS, int hp, int sp, bool cleared, PvpRoomMode roomMode, int any_master_id, int clearTime_ms)
	{
		this.player_no = player_no;
		this.send_itemS = send_itemS;
		this.equip_uidS = equip_uidS;
		this.avatar_uidS = avatar_uidS;
		this.hp = hp;
		this.sp = sp;
		this.cleared = cleared;
		this.roomMode = roomMode;
		this.any_master_id = any_master_id;
		this.clearTime_ms = clearTime_ms;
	}

	public PacketType packetType {
		get {
			return PacketType.PACKET_TYPE_OFFLINE_CLEARING;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request) {
		request.WriteInt(player_no);
		// send_itemS must be non-null. Its length goes out as a short, then the uid/amount pairs,
		// then every item number in a second block in the same item order.
		request.WriteShort((short) send_itemS.Length);
		for(int i = 0; i < send_itemS.Length; ++i) {
			request.WriteLongLong(send_itemS[i].item_uid);
			request.WriteShort((short) send_itemS[i].item_amount);
		}
		for(int i = 0;i < send_itemS.Length;++i) {
			request.WriteInt(send_itemS[i].item_no);
		}

		// equip_uidS needs at least 8 entries and avatar_uidS at least 7, or
		// IndexOutOfRangeException is thrown partway through the write.
		for(int i = 0;i < 8;++i) {
			request.WriteLongLong(equip_uidS[i]);
		}

		for(int i = 0;i < 4;++i) {
			request.WriteLongLong(avatar_uidS[i]);
		}

		request.WriteInt(hp);
		request.WriteInt(sp);
		request.WriteBool(cleared);
		request.WriteByte((byte) roomMode);
		request.WriteInt(any_master_id);
		request.WriteInt(clearTime_ms);

		// Avatar slots 4 to 6 come after the clear time, not with slots 0 to 3, because the
		// receiver reads them at this position.
		request.WriteLongLong(avatar_uidS[4]);
		request.WriteLongLong(avatar_uidS[5]);
		request.WriteLongLong(avatar_uidS[6]);
	}
}
