/*
 * Lists player effect kinds; the last member, EFFECTTYPE_NUMMAX, equals the count of real kinds
 * (4).
 */
using UnityEngine;
using UnityEngine.UI;

public partial class PlayerController : FieldPlayerController
{
	public enum EffectType
	{
		LvUp,						// レベルアップ.
		Achieve,					// 各種達成時.
		RareDrop,					// レアドロップ入手時.
		DigialCurrency,				// デジタル通貨入手時.
		EFFECTTYPE_NUMMAX
	};
}
