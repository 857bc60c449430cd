/// <summary>
/// 画面で共通に使う処理.
/// </summary>
public static class Utility
{
	/// <summary>key の文言.</summary>
	public static string getStringData(StringTable.TableData key)
	{
		return StringTable.GetStringTable(key);
	}
}
