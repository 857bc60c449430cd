using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UGUI
{
	/// <summary>
	/// uGUI viewer of a pet: loads the pet's model under this viewer, frames it with the pet's
	/// preview setting, turns it by horizontal drags and zooms it by pinching the render area.
	/// </summary>
	public class PetViewer : BaseViewer
	{
		private static readonly Vector3 MODEL_SCALE = new Vector3(800f, 800f, 800f);
		private static readonly Vector3 DEFAULT_MODEL_ROTATION = new Vector3(0f, 20f, 0f);
		private const float ZOOMIN_COEFFICIENT = 0.5f;
		private const float ZOOMOUT_COEFFICIENT = 2.0f;

		private float defaultViewportSize = 1.6f;
		private bool isEnableModel = true;

		/// <summary>Off hides the model and stops the camera.</summary>
		public bool IsEnableModel
		{
			set
			{
				isEnableModel = value;
				if (PreviewCamera)
					PreviewCamera.enabled = value;
				if (PreviewModelObj)
					PreviewModelObj.SetActive(value);
			}
		}

		private void LateUpdate()
		{
			RotateModelKeyMouse();
			PinchZoom(ZoomSpeed, defaultViewportSize * ZOOMIN_COEFFICIENT, defaultViewportSize * ZOOMOUT_COEFFICIENT);
		}

		/// <summary>
		/// Replaces the model with the pet's; ends when it is placed, or at once when it cannot be
		/// loaded (the old model is gone either way).
		/// </summary>
		public IEnumerator PreviewStartTask(PetsElement petsElement)
		{
			if (PreviewModelObj)
			{
				Destroy(PreviewModelObj);
				PreviewModelObj = null;
			}

			Object resObj = null;
			yield return AssetBundleManager.LoadResourceStart((string error, Object obj) => { resObj = obj; },
				petsElement.FullModelPath, AssetBundleManager.UnloadTiming.SceneLoad, AssetBundleManager.LOAD_PRIORITY.NORMAL);
			if (!resObj || !this)
			{
				yield break;
			}

			GameObject model = Instantiate(resObj) as GameObject;
			model.transform.SetParent(transform, false);
			model.transform.localPosition = Vector3.zero;
			model.transform.localEulerAngles = DEFAULT_MODEL_ROTATION;
			model.transform.localScale = MODEL_SCALE;
			PreviewModelObj = model;

			// view_size is a percentage: 160 frames the pet at 1.6, zoomable from 0.8 to 3.2.
			PreviewSettingElement previewParam = GlobalResources.GLOBAL_RESOURCES.previewSettingData.Find(petsElement.preview_setting);
			if (previewParam != null)
			{
				if (PreviewCamera)
					PreviewCamera.transform.localPosition = previewParam.camera_position;
				defaultViewportSize = previewParam.view_size * 0.01f;
			}
			ViewportSize = defaultViewportSize;
			model.SetActive(isEnableModel);
		}

		public override void DragFunc(PointerEventData data)
		{
			// Only horizontal drags turn the pet.
			if (Mathf.Abs(data.delta.y) < Mathf.Abs(data.delta.x))
				RotateModel(data.delta.x);
		}

		public override void DoubleTapFunc()
		{
			ResetButtonFunc();
		}

		/// <summary>Pet turned back to its first angle, zoom undone.</summary>
		public override void ResetButtonFunc()
		{
			ViewportSize = defaultViewportSize;
			if (PreviewModelObj)
				PreviewModelObj.transform.localEulerAngles = DEFAULT_MODEL_ROTATION;
		}
	}
}
