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

	public static string PartIdToPath(int id)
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

	public object Clone()
	{
		return MemberwiseClone();
	}
}
