/*
 * Responds to a click on a bar in the main list by showing one of three right-side panels for that
 * bar's frame situation, or none. Execute reads the situation from the bar's metadata and passes
 * it to the select-frame manager. It then picks a panel from situation.state: state 1 shows the
 * empty panel, state 2 fills and shows the detail panel, and state 3 fills and shows the harvest
 * panel. The select-frame manager must be set before the first Execute call, because it is used
 * without a null check. The harvest manager is optional.
 */
using UnityEngine;

namespace GuildRoomField
{
    public class MainBarCommand : IBarCommand
    {
        HarvestWindow     m_harvest_window;
        DetailWindow      m_detail_window;
        EmptyWindow       m_empty_window;
        ISelectFrameManager m_select_frame_manager;
        IHarvestManager   m_harvest_manager;

        public MainBarCommand(HarvestWindow harvest_window,
                              DetailWindow  detail_window,
                              EmptyWindow   empty_window)
        {
            m_harvest_window = harvest_window;
            m_detail_window = detail_window;
            m_empty_window = empty_window;
        }

        /// <summary>
        /// Write-only; Execute dereferences this without checking it, so it has to be assigned
        /// before any bar is clicked.
        /// </summary>
        public ISelectFrameManager select_frame_manager
        {
            set
            {
                m_select_frame_manager = value;
            }
        }

        public IHarvestManager harvest_manager
        {
            set
            {
                m_harvest_manager = value;
            }
        }
        
        public void Execute(BarBase bar)
        {
            // The cast throws InvalidCastException if the bar's metadata is not a
            // MainBar.BarMetaData.
            MainBar.BarMetaData meta_data = (MainBar.BarMetaData)bar.MetaData;
            m_select_frame_manager.situation = meta_data.situation;

            bool harvest_window_state = false;
            bool detail_window_state = false;
            bool empty_window_state = false;

            // A state other than 1, 2 or 3 leaves all three flags false, so every panel is hidden
            // below.
            int state = meta_data.situation.state;

            if (state == 1)
            {
                empty_window_state = true;
            }
            else if(state == 2)
            {
                detail_window_state = true;
                m_detail_window.SetFrameSituation(meta_data.situation);
            }
            else if(state == 3)
            {
                harvest_window_state = true;

                if(m_harvest_manager != null)
                {
                    // If no harvest items are loaded, the accepted items are refreshed first, and
                    // the panel is filled only in the callback; the panel itself is activated
                    // below before that callback runs.
                    if(meta_data.situation.harvest_items.Count == 0)
                    {
                        m_harvest_manager.UpdateAcceptItems((ServerApiResult result) =>
                        {
                            m_harvest_window.SetFrameSituation(meta_data.situation);
                        });
                    }
                    else
                    {
                        m_harvest_window.SetFrameSituation(meta_data.situation);
                    }
                }
                else
                {
                    m_harvest_window.SetFrameSituation(meta_data.situation);
                }
            }

            // All three panels are set on every call so that the panels not chosen are turned off;
            // for example, state 2 gives detail true and the other two false.
            m_harvest_window.gameObject.SetActive(harvest_window_state);
            m_detail_window.gameObject.SetActive(detail_window_state);
            m_empty_window.gameObject.SetActive(empty_window_state);
        }
    }
}
