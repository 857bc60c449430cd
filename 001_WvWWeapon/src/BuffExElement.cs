/// <summary>
/// One row of BuffExData.
/// </summary>
public class BuffExElement
{
	public int id;
	public int effect_value;
	public float effect_time;
}
