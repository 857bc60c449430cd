/*
 * Reads, in order, a ServerApiResult int, a gender byte, a face type byte and a 16-bit hair type.
 */
using System;

public class ChrGenderChangeResponse : ResponsePacket
{
	public ServerApiResult result;

	public Byte gender;

	public Byte face_type;

	public Int16 hair_type;

	public ChrGenderChangeResponse()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		result = (ServerApiResult)response.ReadInt();
		gender = response.ReadByte();
		face_type = response.ReadByte();
		hair_type = response.ReadShort();
		return true;
	}
}
