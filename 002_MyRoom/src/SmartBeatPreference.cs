/*
 * Holds one platform's SmartBeat settings in serializable fields that Unity can store in an asset.
 * The behaviour reads the API key and the feature flags from it, and an empty debugLog or
 * logRedirect leaves that feature off.
 */
using System;
using UnityEngine;

[Serializable]
public class SmartBeatPreference
{
    [SerializeField]
    new public bool isDevelop = false;
    [SerializeField]
    new public bool screenshot = false;
    [SerializeField]
    new public bool log = false;
    [SerializeField]
    new public bool SIGSEGVDetection = false;
    [SerializeField]
    new public RuntimePlatform platform = RuntimePlatform.IPhonePlayer;
    [SerializeField]
    new public bool showSetting = true;
    [SerializeField]
    new public string apiKey = "";
    [SerializeField]
    new public string debugLog = "";
    [SerializeField]
    new public string logRedirect = "";
}
