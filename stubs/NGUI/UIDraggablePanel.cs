// Stands in for NGUI's UIDraggablePanel: scrolls the content of a clipped UIPanel by moving the
// panel's transform against its clipping area, keeps it within bounds and drives its scroll bars.
using UnityEngine;

public class UIDraggablePanel : MonoBehaviour
{
	public enum DragEffect
	{
		None,
		Momentum,
		MomentumAndSpring,
	}

	public bool restrictWithinPanel = true;
	public DragEffect dragEffect = DragEffect.MomentumAndSpring;
	public Vector3 scale = new Vector3(0f, 1f, 0f);
	public float scrollWheelFactor = 0f;
	public Vector2 relativePositionOnReset = Vector2.zero;
	public UIScrollBar horizontalScrollBar;
	public UIScrollBar verticalScrollBar;

	UIPanel mPanel;
	bool mIgnoreCallbacks;
	bool mHooked;

	public UIPanel panel
	{
		get
		{
			if (mPanel == null) mPanel = GetComponent<UIPanel>();
			return mPanel;
		}
	}

	/// Bounds of every widget under this panel, in the panel's local space.
	public Bounds bounds { get { return NGUITools.CalculateRelativeWidgetBounds(transform, transform); } }

	public bool shouldMoveHorizontally { get { return ShouldMove(bounds.size.x, panel.clipRange.z, panel.clipSoftness.x); } }

	public bool shouldMoveVertically { get { return ShouldMove(bounds.size.y, panel.clipRange.w, panel.clipSoftness.y); } }

	bool ShouldMove(float content, float view, float softness)
	{
		if (panel.clipping == UIDrawCall.Clipping.None) return true;
		if (panel.clipping == UIDrawCall.Clipping.SoftClip) content += softness * 2f;
		return content > view;
	}

	void Start()
	{
		Hook();
		UpdateScrollbars(true);
	}

	void Hook()
	{
		if (mHooked) return;
		mHooked = true;
		if (horizontalScrollBar != null) horizontalScrollBar.onChange += OnScrollBar;
		if (verticalScrollBar != null) verticalScrollBar.onChange += OnScrollBar;
	}

	void OnScrollBar(UIScrollBar sb)
	{
		if (mIgnoreCallbacks) return;
		float x = horizontalScrollBar != null ? horizontalScrollBar.scrollValue : 0f;
		float y = verticalScrollBar != null ? verticalScrollBar.scrollValue : 0f;
		SetDragAmount(x, y, false);
	}

