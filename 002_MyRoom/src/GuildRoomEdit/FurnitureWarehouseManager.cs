/*
 * Keeps an in-memory list of the furniture held in storage. Add and Remove change it directly.
 * UpdateFurnitures asks the garage manager for a refresh; once the refresh finishes, it replaces
 * the whole list with the garage's furniture and passes a copy to the caller. Find and FindAll
 * search the current list by a predicate on the furniture or on its element.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GuildRoomEdit
{
    //家具の管理を行うクラスです。
    public class FurnitureWarehouseManager : IFurnitureWarehouseManager
    {
        List<GuildRoom.Furniture> m_furnitures = new List<GuildRoom.Furniture>();

        public GuildRoom.Furniture[] furnitures
        {
            get
            {
                // Returns a copy, so callers cannot change the stored list through it.
                return m_furnitures.ToArray();
            }
        }

        /// <summary>
        /// Defaults to GarageFurnitureManager; subclasses can replace it through the protected
        /// garage_furniture_manager setter.
        /// </summary>
        GuildRoom.IGarageFurnitureManager m_garage_furniture_manager = new GuildRoom.GarageFurnitureManager();

        //ガレージ更新処理を依頼するマネージャー
        protected GuildRoom.IGarageFurnitureManager garage_furniture_manager
        {
            get
            {
                return m_garage_furniture_manager;
            }
            set
            {
                m_garage_furniture_manager = value;
            }
        }

        //家具を一つ倉庫に登録
        public void Add(GuildRoom.Furniture furniture)
        {
            m_furnitures.Add(furniture);
        }

        //削除
        public void Remove(GuildRoom.Furniture furniture)
        {
            if(furniture is null)
            {
                return;
            }

            // Matches on both uid and id and removes only the first match, so a duplicate entry
            // stays.
            int index = m_furnitures.FindIndex((GuildRoom.Furniture temp) => temp.uid == furniture.uid && temp.id == furniture.id);

            if(index < 0)
            {
                return;
            }

            m_furnitures.RemoveAt(index);
        }

        //ガレージの更新処理を実行
        public Coroutine UpdateFurnitures(Action<GuildRoom.Furniture[]> dst)
        {
            //ガレージマネージャーの更新処理
            return m_garage_furniture_manager.UpdateFurniture(() =>
            {
                // Runs when the garage refresh completes, and the clear discards anything added
                // locally since then.
                m_furnitures.Clear();
                m_furnitures.AddRange(m_garage_furniture_manager.furnitures);

                dst(m_furnitures.ToArray());
            });
        }

        //指定の条件にあうものを一つ返す
        public GuildRoom.Furniture Find(Predicate<GuildRoom.Furniture> dst)
        {
            foreach (GuildRoom.Furniture temp in m_furnitures)
            {
                if (dst(temp))
                {
                    return temp;
                }
            }

            return null;
        }

        //指定の条件に合うものをリストで返す
        public GuildRoom.Furniture[] FindAll(Predicate<FurnitureElement> dst)
        {
            List<GuildRoom.Furniture> furnitures = new List<GuildRoom.Furniture>();

            foreach (GuildRoom.Furniture temp in m_furnitures)
            {
                FurnitureElement element = temp.furniture_element;

                // Furniture with no element never matches, whatever the predicate.
                if (element is null || !dst(element))
                {
                    continue;
                }

                furnitures.Add(temp);
            }

            return furnitures.ToArray();
        }
    }
}
