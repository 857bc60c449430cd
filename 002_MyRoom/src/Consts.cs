/// <summary>
/// The screens' shared constants: the collection book's prefab path, and the guide and format
/// texts, each read from the loaded wording under its own name.
/// </summary>
public class Consts
{
	public const string COLLECT_BOOK_UI_PATH = GameConstants.UI_PREFAB_PATH + "CollectBook/CollectBookMenu";

	private static readonly Consts instance = new Consts();

	public static Consts GetInstance()
	{
		return instance;
	}

	/// <summary>A guide line: {0} the button, {1} what it does.</summary>
	public string COLLECT_BOOK_GUIDE_LIST { get { return StringTable.StringTableGetValue("COLLECT_BOOK_GUIDE_LIST"); } }

	public string COMMON_GUIDE_ACTIVE { get { return StringTable.StringTableGetValue("COMMON_GUIDE_ACTIVE"); } }

	public string COMMON_GUIDE_KETTEI { get { return StringTable.StringTableGetValue("COMMON_GUIDE_KETTEI"); } }

	/// <summary>The analysis confirm: {0} the question, {1} the separator, {2} the registration.</summary>
	public string COLLECT_BOOK_ANALYZE_CONFIRM_FORMAT { get { return StringTable.StringTableGetValue("COLLECT_BOOK_ANALYZE_CONFIRM_FORMAT"); } }

	public string COLLECT_BOOK_ANALYZE_CONFIRM_SEPARATOR { get { return StringTable.StringTableGetValue("COLLECT_BOOK_ANALYZE_CONFIRM_SEPARATOR"); } }

	public string ITEM_NUM_SEPARATOR { get { return StringTable.StringTableGetValue("ITEM_NUM_SEPARATOR"); } }

	public string COLLECT_BOOK_REWARD_LINE_END { get { return StringTable.StringTableGetValue("COLLECT_BOOK_REWARD_LINE_END"); } }

	public string COLLECT_BOOK_REWARD_PLACE_START { get { return StringTable.StringTableGetValue("COLLECT_BOOK_REWARD_PLACE_START"); } }

	public string COLLECT_BOOK_REWARD_PLACE_END { get { return StringTable.StringTableGetValue("COLLECT_BOOK_REWARD_PLACE_END"); } }
}
