/*
 * Builds a furniture buy window by running a builder through a fixed series of setup steps and
 * then returning its window.
 */
namespace MyRoom
{
	/// <summary>
	/// <see cref="FurnitureBuyWindow"/> の制作監督クラス.
	/// </summary>
	public class FurnitureBuyWindowDirector 
	{	
		public FurnitureBuyWindow Create( IFurnitureBuyWindowBuilder builder )
		{
			// Each step is called once in this order: the window is created first and fetched
			// last.
			builder.CreateWindow();
			builder.SetFurnitureBuyManager();
			builder.SetFurnitureStatusPreviewInfoFactory();
			builder.SetWarehouseStack();
			builder.SetBackButtonCommand();
			builder.SetProducts();
			builder.SetPossessionG();
			return builder.GetWindow();
		}
	}
}	
