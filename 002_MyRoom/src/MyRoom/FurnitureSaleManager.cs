/*
 * Sells the furniture in furnitures one item at a time by unique id, stopping at the first result
 * that is not OK. SellTask reports a single code to dst: OK when every sale succeeded or the array
 * was empty, otherwise the failing item's code. Items sold before a failure are not restored.
 */
using System;
using System.Collections;
using UnityEngine;

namespace MyRoom
{
  //////////////////////////////////////////////////////////////
  /// <summary>家具売却マネージャ</summary>
  public class FurnitureSaleManager : GuildRoom.IFurnitureSaleManager
  {
    //////////////////////////////////////////////
    /// <summary>売却家具</summary>
    public GuildRoom.Furniture[] furnitures { get => m_furnitures; set => m_furnitures = value; }
    /// <summary>売却家具</summary>
    GuildRoom.Furniture[] m_furnitures = new GuildRoom.Furniture[0];

    //////////////////////////////////////////////
    /// <summary>売却</summary>
    /// <param name="dst">売却結果通知先</param>
    public Coroutine Sell(Action<ServerApiResult> dst) => SellTask(dst).StartCoroutine();

    //////////////////////////////////////////////
    /// <summary>売却タスク</summary>
    /// <param name="dst">売却結果通知先</param>
    public IEnumerator SellTask(Action<ServerApiResult> dst)
    {
      var result = ServerApiResult.GAMEAPIRESULT_OK;
      ConnectCounter.GetInstance().PlusCount();
      // Reading the array reference once means assigning furnitures during the loop does not
      // change which items are sold.
      var furnitures = m_furnitures;
      for (int i = 0; i < furnitures.Length; i++)
      {
        var furniture = furnitures[i];
        yield return CommonApi.SellMyRoomItem(response => { result = response.Result; }, furniture.uid);
        // With three items and the second failing, the third is never requested and dst gets the
        // second item's code.
        if (result != ServerApiResult.GAMEAPIRESULT_OK)
        {
          break;
        }
      }
      ConnectCounter.GetInstance().MinusCount();
      dst(result);
    }
  }
}
