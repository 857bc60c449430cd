using System;
using UnityEngine;

/// <summary>
/// How an avatar looks: sex, the part and colour ids as the tables give them (*_org) and the part
/// numbers resolved from them, and the colours. The part numbers, names and model paths come from
/// the avatar symbol table set by CreateStaticMember.
/// </summary>
public class AvatarDisplay : ICloneable
{
	private static AvatarSymbolData symbols;

	public int sex_no;
	public int face_id_org;
	public int body_color_id_org;
	public int hair_id_org;
	public int hair_color_id_org;
	public int head_id_org;
	public int tops_id_org;
	public int bottoms_id_org;
	public int rightweapon_id_org;
	public int leftweapon_id_org;
	public int acce1_id_org;
	public int acce2_id_org;
	public int acce3_id_org;
	public int acce4_id_org;

	public int face_id;
	public int hair_id;
	public int head_id;
	public int tops_id;
	public int bottoms_id;
	public int rightweapon_id;
	public int leftweapon_id;
	public int acce1_id;
	public int acce2_id;
	public int acce3_id;
	public int acce4_id;

	public Color body_color = Color.white;
	public Color hair_color = Color.white;

	public bool isPrevModel;

	public static void CreateStaticMember(AvatarSymbolData data)
	{
		symbols = data;
	}

	/// <summary>
	/// Part number of a part name, or -1 for a name the symbol table lacks.
	/// </summary>
	public static int PartIdFromName(string name)
	{
		AvatarSymbolElement element = Find(e => e.name == name);
		return element == null ? -1 : element.id;
	}

	public static string PartIdToName(int id)
	{
		AvatarSymbolElement element = Find(e => e.id == id);
		return element == null ? null : element.name;
	}

	public static string PartIdToPath(long id)
	{
		AvatarSymbolElement element = Find(e => e.id == id);
		return element == null ? null : element.path;
	}

	private static AvatarSymbolElement Find(Predicate<AvatarSymbolElement> match)
	{
		if (symbols == null || symbols.elements == null)
		{
			return null;
		}
		return Array.Find(symbols.elements, match);
	}

	public AvatarDisplay()
	{
	}

	/// <summary>
	/// The look of a listed character: an avatar (dress-up) part, where one is worn, shows over the
	/// equipped one. Only the colour ids are set here; body_color and hair_color keep their default.
	/// </summary>
	public AvatarDisplay(PlayerInfo info)
	{
		sex_no = info.sex_no;
		face_id_org = face_id = info.face_no;
		hair_id_org = hair_id = info.hair_no;
		body_color_id_org = info.body_color_no;
		hair_color_id_org = info.hair_color_no;
		head_id_org = head_id = info.avatarHead_no != 0 ? info.avatarHead_no : info.head_no;
		tops_id_org = tops_id = info.avatarTops_no != 0 ? info.avatarTops_no : info.tops_no;
		bottoms_id_org = bottoms_id = info.avatarBottoms_no != 0 ? info.avatarBottoms_no : info.bottoms_no;
		rightweapon_id_org = rightweapon_id = info.avatarRightweapon_no != 0 ? info.avatarRightweapon_no : info.EquipWeapon1;
		leftweapon_id_org = leftweapon_id = info.avatarLeftweapon_no != 0 ? info.avatarLeftweapon_no : info.EquipWeapon2;
		acce1_id_org = acce1_id = info.avatarAccessoryA_no;
		acce2_id_org = acce2_id = info.avatarAccessoryB_no;
		acce3_id_org = acce3_id = info.avatarAccessoryC_no;
		acce4_id_org = acce4_id = info.avatarAccessoryD_no;
	}

	/// <summary>
	/// A look from its ids; the parts and colours are resolved from them at once.
	/// </summary>
	public AvatarDisplay(int sex_no, int face_id_org, int hair_id_org, int head_id_org, int tops_id_org, int bottoms_id_org, int body_color_id_org, int hair_color_id_org, int rightweapon_id_org, int leftweapon_id_org, int acce1_id_org, int acce2_id_org, int acce3_id_org, int acce4_id_org)
	{
		this.sex_no = sex_no;
		this.face_id_org = face_id_org;
		this.hair_id_org = hair_id_org;
		this.body_color_id_org = body_color_id_org;
		this.hair_color_id_org = hair_color_id_org;
		SetupBody();
		SetEquipItemIds(head_id_org, tops_id_org, bottoms_id_org, rightweapon_id_org, leftweapon_id_org, acce1_id_org, acce2_id_org, acce3_id_org, acce4_id_org);
	}

