/*
 * Opens the copper coin gasha window from its prefab, hands it the caller's result callback, and
 * on the first opening shows a hint dialog, remembering that in PlayerPrefs. ShowResultWindow
 * hides the calling window, shows a result window and waits until that window is destroyed. It
 * then restores the caller and runs the optional callback.
 */
using UnityEngine;
using System.Collections;

public class CopperCoinGashaManager : WindowManager
{

	//********************************************************************
	//メンバ変数
	//********************************************************************

	/// <summary>メインウインドウ</summary>
	[SerializeField]
	private GameObject m_gasha_window;

	/// <summary>リソースパス</summary>
	private static readonly string RESOURCE_PATH = "Share/Prefab/CopperCoinGasha/CopperCoinGashaManager";

	public CopperCoinGashaManager()
	{}
	//********************************************************************
	//スタティックメンバ変数
	//********************************************************************

	/// <summary>All看板を初めて触ったか</summary>
	private static readonly string FIRST_FLAG_DATA_NAME = "CopperCoinGashaManager/FirstInstance";

	//********************************************************************
	//生成系
	//********************************************************************
	/// <summary>
	/// オブジェクトを生成
	/// </summary>
	///
	/// <param name="result">ウインドウの結果を受け取るやつ</param>
	public static CopperCoinGashaManager Create(System.Action<GameConstants.WindowResult> result) {

		// Instantiates the prefab through CreateUi and takes its manager component; m_result is
		// stored so the window can report its outcome to the caller.
		CopperCoinGashaManager manager = CommonApiBase.CreateUi("CopperCoinGashaManager_Copy", RESOURCE_PATH).GetComponent<CopperCoinGashaManager>();

		manager.m_result = result;
		// 生成位置補正
		manager.transform.localPosition = Vector3.zero;

		return manager;
	}


	/// <summary>
	/// 元のウインドウを非表示にして結果ウインドウを表示する
	/// </summary>
	///
	/// <param name="client_window">非表示にするウインドウ</param>
	/// <param name="res">通信結果</param>
	public void ShowResultWindow(GameObject client_window, GameGachaDoResponse res)
	{
		StartCoroutine(this.CreateResultWindow(client_window, res, null));
	}
	
	public void ShowResultWindow(GameObject client_window, GameGachaDoResponse res, System.Action call_back)
	{
		StartCoroutine(this.CreateResultWindow(client_window, res, call_back));
	}

	void Awake()
	{
		// A missing key reads as 0, so a fresh install counts as the first time; after the hint
		// the key is set to 1, and the hint is not shown again while the key remains.
		int flag = PlayerPrefs.GetInt(FIRST_FLAG_DATA_NAME, 0);

		if (flag == 0)
		{
			// 初回のみヒントを表示
			ShowOKWindow(m_gasha_window, StringTable.GetStringTable(StringTable.TableData.TABLE_CAPERCOIN_CASINO_LINEUP_HINT_TITLE), StringTable.GetStringTable(StringTable.TableData.TABLE_CAPERCOIN_CASINO_LINEUP_HINT_TEXT));
			PlayerPrefs.SetInt(FIRST_FLAG_DATA_NAME, 1);
		}
	}

	/// <summary>
	/// 結果ウインドウ作る
	/// </summary>
	///
	/// <param name="client_window">戻すウインドウ</param>
	/// <param name="res">ガシャのデータ</param>
	/// <param name="call_back">戻ったら呼ぶやつ</param>
	IEnumerator CreateResultWindow(GameObject client_window, GameGachaDoResponse res, System.Action call_back)
	{
		client_window.SetActive(false);

		// 結果表示の生成ズ
		GameObject window = CopperCoinGashaResultWindow.Create(res, this).gameObject;

		// Polls once per frame; Unity's overloaded null check becomes true once the result
		// window's GameObject is destroyed, which ends the wait.
		while (window != null)
		{
			yield return 0;
		}

		// The client window comes back before the callback runs, so the callback sees it active.
		client_window.SetActive(true);

		if (call_back != null)
		{
			call_back();
		}
	}
}
