/// <summary>
/// One of the account's characters: its entry in the character list and its looks from the
/// avatar packet, merged by the two SetInfo calls.
/// </summary>
public struct PlayerInfo
{
	public int PlayerNo;
	public string CharaName;
	public byte Gender;
	public byte JobNo;
	public short Lv;
	public int reincarnationCount;
	public bool needRename;
	/// <summary>Field the character is in (0 when the list gave none).</summary>
	public int mapNo;

	public int sex_no;
	public int face_no;
	public int hair_no;
	public int tops_no;
	public int bottoms_no;
	public int body_color_no;
	public int hair_color_no;
	public int head_no;
	/// <summary>Right-hand (main) weapon item.</summary>
	public int EquipWeapon1;
	/// <summary>Left-hand weapon or shield item.</summary>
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
	public int avatarAccessoryCapacity;

	public void SetInfo(ChrListResponsePacket.LoginCharacterInfo info)
	{
		PlayerNo = info.inCharaNo;
		CharaName = info.inCharaName;
		Gender = info.inGender;
		JobNo = info.inJobNo;
		Lv = info.inLv;
		reincarnationCount = info.reincarnationCount;
		needRename = info.need_rename;
		mapNo = info.inFieldNo.HasValue ? info.inFieldNo.Value : 0;
	}

	public void SetInfo(ChrAvatar2ResponsePacket packet)
	{
		sex_no = packet.inSex_no;
		face_no = packet.inFace_no;
		hair_no = packet.inHair_no;
		tops_no = packet.inTops_no;
		bottoms_no = packet.inBottoms_no;
		body_color_no = packet.inBody_color_no;
		hair_color_no = packet.inHair_color_no;
		head_no = packet.inHead_no;
		EquipWeapon1 = packet.inRightweapon_no;
		EquipWeapon2 = packet.inLeftweapon_no;
		avatarHead_no = packet.avatarHead_no;
		avatarTops_no = packet.avatarTops_no;
		avatarBottoms_no = packet.avatarBottoms_no;
		avatarRightweapon_no = packet.avatarRightweapon_no;
		avatarLeftweapon_no = packet.avatarLeftweapon_no;
		avatarAccessoryA_no = packet.avatarAccessoryA_no;
		avatarAccessoryB_no = packet.avatarAccessoryB_no;
		avatarAccessoryC_no = packet.avatarAccessoryC_no;
		avatarAccessoryD_no = packet.avatarAccessoryD_no;
		avatarAccessoryCapacity = packet.avatarAccessoryCapacity;
	}

	public AvatarDisplay CreateAvatarDisplayFromCharacterInfo()
	{
		return new AvatarDisplay(this);
	}
}
