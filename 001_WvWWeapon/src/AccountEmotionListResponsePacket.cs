/*
 * Decodes an int count followed by that many int ids into emotion_id.
 */
using System;

public class AccountEmotionListResponsePacket : ResponsePacket
{
	public Int32[] emotion_id;

	public AccountEmotionListResponsePacket()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		int count = response.ReadInt();
		// A zero count yields an empty array.
		emotion_id = new Int32[count];
		for (int i = 0; i < count; i++)
		{
			emotion_id[i] = response.ReadInt();
		}
		return true;
	}
}
