/// <summary>
/// One row of SummonEventData.
/// </summary>
public class SummonEventElement
{
	/// <summary>
	/// Who a summon event calls.
	/// </summary>
	public enum EventType
	{
		NONE = 0,
		Own,
		Ally,
		Enemy,
		Spawn,
	}

	public int effectId;
	public float effectScale;
}
