/*
 * Builds and runs the avatar warehouse top menu panel. On Awake it fills the labels from the
 * string table, shows the transfer button only when the manager's flag allows it, hides the help
 * book button unless an enabled invite entry resolves to a help book, and registers vertical
 * controller focus. Clicks are routed by the pressed button's GameObject name into a coroutine.
 * The isTask flag rejects further clicks and back-key presses while a sub-screen is open. Each
 * sub-screen hides this panel and shows it again through a callback, while close and back destroy
 * the panel.
 */
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using UnityEngine;

namespace AvatarWareHouse{
    /// <summary>
    /// アバター倉庫トップメニュー
    /// </summary>
    public class AvatarWarehouseTopMenu : UiPanelControl
    {
        #region Field
        [SerializeField] private UILabel windowTitleLabel   = null;
        [SerializeField] private UILabel drawerButtonLabel  = null;
        [SerializeField] private UILabel depositButtonLabel  = null;
        [SerializeField] private UILabel transferButtonLabel = null;
        [SerializeField] private UILabel closeButtonLabel   = null;
        
        /// <summary>
        /// The first four buttons make up the controller focus list. The help book button is only
        /// shown or hidden and never gets focus.
        /// </summary>
        [SerializeField] private GameObject drawerButton    = null;
        [SerializeField] private GameObject depositButton   = null;
        [SerializeField] private GameObject transferButton  = null;
        [SerializeField] private GameObject closeButton     = null;
        [SerializeField] private GameObject helpBookButton  = null;
        
        UIFocusableComponent focusComponent = null;
        /// <summary>
        /// Busy flag. It is set when a click or back key is accepted and cleared by the sub-screen
        /// callbacks or after a sub-screen coroutine ends.
        /// </summary>
        bool isTask = false;
        /// <summary>
        /// Stays null unless an enabled invite entry for this window points to a help book. Null
        /// hides the button and makes the help click do nothing.
        /// </summary>
        HelpBookElement helpBookElement = null;//ヘルプブックコンポーネント
        #endregion
        #region 静的メソッド
        /// <summary>
        /// アバター倉庫トップメニュー画面生成
        /// </summary>
        public static GameObject Create()
        {
            // The window name passed is the enum member's name as a string, so the prefab name
            // must match it.
            GameObject objWnd = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, UiWindowNameEnum.AvatarWarehouseTopMenu.ToString());
            return objWnd;
        }
        #endregion

        protected override void Awake()
        {
            // Base initialisation runs before labels, button visibility and focus are set up.
            base.Awake();
            
            //テキスト設定
            SetText();
            //譲渡ボタン表示設定
            transferButton.SetActive(AvatarWarehouseManager.Instance.IsDispShopBoxTransferButton);
            //ヘルプブックボタン表示・非表示の設定
            SetHelpBookElement();
            //コントローラーフォーカス設定
            SetFocus();
        }

        #region テキスト設定
        /// <summary>
        /// テキスト設定
        /// </summary>
        private void SetText(){

            windowTitleLabel.text       = StringTable.GetStringTable(StringTable.TableData.AvatarWarehouse_WindowTitle);
            drawerButtonLabel.text      = StringTable.GetStringTable(StringTable.TableData.AvatarWarehouse_DrawerButtonText);
            depositButtonLabel.text     = StringTable.GetStringTable(StringTable.TableData.AvatarWarehouse_DepositButtonText);
            transferButtonLabel.text    = StringTable.GetStringTable(StringTable.TableData.AvatarWarehouse_TransferButtonText);
            closeButtonLabel.text       = StringTable.GetStringTable(StringTable.TableData.Common_CloseWindowText);
        }
        #endregion

        /// <summary>
        /// ヘルプブックボタン表示・非表示の設定
        /// </summary>
        void SetHelpBookElement(){
            //ヘルプブック検証
            var helpBookFlg = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(UiWindowNameEnum.AvatarWarehouseTopMenu);

            // A null result means this window has no invite entry, so no help book is looked up.
            if(helpBookFlg != null){
                //ヘルプブック情報の取得
                var content = (ContentInviteElement)helpBookFlg;
                // An entry that exists but is disabled also leaves helpBookElement null.
                if(content.isEnable){
                    //　内容取得
                    helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(content.help_book_id);
                }
            }

            // This covers all three cases: no entry, a disabled entry, or a help book lookup that
            // found nothing.
            if(helpBookElement == null){
                //ヘルプブック非表示
                helpBookButton.SetActive(false);
            }
        }

