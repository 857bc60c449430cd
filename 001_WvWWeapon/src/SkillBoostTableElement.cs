/// <summary>
/// One row of SkillBoostTableData.
/// </summary>
public class SkillBoostTableElement
{
	public int id;
	/// <summary>Job experience one use costs.</summary>
	public int needJobExp;
	/// <summary>Seconds the boost lasts, and the seconds before it can be used again.</summary>
	public int effectTime;
	public int coolTime;
}
