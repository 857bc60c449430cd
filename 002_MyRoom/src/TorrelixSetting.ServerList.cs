/*
 * Holds the server list read from the settings; after a reload, UpdateCurrentServerInfo points
 * ServerInfo.currentServerInfo at the listed entry with the same serverGroupNo, else at the first
 * entry.
 */
using System.Collections.Generic;

/// <summary>
/// 設定(XML)のサーバー一覧.
/// </summary>
public partial class TorrelixSetting
{
	/// <summary>接続できるサーバーの一覧.</summary>
	public List<ServerInfo> ServerInfoList = new List<ServerInfo>();

	/// <summary>
	/// 設定を読み直した後、接続先を新しい一覧のものにする. 今の接続先と同じサーバーグループがあればそれ、無ければ一覧の先頭.
	/// </summary>
	public static void UpdateCurrentServerInfo()
	{
		// With nothing loaded or an empty list, the current server is left as it was.
		if (Instance == null || Instance.ServerInfoList == null || Instance.ServerInfoList.Count == 0)
		{
			return;
		}
		var current = ServerInfo.currentServerInfo;
		var found = current != null ? Instance.ServerInfoList.Find(info => info.serverGroupNo == current.serverGroupNo) : null;
		ServerInfo.currentServerInfo = found ?? Instance.ServerInfoList[0];
	}
}
