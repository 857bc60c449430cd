using UnityEngine;
using UnityEngine.EventSystems;

namespace UGUI
{
    /// <summary>
    /// The UI area a viewer's render texture is shown in: drags on it go to DragFunc, and the
    /// viewers ask it whether a touch falls inside it.
    /// </summary>
    public class RenderBaseBehaviour : MonoBehaviour, IDragHandler
    {
        public System.Action<PointerEventData> DragFunc { get; set; }

        public void OnDrag(PointerEventData eventData)
        {
            if (DragFunc != null)
            {
                DragFunc.Invoke(eventData);
            }
        }

        /// <summary>
        /// Whether a screen point lies on this area, seen through its canvas's camera (none for an
        /// overlay canvas).
        /// </summary>
        public bool IsInRange(Vector2 screenPosition)
        {
            RectTransform rect = transform as RectTransform;
            if (rect == null)
            {
                return false;
            }
            Canvas canvas = GetComponentInParent<Canvas>();
            Camera cam = (canvas != null && canvas.renderMode != RenderMode.ScreenSpaceOverlay) ? canvas.worldCamera : null;
            return RectTransformUtility.RectangleContainsScreenPoint(rect, screenPosition, cam);
        }
    }
}
