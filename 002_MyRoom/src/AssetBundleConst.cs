/// <summary>
/// Resource folders that windows are loaded from.
/// </summary>
public static class AssetBundleConst
{
	/// <summary>The option screens' prefabs, as OptionControlSettingWindow loads them.</summary>
	public const string PATH_OPTION = "Prefab/UI/Option";
}
