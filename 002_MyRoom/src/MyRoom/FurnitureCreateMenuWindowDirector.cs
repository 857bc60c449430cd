/*
 * Assembles a furniture creation menu window by calling the builder's steps in one fixed order. It
 * starts with CreateWindow and returns the configured window from GetWindow.
 */
namespace MyRoom
{
public class FurnitureCreateMenuWindowDirector
{
	public FurnitureCreateMenuWindow Create( IFurnitureCreateMenuWindowBuilder builder )
	{
		builder.CreateWindow();
		builder.SetCreateFurnitureAcceptManager();
		builder.SetWarehouseStack();
		builder.SetHousingLevel();
		builder.SetFurnitureListButtonCommand();
		builder.SetProductionSituation();
		builder.SetCloseButtonCommand();
		builder.SetFurnitureCreateButton_Material_Command();
		builder.SetFurnitureCreateButton_Gold_Command();
		return builder.GetWindow();
	}
}
}
