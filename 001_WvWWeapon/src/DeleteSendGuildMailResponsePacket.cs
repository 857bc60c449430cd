/*
 * Reads one int from the reply, casts it to ServerApiResult and exposes it read-only through
 * Result.
 */
using UnityEngine;

public class DeleteSendGuildMailResponsePacket : ResponsePacket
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
