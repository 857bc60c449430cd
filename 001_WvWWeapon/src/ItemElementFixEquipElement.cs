/// <summary>
/// One row of ItemElementFixEquipData.
/// </summary>
public class ItemElementFixEquipElement
{
	public int id;
	/// <summary>The fixed element, an ElementType value.</summary>
	public int element_type;
	public string element_icon_path;

	public ElementType GetElementType()
	{
		return (ElementType)element_type;
	}

	public string GetElementIconPath()
	{
		return element_icon_path;
	}
}
