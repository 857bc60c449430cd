/*
 * Reads a deck index, a field number, a map name string, then a count followed by that many
 * monster entries.
 */
using UnityEngine;

public class MyMapGetResponsePacket : ResponsePacket
{
	public int deckIndex;

	public int myMapFieldNo;

	public int monsterKindCount;

	public string mapName = string.Empty;

	public int[] monsterNo = new int[0];

	public int[] monsterPutCount = new int[0];

	public override bool ReadResponse(BinaryInputStream response)
	{
		this.deckIndex = response.ReadInt();
		this.myMapFieldNo = response.ReadInt();
		this.mapName = response.ReadStdString(false);
		this.monsterKindCount = response.ReadInt();
		this.monsterNo = new int[this.monsterKindCount];
		this.monsterPutCount = new int[this.monsterKindCount];
		// The entries are interleaved: each monster number is followed at once by its put count,
		// so a count of 2 means four ints in the order no, put, no, put.
		for (int i = 0; i < this.monsterKindCount; i++)
		{
			this.monsterNo[i] = response.ReadInt();
			this.monsterPutCount[i] = response.ReadInt();
		}
		return true;
	}
}
