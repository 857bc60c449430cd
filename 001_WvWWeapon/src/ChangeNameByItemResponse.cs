/*
 * Reads a ServerApiResult and then rest_sec, both as ints, in that order.
 */
using System;

public class ChangeNameByItemResponse : ResponsePacket
{
	public ServerApiResult result;

	public Int32 rest_sec;

	public ChangeNameByItemResponse()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		result = (ServerApiResult)response.ReadInt();
		rest_sec = response.ReadInt();
		return true;
	}
}
