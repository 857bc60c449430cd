/// <summary>
/// The 2015-09 event ranking: the result, the character's own row, then a byte count of the top
/// rows, each with rank, name, level and kills.
/// </summary>
public class Event201509GetResultResponse : ResponsePacket
{
	public struct Info
	{
		public int rank;
		public string name;
		public int level;
		public int kill_cnt;
	}

	public ServerApiResult result;

	public Info myInfo;

	public Info[] InfoS = new Info[0];

	public override bool ReadResponse(BinaryInputStream response)
	{
		result = (ServerApiResult)response.ReadInt();
		if (response.EndOfStream())
		{
			return true;
		}
		myInfo = ReadInfo(response);
		InfoS = new Info[response.ReadByteAsInt()];
		for (int i = 0; i < InfoS.Length; i++)
		{
			InfoS[i] = ReadInfo(response);
		}
		return true;
	}

	private static Info ReadInfo(BinaryInputStream response)
	{
		Info info = new Info();
		info.rank = response.ReadInt();
		info.name = response.ReadStdString();
		info.level = response.ReadShortAsInt();
		info.kill_cnt = response.ReadInt();
		return info;
	}
}
