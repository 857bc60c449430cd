// Stands in for NGUI's UIAnchor: keeps its object at a side or corner of the UI camera's view.
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
	public enum Side
	{
		BottomLeft,
		Left,
		TopLeft,
		Top,
		TopRight,
		Right,
		BottomRight,
		Bottom,
		Center,
	}

	public Camera uiCamera;
	public Side side = Side.Center;
	public Vector2 relativeOffset = Vector2.zero;

	void Start()
	{
		// This stub falls back to UICamera.mainCamera, while NGUI's UIAnchor looks for the camera
		// that draws the object's layer.
		if (uiCamera == null) uiCamera = UICamera.mainCamera;
	}

	void Update()
	{
		if (uiCamera == null) return;
		Rect rect = uiCamera.pixelRect;
		float cx = (rect.xMin + rect.xMax) * 0.5f;
		float cy = (rect.yMin + rect.yMax) * 0.5f;
		Vector3 v = new Vector3(cx, cy, 0f);
		if (side == Side.Left || side == Side.TopLeft || side == Side.BottomLeft) v.x = rect.xMin;
		else if (side == Side.Right || side == Side.TopRight || side == Side.BottomRight) v.x = rect.xMax;
		if (side == Side.Top || side == Side.TopLeft || side == Side.TopRight) v.y = rect.yMax;
		else if (side == Side.Bottom || side == Side.BottomLeft || side == Side.BottomRight) v.y = rect.yMin;
		v.x += relativeOffset.x * rect.width;
		v.y += relativeOffset.y * rect.height;
		v.z = uiCamera.WorldToScreenPoint(transform.position).z;
		transform.position = uiCamera.ScreenToWorldPoint(v);
	}
}
