/*
 * Reads a single int, casts it to ServerApiResult and makes it available read-only.
 */
using UnityEngine;

public class MyRoomStartCreateResponsePacket : ResponsePacket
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
