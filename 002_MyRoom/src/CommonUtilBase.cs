/*
 * Gathers static helpers on one MonoBehaviour type. A runner object is created lazily and kept
 * across scene loads so coroutines can be started from static code. PostJSON sorts a request's
 * outcome into timeout, error or parsed reply, using HasTimeoutError for the first case. The
 * connecting-dialog methods share ConnectingDialogBase.Inst, and a delete counter lets a delayed
 * create find out that a delete happened while it waited. The rest are independent helpers:
 * switching a hierarchy's activation, renderers, colliders and animations, UNIX time conversion,
 * locale and input checks, XML and binary file storage, and distance tests.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

/// <summary>
/// 共通処理の基底. コルーチンの実行、通信中ダイアログ、表示の一括切り替え、時刻や文字列の変換.
/// </summary>
public partial class CommonUtilBase : MonoBehaviour
{
	/// <summary>通信中ダイアログのプレハブ.</summary>
	public const string CONNECT_DIALOG_PATH = "UI/ConnectDialog";
	/// <summary>公式 PvP の予選の日付の書式 (後ろに開始・終了時刻が続く).</summary>
	public const string TIME_CALENDAR_FORMAT_OFFICIALPV = "yyyy/MM/dd ";

	/// <summary>
	/// Created on the first StartCoroutine call; if Unity destroys it, the null check on the next
	/// call builds a new one.
	/// </summary>
	private static CommonUtilBase s_Runner;

	/// <summary>どこからでもコルーチンを回せるよう、常駐するオブジェクトで実行する.</summary>
	public static new Coroutine StartCoroutine(IEnumerator routine)
	{
		if (s_Runner == null)
		{
			var obj = new GameObject("CommonUtilCoroutineRunner");
			// Keeps the runner, and so every coroutine it runs, alive when a scene is replaced.
			DontDestroyOnLoad(obj);
			s_Runner = obj.AddComponent<CommonUtilBase>();
		}
		// The cast reaches MonoBehaviour's instance StartCoroutine, which this static method hides
		// with new.
		return ((MonoBehaviour)s_Runner).StartCoroutine(routine);
	}

	/// <summary>
	/// JSON を POST し、(タイムアウトしたか, エラー文, 応答の JSON) を返す.
	/// タイムアウトはエラー文なし、その他の失敗はエラー文ありで、どちらも JSON は null.
	/// </summary>
	public static IEnumerator PostJSON(string url, JSONObject param, Action<bool, string, JSONObject> dst)
	{
		var headers = new System.Collections.Generic.Dictionary<string, string>();
		headers["Content-Type"] = "application/json";
		// Passing a body makes WWW send a POST; the body is the JSON text in UTF-8, and the header
		// marks it as JSON.
		WWW www = new WWW(url, System.Text.Encoding.UTF8.GetBytes(param.ToString()), headers);
		yield return www;
		string error = www.error;
		// Timeout is tested first because its error text is not empty and would otherwise be
		// reported as a plain error.
		if (HasTimeoutError(error))
		{
			dst(true, null, null);
		}
		else if (!string.IsNullOrEmpty(error))
		{
			dst(false, error, null);
		}
		else
		{
			// The reply is parsed only when the error text is null or empty.
			dst(false, null, new JSONObject(www.text));
		}
		// Reached after dst has been called in whichever branch ran.
		www.Dispose();
	}

	/// <summary>公開版のプレイヤーか. 開発サーバーにつないでいるときは起動時の Web API を使わない.</summary>
	public static bool IsPubPlayer
	{
		get { return !GameSystemBase.isDevelopServer; }
	}

	/// <summary>通信中ダイアログを出す. 出ていれば何もしない.</summary>
	public static void CreateConnectDialog()
	{
		// Inst being set means a dialog is shown, so repeated calls add nothing.
		if (ConnectingDialogBase.Inst != null)
		{
			return;
		}
		var obj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, CONNECT_DIALOG_PATH);
		var dialog = obj.GetComponent<ConnectingDialogBase>();
		if (dialog == null)
		{
			// Added when the prefab lacks one, so Inst and SetModal always have a component to
			// work on.
			dialog = obj.AddComponent<ConnectingDialogBase>();
		}
		// DeleteConnectDialog and ConnectingDialogBase.IsExist read this reference later.
		ConnectingDialogBase.Inst = dialog;
		dialog.SetModal();
	}

	/// <summary>
	/// Counts DeleteConnectDialog calls; the delayed CreateConnectDialog compares it before and
	/// after its wait.
	/// </summary>
	private static int s_ConnectDialogDeleteCount;

	/// <summary>通信中ダイアログを delay 秒後に出す. それまでに消されていれば出さない.</summary>
	public static IEnumerator CreateConnectDialog(float delay)
	{
		// Example: the count is 3 when the wait starts; a delete during the wait makes it 4, so
		// nothing is shown. With no delete it stays 3 and CreateConnectDialog runs, which still
		// does nothing if a dialog already exists.
		int deleteCount = s_ConnectDialogDeleteCount;
		yield return new WaitForSeconds(delay);
		if (deleteCount == s_ConnectDialogDeleteCount)
		{
			CreateConnectDialog();
		}
	}

	/// <summary>通信中ダイアログを消す.</summary>
	public static void DeleteConnectDialog()
	{
		// Incremented even when no dialog is shown, so a delete before a delayed create's time is
		// up still cancels it.
		s_ConnectDialogDeleteCount++;
		if (ConnectingDialogBase.Inst != null)
		{
			// Destroy clears Inst as well as removing the object.
			ConnectingDialogBase.Inst.Destroy();
		}
	}

	/// <summary>obj とその子孫すべての表示を切り替える.</summary>
	public static void SetActiveRecursively(GameObject obj, bool active)
	{
		if (obj == null)
		{
			return;
		}
		obj.SetActive(active);
		// obj is set first, then each child sets itself and recurses again, so the whole tree gets
		// the same state, including objects below inactive parents.
		SetChildActiveRecursively(obj, active);
	}

	/// <summary>obj の子孫すべての表示を切り替える. obj 自身はそのまま.</summary>
	public static void SetChildActiveRecursively(GameObject obj, bool active)
	{
		if (obj == null)
		{
			return;
		}
		// Enumerating a Transform yields direct children only; depth comes from the mutual
		// recursion with SetActiveRecursively.
		foreach (Transform child in obj.transform)
		{
			SetActiveRecursively(child.gameObject, active);
		}
	}

	/// <summary>シーンから T を一つ探す.</summary>
	public static T FindUnityComponent<T>() where T : UnityEngine.Object
	{
		// Null when no active object of type T exists; with several, which one is returned is not
		// specified.
		return (T)FindObjectOfType(typeof(T));
	}

	/// <summary>UNIX 時刻(秒)を UTC の日時に.</summary>
	public static DateTime UnixTimeStampToDateTime(double unixTimeStamp)
	{
		// DateTime.UnixEpoch has Kind Utc, so the result does too; 86400 gives exactly one day
		// after the epoch.
		return DateTime.UnixEpoch.AddSeconds(unixTimeStamp);
	}

	/// <summary>UNIX 時刻(ミリ秒)を UTC の日時に.</summary>
	public static DateTime UnixTimeStampToDateTime_msec(long unixTimeStampMsec)
	{
		// 1500 adds one and a half seconds to the epoch.
		return DateTime.UnixEpoch.AddMilliseconds(unixTimeStampMsec);
	}

	/// <summary>UTC の日時を端末の地域の日時に.</summary>
	public static DateTime GetTimeOnLocale(DateTime utc)
	{
		// Whatever Kind the input has, SpecifyKind makes it count as UTC, so it is always shifted
		// by the device's offset.
		return DateTime.SpecifyKind(utc, DateTimeKind.Utc).ToLocalTime();
	}

	/// <summary>端末の言語がカンマ区切りの許可リストにあるか. 空のリストはすべて許可.</summary>
	public static bool CheckPermitLocale(string permitLangCSV)
	{
		if (string.IsNullOrEmpty(permitLangCSV))
		{
			return true;
		}
		// Two-letter ISO codes such as "ja" or "en"; entries are trimmed and compared ignoring
		// case, so the list "JA, en" permits both.
		string code = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
		foreach (var lang in permitLangCSV.Split(','))
		{
			if (string.Equals(lang.Trim(), code, StringComparison.OrdinalIgnoreCase))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>入力文字列を数にし、min..max に収める. 数でなければ min.</summary>
	public static int StringToInt(int min, int max, string text)
	{
		int value;
		if (!int.TryParse(text, out value))
		{
			return min;
		}
		// Example with min 1, max 99: "150" gives 99, "-5" gives 1, and "abc" or a number beyond
		// int range fails TryParse and gives 1.
		return Math.Min(Math.Max(value, min), max);
	}

	/// <summary>タッチで操作する端末かどうか.</summary>
	public static bool IsTouchDevice
	{
		get { return Input.touchSupported; }
	}

	/// <summary>表示・送信できない文字(制御文字、フォントに無い絵文字等のサロゲート)を取り除く. 改行も除く.</summary>
	public static string ReplaceInvalidChars(string text)
	{
		return RemoveInvalidChars(text, false);
	}

	/// <summary>ReplaceInvalidChars と同じだが改行は残す.</summary>
	public static string ReplaceInvalidChars_ExcNewLine(string text)
	{
		return RemoveInvalidChars(text, true);
	}

	/// <summary>
	/// A character is kept when it is neither a control character nor half of a surrogate pair;
	/// with keepNewLine only '\n' is let through, so '\r' and tabs are still dropped.
	/// </summary>
	private static string RemoveInvalidChars(string text, bool keepNewLine)
	{
		if (string.IsNullOrEmpty(text))
		{
			return text;
		}
		// The output is never longer than the input, so its length is a sufficient capacity.
		var builder = new System.Text.StringBuilder(text.Length);
		foreach (char c in text)
		{
			if (c == '\n' && keepNewLine)
			{
				builder.Append(c);
			}
			else if (!char.IsControl(c) && !char.IsSurrogate(c))
			{
				builder.Append(c);
			}
		}
		return builder.ToString();
	}

	/// <summary>
	/// ページ番号等の入力を確かめる. 数ならば min..max に収めた値を str に入れて true、数でなければ false.
	/// </summary>
	public static bool PageInputSubmit(string text, int min, int max, ref string str)
	{
		int value;
		if (!int.TryParse(text, out value))
		{
			return false;
		}
		// Unlike StringToInt, text that is not a number leaves str untouched; with min 1, max 10,
		// "12" sets str to "10".
		str = Math.Min(Math.Max(value, min), max).ToString();
		return true;
	}

	/// <summary>通信のエラーが時間切れかどうか.</summary>
	public static bool HasTimeoutError(string error)
	{
		// The texts "timeout" and "timed out" count anywhere in the message, in any case.
		return !string.IsNullOrEmpty(error) && (error.IndexOf("timeout", StringComparison.OrdinalIgnoreCase) >= 0 || error.IndexOf("timed out", StringComparison.OrdinalIgnoreCase) >= 0);
	}

	/// <summary>HTTP のエラーが 404(見つからない)かどうか.</summary>
	public static bool WwwHasHttpError404(string error)
	{
		// Any "404" in the message counts, not only a status code.
		return !string.IsNullOrEmpty(error) && error.Contains("404");
	}

	/// <summary>404 以外のエラーがあるかどうか.</summary>
	public static bool WwwHasHttpErrorWithout404(WWW www)
	{
		return !string.IsNullOrEmpty(www.error) && !WwwHasHttpError404(www.error);
	}

	/// <summary>url をブラウザで開く. external が false の時もアプリ内の表示が無いので端末のブラウザで開く.</summary>
	public static void SpawnBrowser(string url, bool external = true)
	{
		if (!string.IsNullOrEmpty(url))
		{
			// A null or empty url opens nothing.
			Application.OpenURL(url);
		}
	}

	/// <summary>obj 以下すべての描画(Renderer)を切り替える.</summary>
	public static void RenderChange(GameObject obj, bool visible)
	{
		// Inactive children are included, so hidden renderers also carry the new state when they
		// are shown again.
		foreach (var renderer in obj.GetComponentsInChildren<Renderer>(true))
		{
			renderer.enabled = visible;
		}
	}

	/// <summary>obj 以下すべての当たり判定(Collider)を切り替える.</summary>
	public static void ColliderChange(GameObject obj, bool enable)
	{
		// Inactive children are included here too.
		foreach (var collider in obj.GetComponentsInChildren<Collider>(true))
		{
			collider.enabled = enable;
		}
	}

	/// <summary>obj 以下すべてのアニメーション(Animation, Animator)を切り替える. obj が無い(読み込み中の)ときは何もしない.</summary>
	public static void SetAnimationActive(GameObject obj, bool active)
	{
		if (obj == null) return;
		foreach (var animation in obj.GetComponentsInChildren<Animation>(true))
		{
			animation.enabled = active;
		}
		// Both the legacy Animation and Animator components are switched, inactive children
		// included.
		foreach (var animator in obj.GetComponentsInChildren<Animator>(true))
		{
			animator.enabled = active;
		}
	}

	/// <summary>メインカメラ.</summary>
	public static Camera GetUnityMainCamera()
	{
		return Camera.main;
	}

	/// <summary>英数字以外を取り除く.</summary>
	public static string RemoveExceptAlphanumericChar(string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			return text;
		}
		var builder = new System.Text.StringBuilder(text.Length);
		foreach (char c in text)
		{
			// The c < 0x80 test limits the kept characters to ASCII; IsLetterOrDigit alone would
			// also keep full-width digits and kana.
			if (c < 0x80 && char.IsLetterOrDigit(c))
			{
				builder.Append(c);
			}
		}
		return builder.ToString();
	}

	/// <summary>XML ファイルを読む. 無ければ、読めなければ既定値.</summary>
	public static T LoadFromXml<T>(string path)
	{
		if (!File.Exists(path))
		{
			return default(T);
		}
		// Only a missing file or the InvalidOperationException XmlSerializer raises for bad
		// content give default; other failures, such as the file not opening, reach the caller.
		var serializer = new System.Xml.Serialization.XmlSerializer(typeof(T));
		using (var stream = File.OpenRead(path))
		{
			try
			{
				return (T)serializer.Deserialize(stream);
			}
			catch (InvalidOperationException)
			{
				return default(T);
			}
		}
	}

	/// <summary>XML のバイト列を読む. 読めなければ例外.</summary>
	public static T LoadFromXmlBinThrowsException<T>(byte[] bytes)
	{
		using (var stream = new MemoryStream(bytes))
		{
			// Nothing is caught here, so every deserialization error reaches the caller.
			return (T)new System.Xml.Serialization.XmlSerializer(typeof(T)).Deserialize(stream);
		}
	}

	/// <summary>obj を XML ファイルに保存する.</summary>
	public static void SaveToXml<T>(string path, T obj)
	{
		// File.Create truncates an existing file before writing.
		using (var stream = File.Create(path))
		{
			new System.Xml.Serialization.XmlSerializer(typeof(T)).Serialize(stream, obj);
		}
	}

	/// <summary>水平面(XZ)で a と b が radius 以内かどうか.</summary>
	public static bool IsDistanceInRangeXZ(Vector3 a, Vector3 b, float radius)
	{
		float dx = a.x - b.x;
		float dz = a.z - b.z;
		// Squared distances avoid a square root; dx 3, dz 4 against radius 5 is 25 <= 25, so the
		// boundary counts as in range.
		return dx * dx + dz * dz <= radius * radius;
	}

	/// <summary>a と b が distance 以内かどうか. ignoreHeight の時は高さの差を見ない.</summary>
	public static bool IsInDistance(float distance, Vector3 a, Vector3 b, bool ignoreHeight)
	{
		if (ignoreHeight)
		{
			return IsDistanceInRangeXZ(a, b, distance);
		}
		// Squared 3D distance; as in the XZ test, exactly distance away counts as in range.
		return (a - b).sqrMagnitude <= distance * distance;
	}

	/// <summary>回転(オイラー角)の向く方向.</summary>
	public static Vector3 EulerAnglesToDirection(Vector3 eulerAngles)
	{
		// Rotates the forward (+Z) axis; angles (0, 90, 0) give +X.
		return Quaternion.Euler(eulerAngles) * Vector3.forward;
	}

	/// <summary>obj をファイルに保存する.</summary>
	public static void Seialize(string path, object obj)
	{
		using (var stream = File.Create(path))
		{
			// File.Create truncates an existing file first.
			new BinaryFormatter().Serialize(stream, obj);
		}
	}

	/// <summary>Seialize で保存したファイルを読む. 無ければ既定値.</summary>
	public static T Deserialize<T>(string path)
	{
		if (!File.Exists(path))
		{
			return default(T);
		}
		using (var stream = File.OpenRead(path))
		{
			// Only a missing file gives default; a file holding another type fails at the cast.
			return (T)new BinaryFormatter().Deserialize(stream);
		}
	}
}
