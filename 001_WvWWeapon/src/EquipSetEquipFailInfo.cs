/// <summary>
/// An equipment slot that an equip set could not fill, and why.
/// </summary>
public struct EquipSetEquipFailInfo
{
	public enum EquipIndex
	{
	}

	public enum EquipNgReason
	{
	}

	public EquipIndex eqIndex;
	public bool isAvatar;
	public EquipNgReason ngReason;
}
