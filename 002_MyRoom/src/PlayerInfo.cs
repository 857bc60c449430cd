using System.Collections.Generic;

/// <summary>
/// One character of the account as the character list and its avatar packet give it: the list
/// entry fills the number, name and map, the avatar packet the look and the equipped weapons.
/// </summary>
public struct PlayerInfo
{
	public int PlayerNo;
	public string CharaName;
	public int sex_no;
	public int jobNo;
	public short level;
	public int mapNo;
	public int face_no;
	public int hair_no;
	public int hair_color_no;
	public int body_color_no;
	public int head_no;
	public int tops_no;
	public int bottoms_no;
	public int EquipWeapon1;
	public int EquipWeapon2;
	public int avatarHead_no;
	public int avatarTops_no;
	public int avatarBottoms_no;
	public int avatarRightweapon_no;
	public int avatarLeftweapon_no;
	public int avatarAccessoryA_no;
	public int avatarAccessoryB_no;
	public int avatarAccessoryC_no;
	public int avatarAccessoryD_no;

	public void SetInfo(ChrListResponsePacket.LoginCharacterInfo info)
	{
		PlayerNo = info.inCharaNo;
		CharaName = info.inCharaName;
		sex_no = info.inGender;
		jobNo = info.inJobNo;
		level = info.inLv;
		mapNo = info.inFieldNo ?? 0;
	}

	public void SetInfo(ChrAvatar2ResponsePacket avatar)
	{
		PlayerNo = avatar.inCharactorNumber;
		CharaName = avatar.inName;
		sex_no = avatar.inSex_no;
		face_no = avatar.inFace_no;
		hair_no = avatar.inHair_no;
		hair_color_no = avatar.inHair_color_no;
		body_color_no = avatar.inBody_color_no;
		head_no = avatar.inHead_no;
		tops_no = avatar.inTops_no;
		bottoms_no = avatar.inBottoms_no;
		EquipWeapon1 = avatar.inRightweapon_no;
		EquipWeapon2 = avatar.inLeftweapon_no;
		avatarHead_no = avatar.avatarHead_no;
		avatarTops_no = avatar.avatarTops_no;
		avatarBottoms_no = avatar.avatarBottoms_no;
		avatarRightweapon_no = avatar.avatarRightweapon_no;
		avatarLeftweapon_no = avatar.avatarLeftweapon_no;
		avatarAccessoryA_no = avatar.avatarAccessoryA_no;
		avatarAccessoryB_no = avatar.avatarAccessoryB_no;
		avatarAccessoryC_no = avatar.avatarAccessoryC_no;
		avatarAccessoryD_no = avatar.avatarAccessoryD_no;
	}

	public AvatarDisplay CreateAvatarDisplayFromCharacterInfo()
	{
		return new AvatarDisplay(this);
	}
}
