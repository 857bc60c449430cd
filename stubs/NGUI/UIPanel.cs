// Stands in for NGUI's UIPanel: the owner of a group of widgets and of the area that clips them.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	[SerializeField] UIDrawCall.Clipping mClipping = UIDrawCall.Clipping.None;
	[SerializeField] Vector4 mClipRange = Vector4.zero;
	[SerializeField] Vector2 mClipSoftness = new Vector2(40f, 40f);

	public UIDrawCall.Clipping clipping
	{
		get { return mClipping; }
		set { mClipping = value; }
	}

	/// Clipping area in the panel's local space: centre x, centre y, width, height.
	public Vector4 clipRange
	{
		get { return mClipRange; }
		set { mClipRange = value; }
	}

	public Vector2 clipSoftness
	{
		get { return mClipSoftness; }
		set { mClipSoftness = value; }
	}

	/// The offset that brings content spanning min..max inside the clipping area (less its soft
	/// edges): content smaller than the area is kept inside it, larger content is kept covering it.
	public Vector3 CalculateConstrainOffset(Vector2 min, Vector2 max)
	{
		if (mClipping == UIDrawCall.Clipping.None) return Vector3.zero;
		Vector2 soft = mClipping == UIDrawCall.Clipping.SoftClip ? mClipSoftness : Vector2.zero;
		float hx = Mathf.Max(mClipRange.z * 0.5f - soft.x, 0f);
		float hy = Mathf.Max(mClipRange.w * 0.5f - soft.y, 0f);
		return new Vector3(Constrain(min.x, max.x, mClipRange.x - hx, mClipRange.x + hx), Constrain(min.y, max.y, mClipRange.y - hy, mClipRange.y + hy), 0f);
	}

	static float Constrain(float cmin, float cmax, float vmin, float vmax)
	{
		if (cmax - cmin <= vmax - vmin)
		{
			if (cmin < vmin) return vmin - cmin;
			if (cmax > vmax) return vmax - cmax;
			return 0f;
		}
		if (cmin > vmin) return vmin - cmin;
		if (cmax < vmax) return vmax - cmax;
		return 0f;
	}
}
