/// <summary>
/// One row of ItemAvatarSetsData.
/// </summary>
public class ItemAvatarSetsElement
{
	public int itemNo;
	public int itemsubKind;
	public int setData;
	public int index;
	public int itemKind;
	public int gender;
	public string setName;
	public bool isCompositeArmor;
}
