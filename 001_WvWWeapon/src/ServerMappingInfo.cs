/// <summary>
/// One server of a server group: where to connect and whether it is the title server.
/// </summary>
public struct ServerMappingInfo
{
	public int serverGroupNo;
	public string connect_url;
	public int connection_port;
	public bool is_title_server;
}
