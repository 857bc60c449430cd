/*
 * Builds the OpenWindow: it attaches the room-buy manager, starts fetching money and level data,
 * and wires the buttons back to UIFactory. The buy dialog's OK leads to the menu window, while the
 * cancel and sample room buttons both receive m_factory.finished. CreateWindow must run before the
 * other setters, which use m_window.
 */
namespace MyRoomEnter
{
    public class OpenWindowBuilder : IOpenWindowBuilder
    {
        private OpenWindow m_window                             = null;
        private UIFactory m_factory                             = null;

        public OpenWindowBuilder(UIFactory factory)
        {
            m_factory = factory;
        }

        public void CreateWindow()
        {
            m_window = OpenWindow.Create();
        }

        public void SetRoomBuyManager()
        {
            m_window.SetRoomBuyManager(m_factory.operations.room_buy_manager);
        }

        public void SetPossessionMoney()
        {
            MyRoom.IPossessionMoneyAcquisition possession_money = m_factory.operations.possession_money_acquisition;
            // UpdateStart takes a completion callback, and the money is read from the acquisition
            // object inside it so the window shows the fetched value. The null check skips the
            // update if m_window compares equal to null by then.
            possession_money.UpdateStart(
                () =>
                {
                    if (m_window == null)
                    {
                        return;
                    }
                    m_window.SetPossessionMoney(possession_money.possession_money);
                });
        }

        public void SetLevel()
        {
            ILevelConditionAcquisition level_condition = m_factory.operations.level_condition_acquisition;
            // Follows the same pattern as SetPossessionMoney: level and is_rein_carnation_ok are
            // read only once the update reports back.
            level_condition.UpdateStart(
                () =>
                {
                    if (m_window == null)
                    {
                        return;
                    }
                    m_window.SetLevel(level_condition.level, level_condition.is_rein_carnation_ok);
                });
        }

        public void SetRoomBuyDialogOKCommand()
        {
            m_window.SetRoomBuyDialogOKCommand(
                () =>
                {
                    m_factory.CreateMenuWindow();
                });
        }

        public void SetCancelButtonCommand()
        {
            m_window.SetCancelButtonCommand(m_factory.finished);
        }

        public OpenWindow GetWindow()
        {
            return m_window;
        }

        public void SetSampleRoomButtonState()
        {
            m_window.SetSampleRoomButtonState();
        }

        public void SetSampleRoomButtonCommand()
        {
            m_window.SetSampleRoomButtonCommand(m_factory.finished);
        }
    }
}
