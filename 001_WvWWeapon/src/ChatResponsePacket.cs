/*
 * Decodes a chat line: a flags byte, a skipped byte, the sender's low seat number, name and
 * message, a chat type, then up to three trailing fields, each read only while bytes remain.
 */
using System;
using UnityEngine;

public class ChatResponsePacket : ResponsePacket
{
	public SeatNo inSeatNumber;

	public sbyte inChatType;

	public int inCharacterNo;

	public bool inCharacterIsGm;

	public int inTargetCharacterNo;

	public string inName = string.Empty;

	public string inMessage = string.Empty;

	public ChatResponsePacket()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		Byte flags = response.ReadByte();
		// Only bit 0 matters here: flags 3 gives true, flags 2 gives false.
		inCharacterIsGm = (flags & 1) != 0;
		response.ReadByte();
		inSeatNumber = response.ReadSeatNoLo();
		inName = response.ReadStdString(false);
		inMessage = response.ReadStdString();
		inChatType = (sbyte)response.ReadByte();
		if (!response.EndOfStream())
		{
			inCharacterNo = response.ReadInt();
		}
		if (!response.EndOfStream())
		{
			inSeatNumber = response.ReadSeatNoHi(inSeatNumber);
		}
		if (!response.EndOfStream())
		{
			inTargetCharacterNo = response.ReadInt();
		}
		return true;
	}
}
