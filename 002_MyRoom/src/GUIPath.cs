/// <summary>
/// uGUI のプレハブのパス.
/// </summary>
public static class GUIPath
{
	/// <summary>マップに入ったときに出すマップ名の札.</summary>
	public const string MAPNAME_PLATE = "ui/ui_map_name_plate";
}
