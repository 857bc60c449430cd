/// <summary>
/// 文字列の共通処理.
/// </summary>
public static class StringUtil
{
	/// <summary>
	/// URL に表示言語の引数 (lang=言語の末尾英字) を付ける.
	/// </summary>
	public static string GetLocalizationURLParam(string url)
	{
		if (string.IsNullOrEmpty(url))
		{
			return url;
		}
		return url + (url.Contains("?") ? "&" : "?") + "lang=" + CommonUtilBase.GetSuffixOnLocale(StringTable.languageType);
	}
}
