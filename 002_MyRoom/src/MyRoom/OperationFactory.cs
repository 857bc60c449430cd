/*
 * Supplies the concrete implementation behind each operation interface the room screens use, so
 * callers depend only on IOperationFactory. Every Create method builds a fresh instance with new
 * on each call, and the class keeps no state or cache, so two calls never share an object.
 * Operations.CreateOperations calls each of these methods once and stores the results, so the set
 * of methods here must stay in step with the properties there.
 */
using UnityEngine;

namespace MyRoom
{
    /// <summary>
    /// 操作簡略ファクトリー
    /// </summary>
    public class OperationFactory : IOperationFactory
    {
        /// <summary>
        /// Plain furniture list lookup; CreateGarageFurnitureAcquisition returns the same interface
        /// type, so a caller typed on IFurnitureListAcquisition can be handed either source.
        /// </summary>
        public IFurnitureListAcquisition CreateFurnitureListAcquisition()
        {
            return new FurnitureListAcquisition();
        }

        /// <summary>
        /// Returns the purchase-specific category list under the more general
        /// IFurnitureCategoryListAcquisition type, so callers see only the interface and not which
        /// category source they received.
        /// </summary>
        public IFurnitureCategoryListAcquisition CreatePurchaseCategoryListAcquisition()
        {
            return new PurchaseCategoryListAcquisition();
        }

        public IFurnitureProductListAcquisition CreateFurniureProductListAcquisition()
        {
            return new FurnitureProductListAcquisition();
        }

        public IPossessionMoneyAcquisition CreatePossessionMoneyAcquisition()
        {
            return new PossessionMoneyAcquisition();
        }

        public ILevelAcquisition CreateHousingLevelAcquisition()
        {
            return new HousingLevelAcquisition();
        }

        public IFurnitureWarehouseStackAcquisition CreateFurnitureWarehouseStackAcquisition()
        {
			return new FurnitureWarehouseStackAcquisition();
        }         
      
        public ICreateingRecipeListAcquisition CreateCreatingRecipeListAcquisition()
        {
            return new CreatingRecipeListAcquisition();
        }

        public ICreateCategoryListAcquisition CreateCreateCategoryListAcquisition()
        {
            return new CreateCategoryListAcquisition();
        }  

        public IRecipeListAcquisition CreateRecipeListAcquisition()
        {
            return new RecipeListAcquisition();
        }  

        public IDeliverItemListAcquisition CreateDeliverItemListAcquisition()
        {
			return new DeliverItemListAcquisition();
        }

        public IChangeRoomListAcquisition CreateChangeRoomListAcquisition()
        {
            return new ChangeRoomListAcquisition();
        }

        public IPurchaseRoomListAcquisition CreatePurchaseRoomListAcquisition()
        {
            return new PurchaseRoomListAcquisition();
        }

        public IApprovedListAcquisition CreateApprovedListAcquisition()
        {
            return new ApprovedListAcquisition();
        }

        /// <summary>
        /// Garage furniture is exposed through IFurnitureListAcquisition rather than its own
        /// interface, so it is interchangeable with the result of CreateFurnitureListAcquisition
        /// wherever that interface is expected.
        /// </summary>
        public IFurnitureListAcquisition CreateGarageFurnitureAcquisition()
        {
            return new GarageFurnitureAcquisition();
        }

        public IPermissionLimitAcquisition CreatePermissionLimitAcquisition()
        {
            return new PermissionLimitAcquisition();
        }

        /// <summary>
        /// Returns another factory rather than an operation; the caller uses it to build status
        /// preview info objects.
        /// </summary>
        public IStatusPreviewInfoFactory CreateFurnitureStatusPreviewInfoFactory()
        {
            return new FurnitureStatusPreviewInfoFactory();
        }

        public IModelRoomListAcquisition CreateModelRoomListAcquisition()
        {
            return new ModelRoomListAcquisition();
        }

        public IFurnitureBuyManager CreateFurnitureBuyManager()
        {
            return new FurnitureBuyManager();
        }

        public ICreateFurnitureAcceptManager CreateCreateFurnitureAcceptManager()
        {
            return new CreateFurnitureAcceptManager();
        }

        public IFurnitureCreateManager CreateFurnitureCreateManager()
        {
			return new FurnitureCreateManager();
        }

        public IDeliverManager CreateDeliverManager()
        {
			return new DeliverManager();
        }

        public IRoomBuyManager CreateRoomBuyManager()
        {
			return new RoomBuyManager();
        }

        public IRoomChangeManager CreateRoomChangeManager()
        {
			return new RoomChangeManager();
        }

        /// <summary>
        /// The sale manager and the layout map manager below are typed on interfaces from the
        /// GuildRoom namespace, while their concrete classes resolve from this namespace's scope.
        /// </summary>
        public GuildRoom.IFurnitureSaleManager CreateFurnitureSaleManager()
        {
            return new FurnitureSaleManager();
        }

        public GuildRoom.IGoLayoutMapManager CreateGoLayoutMapManager()
        {
            return new GoLayoutMapManager();
        }

        public IPermissionManager CreatePermissionManager()
        {
            return new PermissionManager();
        }

        public IPublishSettingManager CreatePublishSettingManager()
        {
            return new PublishSettingManager();
        }

        /// <summary>
        /// The room enter manager comes from the MyRoomEnter namespace, both interface and class,
        /// and is fully qualified here.
        /// </summary>
        public MyRoomEnter.IRoomEnterManager CreateRoomEnterManager()
        {
            return new MyRoomEnter.RoomEnterManager();
        }

        public IGoModelRoomManager CreateGoModelRoomManager()
        {
            return new GoModelRoomManager();
        }
    }
}
