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

	/// <summary>The parent and prefabs of the tutorial's select and yes/no windows.</summary>
	public const string UI = "UI";

	public const string MessageWindow = "MessageWindow";

	public const string PrefabTutorialSelectWindow = "TutorialSelectWindow";

	public const string PrefabWindowYesNo = "TutorialYesNoWindow";

	/// <summary>The names of the tutorial select window's buttons.</summary>
	public const string buttonMove = "ButtonMove";

	public const string buttonAttack = "ButtonAttack";

	public const string buttonShortcut = "ButtonShortcut";

	public const string buttonNext = "ButtonNext";

	/// <summary>The tutorial texts' names in the tutorial text table.</summary>
	public const string tut_move = "tut_move";

	public const string tut_attack = "tut_attack";

	public const string tut_use_mes = "tut_use_mes";

	public const string tut_table = "tut_table";

	public const string tut_battle = "tut_battle";

	public const string tut_skip = "tut_skip";

	/// <summary>The tutorial's skip confirm, read from the tutorial text table.</summary>
	public static string tut_SkipConfirmTitle { get { return GlobalResources.GLOBAL_RESOURCES.tutorialTextData.find("tut_SkipConfirmTitle").text; } }

	public static string tut_SkipConfirmMsg { get { return GlobalResources.GLOBAL_RESOURCES.tutorialTextData.find("tut_SkipConfirmMsg").text; } }

	public static string tut_ReturnCenterMessage { get { return GlobalResources.GLOBAL_RESOURCES.tutorialTextData.find("tut_ReturnCenterMessage").text; } }
}
