/*
 * Turns a requested crystal count into a money cost, takes that money from the money manager and,
 * only if that succeeds, adds the crystals to the crystal manager. The result is reported through
 * a callback. Assign the count and both managers before calling BuyCrystal.
 */
using UnityEngine;

namespace WvW
{
    public class CrystalBuyManager
    {
        int m_crystal_count;
        float m_exchange_crystal_rate = 1.0f;

        MoneyManager m_money_manager;
        CrystalManager m_crystal_manager;

        public CrystalBuyManager()
        {
        }

        public float exchange_crystal_rate 
        { 
            get {
                return m_exchange_crystal_rate;
            } 
        }

        public int crystal_count 
        {
            set {
                m_crystal_count = value;
            }
        }

        public MoneyManager money_manager 
        {
            set {
                m_money_manager = value;
            }
        }

        public CrystalManager crystal_manager 
        {
            set {
                m_crystal_manager = value;
            }
        }

        public void Initialize()
        {
            ConstElement ce = GlobalResources.GLOBAL_RESOURCES.constData.Find("exchange_crystal_rate");
            if( ce != null ) {
                // If the value fails to parse, TryParse sets the rate to 0 rather than keeping the
                // 1.0 default.
                float.TryParse( ce.value[0], out m_exchange_crystal_rate );
            }
        }

        public void BuyCrystal( System.Action<ServerApiResult> dst )
        {
            ServerApiResult sar = ServerApiResult.GAMEAPIRESULT_OK;
            // The cast truncates toward zero, so 3 crystals at rate 1.5 gives 4.5, which becomes a
            // cost of 4.
            int need_money = (int)(m_crystal_count * m_exchange_crystal_rate);
            // FluctuateMoeny leaves money untouched when it refuses, so a failed purchase changes
            // neither balance.
            if( !m_money_manager.FluctuateMoeny( -need_money ) ) {
                sar = ServerApiResult.GAMEAPIRESULT_TOO_LOW_MONEY;
            }
            else {
                m_crystal_manager.FluctuateCrystal( m_crystal_count );
            }
            // The callback runs synchronously on both the success and the failure path.
            dst( sar );
        }
    }
}
