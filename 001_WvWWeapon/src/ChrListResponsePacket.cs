/*
 * Parses the character-selection list: a maximum byte, a count byte, one fixed record per
 * character, and the last-login character number. After that come optional trailing sections, and
 * each is read for every character only while unread bytes remain. GetHighestLevelCharaInfo then
 * picks one entry from the parsed array.
 */
using UnityEngine;

public class ChrListResponsePacket : ResponsePacket
{
	/// <summary>
	/// Starts as an empty array so callers see zero entries, not null, before ReadResponse runs.
	/// </summary>
	public ChrListResponsePacket.LoginCharacterInfo[] inCharaInfo = new ChrListResponsePacket.LoginCharacterInfo[0];

	public byte inChrMax;

	public byte inChrNum;

	public int inLastLoginCharacterNo;

	public override bool ReadResponse(BinaryInputStream response)
	{
		this.inChrMax = response.ReadByte();
		this.inChrNum = response.ReadByte();
		// The count is a byte, so the array holds at most 255 entries. Because the elements are
		// structs, they are filled in place through the index.
		this.inCharaInfo = new ChrListResponsePacket.LoginCharacterInfo[this.inChrNum];
		for (int i = 0; i < this.inChrNum; i++)
		{
			this.inCharaInfo[i].inCharaNo = response.ReadInt();
			this.inCharaInfo[i].inCharaName = response.ReadStdString(false);
			this.inCharaInfo[i].inGender = response.ReadByte();
			// This first value is one byte. A later optional section replaces it with a 16-bit
			// value for every character.
			this.inCharaInfo[i].inHairStyle = response.ReadByte();
			this.inCharaInfo[i].inHairColor = response.ReadByte();
			this.inCharaInfo[i].inSkinColor = response.ReadByte();
			this.inCharaInfo[i].inJobNo = response.ReadByte();
			this.inCharaInfo[i].inCountryNo = response.ReadByte();
			this.inCharaInfo[i].inLv = response.ReadShort();
		}
		this.inLastLoginCharacterNo = response.ReadInt();
		// Each optional section covers all characters or none. In a shorter reply, the missing
		// fields keep their defaults: inFieldNo stays null, need_rename false, and the counts 0.
		if (!response.EndOfStream())
		{
			for (int i = 0; i < this.inChrNum; i++)
			{
				this.inCharaInfo[i].inFieldNo = response.ReadInt();
			}
		}
		if (!response.EndOfStream())
		{
			for (int i = 0; i < this.inChrNum; i++)
			{
				this.inCharaInfo[i].need_rename = response.ReadBool();
			}
		}
		// This section starts with a bool flag that is consumed even when false. If the flag is
		// false, no clone numbers are read, but the later sections are still checked.
		if (!response.EndOfStream() && response.ReadBool())
		{
			for (int i = 0; i < this.inChrNum; i++)
			{
				this.inCharaInfo[i].wvw_clone_player_no = response.ReadInt();
			}
		}
		if (!response.EndOfStream())
		{
			for (int i = 0; i < this.inChrNum; i++)
			{
				// The short is cast to ushort, so a wire value of -1 becomes 65535.
				this.inCharaInfo[i].inHairStyle = (ushort)response.ReadShort();
			}
		}
		if (!response.EndOfStream())
		{
			for (int i = 0; i < this.inChrNum; i++)
			{
				this.inCharaInfo[i].reincarnationCount = response.ReadInt();
			}
		}
		return true;
	}

	public ChrListResponsePacket.LoginCharacterInfo GetHighestLevelCharaInfo()
	{
		// With no characters, the result is a default struct: number 0, name null, level 0.
		if (this.inChrNum <= 0)
		{
			return default(ChrListResponsePacket.LoginCharacterInfo);
		}
		int bestIndex = 0;
		int bestReincarnation = 0;
		int bestLevel = 0;
		for (int i = 0; i < this.inChrNum; i++)
		{
			ChrListResponsePacket.LoginCharacterInfo info = this.inCharaInfo[i];
			// Reincarnation count ranks first and level breaks ties. Because the comparison is
			// strict, an equal pair keeps the earlier index. Example: (reincarnation 0, level 50)
			// and (reincarnation 1, level 10) give index 1. If every entry is 0 and 0, index 0 is
			// returned.
			if (info.reincarnationCount > bestReincarnation || (info.reincarnationCount == bestReincarnation && info.inLv > bestLevel))
			{
				bestIndex = i;
				bestReincarnation = info.reincarnationCount;
				bestLevel = info.inLv;
			}
		}
		return this.inCharaInfo[bestIndex];
	}

	public struct LoginCharacterInfo
	{
		public int inCharaNo;

		public string inCharaName;

		public byte inGender;

		public ushort inHairStyle;

		public byte inHairColor;

		public byte inSkinColor;

		public byte inJobNo;

		public byte inCountryNo;

		public short inLv;

		public int? inFieldNo;

		public bool need_rename;

		public int reincarnationCount;

		public int wvw_clone_player_no;
	}
}
