/*
 * Builds the WvW rank screen: it creates the operations, hands them to a UIFactory that carries
 * the finish callback, resets ConnectCounter and then opens the rank get window.
 */
using System;

namespace WvWRank
{
    public class UIClient
    {
        public void Start(Action dst)
        {
            // オペレーションを作る
            Operations operations = new Operations();

            // uiを作る
            UIFactory ui_factory = new UIFactory(dst);

            operations.CreateOperations(new OperationFactory());
            
            ui_factory.operations = operations;

            // Counterの初期化
            ConnectCounter.GetInstance().ResetCount();

            ui_factory.CreateRankGetWindow();
        }
    }
}
