/*
 * Casts the one int in this reply to ServerApiResult and exposes it via Result.
 */
using UnityEngine;

public class MyRoomRemoveFriendsResponsePacket : ResponsePacket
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
