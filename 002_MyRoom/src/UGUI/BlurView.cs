using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace UGUI
{
	/// <summary>
	/// A full-size backdrop that shows a blurred still of the screen behind a window. Callers put
	/// it first among the window's children so it draws behind the window's content.
	/// </summary>
	public class BlurView : MonoBehaviour
	{
		/// <summary>Half the width of the box filter, in pixels.</summary>
		private const int RADIUS = 2;

		private RawImage image;

		/// <summary>A still asked for while the backdrop was hidden, taken once it shows.</summary>
		private bool isCapturePending;

		public static BlurView Create(Transform parent)
		{
			var go = new GameObject("BlurView", typeof(RectTransform));
			go.transform.SetParent(parent, false);
			var rect = go.GetComponent<RectTransform>();
			rect.anchorMin = Vector2.zero;
			rect.anchorMax = Vector2.one;
			rect.offsetMin = Vector2.zero;
			rect.offsetMax = Vector2.zero;
			return go.AddComponent<BlurView>();
		}

		private void Awake()
		{
			image = gameObject.AddComponent<RawImage>();
			image.enabled = false;
		}

		/// <summary>
		/// Takes the still at the end of the current frame, with this backdrop itself hidden. A
		/// backdrop made under a hidden window (which has not woken yet) takes it when the window
		/// shows.
		/// </summary>
		public void Capture()
		{
			if (!gameObject.activeInHierarchy)
			{
				isCapturePending = true;
				return;
			}
			image.enabled = false;
			StartCoroutine(CaptureTask());
		}

		private void OnEnable()
		{
			if (isCapturePending)
			{
				isCapturePending = false;
				Capture();
			}
		}

		private IEnumerator CaptureTask()
		{
			yield return new WaitForEndOfFrame();
			int width = Screen.width;
			int height = Screen.height;
			var texture = new Texture2D(width, height, TextureFormat.RGB24, false);
			texture.ReadPixels(new Rect(0, 0, width, height), 0, 0);
			texture.SetPixels32(Blur(texture.GetPixels32(), width, height));
			texture.Apply();
			image.texture = texture;
			image.enabled = true;
		}

		/// <summary>
		/// Box filter: each pixel becomes the mean of the pixels within RADIUS of it, clipped at
		/// the edges.
		/// </summary>
		private static Color32[] Blur(Color32[] src, int width, int height)
		{
			var dst = new Color32[src.Length];
			for (int y = 0; y < height; y++)
			{
				for (int x = 0; x < width; x++)
				{
					int r = 0, g = 0, b = 0, count = 0;
					for (int yy = Mathf.Max(0, y - RADIUS); yy <= Mathf.Min(height - 1, y + RADIUS); yy++)
					{
						for (int xx = Mathf.Max(0, x - RADIUS); xx <= Mathf.Min(width - 1, x + RADIUS); xx++)
						{
							var c = src[yy * width + xx];
							r += c.r;
							g += c.g;
							b += c.b;
							count++;
						}
					}
					dst[y * width + x] = new Color32((byte)(r / count), (byte)(g / count), (byte)(b / count), 255);
				}
			}
			return dst;
		}
	}
}
