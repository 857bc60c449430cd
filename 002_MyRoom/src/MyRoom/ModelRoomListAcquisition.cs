/*
 * Builds the list of model rooms for the current server time. It asks the server for the time,
 * passes it to the model room table's FindAll, wraps each returned entry's field number in a bar
 * entry, and then calls dst. Until the first reply arrives, model_rooms is an empty array.
 */
using System;
using UnityEngine;
namespace MyRoom {
  /// <summary>
  /// モデルルームのリストを取得するクラス
  /// </summary>
  public class ModelRoomListAcquisition : IModelRoomListAcquisition {
    /// <summary>
    /// モデルルームのリスト
    /// </summary>
    ModelRoomBar.BarMetaData[] m_model_rooms = new ModelRoomBar.BarMetaData [0];

    /// <summary>
    /// モデルルームのリストを取得するプロパティ
    /// </summary>
    /// <value>The model rooms.</value>
    public ModelRoomBar.BarMetaData[] model_rooms {
      get { return m_model_rooms; }
    }

    /// <summary>
    /// リストの取得を開始する
    /// </summary>
    /// <param name="dst">リストの取得が終了した際に呼ばれるコールバックメソッド</param>
    public UnityEngine.Coroutine UpdateStart (System.Action dst) {
      ConnectCounter.GetInstance ().PlusCount();
      return CommonApi.GetServerTime ((System.DateTime server_time) => {
        ConnectCounter.GetInstance ().MinusCount();
        // The server's time, not the device clock, is what selects the entries.
        var elements = GlobalResources.GLOBAL_RESOURCES.myRoomModelRoomData.FindAll (server_time);
        int length = elements.Length;
        m_model_rooms = new ModelRoomBar.BarMetaData [length];

        for (int index = 0; index < length; index++) {
          m_model_rooms [index] = new ModelRoomBar.BarMetaData (elements [index].field_no);
        }
        // dst is called only after the whole array is filled.
        dst ();
      });
    }
  }
}
