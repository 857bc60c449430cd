/*
 * Builder for a ForceStatusWindow, which sets force points and wires the occupation, simple
 * command, recent log, rank info and close button commands, and GetWindow returns it.
 */
namespace WvWMenu
{
    public interface IForceStatusWindowBuilder
    {
        void CreateWindow();
        void SetForcePoint();
        void SetOccupationButtonCommand();
        void SetSimpleCommandButtonCommand();
        void SetRecentLogButtonCommand();
        void SetRankInfoButtonCommand();
        void SetCloseButtonCommand();
        ForceStatusWindow GetWindow();
    }
}
