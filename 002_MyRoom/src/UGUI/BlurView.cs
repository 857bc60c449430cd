using UnityEngine;
using UnityEngine.UI;

namespace UGUI
{
    /// <summary>
    /// A full-size backdrop behind a window that shows a reduced capture of the screen taken when
    /// the window opens.
    /// </summary>
    public class BlurView : MonoBehaviour
    {
        /// <summary>
        /// The capture is taken at a quarter of the screen size; the scaling up blurs it.
        /// </summary>
        private const int Reduction = 4;

        private RawImage image;

        /// <summary>
        /// Made under parent, stretched over it, and hidden until Capture.
        /// </summary>
        public static BlurView Create(Transform parent)
        {
            var gameObject = new GameObject("BlurView", typeof(RectTransform));
            var rect = gameObject.GetComponent<RectTransform>();
            rect.SetParent(parent, false);
            rect.anchorMin = Vector2.zero;
            rect.anchorMax = Vector2.one;
            rect.sizeDelta = Vector2.zero;
            var view = gameObject.AddComponent<BlurView>();
            view.image = gameObject.AddComponent<RawImage>();
            view.image.raycastTarget = true;
            view.image.enabled = false;
            return view;
        }

        /// <summary>
        /// Takes a new capture, replacing the last one.
        /// </summary>
        public void Capture()
        {
            ReleaseTexture();
            int width = Mathf.Max(1, Screen.width / Reduction);
            int height = Mathf.Max(1, Screen.height / Reduction);
            var texture = new Texture2D(width, height);
            texture.ReadPixels(new Rect(0, 0, width, height), 0, 0);
            texture.Apply();
            image.texture = texture;
            image.enabled = true;
        }

        private void OnDestroy()
        {
            ReleaseTexture();
        }

        private void ReleaseTexture()
        {
            if (image != null && image.texture != null)
            {
                Destroy(image.texture);
                image.texture = null;
            }
        }
    }
}
