/*
 * Holds a crystal balance that FluctuateCrystal shifts by any signed amount, with no lower or
 * upper bound.
 */
namespace WvW
{
    public class CrystalManager
    {
        int m_crystal;

        public CrystalManager()
        {
        }

        public int crystal {
            get {
                return m_crystal;
            }
        }

        public void FluctuateCrystal( int value )
        {
            m_crystal += value;
        }
    }
}