	/// Moves the content so the view shows the given fraction of it (0,0 top-left; 1,1 bottom-right).
	public void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		Hook();
		DisableSpring();
		Bounds b = bounds;
		if (b.min.x == b.max.x || b.min.y == b.max.y) return;
		Vector4 cr = panel.clipRange;
		float hx = cr.z * 0.5f;
		float hy = cr.w * 0.5f;
		if (panel.clipping == UIDrawCall.Clipping.SoftClip)
		{
			hx -= panel.clipSoftness.x;
			hy -= panel.clipSoftness.y;
		}
		float left = b.min.x + hx;
		float right = b.max.x - hx;
		float bottom = b.min.y + hy;
		float top = b.max.y - hy;
		if (left > right) left = right = (left + right) * 0.5f;
		if (bottom > top) bottom = top = (bottom + top) * 0.5f;
		float ox = Mathf.Lerp(left, right, x);
		float oy = Mathf.Lerp(top, bottom, y);
		Vector3 pos = transform.localPosition;
		if (scale.x != 0f) { pos.x += cr.x - ox; cr.x = ox; }
		if (scale.y != 0f) { pos.y += cr.y - oy; cr.y = oy; }
		transform.localPosition = pos;
		panel.clipRange = cr;
		if (updateScrollbars) UpdateScrollbars(false);
	}

	/// Returns the content to relativePositionOnReset and refreshes the scroll bars.
	public void ResetPosition()
	{
		SetDragAmount(relativePositionOnReset.x, relativePositionOnReset.y, false);
		UpdateScrollbars(true);
	}

	/// Sets each scroll bar's size and value from the content's bounds and the clipping area.
	public void UpdateScrollbars(bool recalculateBounds)
	{
		if (panel == null || (horizontalScrollBar == null && verticalScrollBar == null)) return;
		Bounds b = bounds;
		Vector4 cr = panel.clipRange;
		Vector2 soft = panel.clipping == UIDrawCall.Clipping.SoftClip ? panel.clipSoftness : Vector2.zero;
		mIgnoreCallbacks = true;
		if (horizontalScrollBar != null)
		{
			float vmin = cr.x - cr.z * 0.5f + soft.x;
			float vmax = cr.x + cr.z * 0.5f - soft.x;
			UpdateBar(horizontalScrollBar, b.min.x, b.max.x, vmin, vmax, false);
		}
		if (verticalScrollBar != null)
		{
			float vmin = cr.y - cr.w * 0.5f + soft.y;
			float vmax = cr.y + cr.w * 0.5f - soft.y;
			UpdateBar(verticalScrollBar, b.min.y, b.max.y, vmin, vmax, true);
		}
		mIgnoreCallbacks = false;
	}

	static void UpdateBar(UIScrollBar sb, float cmin, float cmax, float vmin, float vmax, bool fromTop)
	{
		float content = cmax - cmin;
		float view = vmax - vmin;
		if (content <= 0f || content <= view)
		{
			sb.barSize = 1f;
			sb.scrollValue = 0f;
			return;
		}
		float before = fromTop ? cmax - vmax : vmin - cmin;
		float after = fromTop ? vmin - cmin : cmax - vmax;
		sb.barSize = view / content;
		sb.scrollValue = before + after > 0f ? before / (before + after) : 0f;
	}

	/// Stops a spring that is still moving the panel.
	public void DisableSpring()
	{
		SpringPanel sp = GetComponent<SpringPanel>();
		if (sp != null) sp.enabled = false;
	}

	/// Moves the content by the offset, keeping the clipping area where it is on screen.
	public void MoveRelative(Vector3 relative)
	{
		transform.localPosition = transform.localPosition + relative;
		Vector4 cr = panel.clipRange;
		cr.x -= relative.x;
		cr.y -= relative.y;
		panel.clipRange = cr;
		UpdateScrollbars(false);
	}

	/// Brings the content back inside the clipping area, at once or with a spring. True when it had to move.
	public bool RestrictWithinBounds(bool instant)
	{
		Bounds b = bounds;
		Vector3 c = panel.CalculateConstrainOffset(b.min, b.max);
		if (scale.x == 0f) c.x = 0f;
		if (scale.y == 0f) c.y = 0f;
		if (c.magnitude <= 0.001f) return false;
		if (!instant && dragEffect == DragEffect.MomentumAndSpring)
		{
			SpringPanel.Begin(gameObject, transform.localPosition + c, 13f);
		}
		else
		{
			MoveRelative(c);
		}
		return true;
	}

	/// Scrolls by a mouse-wheel delta, scaled by scrollWheelFactor.
	public void Scroll(float delta)
	{
		if (!enabled || !gameObject.activeInHierarchy || scrollWheelFactor == 0f || delta == 0f) return;
		DisableSpring();
		MoveRelative(scale * (-delta * scrollWheelFactor));
		if (restrictWithinPanel) RestrictWithinBounds(true);
	}

	/// Moves the content along the allowed axes by a drag delta.
	public void Drag(Vector2 delta)
	{
		if (!enabled || !gameObject.activeInHierarchy) return;
		DisableSpring();
		MoveRelative(new Vector3(delta.x * scale.x, delta.y * scale.y, 0f));
		if (restrictWithinPanel && dragEffect != DragEffect.MomentumAndSpring) RestrictWithinBounds(true);
	}

	/// A release springs the content back within bounds.
	public void Press(bool pressed)
	{
		if (!enabled || !gameObject.activeInHierarchy) return;
		if (pressed) DisableSpring();
		else if (restrictWithinPanel) RestrictWithinBounds(dragEffect == DragEffect.None);
	}
}
