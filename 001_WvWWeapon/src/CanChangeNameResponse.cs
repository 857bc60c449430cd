/*
 * Reads a ServerApiResult int followed by an int of remaining seconds into rest_sec.
 */
using System;

public class CanChangeNameResponse : ResponsePacket
{
	public ServerApiResult result;

	public Int32 rest_sec;

	public CanChangeNameResponse()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		result = (ServerApiResult)response.ReadInt();
		rest_sec = response.ReadInt();
		return true;
	}
}
