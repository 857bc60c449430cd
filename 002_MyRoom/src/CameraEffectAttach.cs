using UnityEngine;

public class CameraEffectAttach : MonoBehaviour
{
    private Transform _target;
    public Transform target
    {
        get
        {
            // Falls back to this object's own transform when no target is assigned.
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
    /// only the last restores it. Incremented in Awake but decremented in every OnDisable.
    /// </summary>
    static int effectAttachCounter = 0;
    void Awake()
    {
        if (effectAttachCounter == 0)
            PlayerCamera.inst.SaveCurrentDistance();

        effectAttachCounter++;
    }

    protected void OnEnable()
    {
        PlayerCamera.inst.SetEventTarget(target);
        PlayerCamera.inst.SetFixedCameraData(fixedDistance, fixedRotateXMin, fixedRotateXMax, fixedDistanceMin, fixedDistanceMax);
    }

    protected void OnDisable()
    {
        effectAttachCounter--;
        PlayerCamera.inst.CheckFixedCameraMode(NetManager.inst.channelFieldNo);

        // Clamped back to zero so a count that went negative cannot block the next save.
        if (effectAttachCounter <= 0)
        {
            PlayerCamera.inst.LoadSavedDistance();
            effectAttachCounter = 0;
        }

        // Always cleared, even while other effects are still counted.
        PlayerCamera.inst.SetEventTarget(null);
    }
}
