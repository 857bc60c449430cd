/// <summary>
/// PlayerPrefs keys (followed by the player number) that the quest dungeon's transfer NPC
/// (QueDunTransfer) writes on the way to the reception, and that the portal back to the lobby reads
/// for its warp: the NPC's first value (QueDunTransfer.ShopNo) and the field the player came from.
/// </summary>
public static class KeyManager
{
	public static readonly string KEYDATA_USER_RAID_UID = Module.gxn<string>(2466597697u);
	public static readonly string KEYDATA_GR_BEFORE_FIELD_INDEX = Module.gxl<string>(2872017371u);
}
