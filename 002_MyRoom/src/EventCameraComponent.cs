/*
 * Drives a secondary camera for a timed or externally ended event, layering it over the scene and
 * optionally zooming its field of view and shaking its rotation. Setting eventStart (or calling
 * EventStart) records the start time, lifts the camera above the others and pushes the UI camera
 * above it. FixedUpdate then advances the zoom and shake state in fixed steps and calls EventEnd
 * once eventPlayTime has passed in Time mode. LateUpdate applies the shake offsets computed in
 * FixedUpdate to the transform each frame. In Notice mode the event runs until EventEnd is called
 * from outside.
 */
using UnityEngine;

public class EventCameraComponent : MonoBehaviour
{
    public enum ZoomType
    {
        Not,
        ZoomOut,
        ZoomIn,
    }

    public enum PlayType
    {
        Time,
        Notice,
    }

    public ZoomType zoomType;
    public PlayType playType;
    /// <summary>
    /// One-shot trigger: the next FixedUpdate clears it and calls EventStart.
    /// </summary>
    public bool eventStart;
    public bool isEventEndedDestroy;
    /// <summary>
    /// Length of the event in seconds; only checked when playType is Time.
    /// </summary>
    public float eventPlayTime = 10f;
    
    // ズームアップ＆ダウン.
    private bool isEventing;
    private Camera eventCamera;
    private float eventStartTime;
    public float zoomStartTime;
    public float zoomTime;               // ズームアップ＆ダウンにかかる全時間.
    public float zoomOutMax;             // 0～zoomOutMaxで変動する数値.0が標準値.
    public float zoomInMax;              // 0～zoomInMaxで変動する数値.0が標準値.

    /// <summary>
    /// Field-of-view change applied on each fixed step while zooming.
    /// </summary>
    private float zoomDir;
    private float numZoomValue;
    private float zoomEndTime;
    private bool isZooming;
    private bool isZoomSetEnd;
    private float zoomDefaultValue;

    // カメラを揺らす.
    public bool isCameraShake;
    public float shakeStartTime;
    public float shakeVerticalAmp = 0.05f;
    public float shakeVerticalInterval = 0.04f;
    public float shakeHorizontalAmp = 0.15f;
    public float shakeHorizontalInterval = 0.05f;
    public float shakingTime = 8f;
    private float shakeEndTime;
    private float shakeVerticalDir;
    private float shakeHorizontalDir;
    private float shakeVerticalVal;
    private float shakeHorizontalVal;
    private bool isShaking;
    private bool isShakeSetEnd;
    /// <summary>
    /// Position captured in Awake; while shaking, the camera is pinned back to it every frame.
    /// </summary>
    private Vector3 camLookAt;
    /// <summary>
    /// Rotation from before the last shake offset, restored at the start of the next LateUpdate.
    /// </summary>
    private Quaternion frameEndQuat;
    private bool enableFrameEndQuat;

    private float moveDelay = 10f;

    private float uiCameraBeforeDepth;

    // Use this for initialization
    void Awake()
    {
        // Default
        eventCamera = GetComponent<Camera>();
        // The event camera is expected to sit on the same GameObject as this component.
        camLookAt = transform.position;
        eventCamera.depth = -10;
        // Baseline field of view that EventStart restores and the zoom limits are measured from.
        zoomDefaultValue = eventCamera.fieldOfView;

        // Renders only the ground, background and moving-floor layers.
        eventCamera.cullingMask = 1 << TorrelixLayerMask.inst.GROUND
                                | 1 << TorrelixLayerMask.inst.BACKGROUND
                                | 1 << TorrelixLayerMask.inst.MOVE_FLOOR;
        // Stays off until EventStart enables it.
        eventCamera.enabled = false;
    }

    void LateUpdate()
    {
        if (eventCamera == null)
        {
            return;
        }

        // カメラ振動.
        if (isCameraShake)
        {
            // Undo last frame's offset first so the shake rotations never build up on each other.
            if (enableFrameEndQuat)
            {
                transform.rotation = frameEndQuat;
            }

            if (isShaking)
            {
                // Saved before Rotate, so this holds the unshaken rotation.
                frameEndQuat = transform.rotation;

                // カメラを揺らす.
                transform.Rotate(shakeVerticalVal, shakeHorizontalVal, 0f);
                transform.position = camLookAt;
            }
            // Staying true for one frame after shaking stops lets the final offset still be
            // undone.
            enableFrameEndQuat = isShaking;
        }
    }

    void FixedUpdate()
    {
        if (eventStart)
        {
            eventStart = false;
            EventStart();
        }

        if (isEventing)
        {
            // ズームアップ＆ダウン.
            if (playType == PlayType.Notice || Time.fixedTime < eventStartTime + eventPlayTime)
            {
                CameraZoomExec();

                // カメラ振動.
                if (isCameraShake)
                {
                    CameraShakeExec();
                }
            }
            else
            {
                EventEnd();
            }
        }
    }

