/*
 * Assembles a recipe select window by calling the given builder's steps in one fixed order,
 * starting with window creation and ending with the button commands, then returns the builder's
 * window; the director keeps no state of its own.
 */
namespace MyRoom
{
    /// <summary>
    /// Window を制御するクラス
    /// </summary>
    public class RecipeSelectWindowDirector
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public RecipeSelectWindowDirector()
        {
            
        }

        /// <summary>
        /// 生成
        /// </summary>
        public RecipeSelectWindow Create(IRecipeSelectWindowBuilder builder)
        {
            // The window is created before any setup step runs.
            builder.CreateWindow();

            builder.SetFurnitureCreateManager();
            builder.SetFurnitureStatusPreviewInfoFactory();

            builder.SetRecipes();
            builder.SetShopReturnCommand();
            builder.SetPossessionG();

            builder.SetCloseButtonCommand();
            builder.SetDeliverButtonCommand();     
            // Returns whatever window the builder now holds, so each call depends only on the
            // builder passed in.
            return builder.GetWindow();
        }
    }
}
