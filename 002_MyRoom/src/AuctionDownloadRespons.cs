/// <summary>
/// Reply to AuctionDownloadRequest (buy or withdraw): the result, then the return code.
/// </summary>
public class AuctionDownloadRespons : ResponsePacket
{
	public ServerApiResult result;

	public int return_code;

	public override bool ReadResponse(BinaryInputStream response)
	{
		result = (ServerApiResult)response.ReadInt();
		return_code = response.ReadInt();
		return true;
	}
}
