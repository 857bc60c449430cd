/// <summary>
/// One row of GuildRoomFarmLevelUpData.
/// </summary>
public class GuildRoomFarmLevelUpElement
{
	public int id;
	public int level;
	public int exp;
	public int section_count_field;
	public int section_count_fish;
	public int section_count_tree;
	public int section_count_mine;

	/// <summary>
	/// Sections of a farm kind (1 field, 2 fish, 3 tree, 4 mine; others 0) at this level.
	/// </summary>
	public int GetSectionCount(int farm_kind)
	{
		switch (farm_kind)
		{
			case 1: return section_count_field;
			case 2: return section_count_fish;
			case 3: return section_count_tree;
			case 4: return section_count_mine;
		}
		return 0;
	}
}
