/*
 * Holds pending loading coroutines in one static queue; Clear throws away every one still waiting.
 */
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 読み込み待ちの処理の列. 再ログインの前に空にする.
/// </summary>
public static class LoadingQueue
{
	private static readonly Queue<IEnumerator> queue = new Queue<IEnumerator>();

	/// <summary>待っている読み込みを捨てる.</summary>
	public static void Clear()
	{
		queue.Clear();
	}
}
