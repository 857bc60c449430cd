/// <summary>
/// One row of GuildRoomFarmEffectData.
/// </summary>
public class GuildRoomFarmEffectElement
{
	public int id;
	public int kind;
	public int state;
	/// <summary>Least bonus the row applies from.</summary>
	public int bonus_value;
	public string effect_id;
}
