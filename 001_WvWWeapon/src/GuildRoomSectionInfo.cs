/// <summary>
/// Section counts of a guild room and the experience and level of each facility kind.
/// </summary>
public class GuildRoomSectionInfo
{
	public int section_count_field;
	public int section_count_fish;
	public int section_count_tree;
	public int section_count_mine;
	public int[] exp;
	public int[] level;

	/// <summary>
	/// Level of the facility kind (1 to 4); kinds the reply did not cover read as level 1.
	/// </summary>
	public int GetLevel(int kind)
	{
		if (level == null || kind < 0 || kind >= level.Length || level[kind] <= 0) {
			return 1;
		}
		return level[kind];
	}

	/// <summary>
	/// Section count of the facility kind (1 field, 2 fish, 3 tree, 4 mine; others 0).
	/// </summary>
	public int GetSectionCount(int kind)
	{
		switch (kind) {
		case 1: return section_count_field;
		case 2: return section_count_fish;
		case 3: return section_count_tree;
		case 4: return section_count_mine;
		}
		return 0;
	}

	/// <summary>
	/// Sets the section count of the facility kind (as GetSectionCount numbers them).
	/// </summary>
	public void SetSectionCount(int count, int kind)
	{
		switch (kind) {
		case 1: section_count_field = count; break;
		case 2: section_count_fish = count; break;
		case 3: section_count_tree = count; break;
		case 4: section_count_mine = count; break;
		}
	}
}
