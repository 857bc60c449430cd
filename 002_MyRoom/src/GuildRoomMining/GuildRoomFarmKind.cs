namespace GuildRoomMining
{
	// 農場施設の種類 (StatusManager.kind の値).
	public enum GuildRoomFarmKind
	{
		FARM = 1,
		FISHING = 2,
		CULTIVATION = 3,
		MINING = 4,
	}
}
