/// <summary>
/// The results of making one recipe several times: a short count, then each result as in
/// CreationResponsePacket.
/// </summary>
public class CreationListResponsePacket : ResponsePacket
{
	public struct CreationList
	{
		public ServerApiResult result;
		public int recipe_no;
		public int item_no;
		public int amount;
		public bool created_in_garage;
	}

	public CreationList[] list = new CreationList[0];

	public override bool ReadResponse(BinaryInputStream response)
	{
		list = new CreationList[response.ReadShortAsInt()];
		for (int i = 0; i < list.Length; i++)
		{
			list[i].result = (ServerApiResult)response.ReadInt();
			list[i].recipe_no = response.ReadInt();
			list[i].item_no = response.ReadInt();
			list[i].amount = response.ReadShortAsInt();
			list[i].created_in_garage = response.ReadBool();
		}
		return true;
	}
}
