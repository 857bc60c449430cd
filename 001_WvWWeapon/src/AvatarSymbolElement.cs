/// <summary>
/// One avatar part: its number, the name the tables use for it and its model path.
/// </summary>
public class AvatarSymbolElement
{
	public int id;
	public string name;
	public string path;
}
