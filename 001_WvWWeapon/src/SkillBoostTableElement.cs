/// <summary>
/// One row of SkillBoostTableData.
/// </summary>
public class SkillBoostTableElement
{
	public int id;
}
