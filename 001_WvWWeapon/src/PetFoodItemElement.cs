/// <summary>
/// Food record: item id, pet id (0 for any pet) and exp.
/// </summary>
public class PetFoodItemElement
{
    public int item_id;

    public int pet_id;

    public int exp;
}
