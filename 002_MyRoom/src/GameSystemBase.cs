/*
 * Keeps the game's process-wide state in statics: the MonoBehaviour instance, the UI roots, server
 * and version details, feature flags, loading progress counters and a few platform checks. Only
 * the UI members compute anything. UIRoot finds the root object on first use and caches it.
 * UIRootHeight and UIRootWidth derive a virtual screen size from that root, and
 * GetPositionOnUIRoot uses both sizes to turn pixel positions into root coordinates. The other
 * fields are plain values that other code sets and reads.
 */
using UnityEngine;

/// <summary>
/// ゲーム全体の状態の基底. UI ルート、書き込み先、接続先の状態を持つ.
/// </summary>
public partial class GameSystemBase : MonoBehaviour
{
	/// <summary>インスタンス.</summary>
	public static GameSystemBase base_inst;

	/// <summary>
	/// Returns base_inst as it is, so this stays null until something assigns that field.
	/// </summary>
	public static GameSystemBase inst
	{
		get { return base_inst; }
	}

	/// <summary>ウインドウを置く UI ルート.</summary>
	public static UIRoot uiRoot;

	/// <summary>常駐 UI のルート.</summary>
	public static UIRoot staticUIRoot;

	/// <summary>ウインドウを置く UI ルート. 未設定なら GameConstants.UI_ROOT_PATH から探す.</summary>
	public static UIRoot UIRoot
	{
		get
		{
			// Unity's == also reports a destroyed component as null, so a root destroyed along
			// with its scene is looked up again on the next access. A failed Find caches nothing,
			// so every later access searches again.
			if (uiRoot == null)
			{
				var obj = GameObject.Find(GameConstants.UI_ROOT_PATH);
				if (obj != null)
				{
					uiRoot = obj.GetComponent<UIRoot>();
				}
			}
			return uiRoot;
		}
	}

	/// <summary>UI ルートの高さ(仮想解像度).</summary>
	public static float UIRootHeight
	{
		// Without a root the height falls back to Screen.height, which makes the scale in
		// GetPositionOnUIRoot exactly 1.
		get { return UIRoot != null ? UIRoot.manualHeight : Screen.height; }
	}

	/// <summary>UI ルートの幅. 高さ固定で画面の縦横比から求める.</summary>
	public static float UIRootWidth
	{
		// Height is fixed and width follows the aspect ratio: manualHeight 720 on a 1920x1080
		// screen gives 720 * 1920 / 1080 = 1280. A zero screen height returns 0 instead of
		// dividing by zero.
		get { return Screen.height > 0 ? UIRootHeight * Screen.width / Screen.height : 0f; }
	}

	/// <summary>書き込めるフォルダ.</summary>
	public static string WritablePath
	{
		get { return Application.persistentDataPath; }
	}

	/// <summary>画面の座標(ピクセル)を UI ルートの座標(中央が原点)にする.</summary>
	public static Vector3 GetPositionOnUIRoot(Vector3 screenPosition)
	{
		// Example: with a root height of 720 on a 1080-pixel screen the scale is 720 / 1080, and
		// the screen centre (960, 540) becomes (640 - 640, 360 - 360) = (0, 0). The input z is
		// always dropped.
		float scale = Screen.height > 0 ? UIRootHeight / Screen.height : 1f;
		return new Vector3(screenPosition.x * scale - UIRootWidth * 0.5f, screenPosition.y * scale - UIRootHeight * 0.5f, 0f);
	}

	/// <summary>アプリのバージョン.</summary>
	public static string appliVersion
	{
		get { return Application.version; }
	}

	/// <summary>サーバーのバージョンと、このクライアントが対応するサーバーのバージョン.</summary>
	public static string serverVersion;
	public static string clientcompatibleServerVersion;

	/// <summary>サーバーがクライアントの対応より古いかどうか.</summary>
	public static bool isOldVerServer;

	/// <summary>ログイン通知を出すかどうか.</summary>
	public static bool NotifyEnable;

	/// <summary>Google のサインインが使える端末(Android)かどうか.</summary>
	public static bool IsEnableGooglePlus
	{
		get { return Application.platform == RuntimePlatform.Android; }
	}

	/// <summary>プッシュ通知が使える端末(Android, iOS)かどうか.</summary>
	public static bool IsEnablePushNotifications
	{
		get { return Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer; }
	}

	/// <summary>Web API の URL.</summary>
	public static string webAPIURL;

	public static bool isDevelopServer;
	public static bool isUnderReview;
	public static bool EnableDebugLog;
	public static bool DevelopFlag;

	/// <summary>配信先ごとのビルド設定 (この版ではどれも立てない).</summary>
	public static bool GoogleSpecialFlag;
	public static bool IsOnesCompanyPlatform;
	public static bool isNorvelinPlatformApp;

	/// <summary>アプリ終了処理に入ったら true.</summary>
	public static bool IsProgramend;

	/// <summary>起動時の読み込み進捗.</summary>
	public static int currentProgress;
	public static int totalProgress;
	public static int currentShaderProgress;
	public static int totalShaderProgress;

	public static bool SiegeNotifyEnable;
	public static bool InspectionDispEnable;
	public static bool RaidNotifyEnable;
	public static bool GuerrillaNotifyEnable;

	/// <summary>Android のテレビ端末(据え置き)で動いているかどうか.</summary>
	public static bool IsAndroidTVPlatform()
	{
		// Both checks must hold, so an Android handset, which reports a handheld device type,
		// returns false.
		return Application.platform == RuntimePlatform.Android && SystemInfo.deviceType == DeviceType.Console;
	}

	/// <summary>初期化が済んだかどうか.</summary>
	public static bool isInitFinished;
}
