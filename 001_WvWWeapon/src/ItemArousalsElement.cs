/// <summary>
/// One row of ItemArousalsData.
/// </summary>
public class ItemArousalsElement
{
	public int id;
}
