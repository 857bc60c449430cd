/// <summary>
/// A pet-collection record that holds only a pet number.
/// </summary>
public class PetCollectsElement
{
    public int pet_no;
}
