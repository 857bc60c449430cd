/*
 * Runs an IMenuWindowBuilder through a fixed order and returns the finished window, with
 * CreateWindow first because every later step needs the window.
 */
namespace MyRoomEnter
{
    public class MenuWindowDirector
    {
        public MenuWindowDirector()
        {
        }

        public MenuWindow Create(IMenuWindowBuilder builder)
        {
            builder.CreateWindow();
            builder.SetRoomEnterManager();
            builder.SetGoOtherRoomButtonCommand();
            builder.SetCloseButtonCommand();
            builder.SetHelpBookElement();
            return builder.GetWindow();
        }
    }
}
