/*
 * Runs the guild notification flow on its own GameObject. It refreshes alliance data, then opens
 * either the single-guild window or the alliance selection window. Sending moves to a confirmation
 * window, and going back from there rebuilds the main window with the stored message and targets.
 * Transmitting opens a result window; closing it reports Success and destroys the controller.
 * Backing out of either main window reports Cancel instead.
 */
using System;
using UnityEngine;


namespace GuildPushNotifications {
public class WindowController : MonoBehaviour {
  private AllianceManager m_alliance_manager = null;
  private FriendPushNotifications.IPushNotificationsManager m_push_notifications_manager = null;
  /// <summary>
  /// True only when the "local.GuildPushNotifications" entry exists and its first value is exactly
  /// "Alliance".
  /// </summary>
  private bool m_send_push_notifications_alliance = false;
  private Action<GameConstants.WindowResult> m_callback = null;


  public static WindowController Create() {
    return new GameObject("GuildPushNotificationsWindowController").AddComponent<WindowController>();
  }

  /// <summary>
  /// Optional. Every call site skips it when it is null.
  /// </summary>
  public Action<GameConstants.WindowResult> callback {
    set { m_callback = value; }
  }

  private void Awake() {
    m_alliance_manager = new AllianceManager(this);
    m_push_notifications_manager = new PushNotificationsManager(this);
    var const_data =
      GlobalResources.GLOBAL_RESOURCES.constData.Find(
          "local.GuildPushNotifications");
    if (const_data != null) {
      m_send_push_notifications_alliance =
        const_data.value[0] == "Alliance";
    }
  }

  public void CreateMainWindow() {
    m_alliance_manager.Update(() => {
        // target_ids starts empty, so the first call defaults to the player's own guild. On later
        // calls, such as returning from confirmation, the previous selection is kept.
        if (0 == m_push_notifications_manager.target_ids.Length) {
          m_push_notifications_manager.target_ids = new int[] {m_alliance_manager.my_guild_info.id};
        }
        if (m_alliance_manager.is_fromed_alliance && m_send_push_notifications_alliance) {
          CreateAllianceWindow();
        } else {
          CreateGuildWindow();
        }
        });
  }

  private void CreateGuildWindow() {
    GuildWindow window =  GuildWindow.Create();
    window.SetGuildName(m_alliance_manager.my_guild_info.name);
    window.input_text = m_push_notifications_manager.message;
    window.send_button_action = () => {
      // The single-guild path always replaces the targets with just the player's own guild.
      m_push_notifications_manager.target_ids = new int[] {m_alliance_manager.my_guild_info.id};
      // The text is read before the window is destroyed two lines below.
      m_push_notifications_manager.message = window.input_text;
      GameObject.Destroy(window.gameObject);
      CreateConfirmationWindow(
          new FriendPushNotifications.FriendBar.BarMetaData[]
          { m_alliance_manager.my_guild_info });
    };
    window.back_button_action = () => {
      GameObject.Destroy(window.gameObject);
      if (null != m_callback) {
        m_callback(GameConstants.WindowResult.Cancel);
      }
      // Destroying the controller's own object also ends any coroutine still running on it.
      GameObject.Destroy(gameObject);
    };
  }

  private void CreateAllianceWindow() {
    var window = FriendPushNotifications.MainWindow.Create("GuildPushNotifications");
    window.input_text = m_push_notifications_manager.message;
    window.SetFriendInfos(m_alliance_manager.guild_infos,
                          m_push_notifications_manager.target_ids);
    window.send_button_action = () => {
        var selected_friends = window.selected_friends;
        // Guild ids are copied from the selected bars in the same order. For example, bars with
        // ids 5 and 9 give {5, 9}.
        int[] selected_guilds = new int[window.selected_friends.Length];
        for (int i = selected_guilds.Length - 1; i >= 0; --i) {
          selected_guilds[i] = selected_friends[i].id;
        }
        m_push_notifications_manager.message = window.input_text;
        GameObject.Destroy(window.gameObject);
        m_push_notifications_manager.target_ids = selected_guilds;
        CreateConfirmationWindow(selected_friends);
    };
    window.back_button_action = () => {
      GameObject.Destroy(window.gameObject);
      if (null != m_callback) {
        m_callback(GameConstants.WindowResult.Cancel);
      }
      GameObject.Destroy(gameObject);
    };
  }

  private void CreateConfirmationWindow(FriendPushNotifications.FriendBar.BarMetaData[] selected_friends) {
    var window = ConfirmationWindow.Create();
    var names = new string[selected_friends.Length];
    // Names line up with the selected bars by index, so the confirmation list follows the
    // selection order.
    for (int i = names.Length - 1; i >= 0; --i) {
      names[i] = selected_friends[i].name;
    }
    window.SetTargetNames(names);
    window.SetInputText(m_push_notifications_manager.message);
    window.transmission_button_action = () => {
      GameObject.Destroy(window.gameObject);
      // The transmission coroutine runs on this controller, so the controller stays alive until
      // the result window closes.
      m_push_notifications_manager.Transmission(CreateTransmissionResultWindow);
    };
    window.back_button_action = () => {
      GameObject.Destroy(window.gameObject);
      // The message and target_ids are not reset, so the main window reopens prefilled with the
      // earlier choices.
      CreateMainWindow();
    };
  }

  private void CreateTransmissionResultWindow(ServerApiResult result) {
    // The server result is only shown in the window. The callback still reports Success when the
    // window is closed.
    FriendPushNotifications.TransmissionResultWindow.Create(() => {
        if (null != m_callback) {
          m_callback(GameConstants.WindowResult.Success);
        }
        GameObject.Destroy(gameObject);
        }, result);
  }
}
}  // namespace GuildPushNotifications
