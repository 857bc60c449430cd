using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shorthands the UI and field code use on engine objects: one axis of a local position, scale or size,
/// the alpha of a graphic, and components looked up (or added) on an object.
/// </summary>
public static class UIExtension
{
	public static void SetLocalPosX(this Transform transform, float x)
	{
		Vector3 pos = transform.localPosition;
		pos.x = x;
		transform.localPosition = pos;
	}

	public static void SetLocalPosY(this Transform transform, float y)
	{
		Vector3 pos = transform.localPosition;
		pos.y = y;
		transform.localPosition = pos;
	}

	public static void SetLocalPosZ(this Transform transform, float z)
	{
		Vector3 pos = transform.localPosition;
		pos.z = z;
		transform.localPosition = pos;
	}

	public static void SetLocalScaleX(this Transform transform, float x)
	{
		Vector3 scale = transform.localScale;
		scale.x = x;
		transform.localScale = scale;
	}

	public static void SetLocalScaleY(this Transform transform, float y)
	{
		Vector3 scale = transform.localScale;
		scale.y = y;
		transform.localScale = scale;
	}

	public static void AddLocalPosX(this Transform transform, float x)
	{
		transform.SetLocalPosX(transform.localPosition.x + x);
	}

	public static void AddLocalPosY(this Transform transform, float y)
	{
		transform.SetLocalPosY(transform.localPosition.y + y);
	}

	public static void AddLocalPosZ(this Transform transform, float z)
	{
		transform.SetLocalPosZ(transform.localPosition.z + z);
	}

	public static void SetAnchoredPosY(this RectTransform transform, float y)
	{
		transform.anchoredPosition = new Vector2(transform.anchoredPosition.x, y);
	}

	public static void SetSizeDeltaX(this RectTransform transform, float x)
	{
		transform.sizeDelta = new Vector2(x, transform.sizeDelta.y);
	}

	public static void SetSizeDeltaY(this RectTransform transform, float y)
	{
		transform.sizeDelta = new Vector2(transform.sizeDelta.x, y);
	}

	/// <summary>
	/// Keeps the colour and changes only its alpha.
	/// </summary>
	public static void SetAlpha(this Graphic graphic, float alpha)
	{
		Color color = graphic.color;
		color.a = alpha;
		graphic.color = color;
	}

	public static T GetOrAddComponent<T>(this Component component) where T : Component
	{
		T found = component.GetComponent<T>();
		return found != null ? found : component.gameObject.AddComponent<T>();
	}

	public static RectTransform RectTransform(this GameObject gameObject)
	{
		return gameObject.transform as RectTransform;
	}

	public static RectTransform RectTransform(this Component component)
	{
		return component.transform as RectTransform;
	}

	public static CanvasGroup CanvasGroup(this Component component)
	{
		return component.GetComponent<CanvasGroup>();
	}

	public static CanvasGroup CanvasGroup(this GameObject gameObject)
	{
		return gameObject.GetComponent<CanvasGroup>();
	}

	/// <summary>Shows or hides every renderer of the object and its children, active or not.</summary>
	public static void SetRendererEnabled(this GameObject gameObject, bool enabled)
	{
		foreach (Renderer renderer in gameObject.GetComponentsInChildren<Renderer>(true))
		{
			renderer.enabled = enabled;
		}
	}
}
