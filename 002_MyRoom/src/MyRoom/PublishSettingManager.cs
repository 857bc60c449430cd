/*
 * Holds the room's entry settings: whether friends may enter while the owner is away, and the
 * profile capacity that decides entry from the profile. UpdateStart loads both from the room base
 * info, ReflectionAbsenceStart sends the current absence flag, and ReflectionProfileStart sends a
 * new capacity and caches it on success. Before UpdateStart has run, both flags are true and the
 * capacity is 0.
 */
using System;
using UnityEngine;
namespace MyRoom {
  /// <summary>
  /// 留守に関する設定とプロフィールに関する設定を管理するクラス
  /// </summary>
  public class PublishSettingManager : IPublishSettingManager {
    /// <summary>
    /// Holds the profile capacity, which also sets entry_from_profile whenever UpdateStart runs.
    /// </summary>
    int max_person;
    bool m_entry_in_absence = true;
    bool m_entry_from_profile = true;

    /// <summary>
    /// 自由に立ち入ることができるかを取得・設定するプロパティ
    /// </summary>
    /// <value>The entry in absence.</value>
    public bool entry_in_absence {
      get { return m_entry_in_absence; }
      // Setting this changes only the local value; ReflectionAbsenceStart is what sends it.
      set { m_entry_in_absence = value; }
    }

    /// <summary>
    /// 自由に立ち入ることを設定できるかの取得する
    /// </summary>
    /// <param name="dst">自由に立ち入ることを設定できるかの取得が終了した際に呼ばれるコールバックメソッド</param>
    public UnityEngine.Coroutine UpdateStart (System.Action dst) {
      ConnectCounter.GetInstance ().PlusCount();
      return CommonApi.GetMyRoomBaseInfo (
        (ServerApiResult result, MyRoomBaseInfo my_room_base_info) => {
          ConnectCounter.GetInstance ().MinusCount();
          m_entry_in_absence = my_room_base_info.FriendEnterRoomFlg;
          // A capacity of 0 turns profile entry off. For example, a Capacity of 3 gives true here
          // and 3 for maxPerson.
          m_entry_from_profile = my_room_base_info.Capacity > 0;
          max_person = my_room_base_info.Capacity;
          dst ();
        },
        PlayerController.inst.fieldPlayer.playerNo
      );
    }

    /// <summary>
    /// 留守に関する設定の反映を開始する
    /// </summary>
    /// <param name="dst">留守に関する設定の反映が終了した際に呼ばれるコールバックメソッド</param>
    public UnityEngine.Coroutine ReflectionAbsenceStart (System.Action<ServerApiResult> dst) {
      ConnectCounter.GetInstance ().PlusCount();
      // Sends the flag as it stands at call time, so set entry_in_absence before calling.
      return CommonApi.ChangeMyRoomFriendOpen ((ServerApiResult result) => {
        ConnectCounter.GetInstance ().MinusCount();
        dst (result);
      }, m_entry_in_absence);
    }

    /// <summary>
    /// プロフィールから立ち入れるかを取得するプロパティ
    /// </summary>
    /// <value>The profile flag.</value>
    public bool entry_from_profile {
      get { return m_entry_from_profile; }
    }

    /// <summary>
    /// プロフィールで表示できる最大人数を取得するプロパティ
    /// </summary>
    /// <value>The max person.</value>
    public int maxPerson {
      get { return max_person; }
    }

    /// <summary>
    /// プロフィールに関する設定の反映を開始する
    /// </summary>
    /// <param name="dst">プロフィールに関する設定の反映が終了した際に呼ばれるコールバックメソッド</param>
    public UnityEngine.Coroutine ReflectionProfileStart (System.Action<ServerApiResult> dst, int person) {
      ConnectCounter.GetInstance ().PlusCount();
      return CommonApi.ChangeMyRoomProfileOpen ((ServerApiResult result) => {
        ConnectCounter.GetInstance ().MinusCount();
        // max_person changes only on OK, so a failed request keeps the old capacity.
        // entry_from_profile is not recomputed here and still reflects the last UpdateStart.
        if (result == ServerApiResult.GAMEAPIRESULT_OK) {
          max_person = person;
        }
        // dst gets the server result whether or not it succeeded.
        dst (result);
      }, person);
    }
  }
}
