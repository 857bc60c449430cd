// Stands in for NGUI's UISlider: holds a value from 0 to 1 (in steps when asked), sizes its
// foreground to it and reports changes.
using UnityEngine;

public class UISlider : MonoBehaviour
{
	public enum Direction
	{
		Horizontal,
		Vertical,
	}

	public delegate void OnValueChange(float val);

	public static UISlider current;

	public Transform foreground;
	public Transform thumb;
	public Direction direction = Direction.Horizontal;
	public GameObject eventReceiver;
	public string functionName = "OnSliderChange";
	public int numberOfSteps = 0;
	public OnValueChange onValueChange;

	[SerializeField] float rawValue = 1f;
	[SerializeField] Vector2 mSize = Vector2.zero;

	/// Full size of the foreground, at value 1 (taken from the foreground's scale when not set).
	public Vector2 fullSize
	{
		get
		{
			if (mSize == Vector2.zero && foreground != null) mSize = new Vector2(foreground.localScale.x, foreground.localScale.y);
			return mSize;
		}
		set
		{
			if (mSize == value) return;
			mSize = value;
			ForceUpdate();
		}
	}

	/// The value, snapped to the steps when numberOfSteps is above 1.
	public float sliderValue
	{
		get
		{
			float val = rawValue;
			if (numberOfSteps > 1) val = Mathf.Round(val * (numberOfSteps - 1)) / (numberOfSteps - 1);
			return val;
		}
		set { Set(value, false); }
	}

	void Start()
	{
		Set(rawValue, true);
	}

	void Set(float input, bool force)
	{
		float before = sliderValue;
		rawValue = Mathf.Clamp01(input);
		float val = sliderValue;
		if (!force && before == val) return;

		ForceUpdate();
		current = this;
		if (onValueChange != null) onValueChange(val);
		if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
		{
			eventReceiver.SendMessage(functionName, val, SendMessageOptions.DontRequireReceiver);
		}
		current = null;
	}

	/// Scales the foreground to the value and moves the thumb to its end.
	public void ForceUpdate()
	{
		if (foreground == null) return;
		Vector2 full = fullSize;
		float val = sliderValue;
		Vector3 scale = direction == Direction.Horizontal ? new Vector3(full.x * val, full.y, 1f) : new Vector3(full.x, full.y * val, 1f);
		foreground.localScale = scale;
		if (thumb != null)
		{
			Vector3 pos = thumb.localPosition;
			if (direction == Direction.Horizontal) pos.x = foreground.localPosition.x + scale.x;
			else pos.y = foreground.localPosition.y + scale.y;
			thumb.localPosition = pos;
		}
	}
}
