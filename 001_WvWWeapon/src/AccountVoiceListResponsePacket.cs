/*
 * Decodes an int count followed by that many int ids into voice_id.
 */
using System;

public class AccountVoiceListResponsePacket : ResponsePacket
{
	public Int32[] voice_id;

	public AccountVoiceListResponsePacket()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		int count = response.ReadInt();
		// Zero leaves an empty array.
		voice_id = new Int32[count];
		for (int i = 0; i < count; i++)
		{
			voice_id[i] = response.ReadInt();
		}
		return true;
	}
}
