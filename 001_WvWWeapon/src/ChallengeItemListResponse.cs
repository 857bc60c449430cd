/// <summary>
/// Parses a list of boxes, each with a floor id, a stack count, a state byte and a nested
/// short-counted item list. Each item carries a number, an amount, a build level and three byte
/// fields. is_readied holds for state 1 or higher and is_opened for state 2 or higher, so a box in
/// state 2 counts as both readied and opened.
/// </summary>
public class ChallengeItemListResponse : ResponsePacket
{
	public struct BoxInfo
	{
		public int floor_id;

		public int unknown_stack_count;

		public int state;

		public CatalogItemInfo[] itemS;

		public bool is_readied
		{
			get
			{
				return state >= 1;
			}
		}

		public bool is_opened
		{
			get
			{
				return state >= 2;
			}
		}
	}

	public BoxInfo[] infoS = new BoxInfo[0];

	public override bool ReadResponse(BinaryInputStream response)
	{
		infoS = new BoxInfo[response.ReadShortAsInt()];
		for (int i = 0; i < infoS.Length; i++)
		{
			infoS[i].floor_id = response.ReadInt();
			infoS[i].unknown_stack_count = response.ReadShortAsInt();
			infoS[i].state = response.ReadByte();
			infoS[i].itemS = new CatalogItemInfo[response.ReadShortAsInt()];
			for (int j = 0; j < infoS[i].itemS.Length; j++)
			{
				infoS[i].itemS[j].item_no = response.ReadInt();
				infoS[i].itemS[j].item_amount = response.ReadShort();
				infoS[i].itemS[j].build_lv = response.ReadInt();
				infoS[i].itemS[j].uneven_reduce = response.ReadByte();
				infoS[i].itemS[j].slot_capcity = response.ReadByte();
				infoS[i].itemS[j].slot_amount = response.ReadByte();
			}
		}
		return true;
	}
}
