/*
 * Reads one int as the put-item ServerApiResult and exposes it through the read-only Result
 * property.
 */
namespace AvatarGarage
{
	public class AvatarGaragePutItemResponsePacket : ResponsePacket
	{
		private ServerApiResult result;

		public ServerApiResult Result => result;

		public AvatarGaragePutItemResponsePacket()
		{
		}

		public override bool ReadResponse(BinaryInputStream response)
		{
			result = (ServerApiResult)response.ReadInt();
			return true;
		}
	}
}
