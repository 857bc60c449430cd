/*
 * Reads one int from the reply and casts it to ServerApiResult for the read-only Result getter.
 */
using UnityEngine;

public class MyRoomOpenCreateSlotResponsePacket : ResponsePacket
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
