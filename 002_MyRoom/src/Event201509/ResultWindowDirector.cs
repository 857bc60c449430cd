
/*
 * Builds a result window by calling a builder's steps in a fixed order. Init and CreateWindow come
 * first so the window exists before the setters fill it, and the close command is set last. It
 * then returns the builder's window.
 */
namespace Event201509
{
    public class ResultWindowDirector
    {
        //-------------------------------------------------------------------------
        /// コンストラクタ
        public ResultWindowDirector()
        {
        }

        //-------------------------------------------------------------------------
        /// 結果表示windowを作成
        public ResultWindow CreateWindow(ResultWindowBuilder builder)
        {
            builder.Init();
            builder.CreateWindow();
            builder.SetBattleResult();
            builder.SetRank();
            builder.SetName();
            builder.SetLevel();
            builder.SetKill();
            builder.SetBattleResultTop10();
            builder.SetCloseButtonCommand();
            return builder.result_window;
        }
    };
}
