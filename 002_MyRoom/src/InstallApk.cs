/*
 * Downloads a new application package into the temporary cache and installs it through an Android
 * Java class when the application quits. startVersionUp clears any earlier file, then steps the
 * download iterator and passes its float progress values up to the caller's coroutine. It stores
 * the path in m_apkFileName only if the file exists afterwards; otherwise it quits at once.
 * OnApplicationQuit installs only when that field is set, so installation needs a completed
 * download.
 */
using System.Collections;
using System.IO;
using UnityEngine;

public class InstallApk : MonoBehaviour
{
    /// <summary>
    /// Stays null until a download has been saved; OnApplicationQuit checks it before installing.
    /// </summary>
    private string m_apkFileName = null;

    public IEnumerator startVersionUp(string newApkUrl)
    {
        var apkTempFilePath = getTemporaryApkFileName();
        clearTemporaryFile();

        {
            var it = downloadBin(newApkUrl, apkTempFilePath);
            while (it.MoveNext())
                yield return (float)it.Current;
        }

        // A missing file means every attempt failed, or the write threw and the partial file was
        // deleted.
        if (File.Exists(apkTempFilePath) == false)
        {
            Application.Quit();
            yield break;
        }

        m_apkFileName = apkTempFilePath;
    }

    public static void clearTemporaryFile()
    {
        try
        {
            File.Delete(getTemporaryApkFileName());
        }
        catch
        {
        }
    }
    
    private static string getTemporaryApkFileName()
    {
        return Application.temporaryCachePath + "/" + "newver.jpg";
    }

    private void OnApplicationQuit()
    {
        if (m_apkFileName != null)
        {
            updateApk(m_apkFileName);
        }
    }

    private static IEnumerator downloadBin(string srcUrl, string dstFilePath)
    {
        float timer = 0f;
        yield return timer;

        // The loop runs while retry is under 3. Success or a failed write adds 200, a non-404 HTTP
        // error adds 1, and any other error adds 100. For example, two HTTP errors and then a
        // success give 1, 2 and 202.
        int retry = 0;
        while (retry < 3)
        {
            var www = new WWW(srcUrl);

            while (!www.isDone && www.error == null)
            {
                timer = www.progress;
                yield return timer;
            }

            timer = www.progress;
            yield return timer;

            if (www.error == null)
            {
                try
                {
                    File.WriteAllBytes(dstFilePath, www.bytes);
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                    try
                    {
                        File.Delete(dstFilePath);
                    }
                    catch
                    {
                    }
                }
                retry += 200;
            }
            else if (CommonUtilBase.WwwHasHttpErrorWithout404(www))
            {
                retry += 1;
            }
            else
            {
                retry += 100;
            }

            // Each attempt's request is disposed before the next one starts.
            www.Dispose();
        }
    }
    

    private void updateApk(string apkFilePath)
    {
        var unityPlayer = new AndroidJavaClass("com.torrelix.Unity.AppInstaller");
        unityPlayer.CallStatic("install", "file://" + apkFilePath);
    }
}
