/*
 * One mapping from a source skill item to its bonus skill item. All three numbers start at 0, and
 * the data class treats group 0 as ungrouped.
 */
using UnityEngine;

public class ReincarnationBonusSkillElement
{
	public	int	src_skillitem_no;			// 元スキルID
	public	int	bonus_skillitem_no;			// ボーナスID
	public	int	bonus_skill_group_no;		// 同一素材での振分ランダム選択対象となるグループID

	public	ReincarnationBonusSkillElement()
	{
		src_skillitem_no		= 0;
		bonus_skillitem_no		= 0;
		bonus_skill_group_no	= 0;
	}
	public override string ToString()
	{
		return string.Format("src_skillitem_no:{0} bonus_skillitem_no:{1} bonus_skill_group_no:{2}", src_skillitem_no, bonus_skillitem_no, bonus_skill_group_no);
	}
}
