/// <summary>
/// The language the client shows its text in; Japanese is the table's own column.
/// </summary>
public enum LanguageType
{
	Japanese = 0,
	English,
	French,
	German,
	Italian,
	Spanish,
	Portuguese,
	Russian,
	Thai,
	Turkish,
	Indonesian,
	Korean,
	Chinese,
	TraditionalChinese,
	Telugu,
	Bengali,
	System,
	None,
}
