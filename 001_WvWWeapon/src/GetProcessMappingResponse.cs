/*
 * Reads two server groups back to back, each made of a group number, a byte count and that many
 * URL, port and title-server entries. It then flattens both groups into infoS, with the first
 * group's entries first.
 */
using System. Collections. Generic;

public class GetProcessMappingResponse : ResponsePacket
{
	public ServerMappingInfo[] infoS = new ServerMappingInfo[0];

	public override bool ReadResponse(BinaryInputStream response)
	{
		List<ServerMappingInfo> list = new List<ServerMappingInfo>();
		int firstGroupNo = response.ReadInt();
		int firstCount = response.ReadByteAsInt();
		for (int i = 0; i < firstCount; i++)
		{
			ServerMappingInfo item;
			// Each entry is stamped with the group number read before its loop, since the entries
			// carry no group number of their own.
			item.serverGroupNo = firstGroupNo;
			item.connect_url = response.ReadStdString(false);
			item.connection_port = response.ReadShortAsInt();
			item.is_title_server = response.ReadBool();
			list.Add(item);
		}
		int secondGroupNo = response.ReadInt();
		int secondCount = response.ReadByteAsInt();
		for (int j = 0; j < secondCount; j++)
		{
			ServerMappingInfo item2;
			item2.serverGroupNo = secondGroupNo;
			item2.connect_url = response.ReadStdString(false);
			item2.connection_port = response.ReadShortAsInt();
			item2.is_title_server = response.ReadBool();
			list.Add(item2);
		}
		infoS = new ServerMappingInfo[list.Count];
		for (int k = 0; k < list.Count; k++)
		{
			infoS[k] = list[k];
		}
		return true;
	}
}
