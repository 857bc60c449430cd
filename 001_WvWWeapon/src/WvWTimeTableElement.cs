/// <summary>
/// One row of WvWTimeTableData.
/// </summary>
public class WvWTimeTableElement
{
	public int id;
	public System.DateTime StartDate;
	public System.DateTime EndDate;
}
