/*
 * Builds a RacentLogWindow from logs and a close button, and GetWindow returns it.
 */
namespace WvWMenu
{
    public interface IRacentLogWindowBuilder
    {
        void CreateWindow();
        void SetLogs();
        void SetCloseButtonCommand();
        RacentLogWindow GetWindow();
    }
}
