/*
 * Reads one int and casts it to ServerApiResult; Result returns it without exposing a setter.
 */
using UnityEngine;

public class MyRoomPurchaseFurniureResponsePacket : ResponsePacket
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
