// Stands in for NGUI's UIScrollBar: a bar whose foreground shows the visible part and position.
using UnityEngine;

public class UIScrollBar : MonoBehaviour
{
	public enum Direction
	{
		Horizontal,
		Vertical,
	}

	public delegate void OnScrollBarChange(UIScrollBar sb);

	[SerializeField] UISprite mBG;
	[SerializeField] UISprite mFG;
	[SerializeField] Direction mDir = Direction.Horizontal;
	[SerializeField] bool mInverted = false;
	[SerializeField] float mScroll = 0f;
	[SerializeField] float mSize = 1f;

	public OnScrollBarChange onChange;

	public UISprite background
	{
		get { return mBG; }
		set { mBG = value; }
	}

	public UISprite foreground
	{
		get { return mFG; }
		set { mFG = value; }
	}

	public Direction direction
	{
		get { return mDir; }
		set { mDir = value; }
	}

	/// Position of the visible part, 0 at the start and 1 at the end; a change is reported to onChange.
	public float scrollValue
	{
		get { return mScroll; }
		set
		{
			float val = Mathf.Clamp01(value);
			if (mScroll == val) return;
			mScroll = val;
			ForceUpdate();
			if (onChange != null) onChange(this);
		}
	}

	/// Share of the content that is visible, 0 to 1.
	public float barSize
	{
		get { return mSize; }
		set
		{
			float val = Mathf.Clamp01(value);
			if (mSize == val) return;
			mSize = val;
			ForceUpdate();
			if (onChange != null) onChange(this);
		}
	}

	/// Lays the foreground over the background at the bar's size and value.
	public void ForceUpdate()
	{
		if (mBG == null || mFG == null) return;
		Vector3 bgScale = mBG.transform.localScale;
		Vector3 bgPos = mBG.transform.localPosition;
		float val = mInverted ? 1f - mScroll : mScroll;
		if (mDir == Direction.Horizontal)
		{
			float len = bgScale.x * mSize;
			mFG.transform.localScale = new Vector3(len, mFG.transform.localScale.y, 1f);
			float x = bgPos.x - bgScale.x * 0.5f + len * 0.5f + (bgScale.x - len) * val;
			Vector3 pos = mFG.transform.localPosition;
			mFG.transform.localPosition = new Vector3(x, pos.y, pos.z);
		}
		else
		{
			float len = bgScale.y * mSize;
			mFG.transform.localScale = new Vector3(mFG.transform.localScale.x, len, 1f);
			float y = bgPos.y + bgScale.y * 0.5f - len * 0.5f - (bgScale.y - len) * val;
			Vector3 pos = mFG.transform.localPosition;
			mFG.transform.localPosition = new Vector3(pos.x, y, pos.z);
		}
	}
}
