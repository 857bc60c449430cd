/*
 * Holds the operations and finishing callback shared by the PvP ranking windows, and creates those
 * windows. Each create method makes a new director and a new builder that is given this factory.
 * Windows built later therefore reach the same operations and callback through it. operations is
 * assigned by the caller after construction, while finished is fixed when the factory is created.
 */
namespace PvPRanking
{
	public class UIFactory
	{
		private Operations m_operations;
		private System.Action m_finished;
		
		//--------------------------------------------------
		/// <summary>
		/// Constructor
		/// </summary>
		//--------------------------------------------------
		public UIFactory(System.Action finished)
		{
			// The callback can only be set here, because the finished property has no setter.
			m_finished = finished;
		}

        //--------------------------------------------------
        /// <summary>
        /// operations プロパティ
        /// </summary>
        //--------------------------------------------------
        public Operations operations {
			get {
				return m_operations;
			}
			set {
				m_operations = value;
			}
		}

        //--------------------------------------------------
        /// <summary>
        /// finished プロパティ
        /// </summary>
        //--------------------------------------------------
        public System.Action finished {
			get {
				return m_finished;
			}
		}

        //--------------------------------------------------
        /// <summary>
        /// ランキングメニューウィンドウ作成
        /// </summary>
        //--------------------------------------------------
        public RankingMenuWindow CreateRankingMenuWindow()
        {
            // DIrectorを生成してWindow作成
            RankingMenuWindowDirector director = new RankingMenuWindowDirector();
            // Returns whatever window the director produces from a menu builder bound to this
            // factory.
            return director.Create( new RankingMenuWindowBuilder( this ) );
        }

        //--------------------------------------------------
        /// <summary>
        /// ランキングウィンドウ作成
        /// </summary>
        //--------------------------------------------------
        public RankingWindow CreateRankingWindow( RankingType ranking_type )
        {
            // DIrectorを生成してWindow作成
            RankingWindowDirector director = new RankingWindowDirector();
            // ranking_type is passed to the builder, which decides which ranking the window shows.
            return director.Create( new RankingWindowBuilder( this , ranking_type) );
        }

        //--------------------------------------------------
        /// <summary>
        /// ランキングウィンドウ作成(リーグ版)
        /// </summary>
        //--------------------------------------------------
        public RankingWindow CreateRankingWindowLeagueOnly()
        {
            // DIrectorを生成してWindow作成
            RankingWindowDirector director = new RankingWindowDirector();
            // The league version uses the director's CreateLeagueOnly path with the type fixed to
            // League.
            return director.CreateLeagueOnly(new RankingWindowBuilder(this, RankingType.League));
        }
    }
}
