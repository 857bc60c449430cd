/*
 * Captures the screen at the end of a frame, saves it as a PNG in a subfolder of
 * persistentDataPath with a date and sequence number in its name, and asks the Android media
 * scanner to index it. The result goes to a callback as success plus file name. Create adds the
 * component to a new GameObject, the write-only setters configure it, and StartScreenshot runs the
 * capture coroutine.
 */
using UnityEngine;
using System.IO;
using System.Collections;
using System;

public class ScreenshotAndroid : Screenshot {
	private string m_save_directory = "Camera";
	/// <summary>
	/// With date text D and number 2 this format yields System_D_2.png.
	/// </summary>
	private string m_file_name_format = "System_{0}_{1}.png";	// {0}は年月日 {1}は連番

	private bool m_play_shutter_sound = true;               // シャッター音を出すか.

	public ScreenshotAndroid()
	{
	}

    public static ScreenshotAndroid Create()
    {
        var go = new GameObject("ScreenShot");
        return go.AddComponent<ScreenshotAndroid>();
    }

	public string save_directory
	{
		set { this.m_save_directory = value; }
	}

	public string file_name_format
	{
		set { this.m_file_name_format = value; }
	}

	public bool play_shutter_sound
	{
		set { this.m_play_shutter_sound = value; }
	}

    public override Coroutine StartScreenshot(Action<bool, string> dst)
    {
        return CommonUtilBase.StartCoroutine(ScreenshotTask(dst));
    }

	public IEnumerator ScreenshotTask(Action<bool,string> dst )
	{
		// Waiting for the end of the frame lets ReadPixels read the finished frame.
		yield return new WaitForEndOfFrame();	// Screen.widthで端末の横解像度が取得できる
		string base_path = Application.persistentDataPath;

		base_path = base_path + "/" + this.m_save_directory;
		if( !Directory.Exists( base_path ) )
		{
			Directory.CreateDirectory( base_path );
		}
		string file_date	= DateTime.Now.ToString("yyyyMMdd");
		int file_number	= 0;
		string file_name    = string.Format(this.m_file_name_format, file_date, file_number);
		string path = base_path + "/" + file_name;
		// Numbers are tried from 0 upward; if _0 and _1 already exist for today, _2 is used.
		while (System.IO.File.Exists(path))
		{
			++file_number;
			file_name   = string.Format(this.m_file_name_format, file_date, file_number);
			path        = base_path + "/" + file_name;
		}
		
		// RGB24 keeps no alpha, and the texture is destroyed once its PNG bytes exist.
		Texture2D	texture	= new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
		texture.ReadPixels(new Rect(0.0f,0.0f, Screen.width, Screen.height), 0, 0, true);		// 画面開いてる時の遅延が気になる場合はImage使って非同期で取得する.
		byte[]	bytes	= texture.EncodeToPNG();
		UnityEngine.Object.Destroy(texture);
		try
		{
			System.IO.File.WriteAllBytes(path, bytes);

			// メディアにスキャン
			// ※EXTERNAL_CONTENT_URIにMediaScannerの形式でパスを書き込むことで
			// 他アプリからも検出するようになる.
			if (this.m_play_shutter_sound) {
                // The sound plays only after the write succeeds; a Java error here reaches the
                // catch and reports failure even though the file exists.
                using (var entity = new AndroidJavaObject("jp.norvario.stgmar.ShutterSoundCallback")) {
                    int STREAM_SYSTEM = entity.GetStatic<int>("STREAM_SYSTEM");
                    entity.Call("play", STREAM_SYSTEM);
                }
            }
            using (var classMediaScanner = new AndroidJavaClass("android.media.MediaScannerConnection"))
            using (var classUnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (AndroidJavaObject currentActivity = classUnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
            using (AndroidJavaObject context = currentActivity.Call<AndroidJavaObject>("getApplicationContext"))
            {
                // The scanned path is the same path the file was written to under the
                // persistentDataPath folder.
                string savePath = path;
                // The MIME type goes with the path so the scanner indexes it as an image; no
                // completion listener is passed.
                classMediaScanner.CallStatic("scanFile", context, new string[] { savePath }, new string[] { "image/png" }, null);
            }
        }
		catch (System.Exception)
		{
			// Error.
			dst(false, "");
			yield break;
		}   
			
		// Only the file name is reported, not the full path.
		dst(true, file_name);
		yield break;
	}
}
