/*
 * Reads a single int from the stream as a ServerApiResult, exposed through Result.
 */
using UnityEngine;

public class MyRoomFinishLayoutChangeResponsePacket : ResponsePacket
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
