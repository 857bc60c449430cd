using UnityEngine;

/// <summary>
/// 　ボタンで行うコマンドクラスの抽象クラス。
/// </summary>
public abstract class ButtonCommandComponent : MonoBehaviour, ICommand
{
	#region method

	/// <summary>
	/// 　実行。
	/// </summary>
	public virtual void Execute()
	{
	}

	#endregion
}
