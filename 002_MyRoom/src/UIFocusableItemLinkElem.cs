/*
 * Holds per-object overrides for the four directions and reads or writes one of them by
 * PadInputDir. UIFocusableComponent.Move checks it before default movement.
 */
using UnityEngine;

/// <summary>
/// フォーカス移動の個別指定. target から上下右左キーで移る先. null の方向は既定の移動に任せる.
/// </summary>
public class UIFocusableItemLinkElem
{
	public GameObject target;
	public GameObject up;
	public GameObject down;
	public GameObject right;
	public GameObject left;

	/// <summary>
	/// The order is up, down, right, left, unlike UpdateItemLinkElem's left, right, up, down.
	/// </summary>
	public UIFocusableItemLinkElem(GameObject target, GameObject up, GameObject down, GameObject right = null, GameObject left = null)
	{
		this.target = target;
		this.up = up;
		this.down = down;
		this.right = right;
		this.left = left;
	}

	public GameObject Get(UIFocusableComponent.PadInputDir dir)
	{
		switch (dir)
		{
			case UIFocusableComponent.PadInputDir.UP: return up;
			case UIFocusableComponent.PadInputDir.DOWN: return down;
			case UIFocusableComponent.PadInputDir.RIGHT: return right;
			// LEFT falls to the default branch, so any value outside the named cases reads left.
			default: return left;
		}
	}

	public void Set(UIFocusableComponent.PadInputDir dir, GameObject obj)
	{
		switch (dir)
		{
			case UIFocusableComponent.PadInputDir.UP: up = obj; break;
			case UIFocusableComponent.PadInputDir.DOWN: down = obj; break;
			case UIFocusableComponent.PadInputDir.RIGHT: right = obj; break;
			default: left = obj; break;
		}
	}
}
