/*
 * Requests recycle point info; the body is empty and only the packet type is sent.
 */
namespace Recycle
{
	public class RecycleGetInfoRequestPacket : RequestPacket
	{
		public RecycleGetInfoRequestPacket()
		{
		}

		public PacketType packetType
		{
			get
			{
				return PacketType.PACKET_TYPE_GET_RECYCLE_POINT_INFO;
			}
		}

		public void WriteRequestBody(BinaryOutputStream request)
		{
		}
	}
}
