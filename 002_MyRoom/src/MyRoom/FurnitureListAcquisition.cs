/*
 * Builds one combined furniture list from two server requests: placed furniture from the current
 * field player's layout info, then stored items from the garage. Both kinds become BarMetaData
 * holding item number and unique id, with is_arranged separating them. The list is cleared only in
 * the first callback, so placed entries come first, and furnitures returns a new array copy each
 * time. dst is called after both requests have been yielded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MyRoom
{
  //////////////////////////////////////////////////////////////
  /// <summary>家具リスト取得</summary>
  public class FurnitureListAcquisition : IFurnitureListAcquisition
  {
    //////////////////////////////////////////////
    /// <summary>倉庫家具</summary>
    public GuildRoom.FurnitureBar.BarMetaData[] furnitures => m_furnitures.ToArray();
    /// <summary>倉庫家具</summary>
    List<GuildRoom.FurnitureBar.BarMetaData> m_furnitures = new List<GuildRoom.FurnitureBar.BarMetaData>();

    //////////////////////////////////////////////
    /// <summary>更新開始</summary>
    /// <param name="dst">取得終了通知</param>
    public Coroutine UpdaetStart(Action dst)
    {
      return UpdateTask(dst).StartCoroutine();
    }

    //////////////////////////////////////////////
    /// <summary>更新処理</summary>
    /// <param name="dst">取得終了通知</param>
    public IEnumerator UpdateTask(Action dst)
    {
      // One PlusCount covers both requests; the matching MinusCount runs after the garage request,
      // just before dst.
      ConnectCounter.GetInstance().PlusCount();
      // The result code is not checked here; the list is rebuilt from layout_infos as given.
      yield return CommonApi.GetMyRoomLayoutInfos(
        (result, layout_infos) =>
        {
          var total_count = layout_infos.Length;
          // Clearing here means a repeated update replaces the previous list instead of appending
          // duplicates to it.
          m_furnitures.Clear();
          for (int i = 0; i < total_count; i++)
          {
            var info = layout_infos[i];
            var metadata = new GuildRoom.FurnitureBar.BarMetaData();
            metadata.furniture = new GuildRoom.Furniture()
            {
              id = info.ItemNo,
              uid = info.ItemUniqueId,
            };
            metadata.is_arranged = true;
            m_furnitures.Add(metadata);
          }
        },
        PlayerController.inst.fieldPlayer.playerNo);
      yield return CommonApi.GetMyRoomGarage(response =>
      {
        var total_count = response.BagItems.Length;
        var furnitures = new GuildRoom.FurnitureBar.BarMetaData[total_count];
        for (int i = 0; i < total_count; i++)
        {
          var info = response.BagItems[i];
          var metadata = new GuildRoom.FurnitureBar.BarMetaData();
          metadata.is_arranged = false;
          metadata.furniture = new GuildRoom.Furniture()
          {
            id = info.itemNo,
            uid = info.itemUniqueNo,
          };
          furnitures[i] = metadata;
        }
        // Appended after the placed entries: 3 placed and 5 stored items give 8 entries, with
        // indexes 0 to 2 arranged.
        m_furnitures.AddRange(furnitures);
      });
      ConnectCounter.GetInstance().MinusCount();
      dst();
    }
  }
}
