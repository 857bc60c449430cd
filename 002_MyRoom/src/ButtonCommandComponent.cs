using UnityEngine;

/// <summary>
/// ボタンに付けるコマンド. ウインドウが押されたボタンのこれを Execute する.
/// </summary>
public abstract class ButtonCommandComponent : MonoBehaviour
{
	public abstract void Execute();
}
