/*
 * Builds an element selection window by running an IElementSelectWindowBuilder's steps in a fixed
 * order and returning the configured window.
 */
namespace MobBook
{
    public class ElementSelectWindowDirector
    {
        /// <summary>
        /// ウィンドウを生成する
        /// </summary>
        /// <param name="builder"></param>
        public ElementSelectWindow Create(IElementSelectWindowBuilder builder)
        {
            // The window is created before any setter runs, since the setters configure it.
            builder.CreateWindow();
            builder.SetElementBarCommand();
            builder.SetBackButtonCommand();
            builder.SetElements();
            return builder.GetWindow();
        }
    }
}
