/// <summary>
/// One row of AvatarSymbolData.
/// </summary>
public class AvatarSymbolElement
{
	public int id;
}
