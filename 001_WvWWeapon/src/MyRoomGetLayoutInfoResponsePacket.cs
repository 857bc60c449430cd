/*
 * Reads a result code, then a count and that many layout records, each built into a
 * MyRoomLayoutInfo.
 */
using UnityEngine;

public class MyRoomGetLayoutInfoResponsePacket : ResponsePacket
{
	private ServerApiResult result;

	private MyRoomLayoutInfo[] infos;

	public ServerApiResult Result
	{
		get
		{
			return this.result;
		}
	}

	public MyRoomLayoutInfo[] Infos
	{
		get
		{
			return this.infos;
		}
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		this.result = (ServerApiResult)response.ReadInt();
		int num = response.ReadInt();
		this.infos = new MyRoomLayoutInfo[num];
		for (int i = 0; i < num; i++)
		{
			// The two longs are not adjacent: the layout is long, int, long, then four ints. This
			// order must match the server exactly, or every following record will be misread.
			long item_unique_id = response.ReadLongLong();
			int direction = response.ReadInt();
			long parent_item_unique_id = response.ReadLongLong();
			int placement_no = response.ReadInt();
			int item_no = response.ReadInt();
			int client_pos_x = response.ReadInt();
			int client_pos_y = response.ReadInt();
			this.infos[i] = new MyRoomLayoutInfo(item_unique_id, direction, parent_item_unique_id, placement_no, item_no, client_pos_x, client_pos_y);
		}
		return true;
	}
}
