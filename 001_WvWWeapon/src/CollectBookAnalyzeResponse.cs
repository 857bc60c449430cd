/// <summary>
/// The result of analysing an item for the collection book and the analysis rate it gave.
/// </summary>
public class CollectBookAnalyzeResponse : ResponsePacket
{
	public struct Info
	{
		public ServerApiResult api_result;
		public int analyze_rate;
	}

	public Info info;

	public override bool ReadResponse(BinaryInputStream response)
	{
		info.api_result = (ServerApiResult)response.ReadInt();
		if (!response.EndOfStream())
		{
			info.analyze_rate = response.ReadInt();
		}
		return true;
	}
}
