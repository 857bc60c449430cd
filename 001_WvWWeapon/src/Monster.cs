/// <summary>
/// One row of MonsterData: a monster's name, model, size, status and the places that take hits.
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
	/// <summary>Uniform scale of the model; 0 keeps the prefab's.</summary>
	public float model_scale;
	/// <summary>ObjectCollisionData row of the box other characters bump into; 0 for none.</summary>
	public int collision_id;
	/// <summary>Whether a rolling or skill-using character still bumps into this monster.</summary>
	public bool not_slip_through_by_skill;
	public int atk_element_no;
	/// <summary>0 when the monster plays no hit motion.</summary>
	public int hit_motion_enabled;
	/// <summary>The places on the body that take hits; a zero radius ends the list.</summary>
	public DamageArea[] damage_area = new DamageArea[0];
	/// <summary>Element of its defence (an ElementType), which its overhead icon and the monster book show.</summary>
	public int def_element_no;
	/// <summary>Race number: index of its icon in DispItemBarBase.RaceIconPash and the monster book's race filter.</summary>
	public int race;
	/// <summary>Whether it is a reincarnation monster; its name takes the MobRein colour.</summary>
	public bool is_reincarnation_mob;
	/// <summary>Style of its overhead life bar: 1 is the boss bar, others the normal one.</summary>
	public int hp_bar_type;
	/// <summary>Name of its model (its folder and file name among the monster bundles).</summary>
	public string Id
	{
		get { return msh_name; }
	}
	/// <summary>The model's grade on this device's graphics quality: the low model's suffix, or none.</summary>
	public string Rank
	{
		get { return SceneManager.inst.LowSuffix_Mob; }
	}
}
