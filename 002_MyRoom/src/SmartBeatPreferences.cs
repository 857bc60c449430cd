/*
 * Unity asset holding a list of settings entries, each keyed by runtime platform and a develop
 * flag. CreateDefault builds four entries covering iPhone and Android with the flag off and on.
 * The four convenience properties look entries up through Find, which gives the first match or
 * null.
 */
using System;
using UnityEngine;

public class SmartBeatPreferences : ScriptableObject
{
    [SerializeField]
    public SmartBeatPreference[] preferences;

    /// <summary>
    /// The new instance exists only in memory until something saves it as an asset.
    /// </summary>
    public static SmartBeatPreferences CreateDefault() {
        var defaultSetting = ScriptableObject.CreateInstance<SmartBeatPreferences>();

        defaultSetting.preferences = new SmartBeatPreference[4];

        defaultSetting.preferences[0] = new SmartBeatPreference();
        defaultSetting.preferences[0].platform = RuntimePlatform.IPhonePlayer;
        defaultSetting.preferences[0].isDevelop = false;
        defaultSetting.preferences[0].debugLog = "Garnorex_SDK_v2";

        defaultSetting.preferences[1] = new SmartBeatPreference();
        defaultSetting.preferences[1].platform = RuntimePlatform.IPhonePlayer;
        defaultSetting.preferences[1].isDevelop = true;
        defaultSetting.preferences[1].debugLog = "Garnorex_SDK_v2";

        defaultSetting.preferences[2] = new SmartBeatPreference();
        defaultSetting.preferences[2].platform = RuntimePlatform.Android;
        // Android entries leave debugLog at whatever SmartBeatPreference assigns by default.
        defaultSetting.preferences[2].isDevelop = false;

        defaultSetting.preferences[3] = new SmartBeatPreference();
        defaultSetting.preferences[3].platform = RuntimePlatform.Android;
        defaultSetting.preferences[3].isDevelop = true;

        return defaultSetting;
    }

    public SmartBeatPreference Find(RuntimePlatform platform, bool isDevelop)
    {
        // An asset whose array was never set yields null for every lookup rather than throwing.
        if (this.preferences == null) {
            return null;
        }
        // Only the first matching entry is returned, so later duplicates with the same platform
        // and flag are ignored; null when none match.
        return Array.Find<SmartBeatPreference>(preferences, item => item.platform == platform && item.isDevelop == isDevelop);
    }

    /// <summary>
    /// Each of these getters runs a fresh linear search on every access.
    /// </summary>
    public SmartBeatPreference iOSPublish
    {
        get {
            return this.Find (RuntimePlatform.IPhonePlayer, false);
        }
    }

    public SmartBeatPreference iOSDevelop
    {
        get {
            return this.Find (RuntimePlatform.IPhonePlayer, true);
        }
    }

    public SmartBeatPreference androidPublish
    {
        get {
            return this.Find (RuntimePlatform.Android, false);
        }
    }

    public SmartBeatPreference androidDevelop
    {
        get {
            return this.Find (RuntimePlatform.Android, true);
        }
    }
}
