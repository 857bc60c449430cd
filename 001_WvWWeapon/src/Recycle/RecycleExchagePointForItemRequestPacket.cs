/*
 * Buys an item from a recycle shop with points. The shop id is written as an int, then the count
 * as one byte; the one-argument constructor sets the count to 1.
 */
namespace Recycle
{
	public class RecycleExchagePointForItemRequestPacket : RequestPacket
	{
		public RecycleExchagePointForItemRequestPacket(int shopId)
		{
			this.shopId = shopId;
			this.count = 1;
		}

		/// <summary>
		/// Being a byte, the count is limited to 0–255.
		/// </summary>
		public RecycleExchagePointForItemRequestPacket(int shopId, byte count)
		{
			this.shopId = shopId;
			this.count = count;
		}

		public PacketType packetType
		{
			get
			{
				return PacketType.PACKET_TYPE_EXCHANGE_POINT_FOR_ITEM;
			}
		}

		public void WriteRequestBody(BinaryOutputStream request)
		{
			request.WriteInt(this.shopId);
			request.WriteByte(this.count);
		}

		private int shopId;

		private byte count;
	}
}
