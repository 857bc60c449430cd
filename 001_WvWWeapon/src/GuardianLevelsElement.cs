/// <summary>
/// One row of GuardianLevelsData.
/// </summary>
public class GuardianLevelsElement
{
	public int id;
	public int level;
	public int point;
	public int exp;
}
