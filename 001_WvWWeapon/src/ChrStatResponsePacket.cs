/*
 * Parses the character status reply. It reads a fixed block of vitals, base and revised stats,
 * combat values, guild name, levels and experience, weight and adventure data. Then come optional
 * sections, each read only if unread bytes remain, in a fixed order the server must match. The
 * level-sync and inspection values are stored privately and exposed through read-only properties.
 * Experience arrives first as 32-bit values and may later be replaced by 64-bit ones.
 */
using System;
using UnityEngine;

public class ChrStatResponsePacket : ResponsePacket
{
	public int inHP;

	public int inMaxHP;

	public int inSP;

	public int inMaxSP;

	public byte inBANLvNo;

	public byte inJobNo;

	public int inHaveMoney;

	public short inStatPt;

	public short inBaseDEX;

	public short inBaseSTR;

	public short inBaseINT;

	public short inBaseVIT;

	public short inBaseMEN;

	public short inRevisionDEX;

	public short inRevisionSTR;

	public short inRevisionINT;

	public short inRevisionVIT;

	public short inRevisionMEN;

	public short inMinATK;

	public short inMaxATK;

	public short inMinMATK;

	public short inMaxMATK;

	public short inAddPhysicDEF;

	public short inMultiplePhysicDEF;

	public short inAddMagicDEF;

	public short inMultipleMagicDEF;

	public short inHIT;

	public byte inATKAttributeNo;

	public byte inDEFAttributeNo;

	public byte inPKCount;

	/// <summary>
	/// Starts as empty so the name is never null before a read.
	/// </summary>
	public string inGuildName = string.Empty;

	public short inBaseLv;

	public short inJobLv;

	public long inNeedExp;

	public long inNowExp;

	public int inJobNeedExp;

	public int inJobNowExp;

	public int inMaxWeight;

	public int inNowWeight;

	public int inAdventurePoint;

	public TimeSpan inAdventureHealTime;

	public int inReincarnationCount;

	/// <summary>
	/// These ten flags are filled together by one optional section and stay false if it is absent.
	/// </summary>
	public bool field_change_max_hp;

	public bool field_change_max_sp;

	public bool field_change_min_physics_atk;

	public bool field_change_max_physics_atk;

	public bool field_change_add_physics_def;

	public bool field_change_mul_physics_def;

	public bool field_change_min_magic_atk;

	public bool field_change_max_magic_atk;

	public bool field_change_add_magic_def;

	public bool field_change_mul_magic_def;

	/// <summary>
	/// Set only by ReadResponse and exposed through the matching IsLevelSync properties.
	/// </summary>
	private bool isLevelSyncAtk;

	private bool isLevelSyncMatk;

	private bool isLevelSyncDef;

	private bool isLevelSyncMdef;

	private bool isLevelSyncHit;

	/// <summary>
	/// Rank and inspection values stay 0, or false, when their optional sections are missing.
	/// </summary>
	private int rank_id;

	private int inspection;

	private int inspectionRank;

	private bool inspectionDisplay;

	private int inspectionRankRate;

	public bool IsLevelSyncAtk
	{
		get
		{
			return this.isLevelSyncAtk;
		}
	}

	public bool IsLevelSyncMatk
	{
		get
		{
			return this.isLevelSyncMatk;
		}
	}

	public bool IsLevelSyncDef
	{
		get
		{
			return this.isLevelSyncDef;
		}
	}

	public bool IsLevelSyncMdef
	{
		get
		{
			return this.isLevelSyncMdef;
		}
	}

	public bool IsLevelSyncHit
	{
		get
		{
			return this.isLevelSyncHit;
		}
	}

	public int RankId
	{
		get
		{
			return this.rank_id;
		}
	}

	public int Inspection
	{
		get
		{
			return this.inspection;
		}
	}

	public int InspectionRank
	{
		get
		{
			return this.inspectionRank;
		}
	}

	public bool InspectionDisplay
	{
		get
		{
			return this.inspectionDisplay;
		}
	}

	public int InspectionRankRate
	{
		get
		{
			return this.inspectionRankRate;
		}
	}

