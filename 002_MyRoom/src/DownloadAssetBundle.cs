using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class DownloadAssetBundle : MonoBehaviour
{
    /// <summary>Set once the first login's assets were loaded on this device.</summary>
    private const string FIRST_LOGIN_PREFS_KEY = "FirstLoginLoad";

    private string pathDownloadFailed;
    private bool isFirstLoginLoad;
    private int currentProgressForLogin;
    private bool isDoneForLogin;
    private bool isDoneForAll;

    public string PathDownloadFailed { get { return pathDownloadFailed; } }
    public bool IsDoneLoadSysmotion { get; private set; }
    public bool IsFirstLoginLoad { get { return isFirstLoginLoad; } }
    public int CurrentProgressForLogin { get { return currentProgressForLogin; } }
    public bool IsDoneForLogin { get { return isDoneForLogin; } }
    public bool IsDoneForAll { get { return isDoneForAll; } }

    private void Awake()
    {
        // A missing key reads as 0, which means this is the first login on this device.
        isFirstLoginLoad = (PlayerPrefs.GetInt(FIRST_LOGIN_PREFS_KEY, 0) == 0);
    }

	IEnumerator Start ()
    {
        // Run the whole load inside Start so callers can poll the IsDone flags while it proceeds.
        yield return StartDownloadAssetBundle();
	}

    IEnumerator StartDownloadAssetBundle()
    {
        // The system motions that the first login needs are loaded here, each file once; the
        // progress runs from 0 to 100 over them. The scene holds the bundle manager from the first
        // frame (the atlas loader loads through it); it has the resource server's address once
        // InitGameSystem has set it up, after the master data that names the motions is loaded.
        yield return new WaitWhile(() => AssetBundleManager.inst == null || AssetBundleManager.inst.getBaseUrl() == null);
        SysmotionElement[] motionElements = GlobalResources.GLOBAL_RESOURCES.sysMotionData.GetFirstLoadMotionElements();
        List<string> motionPaths = new List<string>();
        foreach (SysmotionElement element in motionElements)
        {
            if (element != null && !string.IsNullOrEmpty(element.file_path) && !motionPaths.Contains(element.file_path))
            {
                motionPaths.Add(element.file_path);
            }
        }

        yield return GlobalResourceLoader.LoadSysmotions(motionPaths.ToArray(), progress => currentProgressForLogin = (int)(progress * 100), false);

        // Only the last failure is kept; callers see that one through PathDownloadFailed.
        pathDownloadFailed = GlobalResourceLoader.pathDownloadFailure;
        currentProgressForLogin = 100;
        IsDoneLoadSysmotion = true;

        // ファーストログインフラグを降ろす
        if (isFirstLoginLoad)
        {
            PlayerPrefs.SetInt(FIRST_LOGIN_PREFS_KEY, 1);
            PlayerPrefs.Save();
        }

        // Both flags are raised together at the very end. Nothing signals partial completion, so
        // failures are visible only through PathDownloadFailed.
        isDoneForLogin = true;
        isDoneForAll = true;
    }
}
