/// <summary>
/// 言語ごとの文言 (言語パックの文言表から引く).
/// </summary>
public static class Locale
{
	/// <summary>key の文言. 文言表に無い key はその名前.</summary>
	public static string Get(string key)
	{
		return StringTable.StringTableGetValue(key);
	}
}
