/// <summary>
/// Monster pop-up: the size type that Monster.scale holds.
/// </summary>
public class MonsterPopUp
{
	public enum MonsterSizeTypes
	{
		SIZE_NORMAL = 1,	// 通常
		SIZE_BIG,			// 大
	}
}
