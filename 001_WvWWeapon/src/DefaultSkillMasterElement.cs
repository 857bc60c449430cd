/// <summary>
/// A default skill row's weapon type: balance, weak, large or narrow (the WEP_TYPE_* constants),
/// or none.
/// </summary>
public class DefaultSkillMasterElement
{
	public enum WEP_TYPE
	{
		INVALID = -1,
		BALANCE = 0,
		WEAK,
		LARGE,
		NARROW,
	}
}
