using System;
using System.Collections.Generic;

/// <summary>
/// The servers of the server list; title servers take the first connection, the others are the
/// application servers.
/// </summary>
public class ServerMappingInfoList : List<ServerMappingInfo>
{
	public enum CommandType
	{
		CMD_AD_ADD,
		CMD_FORT_LIST,
		CMD_FORT_HISTORY,
	}

	private static Random random = new Random();

	/// <summary>
	/// Host of every server, title servers first, in list order.
	/// </summary>
	public List<string> serverURLTable
	{
		get
		{
			List<string> urls = new List<string>();
			urls.AddRange(FindAll(info => info.is_title_server).ConvertAll(info => info.connect_url));
			urls.AddRange(FindAll(info => !info.is_title_server).ConvertAll(info => info.connect_url));
			return urls;
		}
	}

	public HostAndPort[] GetTitleServerHostArray(bool shuffle)
	{
		return ToHostAndPorts(FindAll(info => info.is_title_server), shuffle);
	}

	/// <summary>
	/// The application servers, or the title servers when the list has none.
	/// </summary>
	public HostAndPort[] GetAppServerHostAndPorts(bool shuffle)
	{
		List<ServerMappingInfo> apps = FindAll(info => !info.is_title_server);
		return ToHostAndPorts(apps.Count > 0 ? apps : FindAll(info => info.is_title_server), shuffle);
	}

	/// <summary>
	/// Host of a title server picked at random, or null when there is none.
	/// </summary>
	public string GetTitleServerHostRandom()
	{
		List<ServerMappingInfo> titles = FindAll(info => info.is_title_server);
		if (titles.Count == 0)
		{
			return null;
		}
		return titles[random.Next(titles.Count)].connect_url;
	}

	public HostAndPort GetHost(int port, string host)
	{
		return new HostAndPort(host, port);
	}

	private static HostAndPort[] ToHostAndPorts(List<ServerMappingInfo> infos, bool shuffle)
	{
		HostAndPort[] hosts = infos.ConvertAll(info => new HostAndPort(info.connect_url, info.connection_port)).ToArray();
		if (shuffle)
		{
			for (int i = hosts.Length - 1; i > 0; i--)
			{
				int j = random.Next(i + 1);
				HostAndPort tmp = hosts[i];
				hosts[i] = hosts[j];
				hosts[j] = tmp;
			}
		}
		return hosts;
	}
}
