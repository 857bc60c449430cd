/// <summary>
/// One row of StatusUpDefsData.
/// </summary>
public class StatusUpDefsElement
{
	public int id;
	public string shortname;
}
