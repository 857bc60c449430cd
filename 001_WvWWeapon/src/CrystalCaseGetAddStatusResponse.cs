/// <summary>
/// Parses bonus stats in two groups. First come thirteen int bonuses, always read. Then comes a
/// soulgem group, read only if bytes remain, holding thirteen matching ints, six floats, one int
/// weight limit and three more floats. If the soulgem group is missing, all soulgem fields stay
/// zero.
/// </summary>
public class CrystalCaseGetAddStatusResponse : ResponsePacket
{
	public int add_mhp;

	public int add_msp;

	public int add_min_atk;

	public int add_max_atk;

	public int add_min_matk;

	public int add_max_matk;

	public int add_def;

	public int add_mdef;

	public int add_str;

	public int add_vit;

	public int add_int;

	public int add_men;

	public int add_dex;

	/// <summary>
	/// The soulgem fields mirror the base bonuses above them in the same order, from max HP through
	/// DEX.
	/// </summary>
	public int soulgem_add_mhp;

	public int soulgem_add_msp;

	public int soulgem_add_min_atk;

	public int soulgem_add_max_atk;

	public int soulgem_add_min_matk;

	public int soulgem_add_max_matk;

	public int soulgem_add_def;

	public int soulgem_add_mdef;

	public int soulgem_add_str;

	public int soulgem_add_vit;

	public int soulgem_add_int;

	public int soulgem_add_men;

	public int soulgem_add_dex;

	/// <summary>
	/// These rate and critical values are read as floats, unlike the int stat bonuses.
	/// </summary>
	public float soulgem_add_weapon_critical;

	public float soulgem_add_protector_critical;

	public float soulgem_add_gem_dmg_player_rate;

	public float soulgem_add_gem_dmg_mob_rate;

	public float soulgem_add_move_speed_rate;

	public float soulgem_add_cool_speed_rate;

	public int soulgem_add_bag_weight_limit;

	public float soulgem_add_exp_rate;

	public float soulgem_add_jexp_rate;

	public float soulgem_add_drop_rate;

	public override bool ReadResponse(BinaryInputStream response)
	{
		this.add_mhp = response.ReadInt();
		this.add_msp = response.ReadInt();
		this.add_min_atk = response.ReadInt();
		this.add_max_atk = response.ReadInt();
		this.add_min_matk = response.ReadInt();
		this.add_max_matk = response.ReadInt();
		this.add_def = response.ReadInt();
		this.add_mdef = response.ReadInt();
		this.add_str = response.ReadInt();
		this.add_vit = response.ReadInt();
		this.add_int = response.ReadInt();
		this.add_men = response.ReadInt();
		this.add_dex = response.ReadInt();
		// The whole soulgem group depends on this one check. A reply that ends anywhere inside the
		// group is not handled separately.
		if (!response.EndOfStream())
		{
			this.soulgem_add_mhp = response.ReadInt();
			this.soulgem_add_msp = response.ReadInt();
			this.soulgem_add_min_atk = response.ReadInt();
			this.soulgem_add_max_atk = response.ReadInt();
			this.soulgem_add_min_matk = response.ReadInt();
			this.soulgem_add_max_matk = response.ReadInt();
			this.soulgem_add_def = response.ReadInt();
			this.soulgem_add_mdef = response.ReadInt();
			this.soulgem_add_str = response.ReadInt();
			this.soulgem_add_vit = response.ReadInt();
			this.soulgem_add_int = response.ReadInt();
			this.soulgem_add_men = response.ReadInt();
			this.soulgem_add_dex = response.ReadInt();
			this.soulgem_add_weapon_critical = response.ReadFloat();
			this.soulgem_add_protector_critical = response.ReadFloat();
			this.soulgem_add_gem_dmg_player_rate = response.ReadFloat();
			this.soulgem_add_gem_dmg_mob_rate = response.ReadFloat();
			this.soulgem_add_move_speed_rate = response.ReadFloat();
			this.soulgem_add_cool_speed_rate = response.ReadFloat();
			// The bag weight limit is an int read between the float rates, so its position in the
			// sequence must be kept.
			this.soulgem_add_bag_weight_limit = response.ReadInt();
			this.soulgem_add_exp_rate = response.ReadFloat();
			this.soulgem_add_jexp_rate = response.ReadFloat();
			this.soulgem_add_drop_rate = response.ReadFloat();
		}
		return true;
	}
}
