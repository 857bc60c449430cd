/*
 * Reads one 64-bit integer from the response into money.
 */
using System;

public class BankStatusResponse : ResponsePacket
{
	public Int64 money;

	public BankStatusResponse()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		money = response.ReadLongLong();
		return true;
	}
}
