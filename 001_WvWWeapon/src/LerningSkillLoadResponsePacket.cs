using System;

/// <summary>
/// Reply to LerningSkillLoadRequest: the learned skills of a character, with the recharge state
/// of the skills that have one, and the slot and reincarnation bonus skill lists.
/// </summary>
public class LerningSkillLoadResponsePacket : ResponsePacket
{
	/// <summary>
	/// One learned skill. enable is null for a skill without recharge.
	/// </summary>
	public struct LerningSkillInfo
	{
		public int skillitem_no;
		public bool? enable;
		public TimeSpan charged_time;
	}

	public int player_no;

	public int[] list = new int[0];

	public LerningSkillInfo[] list_detail = new LerningSkillInfo[0];

	public int[] list_use = new int[0];

	public int[] list_notuse = new int[0];

	/// <summary>
	/// Player number, the learned skills (a recharge flag after each: when set, enable and the
	/// charged time in milliseconds follow), then the slot skills and the reincarnation bonus
	/// skills, each list led by a short count.
	/// </summary>
	public override bool ReadResponse(BinaryInputStream response)
	{
		player_no = response.ReadInt();
		list_detail = new LerningSkillInfo[response.ReadShortAsInt()];
		list = new int[list_detail.Length];
		for (int i = 0; i < list_detail.Length; i++)
		{
			list_detail[i].skillitem_no = response.ReadInt();
			if (response.ReadBool())
			{
				list_detail[i].enable = response.ReadBool();
				list_detail[i].charged_time = TimeSpan.FromMilliseconds(response.ReadInt());
			}
			list[i] = list_detail[i].skillitem_no;
		}
		list_use = ReadIntList(response);
		list_notuse = ReadIntList(response);
		return true;
	}

	private static int[] ReadIntList(BinaryInputStream response)
	{
		int[] values = new int[response.ReadShortAsInt()];
		for (int i = 0; i < values.Length; i++)
		{
			values[i] = response.ReadInt();
		}
		return values;
	}
}
