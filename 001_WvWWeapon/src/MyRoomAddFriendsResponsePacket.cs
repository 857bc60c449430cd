/*
 * Casts the one int in this reply to ServerApiResult and exposes it through Result.
 */
using UnityEngine;

public class MyRoomAddFriendsResponsePacket : ResponsePacket
{
	private ServerApiResult result;

	public ServerApiResult Result
	{
		get
		{
			return this.result;
		}
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		this.result = (ServerApiResult)response.ReadInt();
		return true;
	}
}
