/*
 * Starts any IEnumerator through CommonUtilBase.StartCoroutine and returns the Coroutine it gives
 * back.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// IEnumerator をそのままコルーチンとして回す.
/// </summary>
public static class IEnumeratorExtension
{
	public static Coroutine StartCoroutine(this IEnumerator routine)
	{
		return CommonUtilBase.StartCoroutine(routine);
	}
}
