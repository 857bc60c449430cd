/*
 * Reads a result code, then a count and that many character records, each turned into a
 * MyRoomFriendInfo regardless of the result.
 */
using UnityEngine;

public class MyRoomGetFriendResponsePacket : ResponsePacket
{
	private ServerApiResult result;

	private MyRoomFriendInfo[] infos;

	public ServerApiResult Result
	{
		get
		{
			return this.result;
		}
	}

	public MyRoomFriendInfo[] Infos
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
		this.infos = new MyRoomFriendInfo[num];
		for (int i = 0; i < num; i++)
		{
			// Record fields arrive in this exact order; it mirrors the constructor's parameter
			// order.
			int characterNo = response.ReadInt();
			string name = response.ReadStdString(false);
			int level = response.ReadInt();
			int job_no = response.ReadInt();
			bool enable = response.ReadBool();
			bool login_flg = response.ReadBool();
			int login_channel = response.ReadInt();
			this.infos[i] = new MyRoomFriendInfo(characterNo, name, level, job_no, enable, login_flg, login_channel);
		}
		return true;
	}
}
