/*
 * Sets up SmartBeat once at startup from a preferences asset in Resources. It then keeps its host
 * object alive across scene loads so that pause changes keep being forwarded. If the asset or a
 * matching entry is missing, SmartBeat stays uninitialized.
 */
using UnityEngine;

namespace SmartBeat
{
  public class SmartBeatBehaviour: MonoBehaviour
  {
    void Awake()
    {
      SmartBeatPreferences pref = Resources.Load("smartbeat_pref") as SmartBeatPreferences;
      if (pref == null) {
        return;
      }
      // Prefers the entry found with the build's debug flag and falls back to the one found with
      // false. On release builds both lookups ask the same question.
      SmartBeatPreference current = pref.Find(Application.platform, UnityEngine.Debug.isDebugBuild) ?? pref.Find(Application.platform, false);
      if (current == null) {
        return;
      }
      init(current);
      DontDestroyOnLoad (gameObject);
    }

    private void init(SmartBeatPreference pref) {
      SmartBeat.init(pref.apiKey, true, pref.SIGSEGVDetection);
      if (pref.screenshot) {
        SmartBeat.enableScreenshot();
      }
      if (pref.log) {
        SmartBeat.enableLog();
      }
      if (!string.IsNullOrEmpty(pref.debugLog)) {
        SmartBeat.enableDebugLog(pref.debugLog);
      }
      if (!string.IsNullOrEmpty(pref.logRedirect)) {
        SmartBeat.enableLogRedirect(pref.logRedirect);
      }
    }

    private void OnApplicationPause(bool pauseStatus) {
      SmartBeat.onPause(pauseStatus);
    }
  }
}
