/// <summary>
/// One row of SiegeTimeTableData.
/// </summary>
public class SiegeTimeTableElement
{
	public int id;
	public System.DateTime game_period;
	public string game_start_time;
	public string game_end_time;
}
