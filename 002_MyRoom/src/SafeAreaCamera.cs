/*
 * Fits the attached camera's viewport to the device safe area, normalizing its rectangle by the
 * full screen size.
 */
using UnityEngine;

public class SafeAreaCamera : MonoBehaviour
{
    private void Start()
    {
        var cam = GetComponent<Camera>();
        if (!cam)
        {
            return;
        }

        var safeArea = ScreenResolution.safeArea;
        var rect = new Rect(safeArea.x / ScreenResolution.DeviceScreenWidth,
                            safeArea.y / ScreenResolution.DeviceScreenHeight,
                            safeArea.width / ScreenResolution.DeviceScreenWidth,
                            safeArea.height / ScreenResolution.DeviceScreenHeight);

        // The ratio exceeds 1 when the safe area is shorter than the screen, e.g. 2436 over 2202
        // is about 1.106, and orthographicSize is enlarged by that factor.
        float orthoSize = ScreenResolution.DeviceScreenHeight / safeArea.height;

        cam.rect = rect;

        cam.orthographicSize *= orthoSize;
    }
}
