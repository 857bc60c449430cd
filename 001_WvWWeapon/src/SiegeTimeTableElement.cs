/// <summary>
/// One row of SiegeTimeTableData.
/// </summary>
public class SiegeTimeTableElement
{
	public int id;
	public int game_period;
	public float game_start_time;
	public float game_end_time;
}
