/// <summary>
/// Writes an edit of one my map: the selected index, the field number and the name, then a monster
/// kind count followed by that many pairs of monster number and put count.
/// </summary>
public class MyMapEditRequestPacket : RequestPacket
{
	private int outIndex;
	private int outMyMapFieldNo;
	private string outMyMapName;
	private int outMonsterKindCount;
	private int[] outMonsterNo;
	private int[] outMonsterPutCount;

	public MyMapEditRequestPacket(int in_Index, int in_FieldNo, string in_MapName, int in_MonsterKindCount, int[] in_MonsterNo, int[] in_MonsterPutCount)
	{
		outIndex = in_Index;
		outMyMapFieldNo = in_FieldNo;
		outMyMapName = in_MapName;
		outMonsterKindCount = in_MonsterKindCount;
		outMonsterNo = in_MonsterNo;
		outMonsterPutCount = in_MonsterPutCount;
	}

	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_MYMAPEDIT; }
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		// プレイヤー選択マイマップ
		request.WriteInt(outIndex);
	  	// マップフィールド情報
		request.WriteInt(outMyMapFieldNo);
		// マップ名
		request.WriteStdString(outMyMapName, false);
		// 種類モンスター数
		request.WriteInt(outMonsterKindCount);
		// The loop runs the supplied count, not the array lengths. Both arrays need at least that
		// many entries, or an IndexOutOfRangeException is thrown. For example, a count of 2 writes
		// No[0], Count[0], No[1], Count[1].
		for (int i = 0; i < outMonsterKindCount; i++)
		{
			request.WriteInt(outMonsterNo[i]); // モンスターNo
			request.WriteInt(outMonsterPutCount[i]); // 出現数
		}
	}
}
