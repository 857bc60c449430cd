/*
 * Shows or hides a component's GameObject. The component must not be null.
 */
using UnityEngine;

/// <summary>
/// 画面の部品の小さな処理.
/// </summary>
public static class Util
{
	/// <summary>部品のオブジェクトを表示する・隠す.</summary>
	public static void SetActive(Component component, bool active)
	{
		component.gameObject.SetActive(active);
	}
}
