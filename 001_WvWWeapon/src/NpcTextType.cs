/// <summary>
/// How an NPC's line is picked: always, at random, by level, by count, from a table, or as talk.
/// </summary>
public enum NpcTextType
{
	Normal = 0,
	Rundom,
	Level,
	CountUp,
	OccurTable,
	Talk,
}
