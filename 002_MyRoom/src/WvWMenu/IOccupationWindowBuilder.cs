/*
 * Builder for an OccupationWindow, which sets the rescue command manager and field infos and wires
 * the force status, simple command and close buttons.
 */
namespace WvWMenu
{
    public interface IOccupationWindowBuilder
    {
        void CreateWindow();
        void SetRescueCommandManager();
        void SetFieldInfos();
        void SetForceStatusButtonCommand();
        void SetSimpleCommandButtonCommand();
        void SetCloseButtonCommand();
        OccupationWindow GetWindow();
    }
}
