/*
 * Holds the target guild ids and the message, and sends them as a coroutine started on the
 * MonoBehaviour given to the constructor. The message is first placed into a localized template
 * together with the player's guild name. Requests go out one at a time inside a ConnectCounter
 * increment and decrement, and the callback runs after the last one.
 */
using System;
using System.Collections;
using UnityEngine;


namespace GuildPushNotifications {

public class PushNotificationsManager : FriendPushNotifications.IPushNotificationsManager {
  private MonoBehaviour m_behaviour = null;
  /// <summary>
  /// Starts empty. With no targets the loop is skipped, and dst is still called with
  /// GAMEAPIRESULT_OK.
  /// </summary>
  private int[] m_target_ids = new int[0];
  private string m_message = string.Empty;

  public PushNotificationsManager(MonoBehaviour behaviour) {
    m_behaviour = behaviour;
  }

  public int[] target_ids {
    get { return m_target_ids; }
    set { m_target_ids = value; }
  }
  public string message {
    get { return m_message; }
    set { m_message = value; }
  }

  public Coroutine Transmission(Action<ServerApiResult> dst) {
    // The coroutine lives on m_behaviour, so destroying that object's GameObject stops the
    // transmission.
    return m_behaviour.StartCoroutine(TransmissionTask(dst));
  }

  public IEnumerator TransmissionTask(Action<ServerApiResult> dst) {
    string message_url = string.Format(
        StringTable.GetStringTable(
          StringTable.TableData.GUILD_PUSH_NOTIFICATIONS_SENDED_FROM_OFFICER),
        PlayerController.inst.guildName,
        m_message);

    ConnectCounter.GetInstance().PlusCount();
    // Each yield waits for one guild's request to finish before the next starts. Each request's
    // response is handed to an empty callback.
    for (int i = 0; i < m_target_ids.Length; ++i) {
      int guild_id = m_target_ids[i];
      yield return CommonApi.SendPushNotificationsToGuilds(
          response => {},
          message_url,
          guild_id,
          StringTable.GetStringTable(
              StringTable.TableData.GUILD_PUSH_NOTIFICATIONS_MESSAGE_TITLE));
    }
    ConnectCounter.GetInstance().MinusCount();
    dst(ServerApiResult.GAMEAPIRESULT_OK);
  }
}
}  // namespace GuildPushNotifications
