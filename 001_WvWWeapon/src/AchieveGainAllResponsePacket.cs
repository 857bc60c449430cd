/*
 * Decodes a bulk-reward response: a result code, a byte-counted list of gained items, then up to
 * three optional blocks, each read only while the stream still has data left.
 */
using System. Collections. Generic;

public class AchieveGainAllResponsePacket : ResponsePacket
{
	public ServerApiResult result;

	public MinimumItemInfo[] gain_itemS = new MinimumItemInfo[0];

	public int gain_money;

	public int gain_exp;

	public int gain_job_exp;

	public int gain_shop_coin;

	public int gain_gacha_coin;

	private int[] failed_item_nos;

	private InventoryType gainInventoryType;

	public int[] FailedItemNos => failed_item_nos;

	public InventoryType GainInventoryType => gainInventoryType;

	public override bool ReadResponse(BinaryInputStream response)
	{
		result = (ServerApiResult)response.ReadInt();
		// The item count comes from ReadByteAsInt, and each entry is an item number followed by an
		// amount read with ReadShortAsInt.
		gain_itemS = new MinimumItemInfo[response.ReadByteAsInt()];
		for (int i = 0; i < gain_itemS.Length; i++)
		{
			gain_itemS[i].item_no = response.ReadInt();
			gain_itemS[i].item_amount = response.ReadShortAsInt();
		}
		if (!response.EndOfStream())
		{
			gain_money = response.ReadInt();
			gain_exp = response.ReadInt();
			gain_job_exp = response.ReadInt();
		}
		if (!response.EndOfStream())
		{
			gain_shop_coin = response.ReadInt();
			gain_gacha_coin = response.ReadInt();
		}
		// When this last block is absent, failed_item_nos stays null and GainInventoryType keeps
		// its default, so readers of FailedItemNos must handle null.
		if (!response.EndOfStream())
		{
			gainInventoryType = (InventoryType)response.ReadByteAsInt();
			int num = response.ReadInt();
			failed_item_nos = new int[num];
			for (int j = 0; j < failed_item_nos.Length; j++)
			{
				failed_item_nos[j] = response.ReadInt();
			}
		}
		return true;
	}
}
