/*
 * Shows floating "Exp / Job Exp" labels above world positions on a lazily created HUD singleton.
 * AddExpDisp queues an entry. Update walks the queue with RemoveAll, creating at most one label
 * per frame and moving each label upward while it fades out over viewTime seconds of unscaled
 * time. Expired labels are destroyed and their entries removed. While no main camera exists,
 * nothing advances.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace UGUI
{
	public class ExpView : MonoBehaviour
	{
		/// <summary>
		/// The label stays null until Update instantiates it.
		/// </summary>
		private class DispLabel
		{
			public Text label;
			public float lifeTime;
			public Vector3 position;
			public ExpResponsePacket packet;
		}

		private const float viewTime = 1f;
		private static ExpView instance = null;
		public static ExpView Instance
		{
			get { return instance ?? (instance = Create()); }
		}

		[SerializeField]
		private Text _labelPrefab = null;
		private Text labelPrefab { get { return _labelPrefab; } }

		private readonly string dispFormat = "Exp +{0} , Job Exp +{1} ";
		private RectTransform rectTransform;
		private List<DispLabel> dispLabelList = new List<DispLabel>();
		/// <summary>
		/// This flag limits label creation to one per frame, so a burst of entries appears
		/// staggered.
		/// </summary>
		private bool createdThisFrame;
		private float screenWidth;
		private float screenHeight;
		private Vector3 tempScreenPos;
		private Vector2 tempRectTransPos;
		private Camera mainCamera;
		private Camera uiCamera;
		private Color tempColor = Color.white;


		private static ExpView Create()
		{
			return UIUtil.CreateUI<ExpView>("UGUI/ExpView", CanvasManager.Layer.HUD);
		}

		private void Awake()
		{
			rectTransform = this.RectTransform();
		}
		private void Update()
		{
			if (dispLabelList.Count > 0)
			{
				mainCamera = Camera.main;
				if(mainCamera)
				{
					uiCamera = CanvasManager.instance.uiCamera;
					screenWidth = Screen.width;
					screenHeight = Screen.height;
					createdThisFrame = false;
					// The predicate returns true only for expired entries. It relies on the camera
					// and screen fields set just above.
					dispLabelList.RemoveAll(RemoveCheckOrUpdate);
				}
			}
		}

		private bool RemoveCheckOrUpdate(DispLabel disp)
		{
			if (disp.label == null)
			{
				if (createdThisFrame)
					return false;

				Text text = Instantiate(labelPrefab, rectTransform);
				text.gameObject.SetActive(false);
				text.text = GetDispString(disp.packet);
				disp.label = text;
				// Starting below zero keeps the new label hidden for about 0.2 seconds, since it
				// is positioned only once lifeTime is positive.
				disp.lifeTime = -0.2f;
				createdThisFrame = true;
				return false;
			}

			if (disp.lifeTime >= viewTime)
			{
				Destroy(disp.label.gameObject);
				return true;
			}

			if (disp.lifeTime > 0f)
			{
				tempScreenPos = mainCamera.WorldToScreenPoint(disp.position);
				// A positive z means the point is in front of the camera. Points off screen or
				// behind the camera hide the label, but its time keeps running.
				if (0f < tempScreenPos.z && 0f <= tempScreenPos.x && tempScreenPos.x <= screenWidth && 0f <= tempScreenPos.y && tempScreenPos.y <= screenHeight
					&& RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, tempScreenPos, uiCamera, out tempRectTransPos))
				{
					float rate = disp.lifeTime / viewTime;
					// The label rises 135 units over its life. For example, at lifeTime 0.5 it
					// sits 67.5 units above the projected point.
					tempRectTransPos.y += rate * 135f;
					disp.label.rectTransform.anchoredPosition = tempRectTransPos;
					// Alpha stays at 1 until rate reaches 0.8, then drops to 0.55 at rate 0.9 and
					// to 0.1 at rate 1.
					float alpha = Mathf.Clamp01(4.5f * (1f - rate) + 0.1f);
					if (alpha < 1f)
					{
						tempColor.a = alpha;
						disp.label.color = tempColor;
					}

					if (!disp.label.gameObject.activeSelf)
						disp.label.gameObject.SetActive(true);
				}
				else
				{
					if (disp.label.gameObject.activeSelf)
						disp.label.gameObject.SetActive(false);
				}
			}
			disp.lifeTime += Time.unscaledDeltaTime;
			return false;
		}


		private string GetDispString(ExpResponsePacket packet)
		{
			return string.Format(dispFormat, packet.inGotExp, packet.inGotJobExp);
		}


		public void AddExpDisp(ExpResponsePacket packet, FieldPlayerController targetMob)
		{
			DispLabel label = new DispLabel();
			label.packet = packet;
			label.position = targetMob.transform.position;
			// The anchor is lifted by three quarters of the scaled height. For example, with tall
			// 2 and ScaleAdd 0 the lift is 1.5.
			label.position.y += targetMob.fieldPlayer.tall * (1f + targetMob.ScaleAdd) * 0.75f;
			dispLabelList.Add(label);
		}

		/// <summary>
		/// Only labels that were instantiated have objects to destroy, but queued entries are
		/// dropped as well.
		/// </summary>
		public void DestroyAll()
		{
			if (dispLabelList.Count > 0)
			{
				for (int i = 0; i < dispLabelList.Count; i++)
				{
					if (dispLabelList[i].label != null)
						Destroy(dispLabelList[i].label.gameObject);
				}
				dispLabelList.Clear();
			}
		}
	}
}
