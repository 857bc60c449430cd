/// <summary>
/// Reads a gacha number and a short-counted list of item numbers, then returns early if the stream
/// ends. Otherwise one new flag per entry follows, and then one short rarity per entry if data
/// still remains.
/// </summary>
public class GameGachaListLineupResponse : ResponsePacket
{
	public struct LineupData
	{
		public int item_no;

		public bool new_flg;

		public short rare;
	}

	public int gacha_no;

	public LineupData[] dataS;

	public override bool ReadResponse(BinaryInputStream response)
	{
		gacha_no = response.ReadInt();
		dataS = new LineupData[response.ReadShortAsInt()];
		for (int i = 0; i < dataS.Length; i++)
		{
			dataS[i].item_no = response.ReadInt();
		}
		if (response.EndOfStream())
		{
			return true;
		}
		for (int j = 0; j < dataS.Length; j++)
		{
			dataS[j].new_flg = response.ReadBool();
		}
		if (!response.EndOfStream())
		{
			for (int k = 0; k < dataS.Length; k++)
			{
				dataS[k].rare = response.ReadShort();
			}
		}
		return true;
	}
}
