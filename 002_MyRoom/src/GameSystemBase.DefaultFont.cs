using UnityEngine;

/// <summary>
/// ゲーム全体の状態の基底: UI の既定フォント.
/// </summary>
public partial class GameSystemBase
{
	/// <summary>UI の既定フォント.</summary>
	public UIFont defaultFont;
}
