using UnityEngine;

/// <summary>
/// ゲーム全体の状態の基底. UI ルート、書き込み先、接続先の状態を持つ.
/// </summary>
public partial class GameSystemBase : MonoBehaviour
{
	/// <summary>インスタンス.</summary>
	public static GameSystemBase base_inst;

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
		get { return UIRoot != null ? UIRoot.manualHeight : Screen.height; }
	}

	/// <summary>UI ルートの幅. 高さ固定で画面の縦横比から求める.</summary>
	public static float UIRootWidth
	{
		get { return Screen.height > 0 ? UIRootHeight * Screen.width / Screen.height : 0f; }
	}

	/// <summary>書き込めるフォルダ.</summary>
	public static string WritablePath
	{
		get { return Application.persistentDataPath; }
	}

	/// <summary>Web API の URL.</summary>
	public static string webAPIURL;

	public static bool isDevelopServer;
	public static bool isUnderReview;
	public static bool EnableDebugLog;
	public static bool DevelopFlag;

	/// <summary>起動時の読み込み進捗.</summary>
	public static int currentProgress;
	public static int totalProgress;
	public static int currentShaderProgress;
	public static int totalShaderProgress;

	public static bool SiegeNotifyEnable;
	public static bool InspectionDispEnable;
	public static bool RaidNotifyEnable;
	public static bool GuerrillaNotifyEnable;

	/// <summary>初期化が済んだかどうか.</summary>
	public bool isInitFinished;
}
