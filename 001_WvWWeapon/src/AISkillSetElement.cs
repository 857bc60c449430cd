/// <summary>
/// One row of AISkillSetData.
/// </summary>
public class AISkillSetElement
{
	public int id;
}
