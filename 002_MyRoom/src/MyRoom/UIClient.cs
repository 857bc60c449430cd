/*
 * Starts the room UI flow: builds the shared Operations, hands them to a UIFactory holding the
 * finish callback, resets the connect counter and opens the housing menu.
 */
namespace MyRoom
{
    public class UIClient
    {
        public UIClient() {}

        public void Start(System.Action dst)
        {
            var operations = new Operations();
            operations.CreateOperations(new OperationFactory());
            var factory = new UIFactory(dst);
            factory.operations = operations;
            ConnectCounter.GetInstance().ResetCount();
            factory.CreateHousingMenuWindow();
        }
    }
}
