/// <summary>
/// One job: its names, rank on the job tree (1 first, 2 second, 3 third job), the job it comes
/// from and its default attack and weapon.
/// </summary>
public class JobElement
{
	public int id;
	public string name;
	public string shortname;
	public string descript;
	public int jobRank;
	public int formerJobId;
	public bool is_skill_complete;
	public int defAttackSkillNo;
	public int weaponCategory;
	public AvatarDisplay basicAvatarDisplayMan;
	public AvatarDisplay basicAvatarDisplayWoman;
}
