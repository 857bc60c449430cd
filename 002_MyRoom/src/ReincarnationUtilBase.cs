using UnityEngine;

/// <summary>
/// Defines the <see cref="ReincarnationUtilBase" />
/// 転生回数の上限と、その上限での上限Lvを転生ボーナスマスターから求める
/// </summary>
public class ReincarnationUtilBase
{
	/// <summary>
	/// 転生ボーナスマスターの最大転生回数の行（行が無ければ既定値の行）
	/// </summary>
	private static ReincarnationBonusElement GetTopBonusElement()
	{
		// find clamps the count to the highest count in the table, so int.MaxValue gives the top row.
		ReincarnationBonusElement element = GlobalResources.GLOBAL_RESOURCES.reincarnationBonusData.find(int.MaxValue);
		return element ?? new ReincarnationBonusElement();
	}

	/// <summary>
	/// 最大転生回数
	/// </summary>
	public static int GetReincarnationCountMax()
	{
		return GetTopBonusElement().reincarnation_count;
	}

	/// <summary>
	/// 最大転生回数での上限Lv
	/// </summary>
	public static int GetMaxLevelFromReinCountMax()
	{
		return GetTopBonusElement().level_limit;
	}
}
