// Stands in for NGUI's UIButton: a UIButtonColor that can be disabled, turning its collider off and its colour grey.
using UnityEngine;

public class UIButton : UIButtonColor
{
	public Color disabledColor = Color.grey;

	bool mEnabled = true;

	/// Whether the button takes clicks: its collider's state when it has one.
	public bool isEnabled
	{
		get
		{
			Collider col = GetComponent<Collider>();
			return col != null ? col.enabled : mEnabled;
		}
		set
		{
			mEnabled = value;
			Collider col = GetComponent<Collider>();
			if (col != null) col.enabled = value;
			UpdateColor(value, false);
		}
	}

	protected override void OnPress(bool isPressed)
	{
		if (isEnabled) base.OnPress(isPressed);
	}

	protected override void OnHover(bool isOver)
	{
		if (isEnabled) base.OnHover(isOver);
	}

	/// Tints the target with the default or the disabled colour, over the duration or at once.
	public void UpdateColor(bool shouldBeEnabled, bool immediate)
	{
		Init();
		if (tweenTarget == null) return;
		Color c = shouldBeEnabled ? defaultColor : disabledColor;
		TweenColor tc = TweenColor.Begin(tweenTarget, 0.15f, c);
		if (immediate)
		{
			tc.color = c;
			tc.enabled = false;
		}
	}
}
