/*
 * Builds the request that exchanges items for recycle points. Each ExchangeItemInfo writes its own
 * uid and count into the shared stream.
 */
namespace Recycle
{
	public class RecycleExchageItemForPointRequestPacket : RequestPacket
	{
		public RecycleExchageItemForPointRequestPacket(ExchangeItemInfo[] infos)
		{
			this.infos = infos;
		}

		public PacketType packetType
		{
			get
			{
				return PacketType.PACKET_TYPE_EXCHANGE_ITEM_FOR_POINT;
			}
		}

		public void WriteRequestBody(BinaryOutputStream request)
		{
			// The entry count goes first through WriteByte, then the entries in array order. For
			// example, two items write 2, uid1, count1, uid2, count2.
			request.WriteByte(this.infos.Length);
			foreach (ExchangeItemInfo exchangeItemInfo in this.infos)
			{
				exchangeItemInfo.WriteRequestInfo(ref request);
			}
		}

		private ExchangeItemInfo[] infos;
	}

	public class ExchangeItemInfo
	{
		public ExchangeItemInfo(long itemUid, byte itemCount)
		{
			this.itemUid = itemUid;
			this.itemCount = itemCount;
		}

		public bool WriteRequestInfo(ref BinaryOutputStream request)
		{
			// A null stream writes nothing and yields false; otherwise the uid and then the count
			// are written and true is returned.
			if (request == null)
			{
				return false;
			}
			request.WriteLongLong(this.itemUid);
			request.WriteByte(this.itemCount);
			return true;
		}

		public readonly long itemUid;

		public readonly byte itemCount;
	}
}
