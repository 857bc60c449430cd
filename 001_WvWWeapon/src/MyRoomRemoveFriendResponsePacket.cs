/*
 * Reads a single int as a ServerApiResult; callers check it through the Result getter.
 */
using UnityEngine;

public class MyRoomRemoveFriendResponsePacket : ResponsePacket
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
