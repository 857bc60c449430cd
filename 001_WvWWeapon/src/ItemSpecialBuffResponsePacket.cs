/*
 * Reads a special buff reply: a result code, then (site, remaining time) pairs until the stream
 * ends, stored in a fresh dictionary on each read.
 */
using System.Collections.Generic;

public class ItemSpecialBuffResponsePacket : ResponsePacket
{
	private ServerApiResult result;

	private Dictionary<EquipSite, long> remainingTimes;

	public ItemSpecialBuffResponsePacket()
	{
	}

	public ServerApiResult Result
	{
		get
		{
			return this.result;
		}
	}

	public Dictionary<EquipSite, long> RemainingTimes
	{
		get
		{
			return this.remainingTimes;
		}
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		// A new dictionary is created before anything else is read, so each call replaces the
		// previous contents.
		this.remainingTimes = new Dictionary<EquipSite, long>();
		this.result = (ServerApiResult)response.ReadInt();
		while (!response.EndOfStream())
		{
			EquipSite key = (EquipSite)response.ReadInt();
			long value = response.ReadLongLong();
			// Dictionary.Add throws ArgumentException if the same EquipSite appears twice in one
			// payload.
			this.remainingTimes.Add(key, value);
		}
		return true;
	}
}
