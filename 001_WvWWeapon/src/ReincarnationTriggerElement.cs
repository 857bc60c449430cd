/*
 * One trigger row: lower_limit_lv defaults to 90 and the other fields to 0, though the loader
 * overwrites all three for each row it reads.
 */
using UnityEngine;

public class ReincarnationTriggerElement
{
	public	int	reincarnation_count;	// 生まれ変わりボス遷移回数
	public	int	lower_limit_lv;			// 生まれ変わりボス遷移下限Lv
	public	int	quest_no;				// 遷移クエスト番号

	public	ReincarnationTriggerElement()
	{
		reincarnation_count				= 0;	// 生まれ変わり回数
		lower_limit_lv					= 90;	// 生まれ変わりボス遷移下限Lv
		quest_no						= 0;	// 遷移クエスト番号
	}
	public override string ToString()
	{
		return string.Format("reincarnation_count:{0} lower_limit_lv:{1} quest_no:{2}", reincarnation_count, lower_limit_lv, quest_no);
	}
}
