/*
 * Loads rows that pair a reincarnation count with a minimum level and a quest number, and finds
 * the row for a given count.
 */
using UnityEngine;

public class ReincarnationTriggerData : MasterData<ReincarnationTriggerElement>
{
	public ReincarnationTriggerData()
	{
	}

	override protected	void	Create(FileDataInputStream dis, short version, int element_count)
	{
		ReincarnationTriggerElement[]	elementArray = elements = new ReincarnationTriggerElement[element_count];
		for(int i=0 ; i<element_count ; i++)
		{
			dis.seekElementAt(i);
			ReincarnationTriggerElement	e = elementArray[i] = new ReincarnationTriggerElement();
			e.reincarnation_count				= dis.readInt();	// リインカーネーションＩＤ
			e.lower_limit_lv					= dis.readInt();	// 下限ＬＶ
			e.quest_no							= dis.readInt();	// 遷移クエスト番号
		}
	}

	public ReincarnationTriggerElement find(int reincarnation_count)
	{
		ReincarnationTriggerElement[]	elementArray = elements;
		// A negative count returns null before the scan. A nonnegative count with no row also
		// returns null, with no clamping to the highest row.
		if(reincarnation_count < 0)
		{
			return	null;
		}

		for(int i=0, len=elementArray.Length ; i<len ; i++)
		{
			if(elementArray[i].reincarnation_count == reincarnation_count) {
				return	elementArray[i];
			}
		}
		return	null;
	}
}
