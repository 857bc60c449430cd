/*
 * Shows a furniture model in a preview camera and lets the user rotate it, move it up and down and
 * dolly the camera toward or away from it. SetPreviewCameraInfo applies a camera setup and records
 * it in cameraInitialInfo. PreviewStart asks an IPreviewStarter for a model and records that
 * model's transform in modelInitialInfo. Drag, pinch and per-frame key or mouse input change the
 * camera and model from these records. The reset and double-tap handlers put both back to the
 * recorded values.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UGUI
{
	public class FurnitureViewer : BaseViewer
	{
		private static readonly string kResourcePath = "Prefabs/InGame/UI/FurnitureViewer";

		private float dollyStatus;
		private float dollyInLimit;
		private float dollyOutLimit;

		private CameraInfo cameraInitialInfo;
		private ModelInfo modelInitialInfo;
		private bool isEnabledPreview = true;
		private float limitYAxis = 5.0f;

		public bool IsEnabledPreview
		{
			set
			{
				isEnabledPreview = value;
				// The camera and the model are switched together, so OnEnable and OnDisable turn
				// the whole preview on or off.
				PreviewCamera.enabled = isEnabledPreview;
				if (PreviewModelObj)
					PreviewModelObj.SetActive(isEnabledPreview);
			}
		}

		/// <summary>
		/// The dolly limits are distances along the camera's forward axis, measured from the
		/// recorded starting position.
		/// </summary>
		public Vector3 MaxDollyInPosition { get { return cameraInitialInfo.position + PreviewCamera.transform.forward * dollyInLimit; } }
		public Vector3 MaxDollyOutPosition { get { return cameraInitialInfo.position + PreviewCamera.transform.forward * dollyOutLimit; } }

		public float LimitYAxis
		{
			set { limitYAxis = value; }
		}

		public static FurnitureViewer Create()
		{
			UnityEngine.Object prefab_object = Resources.Load(kResourcePath);
            if (prefab_object)
            {
                return (UnityEngine.Object.Instantiate(prefab_object) as GameObject).GetComponent<FurnitureViewer>();
            }
			// Returns null when the prefab is not found at kResourcePath.
			return null;
		}

		public void SetPreviewCameraInfo
		(
			Vector3 position, Vector3 eulerAngle, bool isOrthographic, float fieldOfView,
			float dollyInLimit, float dollyOutLimit
		)
		{
			PreviewCamera.transform.localPosition = position;
			PreviewCamera.transform.eulerAngles = eulerAngle;
			PreviewCamera.orthographic = isOrthographic;
			CameraFieldOfView = fieldOfView;
			// The snapshot is taken after the new values are applied, so a later ResetCameraInfo
			// returns to exactly this setup.
			cameraInitialInfo = new CameraInfo(PreviewCamera);

			this.dollyInLimit = dollyInLimit;
			this.dollyOutLimit = dollyOutLimit;
			// Resetting also sets dollyStatus to zero, so dollying starts again from the new
			// position.
			ResetCameraInfo();
		}

		protected override void Awake()
		{
			base.Awake();
		}

		public override void Independent()
		{
			base.Independent();
		}

		private void OnEnable()
		{
			IsEnabledPreview = true;
		}

		private void OnDisable()
		{
			IsEnabledPreview = false;
		}

		private void LateUpdate()
		{
			RotateModelKeyMouse();
			// The zoom input is scaled by -2 before it reaches Dolly, the same clamped path that
			// pinch uses.
			Dolly(GetZoomValueKeyMouse() * -2.0f);
		}

		public void PreviewStart(IPreviewStarter preview_starter)
		{
			// Any earlier model and its materials are destroyed before the new one is requested.
			Clear();
			preview_starter.PreviewStart((GameObject preview_object) =>
			{
				PreviewModelObj = preview_object;
				// This transform record sets the reset target and the centre of the vertical range
				// used by MoveModelPosY.
				modelInitialInfo = new ModelInfo(PreviewModelObj.transform);
			}, this);
		}

		public void Clear()
		{
			if (PreviewModelObj)
			{
				Renderer[] renderers = PreviewModelObj.GetComponentsInChildren<Renderer>();
				if (renderers != null)
				{
					Renderer rend;
					Material[] mats;
					for (int i = 0, max = renderers.Length; i < max; i++)
					{
						rend = renderers[i];

						// Renderer.materials gives this renderer's own material instances, so they
						// are destroyed here before the object itself.
						mats = rend.materials;
						if (mats != null)
						{
							for (int j = mats.Length - 1; j >= 0; --j)
							{
								DestroyImmediate(mats[j]);
							}
						}
					}
				}

				// Destroy is deferred to the end of the frame; after that, Unity's null check on
				// PreviewModelObj reads false.
				Destroy(PreviewModelObj);
			}
		}

		public override void ResetButtonFunc()
		{
			ResetCameraInfo();
			ResetModelTransform();
		}

		public override void DoubleTapFunc()
		{
			ResetButtonFunc();
		}

		protected virtual void ResetCameraInfo()
		{
			PreviewCamera.transform.localPosition = cameraInitialInfo.position;
			PreviewCamera.transform.eulerAngles = cameraInitialInfo.eulerAngle;
			PreviewCamera.orthographic = cameraInitialInfo.isOrthographic;
			CameraFieldOfView = cameraInitialInfo.fieldOfView;

			dollyStatus = 0.0f;
		}

		protected virtual void ResetModelTransform()
		{
			// This needs a loaded model. It does nothing until PreviewStart has delivered one.
			if (PreviewModelObj == null) return;
			PreviewModelObj.transform.localPosition = modelInitialInfo.position;
			PreviewModelObj.transform.eulerAngles = modelInitialInfo.eulerAngle;
			PreviewModelObj.transform.localScale = modelInitialInfo.scale;
		}

		public override void DragFunc(PointerEventData data)
		{
			if (PreviewModelObj == null) return;

			// The larger drag axis wins. A delta of (3, -1) rotates by 3, and a tie moves the
			// model vertically.
			if (Mathf.Abs(data.delta.y) < Mathf.Abs(data.delta.x))
				RotateModel(data.delta.x);
			else
				MoveModelPosY(data.delta.y);

			PinchDolly();
		}

		protected virtual void MoveModelPosY(float delta)
		{
			float floor = PreviewModelObj.transform.localPosition.y;
			// With the default limitYAxis of 5 and a starting y of 0, the model stays between -5
			// and 5.
			float max = modelInitialInfo.position.y + limitYAxis;
			float min = modelInitialInfo.position.y - limitYAxis;

			PreviewModelObj.transform.SetLocalPosY(CalcYPosition(delta, floor, 2.0f, 1.0f, max, min));
		}

		protected virtual void PinchDolly()
		{
			if (IsPinch())
				Dolly(GetPinchDistanceDiff() * -ZoomSpeed);
		}

		protected virtual void Dolly(float delta)
		{
			if (IsPermitZoom == false) return;

			bool isMaxDollyIn, isMaxDollyOut;
			Vector3 newPosition;
			// dollyStatus tracks the total dolly offset. It is kept between dollyOutLimit (the
			// lower bound) and dollyInLimit (the upper bound).
			dollyStatus += delta;
			isMaxDollyIn = dollyStatus > dollyInLimit;
			isMaxDollyOut = dollyStatus < dollyOutLimit;
			// Example: with limits 3 and -5, a status of 2.5 and a delta of 1, the status reaches
			// 3.5. The camera then snaps to MaxDollyInPosition, and the status is held at 3.
			if (isMaxDollyIn)
				newPosition = MaxDollyInPosition;
			else
				newPosition = isMaxDollyOut ?
					MaxDollyOutPosition
				:
					PreviewCamera.transform.localPosition + PreviewCamera.transform.forward * delta;

			dollyStatus = isMaxDollyIn ?
				dollyInLimit
			:
				isMaxDollyOut ?
					dollyOutLimit
				:
					dollyStatus;

			PreviewCamera.transform.localPosition = newPosition;
		}

		private struct CameraInfo
		{
			private Vector3 _position;
			public Vector3 position { get { return _position; } }
			private Vector3 _eulerAngle;
			public Vector3 eulerAngle { get { return _eulerAngle; } }
			private bool _isOrthographic;
			public bool isOrthographic { get { return _isOrthographic; } }
			private float _fieldOfView;
			public float fieldOfView { get { return _fieldOfView; } }

			public CameraInfo(Camera PreviewCamera)
			{
				_position = PreviewCamera.transform.localPosition;
				// Both the rotation and the model's eulerAngles are read in world space, matching
				// how ResetCameraInfo and ResetModelTransform write them back.
				_eulerAngle = PreviewCamera.transform.rotation.eulerAngles;
				_isOrthographic = PreviewCamera.orthographic;
				_fieldOfView = PreviewCamera.fieldOfView;
			}

			public CameraInfo(Vector3 position, Vector3 eulerAngle, bool isOrthographic, float fieldOfView)
			{
				_position = position;
				_eulerAngle = eulerAngle;
				_isOrthographic = isOrthographic;
				_fieldOfView = fieldOfView;
			}
		}

		private struct ModelInfo
		{
			private Vector3 _position;
			public Vector3 position { get { return _position; } }
			private Vector3 _eulerAngle;
			public Vector3 eulerAngle { get { return _eulerAngle; } }
			private Vector3 _scale;
			public Vector3 scale { get { return _scale; } }

			public ModelInfo(Transform transform)
			{
				_position = transform.localPosition;
				_eulerAngle = transform.eulerAngles;
				_scale = transform.localScale;
			}
		}
	}
}
