/*
 * Builds a field selection window by creating it through an IFieldSelectWindowBuilder, applying
 * the bar, back and data steps in order, and returning it.
 */
namespace MobBook
{
    public class FieldSelectWindowDirector
    {
        /// <summary>
        /// ウィンドウを生成する
        /// </summary>
        /// <param name="builder"></param>
        public FieldSelectWindow Create(IFieldSelectWindowBuilder builder)
        {
            // Creation comes first because the following steps act on the created window.
            builder.CreateWindow();

            builder.SetFieldBarCommand();
            builder.SetBackButtonCommand();
            builder.SetFields();

            return builder.GetWindow();
        }
    }
}
