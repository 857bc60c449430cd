/*
 * Exposes skill bars that a coroutine refreshes, taking a completion callback.
 */
namespace ReincarnationBonusSkillChange
{
	using System;

	//----<<インターフェース>>-----
	public interface ILeaningSkillListAcquisition
	{
		SkillBar.BarMetaData[] skill_items { get; }

		UnityEngine.Coroutine UpdateStart(System.Action dst);
	}

}
