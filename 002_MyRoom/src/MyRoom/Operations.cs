/*
 * Gathers one instance of every room operation into a single object that screens can pass around
 * instead of holding each dependency separately. CreateOperations fills every property from an
 * IOperationFactory, so swapping the factory swaps all implementations at once. Until
 * CreateOperations runs or a setter is called, every property is null. The setters are public, so
 * a caller can replace one operation after creation, for example with a different implementation
 * of the same interface, without touching the others.
 */
using UnityEngine;

namespace MyRoom
{
    /// <summary>
    /// 操作簡略
    /// </summary>
    public class Operations
    {
        /// <summary>
        /// Read-side lookups start here; each property holds an object that fetches one kind of
        /// list or value, and the managers that perform actions follow further down.
        /// </summary>
        public IFurnitureListAcquisition furniture_list_acquisition { get; set; }                       // 家具リスト取得

        public IFurnitureCategoryListAcquisition purchase_category_list_acquisition { get; set; }      // 家具買う事ができるリスト取得

        public IFurnitureProductListAcquisition furniture_product_list_acquisition { get; set; }       // 家具商品リスト取得

        public IPossessionMoneyAcquisition possession_money_acquisition { get; set; }                   // 所有金取得

        public ILevelAcquisition housing_level_acquisition { get; set; }                                // 住宅ランク取得  
      
        public IFurnitureWarehouseStackAcquisition furniture_warehouse_stack_acquisition { get; set; }  // 所持倉庫家具取得

        public ICreateingRecipeListAcquisition creating_recipe_list_acquisition { get; set; }           // 作成依頼リスト取得 

        public ICreateCategoryListAcquisition create_category_list_acquisition { get; set; }            // 作るカテゴリーリスト取得 

        public IRecipeListAcquisition recipe_list_acquisition { get; set; }                             // レシピリスト取得

        public IDeliverItemListAcquisition deliver_item_list_acquisition { get; set; }                  // 配布アイテムリスト取得

        public IChangeRoomListAcquisition change_room_list_acquisition { get; set; }                    // 変更できる部屋リスト取得

        public IPurchaseRoomListAcquisition purchase_room_list_acquisition { get; set; }                // 購入できる部屋リスト取得

        public IApprovedListAcquisition approved_list_acquisition { get; set; }                         // 承認リスト取得

        /// <summary>
        /// Same interface as furniture_list_acquisition, but CreateOperations fills it from
        /// CreateGarageFurnitureAcquisition, so the two properties hold different implementations.
        /// </summary>
        public IFurnitureListAcquisition garage_furniture_acquisition { get; set; }                     // ガレージ家具取得

        public IPermissionLimitAcquisition permission_limit_acquisition { get; set; }                   // 許可制限取得

        public IStatusPreviewInfoFactory furniture_status_preview_info_factory { get; set; }            // 家具ステータスプレビュー情報ファクトリー

        public IModelRoomListAcquisition model_room_list_acquisition { get; set; }                      // モデルルームリスト取得


        /// <summary>
        /// Action managers start here; unlike the lookups above they carry out changes such as
        /// buying, creating, delivering or moving between rooms.
        /// </summary>
        public IFurnitureBuyManager furniture_buy_manager { get; set; }                                 // 家具購入マネージャー

        public ICreateFurnitureAcceptManager create_furniture_accept_manager { get; set; }              // 家具製作依頼承認マネージャー

        public IFurnitureCreateManager furniture_create_manager { get; set; }                           // 家具製作マネージャー

        public IDeliverManager deliver_manager { get; set; }                                            // 配布マネージャー

        public IRoomBuyManager room_buy_manager { get; set; }                                           // ルーム購入マネージャー

        public IRoomChangeManager room_change_manager { get; set; }                                     // ルーム変更マネージャー

