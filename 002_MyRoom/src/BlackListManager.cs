using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ブラックリストマネージャ: keeps this player's black list (fetched from the server) for the
/// field, chat and lists, and switches the windows of the black list prefab (main list, search,
/// detail, report form and report confirmation).
/// </summary>
public class BlackListManager : MonoBehaviour
{
	//===================================================
	// ブラックリスト情報
	//===================================================

	/// <summary>
	/// 登録済みプレイヤー一覧 (last list the server sent).
	/// </summary>
	public static BlackListElement[] BlackList = new BlackListElement[0];

	/// <summary>
	/// Seats of black-listed players met in the field, kept until the character is created.
	/// </summary>
	public static List<SeatNo> BlackListSeatNos = new List<SeatNo>();

	/// <summary>
	/// True once the list was fetched in this session.
	/// </summary>
	public static bool IsAlreadyGet = false;

	/// <summary>
	/// The option "hide black-listed players in the field".
	/// </summary>
	public static bool isBlackListRegistDispSettingField
	{
		get { return CommonApi.LoadBlackListDispSettingEnable(); }
	}

	public static BlackListManager inst;

	/// <summary>
	/// ブラックリスト取得
	/// </summary>
	public static IEnumerator GetBlackListInfo()
	{
		yield return CommonApi.BlackListGetStart((BlackListElement[] list) =>
		{
			BlackList = (list != null) ? list : new BlackListElement[0];
			IsAlreadyGet = true;
		});
	}

	public static bool Contains(int playerNo)
	{
		return System.Array.Exists(BlackList, (BlackListElement element) => element.charactor_no == playerNo);
	}

	public static bool NotContains(int playerNo)
	{
		return !Contains(playerNo);
	}

	//===================================================
	// ウィンドウ切り替え
	//===================================================

	[SerializeField]
	private BlackListMainWindow m_MainWindow = null;

	[SerializeField]
	private BlackListSearchWindow m_SearchWindow = null;

	[SerializeField]
	private BlackListDetailWindow m_DetailWindow = null;

	[SerializeField]
	private BlackListReportWindow m_ReportWindow = null;

	[SerializeField]
	private BlackListReportWindow m_ReportConfirmWindow = null;

	[SerializeField]
	private int m_BlackListMax = 0;

	/// <summary>
	/// 登録上限 (set on the prefab).
	/// </summary>
	public int BlackListMax { get { return m_BlackListMax; } }

	// Opened from the menu (list, search and detail) rather than for one player from chat or mail.
	private bool m_isMainMode = false;

	// The window that opened this one; hidden while this is open.
	private GameObject m_CallerObject = null;

	// The player shown in the detail window, to return to from the report form.
	private BlackListSearchWindow.OPCInfo m_Player;

	private void Awake()
	{
		inst = this;
	}

	private void OnDestroy()
	{
		if (inst == this)
		{
			inst = null;
		}
	}

	/// <summary>
	/// メニューから開く
	/// </summary>
	public void OpenMain()
	{
		m_isMainMode = true;
		ChangeMain(true);
	}

	/// <summary>
	/// 指定プレイヤーの登録画面を開く
	/// </summary>
	public void OpenRegist(int playerNo, string name, GameObject caller)
	{
		SetCaller(caller);
		BlackListSearchWindow.OPCInfo player = new BlackListSearchWindow.OPCInfo();
		player.playerNo = playerNo;
		player.name = name;
		ChangeDetailWindow(player);
	}

	/// <summary>
	/// 指定プレイヤーの通報画面を開く (sayword: the quoted chat or mail text)
	/// </summary>
	public void OpenReport(int playerNo, string sayword, string name, GameObject caller)
	{
		SetCaller(caller);
		BlackListSearchWindow.OPCInfo player = new BlackListSearchWindow.OPCInfo();
		player.playerNo = playerNo;
		player.name = name;
		ChangeReportWindow(player, string.Empty, sayword);
	}

	private void SetCaller(GameObject caller)
	{
		m_CallerObject = caller;
		if (m_CallerObject != null)
		{
			m_CallerObject.SetActive(false);
		}
	}

	public void ChangeMain(bool isInit)
	{
		// Opened for one player: there is no list to go back to.
		if (!m_isMainMode)
		{
			AllClose();
			return;
		}
		ShowOnly(m_MainWindow);
		StartCoroutine(m_MainWindow.Init(isInit));
	}

	public void ChangeSearch(bool isInit)
	{
		ShowOnly(m_SearchWindow);
		m_SearchWindow.Init(isInit);
	}

	public void ChangeDetailWindow(BlackListSearchWindow.OPCInfo player)
	{
		m_Player = player;
		ShowOnly(m_DetailWindow);
		m_DetailWindow.Player = player;
		StartCoroutine(m_DetailWindow.Init(
			(GameObject window) => ChangeReportWindow(player, string.Empty, string.Empty),
			(GameObject window) =>
			{
				if (m_isMainMode)
				{
					ChangeSearch(false);
				}
				else
				{
					AllClose();
				}
			}));
	}

	public void ChangeReportWindow(BlackListSearchWindow.OPCInfo player, string report, string sayword)
	{
		ShowOnly(m_ReportWindow);
		m_ReportWindow.Init(player, report, sayword);
	}

	public void ChangeReportConfirmWindow(BlackListSearchWindow.OPCInfo player, string report, string sayword)
	{
		ShowOnly(m_ReportConfirmWindow);
		m_ReportConfirmWindow.Init(player, report, sayword);
	}

	/// <summary>
	/// 通報入力から戻る: to the detail window it was opened from, else close.
	/// </summary>
	public void BackFromReport()
	{
		if (m_isMainMode)
		{
			ChangeDetailWindow(m_Player);
		}
		else
		{
			AllClose();
		}
	}

	public void AllClose()
	{
		if (m_CallerObject != null)
		{
			m_CallerObject.SetActive(true);
		}
		// The main window hid the HUD as it opened (BlackListMainWindow.Awake).
		if (m_isMainMode)
		{
			UIManager.MainUIVisible = true;
		}
		if (GameSystem.inst != null && GameSystem.inst.nowWindowManager == gameObject)
		{
			GameSystem.inst.nowWindowManager = null;
		}
		Destroy(gameObject);
	}

	private void ShowOnly(MonoBehaviour window)
	{
		MonoBehaviour[] windows = { m_MainWindow, m_SearchWindow, m_DetailWindow, m_ReportWindow, m_ReportConfirmWindow };
		foreach (MonoBehaviour item in windows)
		{
			if (item != null)
			{
				item.gameObject.SetActive(item == window);
			}
		}
	}
}
