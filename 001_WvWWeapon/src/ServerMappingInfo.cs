/// <summary>
/// One game server of a server group: its host and port, and whether it is a title server.
/// </summary>
public class ServerMappingInfo
{
	public int serverGroupNo;
	public string connect_url;
	public int connection_port;
	public bool is_title_server;
}
