/*
 * Builds the shop product list for one category from locally loaded shop item data, with no server
 * request. UpdateStart replaces products with one FurnitureBuyBar entry per shop item matching
 * category_id, then notifies dst at once. category_id has to be set before the call, since it is
 * read only here.
 */
using System;
using UnityEngine;

namespace MyRoom
{
  //////////////////////////////////////////////////////////////
  /// <summary>家具製品リスト取得</summary>
  public class FurnitureProductListAcquisition : IFurnitureProductListAcquisition
  {
    //////////////////////////////////////////////
    /// <summary>カテゴリＩＤ</summary>
    public int category_id { get => m_category_id; set => m_category_id = value; }
    /// <summary>カテゴリＩＤ</summary>
    int m_category_id = default;

    //////////////////////////////////////////////
    /// <summary>ショップ商品</summary>
    public FurnitureBuyBar.BarMetaData[] prducts => m_prducts;
    /// <summary>ショップ商品</summary>
    FurnitureBuyBar.BarMetaData[] m_prducts = new FurnitureBuyBar.BarMetaData[0];

    //////////////////////////////////////////////
    /// <summary>取得開始</summary>
    /// <param name="dst">取得終了通知先</param>
    /// <returns>コルーチン</returns>
    public Coroutine UpdateStart(Action dst)
    {
      // A category with no matches gives an empty products array, and dst is still called.
      var datas = GlobalResources.GLOBAL_RESOURCES.myRoomShopItemData.FindAll(m_category_id);
      var total_count = datas.Length;
      //=====================================
      // 購見購入バーメタデータを作って、終了
      //=====================================
      m_prducts = new FurnitureBuyBar.BarMetaData[total_count];
      for (int i = 0; i < total_count; i++)
      {
        var data = datas[i];
        m_prducts[i] = new FurnitureBuyBar.BarMetaData(data.id);
      }
      dst();
      // A caller that yields this null resumes on the next frame, with products already filled.
      return null;
    }
  }
}
