/*
 * Runs a withdraw-gold-from-warehouse flow as a self-contained GameObject: Create spawns it, Awake
 * reads the storage cap from constant data, and Start fetches carried gold and the deposit from
 * the server before building the amount input window. Typed amounts are checked against the
 * deposit, Enter swaps to a confirm window, and confirming starts the withdraw request coroutine.
 * Success refetches both balances and shows a result window whose OK ends the flow; failure shows
 * an error dialog and restores the input window. The fields haveMoney, depositMoney and
 * drawertMoney are written by network callbacks or input and read by later steps, and CloseTask
 * raises OnClose and destroys the windows and this object.
 */
using GoldWarehouse.UI;
using System.Collections;
using UnityEngine;

namespace GoldWarehouse.Control
{
    /// <summary>
    /// Held only for the flow's lifetime; CloseTask destroys it along with the windows it created.
    /// </summary>
    public class GoldWarehouseDrawerController : MonoBehaviour
    {
        #region 出金用変数

        /// <summary>出金額の入力ウィンドウ</summary>
        private GoldWarehouseInputWindow moneyInputWindow;

        /// <summary>出金の確認ダイアログ</summary>
        private GoldWarehouseConfirmWindow confirmWindow;

        /// <summary>貯蔵額のマックス</summary>
        private long maxStoreMax = 0;

        /// <summary>貯蔵額</summary>
        private long depositMoney = 0;

        /// <summary>手持ちゴールドの値</summary>
        private int haveMoney = 0;

        /// <summary>
        /// 出金額
        /// </summary>
        private int drawertMoney = 0;

        #endregion

        #region プロパティ

        /// <summary>出金処理の終了時の処理</summary>
        public event System.Action<bool> OnClose = delegate { };

        #endregion

        #region 初期化メソッド

        /// <summary>
        /// そうこ出金機能のCreate
        /// </summary>
        public static GoldWarehouseDrawerController Create()
        {
            var obj = new GameObject("GoldWarehouseDrawerController");
            var result = obj.AddComponent<GoldWarehouseDrawerController>();
            return result;
        }

        #endregion

        #region MonoBehaviourメソッド

        private void Awake()
        {
            var data = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.BANK_STORED_MAX);

            if (data != null)
            {
                // Only the first entry of the constant's value array is parsed; long.Parse throws
                // if that text is not numeric, and a missing constant leaves the cap at 0, which
                // the input window's message then shows.
                maxStoreMax = long.Parse(data.value[0]);
            }
        }

        /// <summary>
        /// Unity runs an IEnumerator Start as a coroutine, so the input window appears only after
        /// SetupMoneyInputWindow's requests have been yielded.
        /// </summary>
        private IEnumerator Start()
        {
            // 出金額の入力ウィンドウの初期化
            yield return SetupMoneyInputWindow();

            yield return null;
        }

        #endregion

        #region 汎用メソッド

        /// <summary>
        /// 終了処理
        /// </summary>
        /// <param name="isCancel">キャンセルかどうか</param>
        private void CloseTask(bool isCancel)
        {
            // Listeners are notified first; true means the user cancelled from the input window,
            // false means the result window's OK ended a successful withdrawal.
            OnClose(isCancel);

            // Unity's overloaded bool check is false for destroyed objects as well as null, so
            // windows already gone are skipped.
            if (moneyInputWindow)
            {
                Destroy(moneyInputWindow.gameObject);
                moneyInputWindow = null;
            }

            if (confirmWindow)
            {
                Destroy(confirmWindow.gameObject);
                confirmWindow = null;
            }

            // Destroying the controller's own GameObject also stops any coroutine still running on
            // it.
            Destroy(gameObject);
        }


