/*
 * Forwards NGUI event messages received on its object to the assigned window's OnChild methods. It
 * passes its own GameObject so the window can tell which child sent the event. With no window
 * assigned, the events are dropped.
 */
using UnityEngine;

/// <summary>
/// ボタン等の子オブジェクトに付け、NGUI から届く入力を親ウインドウ(panelControll)へ転送する.
/// </summary>
public class UiComponentControl : MonoBehaviour
{
	/// <summary>
	/// Set by UiPanelControl.AddRedirectComponentToChild when empty. UIFocusableComponent.Submit
	/// also reads it to pick the window.
	/// </summary>
	public UiPanelControl panelControll;

	/// <summary>
	/// NGUI delivers these by message name, so they stay private and have no callers in code.
	/// </summary>
	private void OnClick()
	{
		if (panelControll != null)
		{
			panelControll.OnChildClick(this.gameObject);
		}
	}

	private void OnSubmit()
	{
		if (panelControll != null)
		{
			panelControll.OnChildSubmit(this.gameObject);
		}
	}

	private void OnPress(bool isPressed)
	{
		if (panelControll != null)
		{
			panelControll.OnChildPress(this.gameObject, isPressed);
		}
	}

	private void OnDrag(Vector2 delta)
	{
		if (panelControll != null)
		{
			panelControll.OnChildDrag(this.gameObject, delta);
		}
	}

	private void OnScroll(float delta)
	{
		if (panelControll != null)
		{
			panelControll.OnChildScroll(this.gameObject, delta);
		}
	}

	private void OnSelect(bool selected)
	{
		if (panelControll != null)
		{
			panelControll.OnChildSelect(this.gameObject, selected);
		}
	}

	private void OnHover(bool isOver)
	{
		if (panelControll != null)
		{
			panelControll.OnChildHover(this.gameObject, isOver);
		}
	}

	private void OnDrop(GameObject go)
	{
		if (panelControll != null)
		{
			panelControll.OnChildDrop(this.gameObject, go);
		}
	}

	private void OnInput(string text)
	{
		if (panelControll != null)
		{
			panelControll.OnChildInput(this.gameObject, text);
		}
	}
}
