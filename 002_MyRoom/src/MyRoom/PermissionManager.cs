/*
 * Sends the edited friend permission lists to the server. PermissionSettingStart runs
 * PermissionSettingTask as a coroutine, which first removes the not-approved characters and then
 * adds the approved ones, waiting for each request before starting the next. Callers set both
 * lists through the properties before starting, and dst receives a single combined result.
 */
using System;
using System.Collections;
using UnityEngine;
namespace MyRoom {
  /// <summary>
  /// パーミッションを管理するクラス
  /// </summary>
  public class PermissionManager : IPermissionManager {
    int[] m_not_approved_characters = new int[0]; //パーミッション未承認のキャラ
    int[] m_approved_characters = new int[0]; //パーミッション承認済みのキャラ

    /// <summary>
    /// パーミッション未承認のキャラを取得・設定するプロパティ
    /// </summary>
    /// <value>The not approved characters.</value>
    public int[] not_approved_characters {
      get { return m_not_approved_characters; }
      set { m_not_approved_characters = value; }
    }

    /// <summary>
    /// パーミッション承認済みのキャラを取得・設定するプロパティ
    /// </summary>
    /// <value>The approved characters.</value>
    public int[] approved_characters {
      get { return m_approved_characters; }
      set { m_approved_characters = value; }
    }

    /// <summary>
    /// パーミッション設定を開始する
    /// </summary>
    /// <param name="dst">パーミッション設定が終了した際に呼ばれるコールバックメソッド</param>
    public UnityEngine.Coroutine PermissionSettingStart (System.Action<ServerApiResult> dst) {
      return CommonUtilBase.StartCoroutine (PermissionSettingTask (dst));
    }

    /// <summary>
    /// 未承認のキャラを削除し、承認済みのキャラを追加する
    /// </summary>
    /// <param name="dst">パーミッション設定が終了した際に呼ばれるコールバックメソッド</param>
    public IEnumerator PermissionSettingTask (System.Action<ServerApiResult> dst) {
      // Starts as OK and is overwritten by any failing result. For example, if the remove fails
      // and the add succeeds, dst gets the remove failure; if both fail, it gets the add failure.
      ServerApiResult server_api_result = ServerApiResult.GAMEAPIRESULT_OK;
      // The counter is raised once for both requests and lowered once after the second one ends.
      ConnectCounter.GetInstance ().PlusCount();
      yield return CommonApi.RemoveMyRoomFriends ((ServerApiResult result) => {
        if (result != ServerApiResult.GAMEAPIRESULT_OK) {
          server_api_result = result;
        }
      }, m_not_approved_characters);
      // This runs even if the remove failed, and the yield return above makes it wait until the
      // remove has finished.
      yield return CommonApi.AddMyRoomFriends ((ServerApiResult result) => {
        if (result != ServerApiResult.GAMEAPIRESULT_OK) {
          server_api_result = result;
        }
      }, m_approved_characters);
      ConnectCounter.GetInstance ().MinusCount();
      // dst gets OK only when neither request reported a failure.
      dst (server_api_result);
    }
  }
}
