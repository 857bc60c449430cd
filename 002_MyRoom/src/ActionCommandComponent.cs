using UnityEngine;
using System;

/// <summary>
/// 　ボタンで行う、デフォルトの処理を簡単に指定するコンポーネント。
/// </summary>
public class ActionCommandComponent : ButtonCommandComponent
{
	#region member

	/// <summary>
	/// 　実行時に呼ばれる処理を指定する。
	/// </summary>
	private Action m_action;

	#endregion

	#region accessor

	/// <summary>
	/// 　Action属性。
	/// </summary>
	public Action action
	{
		// Write-only; a null value makes Execute do nothing.
		set
		{
			m_action = value;
		}
	}

	#endregion

	#region method

	/// <summary>
	/// 　実行。
	/// </summary>
	public override void Execute()
	{
		// With no action assigned, the button press is ignored.
		if (m_action != null)
		{
			m_action();
		}
	}

	#endregion
}
