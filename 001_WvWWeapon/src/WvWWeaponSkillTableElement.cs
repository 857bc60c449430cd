using System.Collections.Generic;

/// <summary>
/// One row of WvWWeaponSkillTableData.
/// </summary>
public class WvWWeaponSkillTableElement
{
	public int id;
	public int team;
	public List<int> skillIDList;
}
