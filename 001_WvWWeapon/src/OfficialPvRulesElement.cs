/*
 * Holds one official PvP rule: its map, description, game time, team limits, start and end times
 * kept as strings, battle count and two portal positions. The constructor gives empty strings,
 * zeros and Vector3.zero, so fields absent from older data still have values.
 */
using UnityEngine;

public class OfficialPvRulesElement
{
	public int rule_no;

	public int mapNo;

	public string description;

	public int game_time;

	public byte team_max_num;

	public byte join_team_max;

	public string game_start_time;

	public string game_end_time;

	public short battle_number_possible;

	public Vector3 portal1_pop_pos;

	public Vector3 portal2_pop_pos;

	public OfficialPvRulesElement()
	{
		this.rule_no = 0;
		this.mapNo = 0;
		this.description = string.Empty;
		this.game_time = 0;
		this.team_max_num = 0;
		this.join_team_max = 0;
		this.game_start_time = string.Empty;
		this.game_end_time = string.Empty;
		this.battle_number_possible = 0;
		this.portal1_pop_pos = Vector3.zero;
		this.portal2_pop_pos = Vector3.zero;
	}
}