        /// <summary>
        /// 出金額の入力ウィンドウの初期化
        /// </summary>
        private IEnumerator SetupMoneyInputWindow()
        {
            // 通信用ダイアログを作成
            CommonUtilBase.CreateConnectDialog();

            // The carried-gold request is yielded before the bank status request, so the two calls
            // run one after the other and both fields are set before the labels below read them.
            yield return NetManager.inst.ExchangePacket<ChrStatResponsePacket>(
                (arg1 =>
                {
                    // 手持ちゴールドの値を更新する
                    haveMoney = arg1.inHaveMoney;
                }),
            new ChrStatRequestPacket());

            yield return CommonApi.BankGetStatusStart(obj =>
            {
                // 貯蔵額を更新する
                depositMoney = obj.money;
            });

            // Window setup happens once; the balance labels and the disabled Enter button are set
            // outside this block so a repeat call refreshes them.
            if (moneyInputWindow == null)
            {
                moneyInputWindow = GoldWarehouseInputWindow.Create();
                moneyInputWindow.CancelButtonLabel = StringTable.GetStringTable(StringTable.TableData.COMMON_CANCEL);
                // Cancelling here ends the flow with isCancel true.
                moneyInputWindow.OnCancelButtonClick += () => CloseTask(true);

                moneyInputWindow.EnterButtonLabel = StringTable.GetStringTable(StringTable.TableData.WAREHOUSE_DRAWER_BUTTON);
                moneyInputWindow.OnInput += OnMoneyInput;
                // Enter does not withdraw directly; it opens the confirm window using the current
                // drawertMoney.
                moneyInputWindow.OnEnterButtonClick += SetupConfirmWindow;
                moneyInputWindow.TitleLabel = StringTable.GetStringTable(StringTable.TableData.WAREHOUSE_DRAWER_TITLE);
                moneyInputWindow.TitleInputMoneyLabel = StringTable.GetStringTable(StringTable.TableData.WAREHOUSE_DRAWER_INPUT_TITLE);
                moneyInputWindow.TitleDepositLabel = StringTable.GetStringTable(StringTable.TableData.WAREHOUSE_DEPOSIT_TITLE);
                moneyInputWindow.TitleHaveMoney = StringTable.GetStringTable(StringTable.TableData.WAREHOUSE_HAVE_MONEY_TITLE);
                moneyInputWindow.InputDefaultLabel = StringTable.GetStringTable(StringTable.TableData.WAREHOUSE_DRAWER_INPUT_DEFAULT);
                // Two formats are nested: the money format is applied to maxStoreMax, and that
                // text is inserted into the stored-max message.
                moneyInputWindow.MessageLabel = string.Format(StringTable.GetStringTable(StringTable.TableData.WAREHOUSE_STORED_MAX_MESSAGE), string.Format(StringTable.GetStringTable(StringTable.TableData.WAREHOUSE_MONEY_FORMAT), maxStoreMax));
            }

            moneyInputWindow.DepositLabel = string.Format(StringTable.GetStringTable(StringTable.TableData.WAREHOUSE_MONEY_FORMAT), depositMoney);
            moneyInputWindow.HaveMoneyLabel = string.Format(StringTable.GetStringTable(StringTable.TableData.WAREHOUSE_MONEY_FORMAT), haveMoney);
            // Enter stays off until OnMoneyInput accepts an amount that fits the deposit.
            moneyInputWindow.EnterButtonEnabled = false;

            // 通信用ダイアログを削除
            CommonUtilBase.DeleteConnectDialog();
        }

        /// <summary>
        /// 出金額の入力ウィンドウ上での入力のハンドル
        /// </summary>
        /// <param name="input">入力</param>
        /// <param name="inputString">入力した文字列</param>
        private void OnMoneyInput(UIInput input, string inputString)
        {
            // Three cases: empty text disables Enter, a parseable int is clamped and checked, and
            // anything else (letters, or digits beyond int range that TryParse rejects) clears the
            // field.
            int newValue;

            if (string.IsNullOrEmpty(inputString))
            {
                moneyInputWindow.EnterButtonEnabled = false;
            }

            else if (int.TryParse(inputString, out newValue))
            {
                // Clamp keeps the amount at least 1 and at most MONEY_MAX; typing "0" gives
                // drawertMoney 1.
                drawertMoney = Mathf.Clamp(newValue, 1, GameConstants.MONEY_MAX);

                // Example with a deposit of 500: typing 800 keeps 800, exceeds 500, turns the text
                // red and disables Enter; typing 300 turns it white and enables Enter. The int is
                // widened to long for the comparison.
                if(drawertMoney > depositMoney)
                {
                    moneyInputWindow.EnterButtonEnabled = false;

                    input.activeColor = Color.red;
                    // Both branches rewrite the field with the money-formatted amount, so the user
                    // sees the clamped value.
                    input.text = string.Format(StringTable.GetStringTable(StringTable.TableData.WAREHOUSE_MONEY_FORMAT), drawertMoney);
                }
                else
                {
                    moneyInputWindow.EnterButtonEnabled = true;

                    input.activeColor = Color.white;
                    input.text = string.Format(StringTable.GetStringTable(StringTable.TableData.WAREHOUSE_MONEY_FORMAT), drawertMoney);
                }
            }
            else
            {
                // Unparseable text is wiped, leaving drawertMoney at its previous value.
                input.text = string.Empty;

                moneyInputWindow.EnterButtonEnabled = false;
            }
        }

