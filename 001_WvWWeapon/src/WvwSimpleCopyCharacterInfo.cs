/// <summary>
/// A character copied over from another world.
/// </summary>
public struct WvwSimpleCopyCharacterInfo
{
	public int player_no;
	public int team_no;
	public int field_no;
	public int count_of_team_no_changeable;
}
