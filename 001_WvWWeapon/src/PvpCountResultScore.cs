/// <summary>
/// The character's count-mode battle record.
/// </summary>
public struct PvpCountResultScore
{
	public int total_play;
	public int day_play;
	public int win;
	public int kill;
	public int death;
}
