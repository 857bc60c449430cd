/*
 * Runs a delivery window builder in a fixed order: make the window, give it the delivery manager,
 * fill the items, wire cancel, then return the window.
 */
namespace MyRoom
{
    /// <summary>
    /// 家具発注Windowの作成Director(Builderを組み立てる)
    /// </summary>
    public class DeliverWindowDirector
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DeliverWindowDirector()
        {
        }

        /// <summary>
        /// Builderを組み立てて家具発注Windowを作成する
        /// </summary>
        public DeliverWindow Create( IDeliverWindowBuilder builder )
        {
            builder.CreateWindow();
            builder.SetDeliverManager();
            builder.SetDeliverItems();
            builder.SetCancelButtonCommand();
            return builder.GetWindow();
        }
    }
}