        /// <summary>
        /// 出金時の確認ウィンドウの初期化
        /// </summary>
        private void SetupConfirmWindow()
        {
            // The confirm window is built once and reused across retries; only the amount label
            // changes per call.
            if (confirmWindow == null)
            {
                confirmWindow = GoldWarehouseConfirmWindow.Create();
                confirmWindow.YesButtonLabel = StringTable.GetStringTable(StringTable.TableData.COMMON_DECIDE);
                confirmWindow.NoButtonLabel = StringTable.GetStringTable(StringTable.TableData.COMMON_CANCEL);
                confirmWindow.OnYesOrNoButtonClick += result => OnConfirmButtonClick(result);
                confirmWindow.TitleLabel = StringTable.GetStringTable(StringTable.TableData.WAREHOUSE_DRAWER_CONFIRM_TITLE);
                confirmWindow.MessageLabel = StringTable.GetStringTable(StringTable.TableData.WAREHOUSE_DRAWER_CONFIRM_MESSAGE);
                confirmWindow.TitleMoneyNotationLabel = StringTable.GetStringTable(StringTable.TableData.WAREHOUSE_DRAWER_CONFIRM_MONEY_TITLE);
            }

            // The amount shown is drawertMoney at the moment Enter was pressed, which is the same
            // value sent by the withdraw request.
            confirmWindow.MoneyNotationLabel = string.Format(StringTable.GetStringTable(StringTable.TableData.WAREHOUSE_MONEY_FORMAT), drawertMoney);
            confirmWindow.gameObject.SetActive(true);
            // Only one of the two windows is visible at a time.
            moneyInputWindow.gameObject.SetActive(false);
        }

        /// <summary>
        /// 出金時の確認ウィンドウの終了時の処理
        /// </summary>
        /// <param name="result">OKなら真を返す</param>
        private void OnConfirmButtonClick(bool result)
        {
            // No returns to the hidden input window with its text intact; Yes starts the request.
            // The confirm window is hidden in both cases.
            if (result == false)
            {
                moneyInputWindow.gameObject.SetActive( true);
            }
            else
            {
                StartDrawerProcess();
            }

            confirmWindow.gameObject.SetActive(false);
        }

        /// <summary>
        /// 出金プロセス起動
        /// </summary>
        private void StartDrawerProcess()
        {
            // The coroutine runs on this component, so destroying the controller stops it.
            StartCoroutine(StartDrawerProgressInternal());
        }

        /// <summary>
        /// 出金プロセス実体
        /// </summary>
        private IEnumerator StartDrawerProgressInternal()
        {
            // 通信用ダイアログを作成
            CommonUtilBase.CreateConnectDialog();

            // 結果判定用
            ServerApiResult resultCode = ServerApiResult.GAMEAPIRESULT_FAIL;

            // 出金
            yield return CommonApi.BankWithdrawStart((BankWithdrawResponse dst) =>
            {
                // resultCode starts as GAMEAPIRESULT_FAIL, so if this callback is not invoked the
                // flow takes the failure branch.
                resultCode = dst.result;
            }, drawertMoney);

            // 出金に失敗した場合はエラー表示してリターン
            if (resultCode != ServerApiResult.GAMEAPIRESULT_OK)
            {
                // 通信用ダイアログを削除
                CommonUtilBase.DeleteConnectDialog();

                // On failure the controller stays alive; the input window stays hidden until the
                // error dialog is closed.
                CreateDialogOnDrawerFailed(resultCode);
                yield break;
            }

            // 出金が完了したタイミングで、出金結果ダイアログを生成
            StartCoroutine(CreateDialogOnDrawerSuccess());
        }

