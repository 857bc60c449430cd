/*
 * Purchases one unit of the furniture given by id, raising ConnectCounter before the request and
 * lowering it in the response callback before passing the response's result to dst.
 */
using System;
using UnityEngine;
using MyRoom;


namespace MyRoom
{
    /// <summary>
    /// マイルーム家具購入クラス
    /// </summary>
    public class FurnitureBuyManager : IFurnitureBuyManager
    {
        int m_id;    // 家具ID

        public FurnitureBuyManager()
        {
        }

        public int id
        {
            get { return m_id; }
            set { m_id = value; }
        }
        
        public Coroutine BuyStart(Action<ServerApiResult> dst)
        {
            ConnectCounter.GetInstance().PlusCount();
            return CommonApi.PurchaseMyRoomItem((MyRoomPurchaseFurniureResponsePacket response) => {
                ConnectCounter.GetInstance().MinusCount();
                dst(response.Result);
            }, m_id,1);
        }
    }
}
