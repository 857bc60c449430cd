/*
 * Reads one int as the take-out ServerApiResult, readable afterward only through the Result
 * property.
 */
namespace AvatarGarage
{
	public class AvatarGarageTakeOutItemResponsePacket : ResponsePacket
	{
		private ServerApiResult result;

		public ServerApiResult Result => result;

		public AvatarGarageTakeOutItemResponsePacket()
		{
		}

		public override bool ReadResponse(BinaryInputStream response)
		{
			result = (ServerApiResult)response.ReadInt();
			return true;
		}
	}
}
