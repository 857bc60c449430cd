/// <summary>
/// One avatar recycle recipe: the base avatar, the material kind it takes, the cost and the
/// avatar made.
/// </summary>
public class AvatarRecycle2Element
{
	public int id;
	public int base_item;
	public int hint_id;
	public int material_category;
	public int material_sub_category;
	public int cost_amount;
	public int create_item;
}