        /// <summary>
        /// This property and the next are typed on GuildRoom interfaces, so values assigned to them
        /// must implement those interfaces and not any same-named type in this namespace.
        /// </summary>
        public GuildRoom.IFurnitureSaleManager furniture_sale_manager { get; set; }                     // 家具売却マネージャー

        public GuildRoom.IGoLayoutMapManager go_layout_map_manager { get; set; }                        // レイアウトマップへ移動マネージャー

        public IPermissionManager permission_manager { get; set; }                                      // 許可マネージャー

        public IPublishSettingManager publish_setting_manager { get; set; }                             // 公開設定マネージャー

        /// <summary>
        /// Typed on the MyRoomEnter interface, so a replacement must implement
        /// MyRoomEnter.IRoomEnterManager.
        /// </summary>
        public MyRoomEnter.IRoomEnterManager room_enter_manager { get; set; }                           // ルーム入場マネージャー

        public IGoModelRoomManager go_model_room_manager { get; set; }                                  // モデルルームへ移動マネージャー
      
        /// <summary>
        /// Assigns every property in declaration order, calling each factory method exactly once
        /// and storing whatever it returns without a null check. A null factory fails on the first
        /// assignment and leaves everything unchanged. If a factory method throws partway, the
        /// properties before it already hold new instances while the later ones keep their previous
        /// values. Calling this again replaces every instance with a fresh one, discarding any
        /// operation set by hand in between.
        /// </summary>
        public void CreateOperations(IOperationFactory factory)
        {
            this.furniture_list_acquisition = factory.CreateFurnitureListAcquisition();
            this.purchase_category_list_acquisition = factory.CreatePurchaseCategoryListAcquisition();
            this.furniture_product_list_acquisition = factory.CreateFurniureProductListAcquisition();
            this.possession_money_acquisition = factory.CreatePossessionMoneyAcquisition();
            this.housing_level_acquisition = factory.CreateHousingLevelAcquisition();
            this.furniture_warehouse_stack_acquisition = factory.CreateFurnitureWarehouseStackAcquisition();
            this.creating_recipe_list_acquisition = factory.CreateCreatingRecipeListAcquisition();
            this.create_category_list_acquisition = factory.CreateCreateCategoryListAcquisition();
            this.recipe_list_acquisition = factory.CreateRecipeListAcquisition();
            this.deliver_item_list_acquisition = factory.CreateDeliverItemListAcquisition();
            this.change_room_list_acquisition = factory.CreateChangeRoomListAcquisition();
            this.purchase_room_list_acquisition = factory.CreatePurchaseRoomListAcquisition();
            this.approved_list_acquisition = factory.CreateApprovedListAcquisition();
            // Filled from the garage-specific factory method even though the property type matches
            // furniture_list_acquisition, so this line's factory call decides which list source
            // the garage property uses.
            this.garage_furniture_acquisition = factory.CreateGarageFurnitureAcquisition();
            this.permission_limit_acquisition = factory.CreatePermissionLimitAcquisition();
            this.furniture_status_preview_info_factory = factory.CreateFurnitureStatusPreviewInfoFactory();
            this.model_room_list_acquisition = factory.CreateModelRoomListAcquisition();
            this.furniture_buy_manager = factory.CreateFurnitureBuyManager();
            this.create_furniture_accept_manager = factory.CreateCreateFurnitureAcceptManager();
            this.furniture_create_manager = factory.CreateFurnitureCreateManager();
            this.deliver_manager = factory.CreateDeliverManager();
            this.room_buy_manager = factory.CreateRoomBuyManager();
            this.room_change_manager = factory.CreateRoomChangeManager();
            this.furniture_sale_manager = factory.CreateFurnitureSaleManager();
            this.go_layout_map_manager = factory.CreateGoLayoutMapManager();
            this.permission_manager = factory.CreatePermissionManager();
            this.publish_setting_manager = factory.CreatePublishSettingManager();
            this.room_enter_manager = factory.CreateRoomEnterManager();
            this.go_model_room_manager = factory.CreateGoModelRoomManager();
        }
    }
}
