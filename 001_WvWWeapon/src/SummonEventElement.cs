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

	public int monsterNo;
	public EventType eventType;
	public string effectId;
	public float effectScale;
}
