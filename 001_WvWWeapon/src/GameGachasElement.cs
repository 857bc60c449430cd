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
}
