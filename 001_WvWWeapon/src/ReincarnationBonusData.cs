/*
 * Loads reincarnation bonus rows from a versioned binary file and looks them up by reincarnation
 * count. Each later version appends fields, so an older file leaves those fields at the element
 * constructor's defaults. During loading it tracks the highest count seen, and find clamps
 * requests to it, so a count beyond the table reuses the top row.
 */
using UnityEngine;

public class ReincarnationBonusData : MasterData<ReincarnationBonusElement>
{
	/// <summary>
	/// Largest reincarnation_count among the loaded rows; it is 0 before Create and for an empty
	/// table.
	/// </summary>
	int		ReincarnationCountMax;
	public ReincarnationBonusData()
	{
		ReincarnationCountMax = 0;
	}

	override protected	void	Create(FileDataInputStream dis, short version, int element_count)
	{
		ReincarnationBonusElement[]	elementArray = elements = new ReincarnationBonusElement[element_count];
		for(int i=0 ; i<element_count ; i++)
		{
			dis.seekElementAt(i);
			ReincarnationBonusElement	e = elementArray[i] = new ReincarnationBonusElement();
			e.reincarnation_count				= dis.readInt();	// 生まれ変わり回数
			// The int in this position is read and discarded so that the following fields line up.
			dis.readInt();	//see you next release.
			e.status_add_point_max				= dis.readInt();	// ステータスポイント加算最大値
			e.status_bonus_max					= dis.readInt();	// ステータスボーナス最大値
			e.status_bonus_threshold			= dis.readInt();	// ステータスボーナス閾値
			e.hp_sp_coefficient_bonus			= dis.readFloat();	// ＨＰ＆ＳＰ係数ボーナス値
			e.move_speed_bonus					= dis.readFloat();	// 移動速度ボーナス値
			e.rein_mob_atk_bonus				= dis.readFloat();	// モブ攻撃力ボーナス値
			e.rein_mob_def_bonus				= dis.readFloat();	// モブ防御力ボーナス値
			// Each version adds one field in order: version 3 reads all three, and version 0 reads
			// none.
			if( 1	<= version)	e.rein_hp_sp_bonus					= dis.readFloat();	// 生まれ変わり後フィールドでの攻撃＆防御上限
			if( 2	<= version)	e.critical_incidence_upper_limit = dis.readFloat();	// クリティカル発生率上昇(上限値)
			if( 3	<= version)	e.level_limit						= dis.readInt();	// リインカネーションボーナスでの上限Lv


			this.ReincarnationCountMax = Mathf.Max(ReincarnationCountMax, e.reincarnation_count);
		}
	}

	public	ReincarnationBonusElement	find(int reincarnation_count)
	{
		ReincarnationBonusElement[]	elementArray = elements;
		// With rows for counts 0 to 5, a request for 8 becomes 5. Lower values are not clamped, so
		// a count with no row, including a negative one, returns null.
		reincarnation_count = Mathf.Min(reincarnation_count, ReincarnationCountMax);

		for(int i=0, len=elementArray.Length ; i<len ; i++)
		{
			if(elementArray[i].reincarnation_count == reincarnation_count)
			{
				return elementArray[i];
			}
		}
		return	null;
	}
}
