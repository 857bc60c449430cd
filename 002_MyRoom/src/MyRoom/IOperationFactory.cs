/*
 * Creates the objects the my room screens work with, one parameterless Create method per object.
 * Acquisition types expose read-only lists or values and have an UpdateStart coroutine. Manager
 * types hold settable ids or values and start coroutines whose callbacks take a ServerApiResult.
 * The remaining member is a status preview info factory. Several return types come from the
 * GuildRoom and MyRoomEnter namespaces, so this factory also hands out objects defined for those
 * screens.
 */
namespace MyRoom
{
	public interface IOperationFactory
	{
		IFurnitureListAcquisition CreateFurnitureListAcquisition();
		IFurnitureCategoryListAcquisition CreatePurchaseCategoryListAcquisition();
		IFurnitureProductListAcquisition CreateFurniureProductListAcquisition();
		IPossessionMoneyAcquisition CreatePossessionMoneyAcquisition();
		ILevelAcquisition CreateHousingLevelAcquisition();
		IFurnitureWarehouseStackAcquisition CreateFurnitureWarehouseStackAcquisition();
		ICreateingRecipeListAcquisition CreateCreatingRecipeListAcquisition();
		ICreateCategoryListAcquisition CreateCreateCategoryListAcquisition();
		IRecipeListAcquisition CreateRecipeListAcquisition();
		IDeliverItemListAcquisition CreateDeliverItemListAcquisition();
		IChangeRoomListAcquisition CreateChangeRoomListAcquisition();
		IPurchaseRoomListAcquisition CreatePurchaseRoomListAcquisition();
		IApprovedListAcquisition CreateApprovedListAcquisition();
		/// <summary>
		/// Returns the same interface type as CreateFurnitureListAcquisition, so callers can treat
		/// garage furniture and the furniture list alike.
		/// </summary>
		IFurnitureListAcquisition CreateGarageFurnitureAcquisition();
		IPermissionLimitAcquisition CreatePermissionLimitAcquisition();
		IStatusPreviewInfoFactory CreateFurnitureStatusPreviewInfoFactory();
		IModelRoomListAcquisition CreateModelRoomListAcquisition();
		IFurnitureBuyManager CreateFurnitureBuyManager();
		ICreateFurnitureAcceptManager CreateCreateFurnitureAcceptManager();
		IFurnitureCreateManager CreateFurnitureCreateManager();
		IDeliverManager CreateDeliverManager();
		IRoomBuyManager CreateRoomBuyManager();
		IRoomChangeManager CreateRoomChangeManager();
		GuildRoom.IFurnitureSaleManager CreateFurnitureSaleManager();
		GuildRoom.IGoLayoutMapManager CreateGoLayoutMapManager();
		IPermissionManager CreatePermissionManager();
		IPublishSettingManager CreatePublishSettingManager();
		/// <summary>
		/// Room entry comes from MyRoomEnter's manager interface, the same type that MyRoomEnter's
		/// own factory creates.
		/// </summary>
		MyRoomEnter.IRoomEnterManager CreateRoomEnterManager();
		IGoModelRoomManager CreateGoModelRoomManager();
	}
}
