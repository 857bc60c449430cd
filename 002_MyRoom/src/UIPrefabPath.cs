/// <summary>
/// UI のプレハブのパス.
/// </summary>
public static class UIPrefabPath
{
	/// <summary>WvW のオブジェクトのコンソール.</summary>
	public const string WVW_OBJECT_CONSOLE_WINDOW = "WvWObjectConsoleWindow";
}
