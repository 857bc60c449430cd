/*
 * Detects short single-finger taps from touch input and turns a tap, or a left mouse release on
 * other devices, into a screen point and optionally a scene object. OnUpdate must run every frame
 * before the getters. It gives each new finger one of ten slots holding start time, start position
 * and latest position. When the finger lifts, it frees the slot and flags a tap if the lift came
 * within tapSpeed seconds and within tapDist pixels of the start. GetTapPosition reads that flag,
 * and GetTapObject raycasts from the result.
 */
using UnityEngine;
using System;
public class TapManager
{
    static float tapSpeed;
    static float tapDist;
    /// <summary>
    /// The four slot arrays share one index, and -1 marks a free slot; a finger arriving while all
    /// ten slots are taken is not tracked.
    /// </summary>
    static int[] tapStartFingerIds;
    static float[] tapStartTimes;
    static Vector2[] tapStartPoss;
    static Vector2[] tapUpdatePoss;
    static bool isTaped;
    static Vector2 tapPos;
    static TapManager()
    {
        // tapSpeed is in seconds, compared against Time.time, and tapDist is in screen pixels.
        tapSpeed = 1f;
        tapDist = 30;
        tapStartFingerIds = new int[10];
        tapStartTimes = new float[10];
        tapStartPoss = new Vector2[10];
        tapUpdatePoss = new Vector2[10];
        for (int i = 0; i < tapStartFingerIds.Length; i++)
        {
            tapStartFingerIds[i] = -1;
        }
    }
    public static void OnUpdate()
    {
        for (int i = 0; i < Input.touchCount; i++)
        {
            Touch touch = UnityEngine.Input.GetTouch(i);
            if (touch.phase == TouchPhase.Began || touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary)
            {
                if (!ContainsFingerId(touch.fingerId))
                {
                    for (int j = 0; j < tapStartFingerIds.Length; j++)
                    {
                        if (tapStartFingerIds[j] < 0)
                        {
                            tapStartFingerIds[j] = touch.fingerId;
                            tapStartPoss[j] = touch.position;
                            tapStartTimes[j] = Time.time;
                            tapUpdatePoss[j] = touch.position;
                            break;
                        }
                    }
                }
            }
        }
        // Cleared every frame, so a tap is reported only in the frame its finger lifts, and only
        // the first qualifying slot that frame sets tapPos.
        isTaped = false;
        for (int j = 0; j < tapStartFingerIds.Length; j++)
        {
            if (tapStartFingerIds[j] < 0)
            {
                continue;
            }
            bool isHeld = false;
            for (int i = 0; i < Input.touchCount; i++)
            {
                Touch touch = UnityEngine.Input.GetTouch(i);
                if (touch.fingerId == tapStartFingerIds[j])
                {
                    tapUpdatePoss[j] = touch.position;
                    if (touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled)
                    {
                        isHeld = true;
                    }
                    break;
                }
            }
            // A tracked finger missing from the current touches also counts as lifted and frees
            // its slot.
            if (!isHeld)
            {
                // Example: down at (100,100) at time 2.0 and up at (110,120) at time 2.4 gives
                // distance about 22.4, under 30, and 2.4 is under 3.0, so it is a tap.
                if (!isTaped && Time.time < tapStartTimes[j] + tapSpeed && Vector2.Distance(tapStartPoss[j], tapUpdatePoss[j]) < tapDist)
                {
                    TapManager.tapPos = tapUpdatePoss[j];
                    TapManager.isTaped = true;
                }
                tapStartFingerIds[j] = -1;
            }
        }
    }
    static bool ContainsFingerId(int fid)
    {
        for (int i = 0; i < tapStartFingerIds.Length; i++)
        {
            if (tapStartFingerIds[i] == fid)
            {
                return true;
            }
        }
        return false;
    }
    public static bool GetTapPosition(out Vector2 pos)
    {
        if (CommonUtilBase.IsTouchDevice)
        {
            for (int i = 0; i < Input.touchCount; i++)
            {
                // The flag is returned only while some touch has phase Ended this frame.
                if (Input.GetTouch(i).phase == TouchPhase.Ended)
                {
                    pos = TapManager.tapPos;
                    return TapManager.isTaped;
                }
            }
            pos = Vector2.zero;
            return false;
        }
        else
        {
            if (Input.GetMouseButtonUp(0))
            {
                pos = Input.mousePosition;
                return true;
            }
            else
            {
                pos = Vector2.zero;
                return false;
            }
        }
    }
    /// <summary>
    /// Clears the pending tap and all tracked fingers; tapPos keeps its last value.
    /// </summary>
    public static void Reset()
    {
        TapManager.isTaped = false;
        for (int i = 0; i < tapStartFingerIds.Length; i++)
        {
            tapStartFingerIds[i] = -1;
        }
    }
    public static GameObject GetTapObject(float distance,Predicate<GameObject> dst)
    {
        Vector2 vec;
        if (GetTapPosition(out vec))
        {
            // RaycastAll returns hits in no guaranteed order, so the first match for dst need not
            // be the nearest.
            var rayTargets = Physics.RaycastAll(Camera.main.ScreenPointToRay(new Vector3(vec.x,vec.y,0)), distance);
            for (int i = 0; i < rayTargets.Length; i++) {
                var target = rayTargets[i];
                if (target.transform != null && dst(target.transform.gameObject))
                    return target.transform.gameObject;
            }
        }
        return null;
    }
}
