/*
 * Handles a click on a shortening-item bar. It stores the bar's item number in the shorten
 * manager, opens the shortening window through the factory and destroys the selection window. All
 * three write-only setters must be filled before Execute.
 */
using UnityEngine;

namespace GuildRoom
{
    public class ShorteningItemBarCommand : IBarCommand
    {
        public GameObject window_object { set { m_window_object = value; } }
        public IWindowFactory factory { set { m_window_factory = value; } }
        public IShortenManager shorten_manager { set { m_shorten_manager = value; } }

        private GameObject m_window_object;
        private IWindowFactory m_window_factory;
        private IShortenManager m_shorten_manager;

        public void Execute(BarBase bar)
        {
            var data = (ShorteningItemBar.BarMetaData)bar.MetaData;
            m_shorten_manager.select_shortening_item = data.item_no;
            m_window_factory.CreateWindow((int)IWindowFactory.WindowType.SHORTENING);
            // Unity's Destroy takes effect at the end of the frame, so the new window already
            // exists by then.
            UnityEngine.Object.Destroy(m_window_object);
        }
    }
}
