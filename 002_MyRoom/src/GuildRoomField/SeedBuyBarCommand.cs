/*
 * Passes the clicked buy bar's seed id to the seed set; this is its only effect.
 */
using UnityEngine;

namespace GuildRoomField
{
    public class SeedBuyBarCommand : IBarCommand
    {
        ISelectSeedSet m_seed_set;

        public SeedBuyBarCommand(ISelectSeedSet seed_set)
        {
            m_seed_set = seed_set;
        }

        public void Execute(BarBase bar)
        {
            SeedBuyBar.BarMetaData meta_data = (SeedBuyBar.BarMetaData)bar.MetaData;

            m_seed_set.SetSeedInfo(meta_data.seed_id);
        }
    }
}
