/*
 * A static count of live overlay panels is raised in Awake and lowered in OnDestroy, so isExist
 * tells other windows whether any overlay is still open.
 */
using UnityEngine;

/// <summary>
/// 他のウインドウの上に重ねて出すウインドウ(確認ダイアログ等)の基底.
/// 一つでも開いている間は isExist が true になり、下のウインドウは戻るキーを無視する.
/// </summary>
public class OverlayUiPanelControl : UiPanelControl
{
	private static int s_Count;

	/// <summary>重ねたウインドウが開いているかどうか.</summary>
	public static bool isExist
	{
		get { return s_Count > 0; }
	}

	/// <summary>シーンを片付ける時に数え直す.</summary>
	public static void Reset()
	{
		s_Count = 0;
	}

	protected override void Awake()
	{
		base.Awake();
		s_Count++;
	}

	protected virtual void OnDestroy()
	{
		// Once Reset has zeroed the count, later destroys cannot push it below zero.
		if (s_Count > 0)
		{
			s_Count--;
		}
	}
}
