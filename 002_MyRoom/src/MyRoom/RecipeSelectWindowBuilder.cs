/*
 * Builds the recipe selection window from UIFactory operations, passing in the furniture create
 * manager, the preview info factory, the recipe list and the money acquisition objects as they
 * are. Close returns to the create category window for the window's category. Deliver opens the
 * delivery window, and shop return hands over m_factory.finished.
 */
namespace MyRoom
{
    public class RecipeSelectWindowBuilder : IRecipeSelectWindowBuilder
    {
        RecipeSelectWindow m_window;
        UIFactory m_factory;

        public RecipeSelectWindowBuilder( UIFactory factory )
        {
            m_factory = factory;
        }

        public void CreateWindow()
        {
            m_window = RecipeSelectWindow.Create();
        }

        public void SetFurnitureCreateManager()
        {
            m_window.SetFurnitureCreateManager( m_factory.operations.furniture_create_manager );
        }

        public void SetFurnitureStatusPreviewInfoFactory()
        {
            m_window.SetFurnitureStatusPreviewInfoFactory( m_factory.operations.furniture_status_preview_info_factory );
        }

        public void SetRecipes()
        {
            m_window.SetRecipes( m_factory.operations.recipe_list_acquisition );
        }

        public void SetPossessionG()
        {
            m_window.SetPossessionG( m_factory.operations.possession_money_acquisition );
        }

        public void SetCloseButtonCommand()
        {
            m_window.SetCloseButtonCommand
            (
                ()
                =>
                {
                    // category is read at click time, so the category window reopens for whatever
                    // category this window holds then.
                    m_factory.CreateCreateCategorySelectWindow( m_window.category );
                }
            );
        }
        public void SetDeliverButtonCommand()
        {
            m_window.SetDeliverButtonCommand
            (
                ()
                =>
                {
                    // Both the item list acquisition and the delivery manager get the selected
                    // recipe id before the delivery window is created, so both hold it by the time
                    // CreateDeliverWindow runs.
                    m_factory.operations.deliver_item_list_acquisition.recipe_id = m_window.select_recipe_id;
                    m_factory.operations.deliver_manager.recipe_id = m_window.select_recipe_id;
                    m_factory.CreateDeliverWindow();
                }
            );
        }
        
        public void SetShopReturnCommand()
        {
            m_window.SetShopReturnCommand( m_factory.finished );
        }
        public RecipeSelectWindow GetWindow()
        {
            return m_window;
        }
    }
}
