using UnityEngine;
using UnityEngine.EventSystems;

namespace UGUI
{
	/// <summary>
	/// uGUI viewer of an avatar: the base avatar (BaseAvatar, else the player's own) dressed in the
	/// items to try on, turned by horizontal drags, raised and lowered by vertical ones and zoomed
	/// by pinching the render area.
	/// </summary>
	public class AvatarViewer : BaseViewer
	{
		[SerializeField] private GameObject lights;
		[SerializeField] private float zoomInLimit = 0.5f;
		[SerializeField] private float zoomOutLimit = 2.0f;
		[SerializeField] private float limitYAxis = 1.0f;

		private AvatarPreviewPlayer previewPlayer;
		private Vector3 modelInitialPosition;
		private Vector3 modelInitialEulerAngle;
		private float initialViewportSize;
		private bool isEnabledPreview = true;
		private int emotionNo;

		/// <summary>The avatar the items are tried on; null means the player's own avatar.</summary>
		public AvatarDisplay BaseAvatar { get; set; }

		/// <summary>True when no model is loading (also before the first PreviewStart).</summary>
		public bool ModelLoadEnd { get { return !previewPlayer || !previewPlayer.isLoading; } }

		public bool LightsActive
		{
			set { if (lights) lights.SetActive(value); }
		}

		/// <summary>Off hides the model and stops the camera.</summary>
		public bool IsEnabledPreview
		{
			set
			{
				isEnabledPreview = value;
				IsCameraActive = value;
				if (PreviewModelObj)
					PreviewModelObj.SetActive(value);
			}
		}

		public bool IsCameraActive
		{
			set { if (PreviewCamera) PreviewCamera.enabled = value; }
		}

		private void LateUpdate()
		{
			RotateModelKeyMouse();
			PinchZoom(ZoomSpeed, zoomInLimit, zoomOutLimit);

			// The emotion starts once the model has loaded and again each time it ends.
			if (emotionNo != 0 && previewPlayer && ModelLoadEnd && !previewPlayer.getIsEmotioning())
			{
				EmotionElement emotion = GlobalResources.GLOBAL_RESOURCES.emotionData.find(emotionNo);
				if (emotion != null)
				{
					previewPlayer.SetupEmotionEffectRandomValue();
					previewPlayer.StartEmotion(emotion);
				}
			}
		}

		private void OnDestroy()
		{
			if (previewPlayer)
			{
				previewPlayer.DestroyRequest();
			}
		}

		public void PreviewStart()
		{
			Display(CopyBaseAvatar());
		}

		public void PreviewStart(ItemElement item)
		{
			AvatarDisplay avatar = CopyBaseAvatar();
			if (item != null)
			{
				AvatarPreview.DressItem(avatar, item.itemNo, AvatarPreview.ItemSite(item));
			}
			Display(avatar);
		}

		/// <summary>One item per part; 0 keeps the base avatar's part.</summary>
		public void PreviewStart(int handR, int handL, int head, int tops, int bottoms, int acce1, int acce2, int acce3, int acce4)
		{
			Display(AvatarPreview.DressParts(CopyBaseAvatar(), handR, handL, head, tops, bottoms, acce1, acce2, acce3, acce4));
		}

		/// <summary>
		/// Plays the emotion on the model once it has loaded, over again while it stays selected. The
		/// model plays it at its own speed.
		/// </summary>
		public void StartEmotion(int emotionNo, float speed)
		{
			this.emotionNo = emotionNo;
		}

		private AvatarDisplay CopyBaseAvatar()
		{
			AvatarDisplay avatar = BaseAvatar ?? PlayerController.inst.GetAvatar;
			return (AvatarDisplay)avatar.Clone();
		}

		/// <summary>The model is made once and dressed again for each preview.</summary>
		private void Display(AvatarDisplay avatar)
		{
			emotionNo = 0;
			if (!previewPlayer)
			{
				GameObject obj = new GameObject("AvatarPreviewPlayer");
				obj.transform.SetParent(transform, false);
				previewPlayer = obj.AddComponent<AvatarPreviewPlayer>();
				modelInitialPosition = obj.transform.localPosition;
				modelInitialEulerAngle = obj.transform.localEulerAngles;
				initialViewportSize = ViewportSize;
				PreviewModelObj = obj;
			}
			PreviewModelObj.SetActive(isEnabledPreview);
			previewPlayer.DisplayStart(avatar, PreviewCamera);
		}

		public override void DragFunc(PointerEventData data)
		{
			if (PreviewModelObj == null) return;

			// Whichever axis moved more wins: horizontal drags turn, vertical ones raise or lower.
			if (Mathf.Abs(data.delta.y) < Mathf.Abs(data.delta.x))
			{
				RotateModel(data.delta.x);
			}
			else
			{
				Vector3 position = PreviewModelObj.transform.localPosition;
				position.y = CalcYPosition(data.delta.y, position.y, 1.0f, 1.0f,
					modelInitialPosition.y + limitYAxis, modelInitialPosition.y - limitYAxis);
				PreviewModelObj.transform.localPosition = position;
			}
		}

		public override void DoubleTapFunc()
		{
			ResetButtonFunc();
		}

		/// <summary>Model back where it was made, zoom undone.</summary>
		public override void ResetButtonFunc()
		{
			ViewportSize = initialViewportSize;
			if (PreviewModelObj)
			{
				PreviewModelObj.transform.localPosition = modelInitialPosition;
				PreviewModelObj.transform.localEulerAngles = modelInitialEulerAngle;
			}
		}
	}
}
