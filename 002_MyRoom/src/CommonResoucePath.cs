/// <summary>
/// 共通リソースのパス.
/// </summary>
public static class CommonResoucePath
{
	/// <summary>Resources フォルダそのもの (後ろに "/" とフォルダ名を付ける).</summary>
	public const string RESOURCE_PATH = ".";
}
