/// <summary>
/// One row of MonsterData: a monster's name, model, size and status.
/// </summary>
public class Monster
{
	public int monster_no;
	public string monster_jname;
	public string msh_name;
	public float scale;
	public float tall;
	public int status_mhp;
	public int status_dex;
	public int status_mspd;
	public int weapon_min_atk;
	public int weapon_max_atk;
	public int weapon_min_magatk;
	public int weapon_max_magatk;
	public int protector_phydef;
	public int protector_magdef;
}
