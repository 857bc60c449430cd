/*
 * Holds one row of reincarnation bonus values: int caps and threshold, float bonus values and an
 * int level cap. The constructor's defaults matter because the loader overwrites only the fields
 * its file version contains. For example, a version 0 row keeps rein_hp_sp_bonus 1.0,
 * critical_incidence_upper_limit 1.0 and level_limit 100.
 */
using UnityEngine;

public class ReincarnationBonusElement
{
	public	int	reincarnation_count;				// 生まれ変わり回数
	public	int	status_add_point_max;				// ステータスポイント加算最大値
	public	int	status_bonus_max;					// ステータスボーナス最大値
	public	int	status_bonus_threshold;				// ステータスボーナス閾値
	public	float	hp_sp_coefficient_bonus;			// ＨＰ＆ＳＰ係数ボーナス値
	public	float	move_speed_bonus;					// 移動速度ボーナス値
	public	float	rein_mob_atk_bonus;					// モブ攻撃力ボーナス値
	public	float	rein_mob_def_bonus;					// モブ防御力ボーナス値
	public	float	rein_hp_sp_bonus;					// モブＨＰＳＰ値
	public	float	critical_incidence_upper_limit;		// クリティカル発生率上昇(上限値)
	public	int		level_limit;						// リインカーネーションボーナスでの上限Lv

	/// <summary>
	/// Most float fields default to 1.0, but rein_mob_def_bonus defaults to 0.0;
	/// reincarnation_count stays 0 until it is read.
	/// </summary>
	public	ReincarnationBonusElement()
	{
		reincarnation_count				= 0;			// 生まれ変わり回数
		status_add_point_max			= 150;			// ステータスポイント加算最大値
		status_bonus_max				= 200;			// ステータスボーナス最大値
		status_bonus_threshold			= 20;			// ステータスボーナス閾値
		hp_sp_coefficient_bonus			= 1.0f;			// ＨＰ＆ＳＰ係数ボーナス値
		move_speed_bonus				= 1.0f;			// 移動速度ボーナス値
		rein_mob_atk_bonus				= 1.0f;			// モブ攻撃力ボーナス値
		rein_mob_def_bonus				= 0.0f;			// モブ防御力ボーナス値
		rein_hp_sp_bonus				= 1.0f;			// モブＨＰＳＰ値
		critical_incidence_upper_limit	= 1.0f;			// クリティカル発生率上昇(上限値)
		level_limit						= 100;			// リインカネーションボーナスでの上限Lv
	}

	/// <summary>
	/// Debug text over three lines, with every field named.
	/// </summary>
	public override string ToString()
	{
		return string.Format("reincarnation_count:{0} status_add_point_max:{1} status_bonus_max:{2} status_bonus_threshold:{3}\nhp_sp_coefficient_bonus:{4} move_speed_bonus:{5} rein_mob_atk_bonus:{6} rein_mob_def_bonus:{7} rein_hp_sp_bonus:{8} critical_incidence_upper_limit:{9}\nlevel_limit:{10}", reincarnation_count, status_add_point_max, status_bonus_max, status_bonus_threshold, hp_sp_coefficient_bonus, move_speed_bonus, rein_mob_atk_bonus, rein_mob_def_bonus, rein_hp_sp_bonus, critical_incidence_upper_limit, level_limit);
	}
}
