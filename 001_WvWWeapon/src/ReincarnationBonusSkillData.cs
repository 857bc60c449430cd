/*
 * Loads rows that map a source skill item to a bonus skill item, with a group number from version
 * 1 on, and answers lookups in both directions. Group 0 means no group: findSameGroup returns null
 * for it, and IsChangeable reports false. The group queries start from a bonus skill item number,
 * find its row, and then collect the rows that share its group.
 */
using UnityEngine;

public class ReincarnationBonusSkillData : MasterData<ReincarnationBonusSkillElement>
{
	public ReincarnationBonusSkillData()
	{
	}

	override protected	void	Create(FileDataInputStream dis, short version, int element_count)
	{
		ReincarnationBonusSkillElement[]	elementArray = elements = new ReincarnationBonusSkillElement[element_count];
		for(int i=0 ; i<element_count ; i++)
		{
			dis.seekElementAt(i);
			ReincarnationBonusSkillElement	e = elementArray[i] = new ReincarnationBonusSkillElement();

			e.src_skillitem_no				= dis.readInt();	// 元スキルID
			e.bonus_skillitem_no			= dis.readInt();	// ボーナスID

			// A version 0 file leaves every group at 0, so no row is grouped.
			if( 1 <= version)	e.bonus_skill_group_no	= dis.readInt();	// 同一素材での振分ランダム選択対象となるグループID
		}
	}

	/// <summary>
	/// Linear scan; if source numbers repeat, the first matching row wins.
	/// </summary>
	public ReincarnationBonusSkillElement find(int src_skillitem_no)
	{
		ReincarnationBonusSkillElement[]	elementArray = elements;
		for(int i=0, len=elementArray.Length ; i<len ; i++)
		{
			if(elementArray[i].src_skillitem_no == src_skillitem_no) {
				return	elementArray[i];
			}
		}
		return	null;
	}
	public ReincarnationBonusSkillElement findFromBonusSkillItemNo(int bonus_skillitem_no)
	{
		ReincarnationBonusSkillElement[]	elementArray = elements;
		for(int i=0, len=elementArray.Length ; i<len ; i++)
		{
			if(elementArray[i].bonus_skillitem_no == bonus_skillitem_no) {
				return	elementArray[i];
			}
		}
		return	null;
	}
	public ReincarnationBonusSkillElement[] findSameGroup(int bonus_skill_group_no)
	{
		// Zero and negative groups return null rather than an empty array.
		if(bonus_skill_group_no <= 0) {
			return	null;
		}
		// When reached through findSameGroupFromBonusSkillItemNo, the result also includes the
		// starting row itself.
		return	System.Array.FindAll(elements, (item)=>(item.bonus_skill_group_no == bonus_skill_group_no));
	}

	public ReincarnationBonusSkillElement[] findSameGroupFromBonusSkillItemNo(int bonus_skillitem_no)
	{
		ReincarnationBonusSkillElement	target = findFromBonusSkillItemNo(bonus_skillitem_no);
		if(target != null) {
			return	findSameGroup(target.bonus_skill_group_no);
		}
		return	null;
	}

	/// <summary>
	/// True only when the row for this bonus number is in a nonzero group that has at least one
	/// other row: group 7 with two rows gives true, and group 7 with one row gives false. The
	/// comparison is by reference, so a duplicate row with equal values still counts as another
	/// row.
	/// </summary>
	public bool IsChangeable(int bonus_skillitem_no)
	{
		ReincarnationBonusSkillElement	now = findFromBonusSkillItemNo(bonus_skillitem_no);
		if(now == null) {
			return	false;
		}
		if(now.bonus_skill_group_no == 0) {
			return	false;
		}
		foreach(var skill in this.elements) {
			if(skill == now) {
				continue;
			}
			if(skill.bonus_skill_group_no == now.bonus_skill_group_no) {
				return	true;
			}
		}
		return	false;
	}
}
