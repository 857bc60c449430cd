/*
 * Reads a single int, stores it as a ServerApiResult and exposes it via the Result getter.
 */
using UnityEngine;

public class MyRoomCheckEnterResponsePacket : ResponsePacket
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
