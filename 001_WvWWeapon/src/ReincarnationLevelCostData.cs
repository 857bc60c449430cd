/*
 * Loads level cost rows, with money and, from version 1, an item count, and finds a row by exact
 * level. find returns null for any level that has no row; it does not fall back to a nearby row,
 * even for levels below GetMaxLevel.
 */
using UnityEngine;

public class ReincarnationLevelCostData : MasterData<ReincarnationLevelCostElement>
{
	public ReincarnationLevelCostData()
	{
	}

	override protected	void	Create(FileDataInputStream dis, short version, int element_count)
	{
		ReincarnationLevelCostElement[]	elementArray = elements = new ReincarnationLevelCostElement[element_count];
		for(int i=0 ; i<element_count ; i++)
		{
			dis.seekElementAt(i);
			ReincarnationLevelCostElement	e = elementArray[i] = new ReincarnationLevelCostElement();
			e.level					= dis.readInt();	// 上限Lv
			e.cost_money			= dis.readInt();	// 金

			// A version 0 row keeps cost_item_num at 0.
			if( 1 <= version) {
				e.cost_item_num			= dis.readInt();	// 草だま or ドコジャナイダ
			}
		}
	}

	public ReincarnationLevelCostElement find(int level)
	{
		ReincarnationLevelCostElement[]	elementArray = elements;
		for(int i=0, len=elementArray.Length ; i<len ; i++)
		{
			if(elementArray[i].level == level) {
				return	elementArray[i];
			}
		}
		return	null;
	}

	/// <summary>
	/// The highest level that has a cost row (its 上限Lv); 0 when the table is empty.
	/// </summary>
	public int GetMaxLevel()
	{
		int	max = 0;
		foreach(ReincarnationLevelCostElement e in elements) {
			max = Mathf.Max(max, e.level);
		}
		return	max;
	}
}
