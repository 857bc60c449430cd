/*
 * Builds a UIClient through a builder: the client is created first, each manager setter then runs
 * in a fixed order, and the finished client is returned.
 */
namespace FurnitureControl {
    public class UIClientDirector {
        public UIClientDirector() {

        }

        public UIClient Create( UIClientBuilder builder ) {
            // Must run first, because every Set call below assigns a manager to the client created
            // here.
            builder.CreateUIClient();

            builder.SetSelectFurnitureManager();
            builder.SetRemovalManager();
            builder.SetEditManager();
            builder.SetMoveManager();
            builder.SetWarehouseManager();
            builder.SetPlacementAccessoryManager();
            builder.SetStatusManager();
            builder.SetRotateAccessoryManager();


            return builder.GetUIClient();
        }
    }
}
