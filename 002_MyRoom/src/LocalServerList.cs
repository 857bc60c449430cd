/*
 * XML-serializable list whose ServerInfoList root holds ServerInfo elements, each mapping child
 * elements to group number, name, host, port, resource URL, resource directory and develop flag.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;

[XmlRootAttribute("ServerInfoList")]
public class LocalServerList {
	[XmlElementAttribute("ServerInfo")]
	public List<LocalServer> servers;
}
public class LocalServer {
	[XmlElement("serverGroupNo")]
	public int serverGroupNo;
	[XmlElement("name")]
	public string name;
	[XmlElement("host")]
	public string host;
	[XmlElement("port")]
	public int port;
	[XmlElement("resUrl")]
	public string resUrl;
	[XmlElement("resDir")]
	public string resDir;
	[XmlElement("isDevelop")]
	public bool isDevelop;
}
