/// <summary>
/// One row of MonsterRaceData.
/// </summary>
public class MonsterRaceElement
{
	public int id;
	public string name;
}
