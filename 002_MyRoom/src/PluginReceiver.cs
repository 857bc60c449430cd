/*
 * Keeps one persistent GameObject carrying this component, created on demand by Create, to receive
 * string callbacks by method name. It forwards a sign-in result and switches screen auto-rotation
 * on or off.
 */
using UnityEngine;
using System;

public class PluginReceiver : MonoBehaviour
{
    //シングルトン.
    static PluginReceiver inst = null;

    public PluginReceiver()
    {
		
    }

    public static PluginReceiver Create()
    {
        if (inst == null)
        {
            var go = new GameObject("PluginReceiver", typeof(PluginReceiver));
            // Keeps the receiver alive across scene loads, so callbacks still find it after a
            // scene change.
            DontDestroyOnLoad(go);
            inst = go.GetComponent<PluginReceiver>();
        }
        return inst;
    }

    /// <summary>
    /// Googlelogin処理の返り値
    /// </summary>
    /// <param name="result"></param>
    public void GooglePlusSignInListener(string result)
    {
        // Convert.ToBoolean accepts "True" or "False" in any case and throws FormatException for
        // any other text.
        GooglePlayGameServicesUtil.GooglePlusSignInListener(System.Convert.ToBoolean(result));
    }

    /// <summary>
    /// ScreenRotation機能をON/OFFするやつ
    /// </summary>
    /// <param name="message"></param>
    private void SetScreenRotation(string message)
    {
        if (GameSystem.inst != null && GameSystem.inst.portraitMode)
        {
            return;
        }

        int boolparam = 1;
        // On a parse failure, TryParse overwrites boolparam with 0, so unreadable text locks
        // landscape. Only a message that parses to 1 enables auto-rotation.
        int.TryParse(message, out boolparam);
        if (boolparam == 1)
        {
            Screen.orientation = ScreenOrientation.AutoRotation;
        }else{
            Screen.orientation = ScreenOrientation.LandscapeLeft;
        }
    }
    
}
