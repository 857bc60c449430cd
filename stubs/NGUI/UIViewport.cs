// Stands in for NGUI's UIViewport: fits its camera's view to the screen area between two points
// that a source camera sees.
using UnityEngine;

public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1f;

	void Start()
	{
		if (sourceCamera == null) sourceCamera = Camera.main;
	}

	void LateUpdate()
	{
		Camera cam = GetComponent<Camera>();
		if (cam == null || sourceCamera == null || topLeft == null || bottomRight == null) return;
		Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.position);
		Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.position);
		float w = Mathf.Max(Screen.width, 1);
		float h = Mathf.Max(Screen.height, 1);
		Rect rect = new Rect(tl.x / w, br.y / h, (br.x - tl.x) / w, (tl.y - br.y) / h);
		cam.rect = rect;
		cam.orthographicSize = fullSize * rect.height;
	}
}