    private void CameraZoomExec()
    {
        if (zoomType != ZoomType.Not)
        {
            if (!isZoomSetEnd)
            {
                if (Time.fixedTime >= eventStartTime + zoomStartTime)
                {
                    if (zoomType == ZoomType.ZoomOut)
                    {
                        zoomEndTime = Time.fixedTime + zoomTime;
                        numZoomValue = eventCamera.fieldOfView;
                        // Spreads zoomOutMax over the fixed steps in zoomTime; for example 10
                        // degrees over 1 s at a 0.02 s step gives 50 steps of 0.2.
                        zoomDir = zoomOutMax / (zoomTime / Time.fixedDeltaTime);
                        isZooming = true;
                        isZoomSetEnd = true;
                    }
                    else if (zoomType == ZoomType.ZoomIn)
                    {
                        zoomEndTime = Time.fixedTime + zoomTime;
                        numZoomValue = eventCamera.fieldOfView;
                        zoomDir = zoomInMax / (zoomTime / Time.fixedDeltaTime);
                        isZooming = true;
                        isZoomSetEnd = true;
                    }
                }
            }

            if (isZooming)
            {
                if (zoomType == ZoomType.ZoomOut)
                {
                    // Grows the field of view until it reaches the default plus zoomOutMax; the
                    // zoom-in branch below shrinks it toward the default minus zoomInMax.
                    if (numZoomValue < this.zoomDefaultValue + zoomOutMax)
                    {
                        numZoomValue += zoomDir;
                    }
                }
                else if (zoomType == ZoomType.ZoomIn)
                {
                    if (numZoomValue > this.zoomDefaultValue - zoomInMax)
                    {
                        numZoomValue -= zoomDir;
                    }
                }
                eventCamera.fieldOfView = numZoomValue;

                // Zooming ends at zoomEndTime even if the limit has not been reached, which leaves
                // the field of view where it stopped.
                if (Time.fixedTime >= zoomEndTime)
                {
                    isZooming = false;
                }
            }
        }
    }

    private void CameraShakeExec()
    {
        if (!isShakeSetEnd)
        {
            if (Time.fixedTime >= eventStartTime + shakeStartTime)
            {
                // Per-step increments; with the defaults and a 0.02 s step, vertical is 0.05 /
                // (0.04 / 0.02) = 0.025 degrees.
                shakeVerticalDir = shakeVerticalAmp / (shakeVerticalInterval / Time.fixedDeltaTime);
                shakeHorizontalDir = shakeHorizontalAmp / (shakeHorizontalInterval / Time.fixedDeltaTime);
                isShaking = true;
                shakeEndTime = Time.fixedTime + shakingTime;
                shakeVerticalVal = 0;
                shakeHorizontalVal = 0;
                isShakeSetEnd = true;
            }
        }

        if (!isCameraShake)
        {
            return;
        }

        if (isShaking)
        {
            shakeVerticalVal += shakeVerticalDir;
            // Once the value reaches or passes ±amplitude the direction flips, so it swings back
            // and forth between the limits.
            if (shakeVerticalVal < shakeVerticalAmp && shakeVerticalVal > -shakeVerticalAmp)
            {
            }
            else
            {
                shakeVerticalDir = -shakeVerticalDir;
            }
            shakeHorizontalVal += shakeHorizontalDir;
            if (shakeHorizontalVal < shakeHorizontalAmp && shakeHorizontalVal > -shakeHorizontalAmp)
            {
            }
            else
            {
                shakeHorizontalDir = -shakeHorizontalDir;
            }
            // After shakingTime the offsets return to zero, and LateUpdate stops rotating.
            if (Time.fixedTime < shakeEndTime)
            {
            }
            else
            {
                isShaking = false;
                shakeVerticalVal = 0;
                shakeHorizontalVal = 0;
            }
        }
    }

    public bool IsEventing()
    {
        return this.isEventing;
    }

    public void EventStart()
    {
        eventStartTime = Time.fixedTime;
        isZoomSetEnd = false;
        isZooming = false;
        isShakeSetEnd = false;
        isShaking = false;
        eventCamera.fieldOfView = zoomDefaultValue;

        // UI下にならないようにCameraのdepthをずらす.
        float depth = 0;
        // With a main camera the event camera goes one above it; otherwise it goes one above the
        // highest non-GameCamera depth found, starting from 0.
        if (Camera.main != null)
        {
            depth = Camera.main.depth;
            eventCamera.depth = depth + 1;
        }
        else
        {
            Camera[] camArr = Camera.allCameras;
            for (int i = 0; i < camArr.Length; i++)
            {
                var cam = camArr[i];

                // Negative depths never replace the starting 0, so the result is at least 1.
                if (depth < cam.depth && cam.tag != "GameCamera")
                {
                    depth = cam.depth;
                }
            }
        }
        eventCamera.depth = depth + 1;
        // Clears only the depth buffer, so this camera draws on top of what lower cameras have
        // rendered.
        eventCamera.clearFlags = CameraClearFlags.Depth;

        var uiCamera = GameObject.Find(GameConstants.UI_ROOT_PATH).GetComponent<Camera>();
        if (uiCamera != null)
        {
            uiCameraBeforeDepth = uiCamera.depth;
            // The UI camera's previous depth is saved for EventEnd, and it is raised only when it
            // would otherwise sit at or below the event camera.
            if (uiCamera.depth <= eventCamera.depth)
            {
                uiCamera.depth = eventCamera.depth + 1;
            }
        }

        this.isEventing = true;
        eventCamera.enabled = true;
    }

    public void EventEnd()
    {
        // Drops the event camera below the others; its enabled flag is left unchanged.
        eventCamera.depth = -5;
        
        var uiCamera = GameObject.Find(GameConstants.UI_ROOT_PATH).GetComponent<Camera>();
        if (uiCamera != null)
        {
            uiCamera.depth = uiCameraBeforeDepth;
        }

        this.isEventing = false;
        if (isEventEndedDestroy)
        {
            // The object is removed at once, including the camera, so nothing should touch this
            // component after EventEnd in this case.
            DestroyImmediate(this.gameObject);
        }
    }
}
