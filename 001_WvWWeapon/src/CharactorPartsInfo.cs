/// <summary>
/// A hair or face type a character can take, and its model part.
/// </summary>
public class CharactorPartsInfo
{
	public int id;
	public string name;
	public int sex;
	public int resourceId;
}
