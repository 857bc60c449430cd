/*
 * Handles a click on a ShorteningBar. It copies the bar's item id, uids and counts into the shared
 * selection manager, picks a window id, asks the factory to create that window, and then destroys
 * the current window object. The manager and factory must be set before Execute runs;
 * window_object may be left null.
 */
using UnityEngine;

namespace GuildRoomField
{
    public class ShorteningBarCommand : IBarCommand
    {
        private GameObject m_window_object;
        private IWindowFactory m_factory;
        private ISelectShorteningItemManager m_select_shortening_item_manager;
        /// <summary>
        /// Default window ids passed to the factory; the setters below replace them.
        /// </summary>
        private int m_item_buy_window = 4;
        private int m_item_use_window = 3;
        private int m_item_lock_window = 8;

        public ShorteningBarCommand()
        {
        }

        public GameObject window_object
        {
            set
            {
                this.m_window_object = value;
            }
        }

        public IWindowFactory factory
        {
            set
            {
                this.m_factory = value;
            }
        }

        public ISelectShorteningItemManager select_shortening_item_manager
        {
            set
            {
                this.m_select_shortening_item_manager = value;
            }
        }

        public int item_buy_window
        {
            set
            {
                this.m_item_buy_window = value;
            }
        }

        public int item_use_window
        {
            set
            {
                this.m_item_use_window = value;
            }
        }

        public int item_lock_window
        {
            set
            {
                this.m_item_lock_window = value;
            }
        }

        public void Execute(BarBase bar)
        {
            var meta_data = (ShorteningBar.BarMetaData)bar.MetaData;
            // The selection is filled in before CreateWindow, so the manager already holds this
            // item when the factory runs.
            this.m_select_shortening_item_manager.item_id = meta_data.item_id;
            this.m_select_shortening_item_manager.uid_bag = meta_data.uid_bag;
            this.m_select_shortening_item_manager.uid_garage = meta_data.uid_garage;
            this.m_select_shortening_item_manager.amount_bag = meta_data.amount_bag;
            this.m_select_shortening_item_manager.amount_garage = meta_data.amount_garage;
            // A count in either store picks the use window, otherwise the buy window; locked
            // overrides both. With the defaults, amount 0 gives 4, amount 3 gives 3, and a locked
            // item gives 8.
            var window_id = meta_data.amount > 0 ? m_item_use_window : m_item_buy_window;
            if (meta_data.locked) window_id = m_item_lock_window;
            this.m_factory.CreateWindow(window_id);

            // DestroyImmediate removes the object within this call rather than at the end of the
            // frame.
            if (null != this.m_window_object)
                GameObject.DestroyImmediate(this.m_window_object);
        }
    }
}
