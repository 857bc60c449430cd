/*
 * Holds the three recycle responses. Each ReadResponse reads a 32-bit result code and casts it to
 * ServerApiResult, and all of them return true whatever the code, so callers inspect Result.
 */
namespace Recycle
{
	public class RecycleGetInfoResponsePacket : ResponsePacket
	{
		public RecycleGetInfoResponsePacket()
		{
		}

		public ServerApiResult Result
		{
			get
			{
				return this.result;
			}
		}

		public int RecyclePiont
		{
			get
			{
				return this.recyclePoint;
			}
		}

		public override bool ReadResponse(BinaryInputStream response)
		{
			this.result = (ServerApiResult)response.ReadInt();
			// The point value follows the result code on the wire, so it must be read second;
			// RecyclePiont returns it.
			this.recyclePoint = response.ReadInt();
			return true;
		}

		private ServerApiResult result;

		private int recyclePoint;
	}

	public class RecycleExchagePointForItemResponsePacket : ResponsePacket
	{
		public RecycleExchagePointForItemResponsePacket()
		{
		}

		public ServerApiResult Result
		{
			get
			{
				return this.result;
			}
		}

		public override bool ReadResponse(BinaryInputStream response)
		{
			this.result = (ServerApiResult)response.ReadInt();
			return true;
		}

		private ServerApiResult result;
	}

	public class RecycleExchageItemForPointResponsePacket : ResponsePacket
	{
		public RecycleExchageItemForPointResponsePacket()
		{
		}

		public ServerApiResult Result
		{
			get
			{
				return this.result;
			}
		}

		public override bool ReadResponse(BinaryInputStream response)
		{
			this.result = (ServerApiResult)response.ReadInt();
			return true;
		}

		private ServerApiResult result;
	}
}
