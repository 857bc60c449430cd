/*
 * Tracks a crystal count kept between 0 and a maximum, and calls one registered callback whenever
 * an accepted change is made. Initialize reads the maximum from constant data. Until the maximum
 * is loaded or set, it stays 0, so only changes that leave the count at 0 are accepted.
 */
using UnityEngine;

namespace WvW
{
    public class CrystalCountManager
    {
        int m_crystal_count;
        int m_max_count;
        System.Action m_callback;

        public CrystalCountManager()
        {
        }

        public int crystal_count
        {
            get {
                return m_crystal_count;
            }
        }

        public int max_count
        {
            get {
                return m_max_count;
            }
            set {
                m_max_count = value;
            }
        }

        public System.Action callback {
            set {
                m_callback = value;
            }
        }

        public void Initialize()
        {
            ConstElement ce = GlobalResources.GLOBAL_RESOURCES.constData.Find("max_buy_crystal_once");
            if (ce != null) {
                // A parse failure sets the maximum to 0.
                int.TryParse(ce.value[0], out m_max_count);
            }
        }

        public bool FluctuateCount( int value )
        {
            // With count 3 and maximum 5, a value of +4 gives 7, which is rejected; the count
            // stays 3 and no callback runs.
            int countPlus = m_crystal_count + value;
            if (countPlus >= 0) {
                if (countPlus <= m_max_count) {
                    m_crystal_count = countPlus;
                    if (m_callback != null) {
                        // Also fires for an accepted value of 0, even though the count is
                        // unchanged.
                        m_callback();
                    }
                    return true;
                }
            }

            return false;
        }
    }
}