        /// <summary>
        /// 出金処理終了時に呼ばれる結果ダイアログ表示
        /// </summary>
        private IEnumerator CreateDialogOnDrawerSuccess()
        {
            // 手持ちゴールドを参照して更新
            yield return NetManager.inst.ExchangePacket<ChrStatResponsePacket>(
                (arg1 =>
                {
                    // 手持ちゴールドの値を更新する
                    haveMoney = arg1.inHaveMoney;
                }),
            new ChrStatRequestPacket());

            // 貯蔵状況参照
            yield return CommonApi.BankGetStatusStart(obj =>
            {
                // 貯蔵額を更新する
                depositMoney = obj.money;
            });

            // Created only after both balances are refetched, so it shows post-withdrawal values;
            // the connect dialog stays up until the labels are filled.
            var resultWindow = GoldWarehouseResultWindow.Create();
            resultWindow.TitleLabel = StringTable.GetStringTable(StringTable.TableData.WAREHOUSE_DRAWER_RESULT_TITLE);
            resultWindow.TitleDepositLabel = StringTable.GetStringTable(StringTable.TableData.WAREHOUSE_DEPOSIT_TITLE);
            resultWindow.MessageLabel = StringTable.GetStringTable(StringTable.TableData.WAREHOUSE_DRAWER_RESULT_MESSAGE);
            resultWindow.OkButtonLabel = StringTable.GetStringTable(StringTable.TableData.COMMON_OK);

            // OK destroys this window and then CloseTask(false), which raises OnClose and tears
            // down the other windows and the controller.
            resultWindow.OnOkButtonClick += () =>
            {
                Destroy(resultWindow.gameObject);
                resultWindow = null;

                this.CloseTask(false);
            };

            resultWindow.DepositLabel = string.Format(StringTable.GetStringTable(StringTable.TableData.WAREHOUSE_MONEY_FORMAT), depositMoney);
            resultWindow.HaveMoneyLabel = string.Format(StringTable.GetStringTable(StringTable.TableData.WAREHOUSE_MONEY_FORMAT), haveMoney);
            resultWindow.TitleHaveMoney = StringTable.GetStringTable(StringTable.TableData.WAREHOUSE_HAVE_MONEY_TITLE);

            // 全部のAPIが呼ばれた後に通信用ダイアログを削除
            CommonUtilBase.DeleteConnectDialog();
        }

        /// <summary>
        /// 出金処理終了時に呼ばれるErrorダイアログ表示
        /// </summary>
        private void CreateDialogOnDrawerFailed(ServerApiResult resultCode)
        {
            // The dialog's result argument is ignored; closing it just re-shows the input window
            // so the user can edit the amount and retry.
            var okDialog = OkWindowExec.Create(
               (res) =>
               {
                   moneyInputWindow.gameObject.SetActive(true);
               },
               StringTable.GetStringTable(StringTable.TableData.WAREHOUSE_DRAWER_ERROR_TITLE),
               GetErrorMessageAtDrawerFailed(resultCode));

            okDialog.SetButtonLabelText(StringTable.GetStringTable(StringTable.TableData.COMMON_DECIDE));
        }

        /// <summary>
        /// API失敗時のエラーメッセージの取得
        /// </summary>
        /// <param name="resultCode">取得したコード</param>
        private string GetErrorMessageAtDrawerFailed(ServerApiResult resultCode)
        {
            // 出金できなかった場合
            if (resultCode == ServerApiResult.GAMEAPIRESULT_TOO_LOW_MONEY)
            {
                // TOO_LOW_MONEY and INVAILD_PARAMETER map to the general withdrawal error message;
                // any other code, including the FAIL default, falls through to the other-error
                // message.
                return StringTable.GetStringTable(StringTable.TableData.WAREHOUSE_DRAWER_ERROR_MESSAGE);//出金エラー
            }
            else if (resultCode == ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER)
            {
                return StringTable.GetStringTable(StringTable.TableData.WAREHOUSE_DRAWER_ERROR_MESSAGE);//出金エラー
            }
            else if (resultCode == ServerApiResult.GAMEAPIRESULT_TOO_LOW_MONEY)
            {
                return StringTable.GetStringTable(StringTable.TableData.WAREHOUSE_DRAWER_ERROR_MESSAGE);//出金エラー
            }

            // それ以外
            return StringTable.GetStringTable(StringTable.TableData.WAREHOUSE_DRAWER_ERROR_OTHER);//その他エラー
        }

        #endregion
    }
}
