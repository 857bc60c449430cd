/*
 * Keeps a money balance that UpdateStart replaces with the server's value and that FluctuateMoeny
 * adjusts locally, refusing any change that would make it negative.
 */
using UnityEngine;

namespace WvW
{
    public class MoneyManager
    {
        int m_money;
    
        public int money {
            get {
                return m_money;
            }
        }

        public Coroutine UpdateStart( System.Action dst )
        {
            // The counter goes up before the request and down in the response handler, so the
            // exchange counts as pending until answered.
            ConnectCounter.GetInstance().PlusCount();
            return NetManager.inst.ExchangePacket<ChrStatResponsePacket>( ( response ) => {
                ConnectCounter.GetInstance().MinusCount();
                m_money = response.inHaveMoney;
                dst();
            }, CreateRequestPacket() );
        }

        public bool FluctuateMoeny( int value )
        {
            // With money 100 and value -150, the total is -50, so the change is rejected and the
            // balance stays 100.
            int moneyPlus = m_money + value;
            if( moneyPlus >= 0 ) {
                m_money = moneyPlus;
                return true;
            }
            return false;
        }

        ChrStatRequestPacket CreateRequestPacket()
        {
            return new ChrStatRequestPacket ();
        }
    }
}
