/*
 * Reads the single int payload as a ServerApiResult and makes it available via Result.
 */
using UnityEngine;

public class MyRoomChangeOpenStatusResponsePacket : ResponsePacket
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
