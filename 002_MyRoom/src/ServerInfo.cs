/*
 * Describes one server group: where its game server listens, where its resources and Web API live,
 * and how its groups map to hosts. The selected server starts out built from environment
 * variables, or null when GAMESERVER_PORT is unset, and world selection may later swap in an entry
 * from a list. Callers get the game server endpoint as a HostAndPort and the resource data
 * location as one URL.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 接続先サーバ (サーバグループ) の情報。
/// </summary>
public class ServerInfo
{
	/// <summary>
	/// 現在接続先として選ばれているサーバ。設定 GAMESERVER_PORT (と GAMESERVER_HOST、GAMESERVER_HTTP_PORT)
	/// があればそのサーバから始まる。
	/// </summary>
	public static ServerInfo currentServerInfo { get; set; } = FromSetting();

	public bool isDevelopServer;
	public bool semiDevelopServer;
	public int serverGroupNo;
	public string name;
	public string host;
	public int port;
	public string resUrl;
	public string resDir;
	public string ApiHost;
	public ProxyWebSiteCode? proxyWebSiteCode;
	public bool isSkipAchievementNotify;
	public bool IsInGamePlayOffAndWvWEvent;
	public string ProxyResourceServerDataUrlFormat;
	public ServerMappingInfoList serverMappingInfoList = new ServerMappingInfoList();

	/// <summary>設定 XML (TorrelixSetting.ServerInfoList) から読むときに使う.</summary>
	public ServerInfo()
	{
	}

	public ServerInfo(bool isDevelopServer, int serverGroupNo, string name, string host, int port, string resUrl, string resDir, string apiHost, ProxyWebSiteCode? proxyWebSiteCode)
	{
		this.isDevelopServer = isDevelopServer;
		this.serverGroupNo = serverGroupNo;
		this.name = name;
		this.host = host;
		this.port = port;
		this.resUrl = resUrl;
		this.resDir = resDir;
		this.ApiHost = apiHost;
		this.proxyWebSiteCode = proxyWebSiteCode;
	}

	public string ResourceServerUrl
	{
		get { return resUrl; }
	}

	public string ResourceServerDataUrl
	{
		get { return resUrl + resDir; }
	}

	/// <summary> このサーバのゲームサーバ (一時的な接続もここへ) </summary>
	public HostAndPort ProxyGameServerHostPort
	{
		get { return CreateHostAndPort(); }
	}

	public HostAndPort CreateHostAndPort()
	{
		return new HostAndPort(host, port);
	}

	/// <summary>
	/// ワールド選択で選んだサーバグループを接続先にする。一覧に無いグループなら今の接続先のまま。
	/// </summary>
	public static void OverwriteCurrentServerInfoFromWorldSelectMenu(int serverGroupNo, List<ServerInfo> serverInfoList)
	{
		// A null list or a group number not found keeps the current server; if several entries
		// share the number, Find takes the first.
		ServerInfo found = serverInfoList != null ? serverInfoList.Find(info => info.serverGroupNo == serverGroupNo) : null;
		if (found != null)
		{
			currentServerInfo = found;
		}
	}

	// 設定 (環境変数) で指すサーバ。ゲームサーバ1台をタイトルサーバとし、Web API とリソースは同じホストの HTTP。
	private static ServerInfo FromSetting()
	{
		string port = Environment.GetEnvironmentVariable("GAMESERVER_PORT");
		if (string.IsNullOrEmpty(port))
		{
			return null;
		}
		string host = Environment.GetEnvironmentVariable("GAMESERVER_HOST") ?? "localhost";
		string web = "http://" + host + ":" + (Environment.GetEnvironmentVariable("GAMESERVER_HTTP_PORT") ?? "80") + "/";
		// resDir is empty, so ResourceServerDataUrl equals the web URL; a port that is not an
		// integer makes int.Parse throw.
		var info = new ServerInfo(true, 0, host, host, int.Parse(port), web, string.Empty, web, null);
		// The one mapping points at this same host and port and marks it as the title server.
		info.serverMappingInfoList.Add(new ServerMappingInfo
		{
			serverGroupNo = info.serverGroupNo,
			connect_url = host,
			connection_port = info.port,
			is_title_server = true,
		});
		return info;
	}
}
