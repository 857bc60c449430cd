using System;
using UnityEngine;
namespace MyRoom {
  /// <summary>
  /// パーミッション制限人数を取得するクラス
  /// </summary>
  public class PermissionLimitAcquisition : IPermissionLimitAcquisition {
    int m_max_friend_count; //友達の最大数

    /// <summary>
    /// 友達の最大数を取得するプロパティ
    /// </summary>
    /// <value>The max friend count.</value>
    public int max_friend_count {
      get { return m_max_friend_count; }
    }

    /// <summary>
    /// パーミッション制限人数の取得を開始する
    /// </summary>
    /// <param name="dst">パーミッション制限人数の取得が終了した際に呼ばれるコールバックメソッド</param>
    public UnityEngine.Coroutine UpdateStart (System.Action dst) {
      ConnectCounter.GetInstance ().PlusCount();
      return CommonApi.GetMyRoomBaseInfo (
        (ServerApiResult result, MyRoomBaseInfo info) => {
          ConnectCounter.GetInstance ().MinusCount();
          // The limit is looked up from the level-up table by housing level, so it changes only
          // when the level changes. A failed request keeps the previous limit.
          if (result == ServerApiResult.GAMEAPIRESULT_OK) {
            m_max_friend_count = GlobalResources.GLOBAL_RESOURCES.myRoomLevelUpTableData.GetFriendCount (info.HousingLevel);
          }
          dst ();
        },
        PlayerController.inst.fieldPlayer.playerNo
      );
    }
  }
}
