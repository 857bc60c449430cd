// Stands in for NGUI's UIDragPanelContents: passes presses, drags and the wheel on its object to a UIDraggablePanel.
using UnityEngine;

public class UIDragPanelContents : MonoBehaviour
{
	public UIDraggablePanel draggablePanel;

	/// <summary>Sideways moves of a drag smaller than this are not passed on.</summary>
	public float MinX;

	void Start()
	{
		if (draggablePanel == null) draggablePanel = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
	}

	void OnPress(bool pressed)
	{
		if (enabled && draggablePanel != null) draggablePanel.Press(pressed);
	}

	void OnDrag(Vector2 delta)
	{
		if (Mathf.Abs(delta.x) < MinX) delta.x = 0f;
		if (enabled && draggablePanel != null) draggablePanel.Drag(delta);
	}

	void OnScroll(float delta)
	{
		if (enabled && draggablePanel != null) draggablePanel.Scroll(delta);
	}
}
