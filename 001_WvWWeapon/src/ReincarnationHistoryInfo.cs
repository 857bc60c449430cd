/// <summary>
/// One reincarnation of the character.
/// </summary>
public struct ReincarnationHistoryInfo
{
	public int reincarnation_count;
	public int feature_no;
}
