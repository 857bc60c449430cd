/*
 * Keeps the recipient ids and message between window changes and sends them as a push notification
 * to friends. Transmission formats the text with the player's name, raises the connection counter
 * before the request, lowers it in the response callback and then calls the caller's callback.
 */
using System;
using UnityEngine;

namespace FriendPushNotifications
{
    public class PushNotificationsManager : IPushNotificationsManager
    {
        private int[] m_target_ids = new int[0];
        private string m_message = string.Empty;

        public int[] target_ids { get { return m_target_ids; } set { m_target_ids = value; } }
        public string message { get { return m_message; } set { m_message = value; } }

        public Coroutine Transmission(Action<ServerApiResult> dst)
        {
            string message = string.Format(StringTable.GetStringTable(StringTable.TableData.MESSAGE_4000_4999_MEMBER_INFO), PlayerController.inst.fieldPlayer.playerName, m_message);

            ConnectCounter.GetInstance().PlusCount();
            return CommonApi.SendPushNotificationsToFriends((response) =>
            {
                ConnectCounter.GetInstance().MinusCount();
                dst(ServerApiResult.GAMEAPIRESULT_OK); // 成功固定
            }, message, m_target_ids, StringTable.GetStringTable(StringTable.TableData.MESSAGE_4000_4999_COMMON_1));
        }
    }
}
