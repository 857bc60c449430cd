/*
 * Copies the current WvW log lines into bar metadata synchronously, then calls the completion
 * callback and returns null instead of a coroutine.
 */
using System.Collections.Generic;
using UnityEngine;

namespace WvWMenu {
/// <summary>
/// 最近の出来事情報取得
/// </summary>
public class RacentLogListAcquisition : IRacentLogListAcquisition {

	/// <summary>メタデータ</summary>
	RacentLogBar.BarMetaData[] m_logs = new RacentLogBar.BarMetaData [0];

	/// <summary>メタデータ</summary>
	public RacentLogBar.BarMetaData[] logs {get {return m_logs;}}

	/// <summary>
	/// 最近の出来事の取得開始
	/// </summary>
	public Coroutine UpdateStart (System.Action dst) {
		List<string> logs = WvWLog.Instance.Log;

		int logs_num = logs.Count;

		// An empty log still produces one bar, which holds the "nothing" message from the string
		// table.
		if (logs_num < 1) {

			m_logs = new RacentLogBar.BarMetaData [1];
			m_logs [0] = new RacentLogBar.BarMetaData (StringTable.GetStringTable (StringTable.TableData.WvW_Event_Log_Nothing));

		} else {

			// Each call replaces the array with a fresh one in the same order as the log list.
			m_logs = new RacentLogBar.BarMetaData [logs_num];

			for (int iCnt = 0; iCnt < logs_num; ++iCnt) {
				m_logs [iCnt] = new RacentLogBar.BarMetaData (logs [iCnt]);
			}
		}

		dst ();
		return null;
	}
}
}