        /// <summary>
        /// 子ボタン: クリックイベント
        /// </summary>
        /// <param name="component">押したボタンのgameObject</param>
        public override void OnChildClick(GameObject component)
        {

            // Clicks are ignored while a sub-screen is running or while this panel is hidden
            // behind one.
            if(isTask)return;
            if(!gameObject.activeSelf)return;

            // The flag is set before the coroutine starts, so a second click in the same frame is
            // rejected.
            isTask = true;
            StartCoroutine(ClickTask(component));
        }
        /// <summary>
        /// ボタンによるクリック処理を分岐させる
        /// </summary>
        /// <param name="component">押したボタンのgameObject</param>
        IEnumerator ClickTask(GameObject component)
        {
            // Dispatch depends on the exact GameObject names in the prefab. A name that matches no
            // branch does nothing.
            string compName = component.name;

            //各処理
            if(compName == "DrawerButton"){
                yield return ClickDrawerButton();
            }else if(compName == "DepositButton"){
                yield return ClickDepositButton();
            }else if(compName == "TransferButton"){
                yield return ClickTransferButton();
            }else if(compName == "CloseButton"){
                ClickCloseButton();
            }else if(compName == "HelpBookButton"){
                ClickHelpBookButton();
            }
        }
        /// <summary>
        /// 引き出し画面に切り替える
        /// </summary>
        IEnumerator ClickDrawerButton()
        {
            //非表示設定
            gameObject.SetActive(false);

            // The manager drives the drawer screen. Its callback reactivates this panel instead of
            // recreating it and clears the busy flag.
            var wait = AvatarWarehouseManager.Instance.DrawerMenuTask(()=>{
                //トップメニュー再表示
                gameObject.SetActive(true); // 閉じを呼ぶと消えてしまう
                isTask = false;
            });

            //処理待ち
            yield return AvatarWarehouseManager.Instance.StartCoroutine(wait);

            // Clearing the flag again after the manager coroutine ends means the menu accepts
            // input even if the callback was not invoked.
            isTask = false;
        }
        /// <summary>
        /// 預け入れ画面に切り替える
        /// </summary>
        IEnumerator ClickDepositButton()
        {
            //非表示設定
            gameObject.SetActive(false);

            var wait = AvatarWarehouseManager.Instance.DepositMenuTask(()=>{
                //トップメニュー再表示
                gameObject.SetActive(true); // 閉じを呼ぶと消えてしまう
                isTask = false;
            });

            //処理待ち
            yield return AvatarWarehouseManager.Instance.StartCoroutine(wait);

            isTask = false;
        }
        /// <summary>
        /// 譲渡画面に切り替える
        /// </summary>
        IEnumerator ClickTransferButton()
        {
            //非表示設定
            gameObject.SetActive(false);

            // Unlike the drawer and deposit paths, the busy flag here is cleared only inside this
            // callback.
            var wait = AvatarWarehouseManager.Instance.TransferShopBoxToAvatarWarehouseExec(()=>{
                //トップメニュー再表示
                gameObject.SetActive(true); // 閉じを呼ぶと消えてしまう
                isTask = false;
            });

            //処理待ち
            yield return AvatarWarehouseManager.Instance.StartCoroutine(wait);
        }
        /// <summary>
        /// 閉じるボタンクリック時の処理
        /// </summary>
        void ClickCloseButton(){
            //終了
            Destroy(gameObject);
        }

        /// <summary>
        /// Androidの戻るキー押された時の処理
        /// </summary>
        public override void OnBackKey(){
            // The back key shares the same busy and visibility guards as button clicks.
            if(isTask)return;

            //画面が表示されていない
            if(!gameObject.activeSelf)return;

            // Setting the flag before destroying blocks any further input to this panel in the
            // current frame.
            isTask = true;
            ClickCloseButton();
        }

        #region ヘルプブック（操作説明）画面表示
        /// <summary>
        /// ヘルプブック（操作説明）画面表示
        /// </summary>
        void ClickHelpBookButton(){
            if(helpBookElement == null){
                return;
            }

            //親ウィンドウ非表示
            gameObject.SetActive(false);
            // The panel stays hidden while the help screen is open and is shown again by the
            // result callback.
            var exec = HelpContentExec.Create((res)=>{
                //親ウィンドウ表示
                gameObject.SetActive(true);
            } ,helpBookElement);

            // The flag can be cleared at once because the hidden panel already fails the
            // activeSelf check in OnChildClick until the callback reactivates it.
            isTask = false;
        }

        #endregion

        /// <summary>
        /// フォーカスを有効にする
        /// </summary>
        void SetFocus(){
            // Navigation moves vertically through the buttons in the order given by
            // GetFocusObjList.
            focusComponent = UIFocusableComponent.CreateAndSetFocus(
                GetFocusObjList().ToArray(),
                UIFocusableComponent.OperationMode.VERTICAL,
                this.gameObject
            );
        }

        /// <summary>
        /// フォーカスを有効にするボタンリストの取得
        /// </summary>
        List<GameObject> GetFocusObjList(){
            // List order sets the navigation order: drawer, deposit, transfer, then close. The
            // transfer button is added even when Awake has deactivated it.
            var focusList = new List<GameObject>();
            focusList.Add(drawerButton);
            focusList.Add(depositButton);
            focusList.Add(transferButton);
            focusList.Add(closeButton);

            return focusList;
        }
    }
}
