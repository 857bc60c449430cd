/// <summary>
/// One row of MonsterData.
/// </summary>
public class MonsterElement
{
	public int id;
}
