/// <summary>
/// One row of GameGachasData.
/// </summary>
public class GameGachasElement
{
	public int id;
	public int cost_item;
	public int set_count;
	public string title;
	public int cost_amount;
	public int set_cost_amount;
	public string name;
	public bool isSendLocationGmMail;
	public int weight;
	public int itemNo;
	public bool petGachaFlg;
	public bool isSendLocationBagGarage;
	/// <summary>Shop the gacha is drawn in (0: the copper coin shop).</summary>
	public int shop_no;
	/// <summary>Time-limited resource the gacha costs, 0 when none.</summary>
	public int timeLimitResourceId;
}
