/// <summary>
/// One row of FieldStatusData.
/// </summary>
public class FieldStatusElement
{
	public int id;
}
