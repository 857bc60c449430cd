/// <summary>
/// One row of SummonEventData.
/// </summary>
public class SummonEventElement
{
	public int effectId;
	public float effectScale;
}
