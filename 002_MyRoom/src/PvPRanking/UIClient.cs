/*
 * Entry points for the PvP ranking UI. Each start method builds operations from an
 * OperationFactory, resets the shared connect counter, and hands the operations and the callback
 * dst to a new UIFactory. Start opens the ranking menu. StartLeagueOnly goes straight to a ranking
 * window of the league type.
 */
namespace PvPRanking
{
	public class UIClient
	{
        //--------------------------------------------------
        /// <summary>
        /// Start
        /// 
        /// 開始
        /// </summary>
        //--------------------------------------------------
        public void Start( System.Action dst )
        {
            // Operation管理生成
            Operations operations = new Operations();
            operations.CreateOperations( new OperationFactory() );

            // ConnectCounter
            ConnectCounter.GetInstance().ResetCount();

            // UIFactoryに伝える
            UIFactory ui_factory = new UIFactory( dst );
            // Set before any window is created, because each builder is handed this factory and
            // reaches the operations through it.
            ui_factory.operations = operations;


            // ランキング一覧生成
            ui_factory.CreateRankingMenuWindow();
        }
        //--------------------------------------------------
        /// <summary>
        /// StartLeagueOnly
        /// 
        /// 開始(リーグ版)
        /// </summary>
        //--------------------------------------------------
        public void StartLeagueOnly(System.Action dst)
        {
            // Operation管理生成
            Operations operations = new Operations();
            operations.CreateOperations(new OperationFactory());

            // ConnectCounter
            ConnectCounter.GetInstance().ResetCount();

            // UIFactoryに伝える
            UIFactory ui_factory = new UIFactory(dst);
            ui_factory.operations = operations;

            // No menu is created here. The league ranking window is opened directly.
            ui_factory.CreateRankingWindowLeagueOnly();
        }
    }
}
