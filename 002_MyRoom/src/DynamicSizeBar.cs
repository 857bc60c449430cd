/// <summary>
/// 動的なサイズのバー
/// 用途：チャットログなどのサイズは、データによって動的に変化するのでそれに対応するため
/// </summary>
public abstract class DynamicSizeBar : BarBase
{
    /// <summary>
    /// バーの高さ
    /// </summary>
    public virtual float height { get { return 1f; } }
    /// <summary>
    /// バーの幅
    /// </summary>
    public virtual float width { get { return 1f; } set { } }
}
