/*
 * Builds the mob book menu window through an IMenuWindowBuilder, assigning the field, race,
 * element and close commands in order, then returns it.
 */
namespace MobBook
{
    public class MenuWindowDirector
    {
        /// <summary>
        /// ウィンドウを生成する
        /// </summary>
        /// <param name="builder"></param>
        public MenuWindow Create(IMenuWindowBuilder builder)
        {
            // Creation must precede the command setters, which configure the created window.
            builder.CreateWindow();
            builder.SetFieldButtonCommand();
            builder.SetRaceButtonCommand();
            builder.SetElementButtonCommand();
            builder.SetCloseButtonCommand();

            return builder.GetWindow();
        }
    }
}
