/*
 * Shows a two-choice select window whose first button starts a deposit flow and whose second
 * starts a drawer flow. The window is hidden while a child flow runs. Each child reports back
 * through OnClose(bool): a cancel brings the window back, and any other result ends the whole
 * task. Ending the task raises this controller's OnClose, then destroys the window and this
 * object. The window is built in Start, so a caller can subscribe to OnClose right after Create. A
 * help button is wired only when an enabled help entry is found for this window.
 */
using UnityEngine;

namespace GoldWarehouse.Control
{
    /// <summary>
    /// 金庫タスクの選択を行うコントローラー
    /// </summary>
    public class GoldWarehouseTaskSelectController : MonoBehaviour
    {

        //選択ウインドウ
        private Warehouse.UI.WarehouseSelectWindow selectWindow;

        //ヘルプページ
        private HelpBookElement helpBookElement;

        //終了イベント
        public event System.Action OnClose = () => { };

        //生成
        public static GoldWarehouseTaskSelectController Create()
        {
            // Only an empty GameObject with this component exists at first; the select window is
            // created later in Start.
            GameObject obj = new GameObject(Module.gxn<string>(1964661348u));

            GoldWarehouseTaskSelectController result = obj.AddComponent<GoldWarehouseTaskSelectController>();

            return result;
        }

        //スタート
        void Start()
        {
            SetupGoldWarehouseProcessSelectWindow();
        }

        //金庫選択ウインドウを設定する
        private void SetupGoldWarehouseProcessSelectWindow()
        {
            //金庫選択ウインドウを生成（処理を決定するための処理）
            selectWindow = Warehouse.UI.WarehouseSelectWindow.Create();
            selectWindow.TitleLabel = StringTable.GetStringTable(StringTable.TableData.SystemUI30);
            selectWindow.OneButtonLabel = StringTable.GetStringTable(StringTable.TableData.SystemUI28);
            selectWindow.TwoButtonLabel = StringTable.GetStringTable(StringTable.TableData.SystemUI29);
            selectWindow.CloseButtonLabel = StringTable.GetStringTable(StringTable.TableData.Common_Close_Ex);

            // The close button goes straight to CloseTask, which tears down both the window and
            // this controller.
            selectWindow.OnOneButtonClick += StartDepositProcess;
            selectWindow.OnTwoButtonClick += StartDrawerProcess;
            selectWindow.OnCloseButtonClick += CloseTask;

            // This has to run after selectWindow is created because it switches the window's help
            // button on. Afterwards, a non-null helpBookElement signals that a help entry exists.
            SetHelpBookElement();
            if (helpBookElement != null)
            {
                selectWindow.OnHelpBookButtonClick += OnClickHelpBook;
            }
        }

        private void SetHelpBookElement()
        {
            // Help is offered only when an entry for this window exists, is enabled, and its
            // help_book_id resolves to a help element. If any step fails, helpBookElement stays
            // null and the button stays inactive.
            var contentInvite = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(UiWindowNameEnum.GoldWarehouseTaskSelectController);
            if (contentInvite != null)
            {
                var data = contentInvite.Value;
                if (data.isEnable)
                {
                    this.helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(data.help_book_id);
                    if (this.helpBookElement != null)
                    {
                        selectWindow.HelpBookButton_Active = true;
                    }
                }
            }
        }

        private void StartDepositProcess()
        {
            GoldWarehouseDepositController ctrl = GoldWarehouseDepositController.Create();
            // A cancel reopens the select window so the user can choose again, and any other
            // result ends the whole task. Either way the child's GameObject is destroyed here, so
            // the child's cleanup depends on this handler.
            ctrl.OnClose += (cancel) =>
            {
                if (cancel)
                {
                    selectWindow.gameObject.SetActive(true);
                }
                else
                {
                    CloseTask();
                }
                Object.Destroy(ctrl.gameObject);
            };

            //選択ウインドウを非表示にする
            selectWindow.gameObject.SetActive(false);
        }

        private void StartDrawerProcess()
        {
            GoldWarehouseDrawerController ctrl = GoldWarehouseDrawerController.Create();
            // Works the same as the deposit handler: a cancel reopens the choice, anything else
            // closes everything, and the child object is destroyed in both cases.
            ctrl.OnClose += (cancel) =>
            {
                if (cancel)
                {
                    selectWindow.gameObject.SetActive(true);
                }
                else
                {
                    CloseTask();
                }
                Object.Destroy(ctrl.gameObject);
            };

            //選択ウインドウを非表示にする
            selectWindow.gameObject.SetActive(false);
        }

        //すべてのタスクを終了する
        private void CloseTask()
        {
            //クローズイベント
            OnClose();

            //選択ウインドウを削除
            if (selectWindow)
            {
                // OnClose has already run, so listeners see the window and controller still alive.
                // Clearing the reference makes a repeated call skip this step, because Unity's
                // null check treats the field as null.
                Object.Destroy(selectWindow.gameObject);
                selectWindow = null;
            }

            //自分を削除
            Object.Destroy(gameObject);
        }

        private void OnClickHelpBook()
        {
            if (helpBookElement != null)
            {
                //選択ウインドウを非表示にする
                selectWindow.gameObject.SetActive(false);

                // The help screen's callback shows the select window again whatever result it
                // passes.
                HelpContentExec.Create(
                    (res) => selectWindow.gameObject.SetActive(true),
                    helpBookElement);
            }
        }
    }
}
