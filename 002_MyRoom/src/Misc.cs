using System;
using UnityEngine;

/// <summary> 通信まわりの確認ダイアログ </summary>
public static class Misc
{
	/// <summary> message を出し、閉じられたら ok を呼ぶ。 </summary>
	public static Coroutine Confirm(Action ok, string message)
	{
		return CommonUtilBase.StartCoroutine(CommonApiBase.MessageBoxTask(ok, message, true));
	}
}
