/*
 * Sets the quality level to one of two serialized indices, low on Awake, then overrides shadow
 * distance; subclasses may override the values and apply step.
 */
using UnityEngine;

public class ShadowSetting : MonoBehaviour
{
    [SerializeField] private int _lowQualitySetting;
    [SerializeField] private int _highQualitySetting;
    [SerializeField] private int _distance;
    protected virtual int lowQualitySetting { get { return _lowQualitySetting; } }
    protected virtual int highQualitySetting { get { return _highQualitySetting; } }
    protected virtual int distance { get { return _distance; } }
    protected virtual void Awake()
    {
        ApplySetting(false);
    }

    public virtual void ApplySetting(bool isHeightSetting)
    {
        QualitySettings.SetQualityLevel((isHeightSetting ? highQualitySetting : lowQualitySetting));
        // Assigned after SetQualityLevel, since changing level loads that level's own shadow
        // distance.
        QualitySettings.shadowDistance = distance;
    }
}
