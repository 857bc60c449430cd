/// <summary>
/// One row of WvWWeaponSkillTableData.
/// </summary>
public class WvWWeaponSkillTableElement
{
	public int id;
}
