/// <summary>
/// One row of MonsterDropData.
/// </summary>
public class MonsterDropElement
{
	public int id;
}
