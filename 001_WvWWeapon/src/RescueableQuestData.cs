/*
 * Loads a list of quest numbers, one per row. find returns the row holding a given number, or null
 * if the number is absent.
 */
using UnityEngine;

public class RescueableQuestData : MasterData<RescueableQuestElement>
{
	public RescueableQuestData()
	{
	}

	override protected	void	Create(FileDataInputStream dis, short version, int element_count)
	{
		RescueableQuestElement[]	elementArray = elements = new RescueableQuestElement[element_count];
		for(int i=0 ; i<element_count ; i++)
		{
			dis.seekElementAt(i);
			RescueableQuestElement	e = elementArray[i] = new RescueableQuestElement();
			e.questId				= dis.readInt();
		}
	}

	public RescueableQuestElement find(int id)
	{
		RescueableQuestElement[]	elementArray = elements;
		// Before anything is loaded, this returns null instead of throwing.
		if(elementArray == null) {
			return	null;
		}

		for(int i=0, len=elementArray.Length ; i<len ; i++)
		{
			if(elementArray[i].questId == id)
			{
				return	elementArray[i];
			}
		}
		return	null;
	}
}
