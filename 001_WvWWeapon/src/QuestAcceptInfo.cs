/// <summary>
/// A quest the character has accepted and its progress.
/// </summary>
public struct QuestAcceptInfo
{
	public int quest_id;
	public int mob1_defeat;
	public int mob2_defeat;
	public int mob3_defeat;
	public System.DateTime enable_time;
	public bool clear_reserve;
	public int world_item1_total_col;
	public int world_item2_total_col;
	public int world_item3_total_col;
	public bool world_clear;
	public bool accept_reserve;
	public QuestWorldAcceptInfo world_accept_info;
	public QuestWorldServerStatusInfo world_server_info;
	public int graid_quest_progress;
}
