/// <summary>
/// Section counts of a guild room and the experience and level of each facility kind.
/// </summary>
public struct GuildRoomSectionInfo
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
}
