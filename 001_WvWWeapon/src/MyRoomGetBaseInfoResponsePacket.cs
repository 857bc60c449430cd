/*
 * Reads a result code and parses room data only when it equals GAMEAPIRESULT_OK. In every case
 * Info is assigned, so it is never null after ReadResponse.
 */
using UnityEngine;

public class MyRoomGetBaseInfoResponsePacket : ResponsePacket
{
	private ServerApiResult result;

	private MyRoomBaseInfo info;

	public ServerApiResult Result
	{
		get
		{
			return this.result;
		}
	}

	public MyRoomBaseInfo Info
	{
		get
		{
			return this.info;
		}
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		this.result = (ServerApiResult)response.ReadInt();
		if (this.result == ServerApiResult.GAMEAPIRESULT_OK)
		{
			int myroom_type = response.ReadInt();
			// On the wire the exp comes before the level, which matches the constructor's
			// parameter order.
			int housing_exp = response.ReadInt();
			int housing_level = response.ReadInt();
			int max_obj_count = response.ReadInt();
			bool friend_enter_room_flg = response.ReadBool();
			// Capacity is optional; when the payload stops after the flag, it becomes 0.
			int capacity = (!response.EndOfStream()) ? response.ReadInt() : 0;
			this.info = new MyRoomBaseInfo(myroom_type, housing_exp, housing_level, max_obj_count, friend_enter_room_flg, capacity);
		}
		else
		{
			// A result other than OK reads nothing more and leaves an all-zero info object.
			this.info = new MyRoomBaseInfo();
		}
		return true;
	}
}
