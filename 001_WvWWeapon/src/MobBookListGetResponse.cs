/// <summary>
/// Reads a result code and stops there unless it is GAMEAPIRESULT_OK, which leaves data at its
/// default. Otherwise it reads a hasNext flag and a short-counted list of mob and item number
/// pairs. An offset is read only when hasNext is set and data remains.
/// </summary>
public class MobBookListGetResponse : ResponsePacket
{
	public struct MobInfo
	{
		public int mob_no;

		public int item_no;
	}

	public struct MobBookListData
	{
		public bool hasNext;

		public MobInfo[] mobInfoS;

		public int offset;
	}

	public ServerApiResult result;

	public MobBookListData data;

	public override bool ReadResponse(BinaryInputStream response)
	{
		result = (ServerApiResult)response.ReadInt();
		if (result != ServerApiResult.GAMEAPIRESULT_OK)
		{
			return true;
		}
		data = default(MobBookListData);
		data.hasNext = response.ReadBool();
		int num = response.ReadShortAsInt();
		data.mobInfoS = new MobInfo[num];
		for (int i = 0; i < num; i++)
		{
			data.mobInfoS[i].mob_no = response.ReadInt();
			data.mobInfoS[i].item_no = response.ReadInt();
		}
		if (data.hasNext && !response.EndOfStream())
		{
			data.offset = response.ReadInt();
		}
		return true;
	}
}
