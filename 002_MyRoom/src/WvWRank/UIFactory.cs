/*
 * Holds the operations and the finish callback for the rank window. It creates that window through
 * a director and a builder, and the builder is given this factory, so both values reach the
 * builder through it. UIClient sets operations before it calls CreateRankGetWindow.
 */
using System;

namespace WvWRank
{
    public class UIFactory
    {
        private Operations m_operations;

        private Action m_finished;

        public UIFactory(Action finished)
        {
            this.m_finished = finished;
        }

        public Operations operations
        {
            get { return this.m_operations; }
            set { this.m_operations = value; }
        }

        public Action finished
        {
            get { return this.m_finished; }
            set { this.m_finished = value; }
        }
        
        public RankGetWindow CreateRankGetWindow()
        {
            RankGetWindowDirector director = new RankGetWindowDirector();
            return director.Create(new RankGetWindowBuilder(this));
        }
    }
}
