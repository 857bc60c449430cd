/// <summary>
/// The id of a gacha that the game gacha requests name.
/// </summary>
public enum GameGachaDoGachaId
{
}
