/// <summary>
/// エフェクトマスタの決まったエフェクトの ID.
/// </summary>
public static class KnownEffectName
{
	/// <summary>選択中の家具の足元に出す印.</summary>
	public const string HIRATO = "hirato";
}
