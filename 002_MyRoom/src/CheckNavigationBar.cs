using System.Collections;
using UnityEngine;

public class CheckNavigationBar : MonoBehaviour {
	const int SYSTEM_UI_FLAG_VISIBLE = 0;
	const int SYSTEM_UI_FLAG_HIDE_NAVIGATION = 2;

#if UNITY_ANDROID
	void Start () {
		using(AndroidJavaClass unityActivity = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		using(AndroidJavaObject view = unityActivity.GetStatic<AndroidJavaObject>("currentActivity")) {
            view.Call("ChangeNavigationBarScreenMode");
		}
	}

    void OnChangeNavigationBar(string result) {
        int tempRefresh;

        bool didNum = int.TryParse (result, out tempRefresh);

        if (didNum == true) {
            if (tempRefresh == SYSTEM_UI_FLAG_HIDE_NAVIGATION) {
                int prefScreenSize = PlayerPrefs.GetInt (OptionGraphicSettingWindow.GRA_SCREEN_SIZE_PREFS_KEY, (int)ScreenResolution.GetDefaultScreenSizeType ());
                ScreenResolution.ScreenSizeType graScreenType = (ScreenResolution.ScreenSizeType)prefScreenSize;

                if (graScreenType != ScreenResolution.ScreenSizeType.MID)
                    /* Coroutine Task */ this.StartCoroutine(ChangeScreenSize());
            }
        }
    }
    
    IEnumerator ChangeScreenSize() {
		ScreenResolution.SetResolution (ScreenResolution.DeviceScreenHeight - 1);     // 다른 해상도의 전환 필요

		yield return null; // 한 프레임 쉼에도 터치 좌표값에 영향을 끼치기에 불가,

		ScreenResolution.SetResolution ((ScreenResolution.ScreenSizeType)PlayerPrefs.GetInt (OptionGraphicSettingWindow.GRA_SCREEN_SIZE_PREFS_KEY, (int)ScreenResolution.GetDefaultScreenSizeType ())); 
	}
#endif // UNITY_ANDROID
}
