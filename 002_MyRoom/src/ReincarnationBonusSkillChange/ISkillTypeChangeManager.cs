/*
 * Only src_skill_item_id can be read back, because the target id and item uid are write-only, and
 * ChangeSkillTypeStart reports a ServerApiResult and a string.
 */
namespace ReincarnationBonusSkillChange
{
	using System;

	public interface ISkillTypeChangeManager
	{
		int src_skill_item_id {get;set;}
		int change_bonus_skill_item_id {set;}
		long use_item_uid {set;}
		UnityEngine.Coroutine ChangeSkillTypeStart(Action<ServerApiResult, string> dst);
	}

}
