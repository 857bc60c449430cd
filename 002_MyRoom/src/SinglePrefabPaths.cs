/// <summary>
/// Names of prefabs that stand alone under the UI root.
/// </summary>
public static class SinglePrefabPaths
{
	public const string WVW_FORCE_STATUS_WINDOW_PREFAB = "WvWMenu/ForceStatusWindow";
}
