/// <summary>
/// One row of GuildStyleLevelData.
/// </summary>
public class GuildStyleLevelElement
{
	public int id;
	public int style_no;
	public int style_lv;
	public int exp;
	public int effect_bonus1;
	public int effect_bonus2;
}