	/// <summary>
	/// Reads strictly in stream order, so inserting or moving any read shifts every later field.
	/// </summary>
	public override bool ReadResponse(BinaryInputStream response)
	{
		this.inHP = response.ReadInt();
		this.inMaxHP = response.ReadInt();
		this.inSP = response.ReadInt();
		this.inMaxSP = response.ReadInt();
		this.inBANLvNo = response.ReadByte();
		this.inJobNo = response.ReadByte();
		this.inHaveMoney = response.ReadInt();
		this.inStatPt = response.ReadShort();
		this.inBaseDEX = response.ReadShort();
		this.inBaseSTR = response.ReadShort();
		this.inBaseINT = response.ReadShort();
		this.inBaseVIT = response.ReadShort();
		this.inBaseMEN = response.ReadShort();
		this.inRevisionDEX = response.ReadShort();
		this.inRevisionSTR = response.ReadShort();
		this.inRevisionINT = response.ReadShort();
		this.inRevisionVIT = response.ReadShort();
		this.inRevisionMEN = response.ReadShort();
		this.inMinATK = response.ReadShort();
		this.inMaxATK = response.ReadShort();
		this.inMinMATK = response.ReadShort();
		this.inMaxMATK = response.ReadShort();
		this.inAddPhysicDEF = response.ReadShort();
		this.inMultiplePhysicDEF = response.ReadShort();
		this.inAddMagicDEF = response.ReadShort();
		this.inMultipleMagicDEF = response.ReadShort();
		this.inHIT = response.ReadShort();
		this.inATKAttributeNo = response.ReadByte();
		this.inDEFAttributeNo = response.ReadByte();
		this.inPKCount = response.ReadByte();
		this.inGuildName = response.ReadStdString(false);
		this.inBaseLv = response.ReadShort();
		this.inJobLv = response.ReadShort();
		// Both 32-bit experience values must always be read to stay aligned with the stream. They
		// are stored only if the 64-bit pair is absent.
		int legacyNeedExp = response.ReadInt();
		int legacyNowExp = response.ReadInt();
		this.inJobNeedExp = response.ReadInt();
		this.inJobNowExp = response.ReadInt();
		this.inMaxWeight = response.ReadInt();
		this.inNowWeight = response.ReadInt();
		// The adventure point is sent as one byte and widened to int.
		this.inAdventurePoint = response.ReadByteAsInt();
		// The int is treated as a count of seconds. For example, 90 gives a TimeSpan of 1 minute
		// 30 seconds.
		this.inAdventureHealTime = TimeSpan.FromSeconds(response.ReadInt());
		// Each end-of-stream check only tests that some byte remains, so a started section is read
		// in full.
		if (!response.EndOfStream())
		{
			this.field_change_max_hp = response.ReadBool();
			this.field_change_max_sp = response.ReadBool();
			this.field_change_min_physics_atk = response.ReadBool();
			this.field_change_max_physics_atk = response.ReadBool();
			this.field_change_add_physics_def = response.ReadBool();
			this.field_change_mul_physics_def = response.ReadBool();
			this.field_change_min_magic_atk = response.ReadBool();
			this.field_change_max_magic_atk = response.ReadBool();
			this.field_change_add_magic_def = response.ReadBool();
			this.field_change_mul_magic_def = response.ReadBool();
		}
		if (!response.EndOfStream())
		{
			this.inReincarnationCount = response.ReadInt();
		}
		if (!response.EndOfStream())
		{
			this.isLevelSyncAtk = response.ReadBool();
			this.isLevelSyncMatk = response.ReadBool();
			this.isLevelSyncDef = response.ReadBool();
			this.isLevelSyncMdef = response.ReadBool();
			this.isLevelSyncHit = response.ReadBool();
		}
		// The 64-bit pair is preferred. Without it, the legacy ints are widened to long, so the
		// two fields are set in either case.
		if (!response.EndOfStream())
		{
			this.inNeedExp = response.ReadLongLong();
			this.inNowExp = response.ReadLongLong();
		}
		else
		{
			this.inNeedExp = legacyNeedExp;
			this.inNowExp = legacyNowExp;
		}
		if (!response.EndOfStream())
		{
			this.rank_id = response.ReadInt();
		}
		if (!response.EndOfStream())
		{
			this.inspection = response.ReadInt();
		}
		// The display flag and the two rank ints are one section; all three are read together.
		if (!response.EndOfStream())
		{
			this.inspectionDisplay = response.ReadBool();
			this.inspectionRank = response.ReadInt();
			this.inspectionRankRate = response.ReadInt();
		}
		return true;
	}
}
