/// <summary>
/// What a field is for.
/// </summary>
public enum FieldType
{
	Normal = 0,
	Lobby,
	TowerLobby,
	MyRoom,
	Random,
	Labyrinth,
	FieldType_Underground,
	ChallengeDungeon,
	Coliseum,
	GameArena,
	BattleRoyale,
	LastStand,
	COOP,
	BOSS,
	PAID_BOSS,
}
