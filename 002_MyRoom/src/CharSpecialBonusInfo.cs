/// <summary>
/// The character's special bonuses as the server reports them: the seconds left on the drop-up,
/// exp-up and status-up bonuses, and the number of the bonus item in use.
/// </summary>
public class CharSpecialBonusInfo
{
	public int dropup_rest_sec;
	public int expup_rest_sec;
	public int statusup_rest_sec;
	public int myUseSpecialBonusNo;
}
