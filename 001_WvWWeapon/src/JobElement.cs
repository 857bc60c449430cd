/// <summary>
/// One row of JobData.
/// </summary>
public class JobElement
{
	public int id;
	public string name;
	public int jobRank;
	public string shortname;
	public string descript;
	public int job_no;
	public bool is_skill_complete;
	public int basicAvatarDisplayMan;
	public int basicAvatarDisplayWoman;
	public int defAttackSkillNo;
	public int weaponCategory;
	public string japanese_name;
	public int job_id;
	public int kind;
	public bool isWeapon;
	public int itemsubKind;
	public int skillItem;
}
