/// <summary>
/// Reply to AuctionUploadRequest: the result only.
/// </summary>
public class AuctionUploadRespons : ResponsePacket
{
	public ServerApiResult result;

	public override bool ReadResponse(BinaryInputStream response)
	{
		result = (ServerApiResult)response.ReadInt();
		return true;
	}
}
