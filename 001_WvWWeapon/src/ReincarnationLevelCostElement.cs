/*
 * One cost row: the level it applies to, a money cost and an item count, all 0 until the loader
 * reads them.
 */
using UnityEngine;

public class ReincarnationLevelCostElement
{
	public	int level;
	public	int	cost_money;
	public	int	cost_item_num;

	public	ReincarnationLevelCostElement()
	{
		level					= 0;
		cost_money				= 0;
		cost_item_num			= 0;
	}
	public override string ToString()
	{
		return string.Format("level:{0} cost_money:{1} cost_item_num:{2}", level, cost_money, cost_item_num);
	}
}
