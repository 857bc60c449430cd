// Stands in for NGUI's UICamera: marks a camera as one that sends UI events, to the layers in eventReceiverMask.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	static readonly List<UICamera> mList = new List<UICamera>();

	/// The camera that sent the latest event (the first UI camera until one has).
	public static Camera currentCamera;

	public LayerMask eventReceiverMask = -1;

	public Camera cachedCamera { get { return GetComponent<Camera>(); } }

	/// The camera of the first UI camera still enabled.
	public static Camera mainCamera
	{
		get
		{
			foreach (UICamera cam in mList)
			{
				if (cam != null && cam.enabled && cam.gameObject.activeInHierarchy) return cam.cachedCamera;
			}
			return null;
		}
	}

	void Awake()
	{
		mList.Add(this);
		if (currentCamera == null) currentCamera = cachedCamera;
	}

	void OnDestroy()
	{
		mList.Remove(this);
		if (currentCamera == cachedCamera) currentCamera = mainCamera;
	}
}
