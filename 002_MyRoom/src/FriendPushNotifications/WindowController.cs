/*
 * Runs the notification flow from the main window to confirmation, transmission and the result
 * dialog. Recipients and message live in the push notifications manager, so going back from
 * confirmation rebuilds the main window with them restored. Initialize must run before
 * CreateMainWindow. The callback receives Close when the main window is left with back, and OK
 * from the result dialog.
 */
using System;

namespace FriendPushNotifications
{
    public class WindowController
    {
        private IFriendManager m_friend_manager = null;
        private IPushNotificationsManager m_push_notifications_manager = null;
        private Action<GameConstants.WindowResult> m_callback = null;

        protected IFriendManager friend_manager { get { return m_friend_manager; } set { m_friend_manager = value; } }
        protected IPushNotificationsManager push_notifications_manager { get { return m_push_notifications_manager; } set { m_push_notifications_manager = value; } }
        protected Action<GameConstants.WindowResult> callback { get { return m_callback; } set { m_callback = value; } }

        /// <summary>
        /// Must be called first; every other method uses the managers created here.
        /// </summary>
        public virtual void Initialize(Action<GameConstants.WindowResult> callback)
        {
            m_friend_manager = new FriendManager();
            m_push_notifications_manager = new PushNotificationsManager();
            m_callback = callback;
        }

        public virtual void CreateMainWindow()
        {
            MainWindow window = MainWindow.Create();

            // The null check covers a window destroyed before this callback runs, since Unity's ==
            // treats destroyed objects as null.
            m_friend_manager.Update(() =>
            {
                if (window != null)
                {
                    window.SetFriendInfos(m_friend_manager.friend_infos, m_push_notifications_manager.target_ids);
                }
            });
            // Restores the message kept from an earlier round, or the empty default the first
            // time.
            window.input_text = m_push_notifications_manager.message;

            window.send_button_action = () =>
            {
                FriendBar.BarMetaData[] selected_friends = window.selected_friends;
                // Ids are copied in selection order, matching the names built later in
                // CreateConfirmationWindow.
                int[] target_ids = new int[window.selected_friends.Length];

                for (int i = target_ids.Length - 1; i >= 0; i--)
                {
                    target_ids[i] = selected_friends[i].id;
                }

                m_push_notifications_manager.target_ids = target_ids;
                m_push_notifications_manager.message = window.input_text;
                // The window is destroyed only after its state has been saved into the manager.
                UnityEngine.Object.Destroy(window.gameObject);

                CreateConfirmationWindow(selected_friends);
            };
            window.back_button_action = () =>
            {
                UnityEngine.Object.Destroy(window.gameObject);
                if (m_callback != null)
                {
                    m_callback(GameConstants.WindowResult.Close);
                }
            };
        }

        public virtual void CreateConfirmationWindow(FriendBar.BarMetaData[] selected_friends)
        {
            // Names come from the same array as target_ids, so index i of both refers to the same
            // friend.
            string[] target_names = new string[selected_friends.Length];

            for (int i = target_names.Length - 1; i >= 0; i--)
            {
                target_names[i] = selected_friends[i].name;
            }

            ConfirmationWindow window = ConfirmationWindow.Create();
            window.SetTargetNames(target_names);
            window.SetTargetIDs(m_push_notifications_manager.target_ids);
            window.SetInputText(m_push_notifications_manager.message);

            window.back_button_action = () =>
            {
                UnityEngine.Object.Destroy(window.gameObject);
                // Going back builds a new main window, which reloads friends and reselects the
                // saved target_ids.
                CreateMainWindow();
            };

            window.transmission_button_action = () =>
            {
                UnityEngine.Object.Destroy(window.gameObject);
                // The result dialog is built from the transmission callback.
                m_push_notifications_manager.Transmission(CreateTransmissionResultWindow);
            };
        }

        /// <summary>
        /// The callback always gets OK here, whatever the result value.
        /// </summary>
        public void CreateTransmissionResultWindow(ServerApiResult result)
        {
            TransmissionResultWindow.Create(() =>
            {
                if (m_callback != null)
                {
                    m_callback(GameConstants.WindowResult.OK);
                }
            }, result);
        }
    }
}
