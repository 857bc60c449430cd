using System.Collections.Generic;

/// <summary>
/// キー入力を受けるフォーカスの管理. 最後に要求したもののうち表示中のものがキー入力を受け、外すと一つ前に戻る.
/// </summary>
public static class UIFocusManager
{
	private static readonly List<UIFocusableComponent> s_Stack = new List<UIFocusableComponent>();

	/// <summary>今キー入力を受けているフォーカス.</summary>
	public static UIFocusableComponent NowFocusComponent
	{
		get
		{
			// 破棄されたものと、隠れているウインドウのもの、切られたもの (一つのウインドウが幾つも持ち、キーを受けるものだけ入れる) は飛ばす.
			for (int i = s_Stack.Count - 1; i >= 0; i--)
			{
				if (s_Stack[i] == null)
				{
					s_Stack.RemoveAt(i);
					continue;
				}
				if (!s_Stack[i].gameObject.activeInHierarchy || !s_Stack[i].enabled)
				{
					continue;
				}
				return s_Stack[i];
			}
			return null;
		}
	}

	public static void RequestFocus(UIFocusableComponent component)
	{
		if (component == null)
		{
			return;
		}
		s_Stack.Remove(component);
		s_Stack.Add(component);
	}

	public static void RemoveFocus(UIFocusableComponent component)
	{
		s_Stack.Remove(component);
	}
}
