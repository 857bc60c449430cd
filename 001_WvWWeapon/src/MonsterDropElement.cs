using System.Collections.Generic;

/// <summary>
/// The items a monster drops, with the monster table the entry is linked to.
/// </summary>
public class MonsterDropElement
{
	public int monster_id;
	public List<int> itemList = new List<int>();
	public MonsterData monster_data;
}
