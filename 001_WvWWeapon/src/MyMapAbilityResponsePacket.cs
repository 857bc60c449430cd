/*
 * Reads two count-prefixed int lists, field numbers then monster numbers, followed by a single
 * registMaxCount int.
 */
using UnityEngine;

public class MyMapAbilityResponsePacket : ResponsePacket
{
	public int selectMapCount;

	public int monsterCount;

	public int registMaxCount;

	public int registIndex;

	public int[] myMapFieldNo = new int[0];

	public int[] monsterNo = new int[0];

	public override bool ReadResponse(BinaryInputStream response)
	{
		this.selectMapCount = response.ReadInt();
		// The array is reallocated to the sent count, so a count of 0 yields an empty array and no
		// ints are read.
		this.myMapFieldNo = new int[this.selectMapCount];
		for (int i = 0; i < this.selectMapCount; i++)
		{
			this.myMapFieldNo[i] = response.ReadInt();
		}
		this.monsterCount = response.ReadInt();
		this.monsterNo = new int[this.monsterCount];
		for (int j = 0; j < this.monsterCount; j++)
		{
			this.monsterNo[j] = response.ReadInt();
		}
		this.registMaxCount = response.ReadInt();
		return true;
	}
}
