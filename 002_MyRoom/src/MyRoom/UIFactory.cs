/*
 * Central factory for the room screens: each Create method pairs a window-specific director with a
 * builder and returns the assembled window. Each builder receives this factory, which gives it the
 * shared Operations, the finished callback and the other Create methods for opening further
 * windows. The operations property has to be assigned before any window is created, as UIClient
 * does. The finished callback is fixed at construction.
 */
using System;

using UnityEngine;

namespace MyRoom
{
    public class UIFactory
    {
        /// <summary>
        /// Settable after construction; every window built from this factory reads the single
        /// instance held here.
        /// </summary>
        public Operations operations { get { return m_operations; } set { m_operations = value; } }
        public Action finished { get { return m_finished; } }

        private Operations m_operations;
        private Action m_finished;

        public UIFactory(Action finished)
        {
            m_finished = finished;
        }

        /// <summary>
        /// This is the entry window of the flow, opened by UIClient.Start.
        /// </summary>
        public HousingMenuWindow CreateHousingMenuWindow()
        {
            var director = new HousingMenuWindowDirector();
            return director.Create(new HousingMenuWindowBuilder(this));
        }

        public FurnitureListWindow CreateFurnitureListWindow()
        {
            var director = new FurnitureListWindowDirector();
            return director.Create(new FurnitureListWindowBuilder(this));
        }

        public FurnitureSaleWindow CreateFurnitureSaleWindow()
        {
            var director = new FurnitureSaleWindowDirector();
            return director.Create(new FurnitureSaleWindowBuilder(this));
        }

        public FurnitureCategorySelectWindow CreateFurnitrueCategorySelectWindow()
        {
            var director = new FurnitureCategorySelectWindowDirector();
            return director.Create(new FurnitureCategorySelectWindowBuilder(this));
        }

        public FurnitureBuyWindow CreateFurnitureBuyWindow()
        {
            var director = new FurnitureBuyWindowDirector();
            return director.Create(new FurnitureBuyWindowBuilder(this));
        }

        public FurnitureCreateMenuWindow CreateFurnitureCreateMenuWindow()
        {
            var director = new FurnitureCreateMenuWindowDirector();
            return director.Create(new FurnitrueCreateMenuWindowBuilder(this));
        }

        /// <summary>
        /// Reuses the furniture list director with a different builder, so the same window type is
        /// set up for the create menu.
        /// </summary>
        public FurnitureListWindow CreateCreateMenuFurnitureListWindowBuilder()
        {
            var director = new FurnitureListWindowDirector();
            return director.Create(new CreateMenuFurnitureListWindowBuilder(this));
        }

        /// <summary>
        /// The category goes to the director's Create call next to the builder, unlike the other
        /// methods here, which pass the director only a builder.
        /// </summary>
        public CreateCategorySelectWindow CreateCreateCategorySelectWindow(MyRoomRecipeCategoryElement.CATEGORY category)
        {
            var director = new CreateCategorySelectWindowDirector();
            return director.Create(new CreateCategorySelectWindowBuilder(this), category);
        }

        public RecipeSelectWindow CreateRecipeSelectWindow()
        {
            var director = new RecipeSelectWindowDirector();
            return director.Create(new RecipeSelectWindowBuilder(this));
        }

        public DeliverWindow CreateDeliverWindow()
        {
            var director = new DeliverWindowDirector();
            return director.Create(new DeliverWindowBuilder(this));
        }

        public RoomChangeMenuWindow CreateRoomChangeMenuWindow()
        {
            var director = new RoomChangeMenuWindowDirector();
            return director.Create(new RoomChangeMenuWindowBuilder(this));
        }

        public RoomBuyWindow CreateRoomBuyWindow()
        {
            var director = new RoomBuyWindowDirector();
            return director.Create(new RoomBuyWindowBuilder(this));
        }

        /// <summary>
        /// The chosen room's metadata is handed to the builder, because the director's SetRoom step
        /// takes no arguments and has to find the room in the builder.
        /// </summary>
        public RoomChangeWindow CreateRoomChangeWindow(RoomBar.BarMetaData meta_data)
        {
            var director = new RoomChangeWindowDirector();
            return director.Create(new RoomChangeWindowBuilder(this, meta_data));
        }

        public PermissionMenuWindow CreatePermissionMenuWindow()
        {
            var director = new PermissionMenuWindowDirector();
            return director.Create(new PermissionMenuWindowBuilder(this));
        }

        public PermissionEditWindow CreatePermissionEditWindow()
        {
            var director = new PermissionEditWindowDirector();
            return director.Create(new PermissionEditWindowBuilder(this));
        }

        public PublishSettingWindow CreatePublishSettingWindow()
        {
            var director = new PublishSettingWindowDirector();
            return director.Create(new PublishSettingWindowBuilder(this));
        }

        public ModelRoomMenuWindow CreateModelRoomMenuWindow()
        {
            var director = new ModelRoomMenuWindowDirector();
            return director.Create(new ModelRoomMenuWindowBuilder(this));
        }
    }
}
