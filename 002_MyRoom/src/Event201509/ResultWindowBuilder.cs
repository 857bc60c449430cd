
/*
 * Declares the steps for building one ResultWindow: Init and CreateWindow first, then each result
 * field, then the close button command, with result_window giving access to the built window.
 */
namespace Event201509
{
    //-------------------------------------------------------------------------
    /// 結果表示windowのビルダー。ResultWindowDirectorがこの順に呼ぶ
    public interface ResultWindowBuilder
    {
        void Init();
        void CreateWindow();
        void SetBattleResult();
        void SetRank();
        void SetName();
        void SetLevel();
        void SetKill();
        void SetBattleResultTop10();
        void SetCloseButtonCommand();
        ResultWindow result_window { get; }
    }
}
