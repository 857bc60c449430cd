/*
 * Builder for an OccupationDetailWindow, with rescue command manager, field info and close button
 * steps, and GetWindow returns it.
 */
namespace WvWMenu
{
    public interface IOccupationDetailWindowBuilder
    {
        void CreateWindow();
        void SetRescueCommandManager();
        void SetFieldInfo();
        void SetCloseButtonCommand();
        OccupationDetailWindow GetWindow();
    }
}
