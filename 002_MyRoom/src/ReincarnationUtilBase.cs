/// <summary>
/// 転生の上限値をマスタから求める. ReincarnationUtil の基底.
/// </summary>
public class ReincarnationUtilBase
{
	/// <summary>
	/// 転生回数の上限. 定数マスタに無い時は 8.
	/// </summary>
	public static int GetReincarnationCountMax()
	{
		ConstElement data = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.REINCARNATION_COUNT_MAX);
		return data != null ? int.Parse(data.value[0]) : 8;
	}

	/// <summary>
	/// 上限まで転生した時のレベル上限: 転生コスト表の最も高い上限Lv.
	/// </summary>
	public static int GetMaxLevelFromReinCountMax()
	{
		return GlobalResources.GLOBAL_RESOURCES.reincarnationLevelCostData.GetMaxLevel();
	}
}
