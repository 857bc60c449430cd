/// <summary>
/// State and type codes that GoogleAchieveInfo stores, with TYPE_STANDARD as its default type.
/// </summary>
public class GoogleAchievement
{
    public static readonly int STATE_UNLOCKED = 0;
    public static readonly int STATE_HIDDEN = 2;
    public static readonly int STATE_REVEALED = 1;

    public static readonly int TYPE_STANDARD = 0;
    public static readonly int TYPE_INCREMENTAL = 1;
}
