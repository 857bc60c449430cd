/*
 * Decides whether an NPC is shown by checking wvw rank, reincarnation count and level against
 * three inclusive ranges, all of which must hold. A new Range is 0 to 0, so it accepts only zero.
 */
using Torrelix;
using System;

public class NPCFilterElement
{
	public int npc_id;
	public Range wvw_rank = new Range();
	public Range reincarnation = new Range();
	public Range level = new Range();

	public class Range
	{
		public int lower_limit;
		public int upper_limit;

		public bool IsInRange(int value)
		{
			return this.lower_limit <= value && value <= this.upper_limit;
		}
	}

	public bool IsDisplay(int wvw_rank, int reincarnation, int level)
	{
		return this.wvw_rank.IsInRange(wvw_rank) && this.reincarnation.IsInRange(reincarnation) && this.level.IsInRange(level);
	}
}
