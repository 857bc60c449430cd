/// <summary>
/// One row of WvWTimeTableData.
/// </summary>
public class WvWTimeTableElement
{
	public int id;
	public string StartDate;
	public string EndDate;
}
