/*
 * Holds the guild room garage contents and capacity. The capacity is read once from constant data
 * at construction, and the contents come from the server each time UpdateFurniture runs.
 */
namespace GuildRoom
{
    using System;
    using UnityEngine;

    public class GarageFurnitureManager : IGarageFurnitureManager
    {
        private Furniture[] m_furnitures = new Furniture[0];
        /// <summary>
        /// Used when the constant is absent; if the constant is present but not an integer,
        /// int.TryParse leaves 0.
        /// </summary>
        private int m_garage_max = 100;

        public GarageFurnitureManager()
        {
            ConstElement element = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.GUILD_ROOM_GARAGE_MAX);
            if (element != null)
            {
                int.TryParse(element.value[0], out this.m_garage_max);
            }
        }

        public int garage_max
        {
            get
            {
                return this.m_garage_max;
            }
        }

        public Furniture[] furnitures
        {
            get
            {
                return this.m_furnitures;
            }
        }

        public Coroutine UpdateFurniture(Action dst)
        {
            ConnectCounter.GetInstance().PlusCount();
            // The counter is decremented inside the reply callback, so it stays raised until the
            // garage reply arrives.
            return CommonApi.GuildRoomHouseGarageGet(delegate (GuildRoomHouseGarageGetResponsePacket response) {
                ConnectCounter.GetInstance().MinusCount();
                // Replaces the array wholesale. Entry i takes its item number and unique number
                // from dataS[i], so the order matches the reply.
                this.m_furnitures = new Furniture[response.dataS.Length];
                for (int i = this.m_furnitures.Length - 1; i >= 0; i--)
                {
                    this.m_furnitures[i] = new Furniture {
                        id = response.dataS[i].itemNo,
                        uid = response.dataS[i].itemUniqueNo
                    };
                }
                dst();
            });
        }
    }
}
