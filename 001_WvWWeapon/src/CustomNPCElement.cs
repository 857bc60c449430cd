using System.Collections.Generic;

/// <summary>
/// One row of CustomNPCData.
/// </summary>
public class CustomNPCElement
{
	public int id;
	public AvatarDisplay avatar_display;
	public int right_weapon_item;
	public int left_weapon_item;
	public string[] motion_types;
	public bool is_sheathing_right_weapon;
	public bool is_sheathing_left_weapon;
	public int pet_id;
	public float add_character_scale;

	/// <summary>
	/// The NPC's motions for its look and weapons, in table order; a motion type with no motion
	/// for them is left out.
	/// </summary>
	public List<SysmotionElement> GetAllMotionElementList(byte weapon_category, byte dual_type)
	{
		List<SysmotionElement> list = new List<SysmotionElement>();
		SysmotionData sysMotionData = GlobalResources.GLOBAL_RESOURCES.sysMotionData;
		foreach (string motion_type in motion_types)
		{
			SysmotionElement element = sysMotionData.findElem((byte)avatar_display.sex_no, weapon_category, dual_type, motion_type);
			if (element != null)
			{
				list.Add(element);
			}
		}
		return list;
	}
}
