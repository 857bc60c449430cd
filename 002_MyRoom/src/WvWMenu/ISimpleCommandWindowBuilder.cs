/*
 * Builder for a SimpleCommandWindow, which sets commands and wires the force status, occupation
 * and close buttons.
 */
namespace WvWMenu
{
    public interface ISimpleCommandWindowBuilder
    {
        void CreateWindow();
        void SetCommands();
        void SetForceStatusButtonCommand();
        void SetOccupationButtonCommand();
        void SetCloseButtonCommand();
        SimpleCommandWindow GetWindow();
    }
}
