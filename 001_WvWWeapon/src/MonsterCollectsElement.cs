/// <summary>
/// One row of MonsterCollectsData.
/// </summary>
public class MonsterCollectsElement
{
	public int id;
	public string mesh_name;
}
