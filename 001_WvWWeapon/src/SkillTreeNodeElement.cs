/// <summary>
/// A skill on a job's skill tree, with its skill item row.
/// </summary>
public class SkillTreeNodeElement
{
	public int jobNo;
	public int skillItemNo;
	public SkillItemElement skillItem;
}
