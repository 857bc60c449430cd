using System;
using UnityEngine;
namespace MyRoom {
  /// <summary>
  /// ハウジングのレベルを取得するクラス
  /// </summary>
  public class HousingLevelAcquisition : ILevelAcquisition {
    /// <summary>
    /// Starts at 1 so the level reads as 1 until the first fetch completes.
    /// </summary>
    int m_level = 1;

    /// <summary>
    /// レベルを取得するプロパティ
    /// </summary>
    /// <value>The level.</value>
    public int level {
      get { return m_level; }
    }

    /// <summary>
    /// レベルの取得を開始する
    /// </summary>
    /// <param name="dst">レベルの取得が終了した際に呼ばれるコールバックメソッド</param>
    public UnityEngine.Coroutine UpdateStart (System.Action dst) {
      ConnectCounter.GetInstance ().PlusCount();
      return CommonApi.GetMyRoomBaseInfo (
        (ServerApiResult result, MyRoomBaseInfo info) => {
          ConnectCounter.GetInstance ().MinusCount();
          // The level is taken from info only on success; otherwise the previous level stays.
          if (result == ServerApiResult.GAMEAPIRESULT_OK) {
            m_level = info.HousingLevel;
          }
          dst ();
        },
        PlayerController.inst.fieldPlayer.playerNo
      );
    }
  }
}
