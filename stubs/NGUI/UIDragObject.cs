// Stands in for NGUI's UIDragObject: moves a target by drags and the wheel, kept within its panel when asked.
using UnityEngine;

public class UIDragObject : MonoBehaviour
{
	public Transform target;
	public Vector3 scale = Vector3.one;
	public float scrollWheelFactor = 0f;
	public bool restrictWithinPanel = false;
	public float momentumAmount = 35f;

	void OnDrag(Vector2 delta)
	{
		if (!enabled || target == null) return;
		Move(new Vector3(delta.x * scale.x, delta.y * scale.y, 0f));
	}

	void OnScroll(float delta)
	{
		if (!enabled || target == null || scrollWheelFactor == 0f) return;
		Move(scale * (-delta * scrollWheelFactor));
	}

	void Move(Vector3 offset)
	{
		target.localPosition = target.localPosition + offset;
		if (!restrictWithinPanel) return;
		UIPanel panel = NGUITools.FindInParents<UIPanel>(target.gameObject);
		if (panel == null) return;
		Bounds b = NGUITools.CalculateRelativeWidgetBounds(panel.transform, target);
		target.localPosition = target.localPosition + panel.CalculateConstrainOffset(b.min, b.max);
	}
}
