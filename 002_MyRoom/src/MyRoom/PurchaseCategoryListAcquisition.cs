/*
 * Rebuilds the purchasable furniture category list as a coroutine: it bumps the shared connection
 * counter, reads server time and the player's housing level, filters the global shop category
 * table by both, replaces the stored bar array, drops the counter and then calls dst.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace MyRoom
{
    /// <summary>
    /// 購入用の家具カテゴリの取得。
    /// </summary>
    public class PurchaseCategoryListAcquisition : IFurnitureCategoryListAcquisition
    {
        /// <summary>
        /// Starts as an empty array so categories is never null before the first update; each
        /// update swaps in a new array.
        /// </summary>
        private FurnitureCategoryBar.BarMetaData[] m_categories = new FurnitureCategoryBar.BarMetaData[0];

        /// <summary>
        /// カテゴリ情報
        /// </summary>
        public FurnitureCategoryBar.BarMetaData[] categories => m_categories;

        /// <summary>
        /// カテゴリ情報更新
        /// </summary>
        public Coroutine UpdateStart(Action dst)
        {
            return CommonUtilBase.StartCoroutine(UpdateTask(dst));
        }

        /// <summary>
        /// カテゴリ情報更新
        /// </summary>
        public IEnumerator UpdateTask(Action dst)
        {
            ConnectCounter.GetInstance().PlusCount();
            int housing_level = 1;
            DateTime now_time = DateTime.Now;
            // Server time replaces the local clock only if this callback runs, so the time filter
            // below follows the server.
            yield return CommonApi.GetServerTime((server_time) => { now_time = server_time; });
            yield return CommonApi.GetMyRoomBaseInfo((result, info) => {
                if (result == ServerApiResult.GAMEAPIRESULT_OK)
                {
                    housing_level = info.HousingLevel;
                }}, PlayerController.inst.fieldPlayer.playerNo);

            // Filtering uses both housing level and time, and the order returned here becomes the
            // bar order.
            var category_data = GlobalResources.GLOBAL_RESOURCES.myRoomShopItemCategoryData.FindAll(housing_level, now_time);
            int category_size = category_data.Length;
            m_categories = new FurnitureCategoryBar.BarMetaData[category_size];
            for(int i = 0; i<category_size; ++i)
            {
                m_categories[i] = new FurnitureCategoryBar.BarMetaData(category_data[i].id);
            }

            ConnectCounter.GetInstance().MinusCount();

            // dst runs only after m_categories is replaced, so it can read categories directly.
            dst();
        }
    }
}
