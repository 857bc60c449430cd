/// <summary>
/// One row of GuildStyleData.
/// </summary>
public class GuildStyleElement
{
	public int style_no;
	public int effect_value1;
	public string style_name;
	public int effect_value2;
	public string style_description;
	/// <summary>
	/// GuildStyleData.create fills this field by field with a style number and a level.
	/// </summary>
	public StyleUnlockInfo unlock_info;
	public int base_cost;
	public int min_day;
	public int max_day;
}
