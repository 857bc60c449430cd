/*
 * Points the player camera at a target with fixed distance and rotation limits while enabled. On
 * disable it re-checks fixed camera mode for the current channel field and clears the event
 * target. A shared counter makes the first active instance save the camera distance, which is
 * reloaded once none remain.
 */
using UnityEngine;

public class CameraEffectAttach : MonoBehaviour
{
    private Transform _target;
    public Transform target
    {
        // Falls back to this object's own transform when no target was assigned.
        get
        {
            if (_target)
                return _target;
            else
                return transform;
        }
        set
        {
            _target = value;
        }
    }

    public float fixedDistance { get; set; }
    public float fixedRotateXMin { get; set; }
    public float fixedRotateXMax { get; set; }
    public float fixedDistanceMin { get; set; }
    public float fixedDistanceMax { get; set; }

    /// <summary>
    /// Counts live effects across all instances, so only the first saves the camera distance and
    /// only the last restores it. Incremented once per enable and decremented once per disable.
    /// </summary>
    static int effectAttachCounter = 0;
    /// <summary>
    /// Set in Awake so the OnEnable that follows does not count this instance twice, and cleared on
    /// disable so a later re-enable counts again.
    /// </summary>
    private bool _counted;
    void Awake()
    {
        if (effectAttachCounter == 0)
            PlayerCamera.inst.SaveCurrentDistance();

        effectAttachCounter++;
        _counted = true;
    }

    protected void OnEnable()
    {
        if (!_counted)
        {
            if (effectAttachCounter == 0)
                PlayerCamera.inst.SaveCurrentDistance();

            effectAttachCounter++;
            _counted = true;
        }
        PlayerCamera.inst.SetEventTarget(target);
        PlayerCamera.inst.SetFixedCameraData(fixedDistance, fixedRotateXMin, fixedRotateXMax, fixedDistanceMin, fixedDistanceMax);
    }

    protected void OnDisable()
    {
        if (_counted)
        {
            effectAttachCounter--;
            _counted = false;
        }
        PlayerCamera.inst.CheckFixedCameraMode(NetManager.inst.channelFieldNo);

        if (effectAttachCounter <= 0)
        {
            PlayerCamera.inst.LoadSavedDistance();
            // Clamped to zero so the next enable sees zero and saves the distance again.
            effectAttachCounter = 0;
        }

        PlayerCamera.inst.SetEventTarget(null);
    }
}
