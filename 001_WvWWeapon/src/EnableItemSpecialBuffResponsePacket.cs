/*
 * Parses buff timings for items. It reads a result code, and only on GAMEAPIRESULT_OK an int count
 * followed by that many pairs of 64-bit values. Each pair is an item unique id and a remaining
 * time. The pairs go into Info structs, which are exposed with the result through read-only
 * properties.
 */
using System.Collections.Generic;

public class EnableItemSpecialBuffResponsePacket : ResponsePacket
{
	/// <summary>
	/// An immutable pair whose values can only be set through the constructor.
	/// </summary>
	public struct Info
	{
		private long itemUid;

		private long remainingTime;

		public Info(long itemUid, long remainingTime)
		{
			this.itemUid = itemUid;
			this.remainingTime = remainingTime;
		}

		public long ItemUid
		{
			get
			{
				return this.itemUid;
			}
		}

		public long RemainingTime
		{
			get
			{
				return this.remainingTime;
			}
		}
	}

	private ServerApiResult result;

	private List<EnableItemSpecialBuffResponsePacket.Info> infoList;

	public EnableItemSpecialBuffResponsePacket()
	{
	}

	public ServerApiResult Result
	{
		get
		{
			return this.result;
		}
	}

	public List<EnableItemSpecialBuffResponsePacket.Info> InfoList
	{
		get
		{
			return this.infoList;
		}
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		// The list is rebuilt on every read, so InfoList is null before the first call and empty
		// after any non-OK result.
		this.infoList = new List<EnableItemSpecialBuffResponsePacket.Info>();
		this.result = (ServerApiResult)response.ReadInt();
		if (this.result == ServerApiResult.GAMEAPIRESULT_OK)
		{
			// A count of 0 or below adds no entries.
			int count = response.ReadInt();
			for (int i = 0; i < count; i++)
			{
				long itemUid = response.ReadLongLong();
				long remainingTime = response.ReadLongLong();
				this.infoList.Add(new EnableItemSpecialBuffResponsePacket.Info(itemUid, remainingTime));
			}
		}
		return true;
	}
}
