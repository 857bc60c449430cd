/// <summary>
/// Pays several items into a guild at once. ListInfo pairs an item UID with a count. The body is a
/// leading int 0, the number of entries, then each UID as 64 bits followed by its count narrowed to
/// a short; infoS is read without a null check.
/// </summary>
public class GuildPaymentListRequest : RequestPacket
{
	public class ListInfo
	{
		public long uid;

		public int count;

		public ListInfo(long uid, int count)
		{
			this.uid = uid;
			this.count = count;
		}
	}

	private GuildPaymentListRequest.ListInfo[] infoS;

	public PacketType packetType => PacketType.PACKET_TYPE_GUILD_PAYMENT_LIST_KBN;

	public GuildPaymentListRequest(GuildPaymentListRequest.ListInfo[] infoS)
	{
		this.infoS = infoS;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(0);
		request.WriteInt(infoS.Length);
		for (int i = 0; i < infoS.Length; i++)
		{
			request.WriteLongLong(infoS[i].uid);
			request.WriteShort((short)infoS[i].count);
		}
	}
}
