/// <summary>
/// Reads the single int of the response and stores it as result.
/// </summary>
public class TweetBuffUseResponsePacket : ResponsePacket
{
	public ServerApiResult result;

	public TweetBuffUseResponsePacket()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		result = (ServerApiResult)response.ReadInt();
		return true;
	}
}
