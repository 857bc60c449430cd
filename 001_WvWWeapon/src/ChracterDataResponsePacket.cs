/// <summary>
/// Decodes the player's own character: an exist flag and player number come first, and a false flag
/// returns at once with everything else left at defaults. Otherwise it reads name, appearance and
/// job bytes, money, a 32-bit experience, job experience, level and five stats, seven equipment
/// slots, four avatar slots, equipment slot 7, then HP and SP. Optional tail groups follow while
/// bytes remain: bag weight bonus, avatar slots 4 to 6, reincarnation count, a 64-bit total
/// experience replacing the 32-bit one, a 16-bit hair style replacing the legacy byte, then
/// accessory capacities, equipment slots 8 and 9 and avatar slots 7 and 8.
/// </summary>
public class ChracterDataResponsePacket : ResponsePacket
{
	public bool exist;

	public byte inPhysicsNo;

	public ushort inHairStyle;

	public byte inHairColor;

	public byte inBodyColor;

	public byte inFaceNo;

	public int inPlayerNo;

	public byte inJobNo;

	public int inHaveMoney;

	public short inBaseLv;

	public short inBaseDEX;

	public short inBaseSTR;

	public short inBaseINT;

	public short inBaseVIT;

	public short inBaseMEN;

	public long inTotalExp;

	public int inJobNowExp;

	public int currentHp;

	public int currentSp;

	public string inCharaName = string.Empty;

	public long[] inEquipItemList = new long[10];

	public long[] avatarItemList = new long[9];

	public short bag_weight_bonus;

	public int reincarnationCount;

	public int equipAccessoryCapacity;

	public int avatarAccessoryCapacity;

	public ChracterDataResponsePacket()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		exist = response.ReadBool();
		inPlayerNo = response.ReadInt();
		if (!exist)
		{
			return true;
		}
		inCharaName = response.ReadStdString(false);
		inPhysicsNo = response.ReadByte();
		byte legacyHairStyle = response.ReadByte();
		inFaceNo = response.ReadByte();
		inHairColor = response.ReadByte();
		inBodyColor = response.ReadByte();
		inJobNo = response.ReadByte();
		inHaveMoney = response.ReadInt();
		int totalExp = response.ReadInt();
		inJobNowExp = response.ReadInt();
		inBaseLv = response.ReadShort();
		inBaseSTR = response.ReadShort();
		inBaseINT = response.ReadShort();
		inBaseVIT = response.ReadShort();
		inBaseMEN = response.ReadShort();
		inBaseDEX = response.ReadShort();
		inEquipItemList[0] = response.ReadLongLong();
		inEquipItemList[1] = response.ReadLongLong();
		inEquipItemList[2] = response.ReadLongLong();
		inEquipItemList[3] = response.ReadLongLong();
		inEquipItemList[4] = response.ReadLongLong();
		inEquipItemList[5] = response.ReadLongLong();
		inEquipItemList[6] = response.ReadLongLong();
		avatarItemList[0] = response.ReadLongLong();
		avatarItemList[1] = response.ReadLongLong();
		avatarItemList[2] = response.ReadLongLong();
		avatarItemList[3] = response.ReadLongLong();
		inEquipItemList[7] = response.ReadLongLong();
		currentHp = response.ReadInt();
		currentSp = response.ReadInt();
		if (!response.EndOfStream())
		{
			bag_weight_bonus = response.ReadShort();
		}
		if (!response.EndOfStream())
		{
			avatarItemList[4] = response.ReadLongLong();
			avatarItemList[5] = response.ReadLongLong();
			avatarItemList[6] = response.ReadLongLong();
		}
		if (!response.EndOfStream())
		{
			reincarnationCount = response.ReadInt();
		}
		if (!response.EndOfStream())
		{
			inTotalExp = response.ReadLongLong();
		}
		else
		{
			inTotalExp = totalExp;
		}
		if (!response.EndOfStream())
		{
			inHairStyle = (ushort)response.ReadShort();
		}
		else
		{
			inHairStyle = legacyHairStyle;
		}
		if (!response.EndOfStream())
		{
			equipAccessoryCapacity = response.ReadInt();
			avatarAccessoryCapacity = response.ReadInt();
			inEquipItemList[8] = response.ReadLongLong();
			inEquipItemList[9] = response.ReadLongLong();
			avatarItemList[7] = response.ReadLongLong();
			avatarItemList[8] = response.ReadLongLong();
		}
		return true;
	}
}
