/// <summary>
/// 共通ウィンドウビルダーインターフェース
/// </summary>
public abstract class ICommonWindowBuilder
{
    /// <summary>
    /// ウィンドウを生成します
    /// </summary>
    public virtual void CreateInstance() { }
    /// <summary>
    /// テキストをセットします
    /// </summary>
    public virtual void SetTexts() { }
    /// <summary>
    /// ボタンのコマンドをセットします
    /// </summary>
    public virtual void SetButtonCommands() { }
    /// <summary>
    /// バーをセットします
    /// </summary>
    public virtual void SetBar() { }
    /// <summary>
    /// アップデートコマンドをセットします
    /// </summary>
    public virtual void SetUpdateCommand() { }
    /// <summary>
    /// ウィンドウ
    /// </summary>
    public virtual ICommonWindow window { get { return null; } }
}
