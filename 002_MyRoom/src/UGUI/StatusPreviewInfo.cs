/*
 * Read-only title text, status text and preview starter for a status preview.
 */
namespace UGUI
{
    public interface StatusPreviewInfo
    {
        string title_text { get; }
        string status_text { get; }
        IPreviewStarter preview_starter { get; }
    }
}