	/// <summary>
	/// The look of a deleted character, read the same way as a listed one: a worn avatar part shows
	/// over the equipped one.
	/// </summary>
	public AvatarDisplay(ref DeleteChrListResponse.DeleteCharacterInfo info)
	{
		sex_no = info.sex_no;
		face_id_org = face_id = info.face_no;
		hair_id_org = hair_id = info.hair_no;
		body_color_id_org = info.body_color_no;
		hair_color_id_org = info.hair_color_no;
		head_id_org = head_id = info.avatarHead_no != 0 ? info.avatarHead_no : info.head_no;
		tops_id_org = tops_id = info.avatarTops_no != 0 ? info.avatarTops_no : info.tops_no;
		bottoms_id_org = bottoms_id = info.avatarBottoms_no != 0 ? info.avatarBottoms_no : info.bottoms_no;
		rightweapon_id_org = rightweapon_id = info.avatarRightweapon_no != 0 ? info.avatarRightweapon_no : info.rightweapon_no;
		leftweapon_id_org = leftweapon_id = info.avatarLeftweapon_no != 0 ? info.avatarLeftweapon_no : info.leftweapon_no;
		acce1_id_org = acce1_id = info.avatarAccessoryA_no;
		acce2_id_org = acce2_id = info.avatarAccessoryB_no;
		acce3_id_org = acce3_id = info.avatarAccessoryC_no;
		acce4_id_org = acce4_id = info.avatarAccessoryD_no;
	}

	/// <summary>
	/// A look with no parts.
	/// </summary>
	public static AvatarDisplay CreateNull()
	{
		AvatarDisplay display = new AvatarDisplay();
		display.face_id = display.hair_id = display.head_id = display.tops_id = display.bottoms_id = -1;
		display.rightweapon_id = display.leftweapon_id = -1;
		display.acce1_id = display.acce2_id = display.acce3_id = display.acce4_id = -1;
		return display;
	}

	/// <summary>
	/// Takes over every part, colour and flag of another look.
	/// </summary>
	public void set(AvatarDisplay other)
	{
		sex_no = other.sex_no;
		face_id_org = other.face_id_org;
		body_color_id_org = other.body_color_id_org;
		hair_id_org = other.hair_id_org;
		hair_color_id_org = other.hair_color_id_org;
		head_id_org = other.head_id_org;
		tops_id_org = other.tops_id_org;
		bottoms_id_org = other.bottoms_id_org;
		rightweapon_id_org = other.rightweapon_id_org;
		leftweapon_id_org = other.leftweapon_id_org;
		acce1_id_org = other.acce1_id_org;
		acce2_id_org = other.acce2_id_org;
		acce3_id_org = other.acce3_id_org;
		acce4_id_org = other.acce4_id_org;
		face_id = other.face_id;
		hair_id = other.hair_id;
		head_id = other.head_id;
		tops_id = other.tops_id;
		bottoms_id = other.bottoms_id;
		rightweapon_id = other.rightweapon_id;
		leftweapon_id = other.leftweapon_id;
		acce1_id = other.acce1_id;
		acce2_id = other.acce2_id;
		acce3_id = other.acce3_id;
		acce4_id = other.acce4_id;
		body_color = other.body_color;
		hair_color = other.hair_color;
		isPrevModel = other.isPrevModel;
	}

	/// <summary>
	/// Resolves the body from its ids: the face and hair parts from their type lists, and the skin
	/// and hair colours (an unknown id takes the first entry of its list).
	/// </summary>
	public void SetupBody()
	{
		GlobalResources g = GlobalResources.GLOBAL_RESOURCES;
		face_id = PartResourceId(g.charaFaceTypeList, face_id_org);
		hair_id = PartResourceId(g.charaHairTypeList, hair_id_org);
		int idx = g.charaSkinColorList.FindIndex(c => c.id == body_color_id_org);
		body_color = g.charaSkinColorList[idx >= 0 ? idx : 0].color;
		idx = g.charaHairColorList.FindIndex(c => c.id == hair_color_id_org);
		hair_color = g.charaHairColorList[idx >= 0 ? idx : 0].color;
	}

	/// <summary>
	/// The part of a face or hair type id; an unknown id takes the first entry of its list, an
	/// empty list gives no part (-1).
	/// </summary>
	private static int PartResourceId(System.Collections.Generic.List<CharactorPartsInfo> list, int id)
	{
		int idx = list.FindIndex(p => p.id == id);
		return list.Count == 0 ? -1 : list[idx >= 0 ? idx : 0].resourceId;
	}

	/// <summary>
	/// Resolves the whole look from its ids: the body (see SetupBody) and the worn items.
	/// </summary>
	public void SetFromIds()
	{
		SetupBody();
		SetEquipItemIds(head_id_org, tops_id_org, bottoms_id_org, rightweapon_id_org, leftweapon_id_org, acce1_id_org, acce2_id_org, acce3_id_org, acce4_id_org);
	}

	/// <summary>
	/// Puts on the given items; the part of a worn item is its item number, as for a listed
	/// character.
	/// </summary>
	public void SetEquipItemIds(int head, int tops, int bottoms, int rightweapon, int leftweapon, int acce1, int acce2, int acce3, int acce4)
	{
		head_id_org = head_id = head;
		tops_id_org = tops_id = tops;
		bottoms_id_org = bottoms_id = bottoms;
		rightweapon_id_org = rightweapon_id = rightweapon;
		leftweapon_id_org = leftweapon_id = leftweapon;
		acce1_id_org = acce1_id = acce1;
		acce2_id_org = acce2_id = acce2;
		acce3_id_org = acce3_id = acce3;
		acce4_id_org = acce4_id = acce4;
	}

	public object Clone()
	{
		return MemberwiseClone();
	}
}
