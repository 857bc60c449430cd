/*
 * Reads the only int in the payload and stores it as a ServerApiResult behind Result.
 */
using UnityEngine;

public class MyRoomReceiveCreateItemResponsePacket : ResponsePacket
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
