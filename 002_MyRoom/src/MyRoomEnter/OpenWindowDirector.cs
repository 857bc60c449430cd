/*
 * Builds an OpenWindow by calling the builder's steps in a fixed order: create, configure, wire
 * commands, then return the window.
 */
namespace MyRoomEnter
{
    public class OpenWindowDirector
    {
        public OpenWindow Create(IOpenWindowBuilder builder)
        {
            // The window must exist before any later step configures it.
            builder.CreateWindow();
            builder.SetRoomBuyManager();
            builder.SetPossessionMoney();
            builder.SetLevel();
            builder.SetSampleRoomButtonState();
            builder.SetRoomBuyDialogOKCommand();
            builder.SetCancelButtonCommand();
            builder.SetSampleRoomButtonCommand();

            return builder.GetWindow();
        }
    }
}
