/// <summary>
/// Title, status text and preview starter shown for one status entry.
/// </summary>
public interface StatusPreviewInfo
{
	string title_text { get; }
	string status_text { get; }
	IPreviewStarter preview_starter { get; }
}
