/*
 * Reports warehouse capacity and how many furniture items the player owns in total. UpdateTask
 * reads the capacity and the stored item count from the garage, then adds the placed items from
 * the current field player's layout info. dst is called after both requests have been yielded, so
 * max and furniture_count should be read only from then on.
 */
using System;
using System.Collections;
using UnityEngine;

namespace MyRoom
{
  //////////////////////////////////////////////////////////////
  /// <summary>家具倉庫スタック取得</summary>
  public class FurnitureWarehouseStackAcquisition : IFurnitureWarehouseStackAcquisition
  {
    //////////////////////////////////////////////
    /// <summary>所持可能</summary>
    public int max { get => m_max; }
    /// <summary>所持可能</summary>
    int m_max;
    //////////////////////////////////////////////
    /// <summary>所持数</summary>
    public int furniture_count { get => m_furniture_count; }
    /// <summary>所持数</summary>
    int m_furniture_count;

    //////////////////////////////////////////////
    /// <summary>更新開始</summary>
    /// <param name="dst">取得終了通知</param>
    public Coroutine UpdateStart(Action dst) => UpdateTask(dst).StartCoroutine();

    //////////////////////////////////////////////
    /// <summary>更新処理</summary>
    /// <param name="dst">取得終了通知</param>
    public IEnumerator UpdateTask(Action dst)
    {
      ConnectCounter.GetInstance().PlusCount();
      yield return CommonApi.GetMyRoomGarage(response =>
      {
        m_max = response.Capaciy;
        // Assigned rather than added, so each update restarts the count from the garage figure.
        m_furniture_count = response.BagItems.Length;
      });
      yield return CommonApi.GetMyRoomLayoutInfos((result, layout_infos) =>
        {
          // Only an OK layout result adds to the count: 4 stored and 2 placed give 6, but a failed
          // layout request leaves 4.
          if(result == ServerApiResult.GAMEAPIRESULT_OK)
          {
            m_furniture_count += layout_infos.Length;
          }
        },
        PlayerController.inst.fieldPlayer.playerNo);
      ConnectCounter.GetInstance().MinusCount();
      dst();
    }
  }
}
