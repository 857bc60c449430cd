/*
 * Holds one quest number read by RescueableQuestData; it stays 0 until set.
 */
using UnityEngine;

public class RescueableQuestElement
{
	public	int	questId;				// 救出可能フラグを立てるクエスト番号

	public	RescueableQuestElement()
	{
	}
}
