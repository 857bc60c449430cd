using UnityEngine;
using System.Collections;

public class CheckAndroidPermission : MonoBehaviour, ICheckPermission
{
    public bool IsAllowed { get; private set; }

#if UNITY_ANDROID
    enum PROCESS_STATE
    {
        WAIT = -1,
        SUCCESS,
        FAILED,
        CLOSE_SETTINGS
    }

    PROCESS_STATE state = PROCESS_STATE.WAIT;

    IEnumerator Start()
    {
        yield return CheckStart();

        IsAllowed = true;
    }

    IEnumerator CheckStart()
    {
        using (AndroidJavaClass unityActivity = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            // checkRuntimePermission
            using (AndroidJavaObject curActivity = unityActivity.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                curActivity.CallStatic("checkRuntimePermission");
                using (AndroidJavaClass permissionManager = new AndroidJavaClass("kr.co.valdavio.PermissionManager"))
                {
                    yield return new WaitWhile(() => state == PROCESS_STATE.WAIT); // 기다림.

                    if (state == PROCESS_STATE.SUCCESS)
                    {
                        Debug.Log("I'm allowed!");
                    }
                    else if (state == PROCESS_STATE.FAILED)
                    {
                        Debug.Log("I'm denied!");

                        GameObject messageBox = GameObject.Find("MessageBoxT(Clone)");
                        if (messageBox == null)
                        {
                            var root = FindObjectOfType<UIRoot>();
                            if (root != null)
                            {
                                messageBox = NGUITools.AddChild(root.gameObject);
                                yield return StartCoroutine(CommonApiBase.MessageBoxTask(() => { }, string.Empty, string.Empty, false, messageBox));
                            }
                        }

                        curActivity.CallStatic("checkRuntimePermission");

                        GameObject messageBox2 = GameObject.Find("MessageBoxT(Clone)");
                        if (messageBox2 == null)
                        {
                            var root = FindObjectOfType<UIRoot>();
                            if (root != null)
                            {
                                messageBox2 = NGUITools.AddChild(root.gameObject);
                                yield return StartCoroutine(CommonApiBase.MessageBoxTask(() => { }, string.Empty, string.Empty, false, messageBox2));
                            }
                        }

                        Application.Quit(); // 종료시킴.
                    }
                }
            }
        }
    }
    void OnGranted(string message)
    {
        state = PROCESS_STATE.SUCCESS;
    }

    void OnDenied(string message)
    {
        state = PROCESS_STATE.FAILED;
    }

    void OnCloseSettings(string message)
    {
        state = PROCESS_STATE.CLOSE_SETTINGS;
    }
#endif
}
