/// <summary>
/// A single NPC dialogue line with its NPC, level and reincarnation bounds, special condition and
/// kind, filled by NpcTextData.
/// </summary>
public class NpcTextElement
{
	public int text_no;

	public int npc_no;

	public int raise_lv_min;

	public int raise_lv_max;

	public byte special_conditions;

	public string text;

	public NpcTextType text_type;

	public int raise_reincarnation_count_min;

	public int raise_reincarnation_count_max;
}
