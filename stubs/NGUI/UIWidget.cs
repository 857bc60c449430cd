// Stands in for NGUI's UIWidget: the base of every drawn NGUI element (colour, alpha, pivot, depth).
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight,
	}

	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected Pivot mPivot = Pivot.Center;
	[SerializeField] protected int mDepth = 0;
	[SerializeField] protected Material mMat;
	[SerializeField] protected Texture mTex;

	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}

	public float alpha
	{
		get { return mColor.a; }
		set { Color c = mColor; c.a = value; mColor = c; }
	}

	public Pivot pivot
	{
		get { return mPivot; }
		set { mPivot = value; }
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	public virtual Material material
	{
		get { return mMat; }
		set { mMat = value; }
	}

	public virtual Texture mainTexture
	{
		get
		{
			if (mTex != null) return mTex;
			Material m = material;
			return m != null ? m.mainTexture : null;
		}
		set { mTex = value; }
	}

	public Transform cachedTransform { get { return transform; } }

	/// Size of the widget in local units before the transform's scale (1x1 for a plain widget).
	public virtual Vector2 relativeSize { get { return Vector2.one; } }

	/// The widget's size in its own local space.
	public Vector2 localSize { get { return relativeSize; } }

	/// Offset of the widget's rectangle from its pivot, as a fraction of its size (x right, y up).
	public Vector2 pivotOffset
	{
		get
		{
			Vector2 v = Vector2.zero;
			int col = (int)mPivot % 3;
			int row = (int)mPivot / 3;
			v.x = col == 0 ? 0f : (col == 1 ? -0.5f : -1f);
			v.y = row == 0 ? 0f : (row == 1 ? 0.5f : 1f);
			return v;
		}
	}

	/// Rounds the position to whole pixels; sprites also take their atlas size as scale.
	public virtual void MakePixelPerfect()
	{
		Vector3 pos = transform.localPosition;
		pos.x = Mathf.Round(pos.x);
		pos.y = Mathf.Round(pos.y);
		pos.z = Mathf.Round(pos.z);
		transform.localPosition = pos;
		Vector3 scale = transform.localScale;
		transform.localScale = new Vector3(Mathf.Round(scale.x), Mathf.Round(scale.y), 1f);
	}
}
