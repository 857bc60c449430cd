/*
 * Decodes a ServerApiResult, a one-byte total, then that many serial-code strings, each paired
 * with an int item number, into retrieveItems.
 */
using System.Collections.Generic;

public class SyvodexItemListResponsePacket : ResponsePacket
{
	public struct RetrieveItem
	{
		public string serialCode;

		public int itemNo;

		public RetrieveItem(string syvodexItemSerialCode, int itemNo)
		{
			serialCode = syvodexItemSerialCode;
			this.itemNo = itemNo;
		}
	}

	public ServerApiResult result;

	public byte total;

	public List<RetrieveItem> retrieveItems;

	public SyvodexItemListResponsePacket()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		result = (ServerApiResult)response.ReadInt();
		// A byte total caps the list at 255 items; zero yields an empty list, not null.
		total = response.ReadByte();
		retrieveItems = new List<RetrieveItem>();
		for (int i = 0; i < total; i++)
		{
			string syvodexItemSerialCode = response.ReadStdString();
			int itemNo = response.ReadInt();
			retrieveItems.Add(new RetrieveItem(syvodexItemSerialCode, itemNo));
		}
		return true;
	}
}
