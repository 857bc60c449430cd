/*
 * Fits this object's camera viewport to the screen area between two marker transforms placed in UI
 * space. On each LateUpdate it projects both markers through the canvas camera into pixels and
 * divides by the screen size to get a normalized viewport rect. It then scales the orthographic
 * size by the rect's height fraction, so the view keeps the same world-to-pixel scale a
 * full-screen camera of size FullSize would have. If no canvas camera is assigned, Start takes the
 * UI camera from CanvasManager.
 */
using UnityEngine;
using UnityEngine.UI;


namespace UGUI
{
    [RequireComponent(typeof(Camera))]
    public class UIViewport : MonoBehaviour
    {
        [SerializeField]
        private Camera viewCamera;

        [SerializeField]
        private Camera canvasCamera;

        [SerializeField]
        private Transform topLeft;

        [SerializeField]
        private Transform bottomRight;

        /// <summary>
        /// Orthographic size the view camera would use if it covered the full screen height; the
        /// default is 1.
        /// </summary>
        private float fullSize = 1;

        public Camera ViewCamera
        {
            get
            {
                return viewCamera;
            }
            set
            {
                viewCamera = value;
            }
        }

        public Camera CanvasCamera
        {
            get
            {
                return canvasCamera;
            }
            set
            {
                canvasCamera = value;
            }
        }

        public Transform TopLeft
        {
            get
            {
                return topLeft;
            }
            set
            {
                topLeft = value;
            }
        }

        public Transform BottomRight
        {
            get
            {
                return bottomRight;
            }
            set
            {
                bottomRight = value;
            }
        }

        public float FullSize
        {
            get
            {
                return fullSize;
            }
            set
            {
                fullSize = value;
            }
        }

        private void Reset()
        {
            // Runs on the editor Reset. RequireComponent guarantees a sibling Camera exists to
            // fill the view camera slot.
            if (viewCamera == null) viewCamera = GetComponent<Camera>();
        }

        private void Start()
        {
            if (canvasCamera == null) canvasCamera = CanvasManager.instance.uiCamera;
        }

        private void LateUpdate()
        {
            // Without both markers the camera keeps whatever rect and size it last had.
            if (topLeft == null || bottomRight == null) return;

            var p0 = canvasCamera.WorldToScreenPoint(topLeft.position);
            var p1 = canvasCamera.WorldToScreenPoint(bottomRight.position);

            // The result is in normalized viewport coordinates with the origin at bottom-left, so
            // y comes from the bottom-right marker. For a 1000x500 screen with p0 (100,400) and p1
            // (600,100), the rect is (0.1, 0.2, 0.5, 0.6).
            var viewRect = new Rect(p0.x / Screen.width, p1.y / Screen.height, (p1.x - p0.x) / Screen.width, (p0.y - p1.y) / Screen.height);
            // With fullSize 5 and a height fraction of 0.6 this gives 3, so a world unit spans as
            // many pixels as it would at full screen.
            var viewSize = fullSize * viewRect.height;

            // Each property is written only when it differs, so nothing is reassigned on frames
            // where it is unchanged.
            if (viewCamera.orthographicSize != viewSize) viewCamera.orthographicSize = viewSize;
            if (viewCamera.rect != viewRect) viewCamera.rect = viewRect;
        }
    }
}
