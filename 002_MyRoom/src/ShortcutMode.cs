/// <summary>
/// Which set of shortcut slots the bar shows.
/// </summary>
public enum ShortcutMode
{
	Normal,
	Emotion,
	Boarding,
}
