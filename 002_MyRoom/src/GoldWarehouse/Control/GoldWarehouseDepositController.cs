/*
 * Runs the gold warehouse deposit flow as a self-contained component. Awake loads limits and the
 * fee rate from the constant data, then Start shows a one-time fee notice and builds the amount
 * input window from fresh server values for cash on hand and the stored balance. Typed amounts are
 * clamped and checked against cash on hand, then sent to a yes/no confirm window; yes sends the
 * deposit request and leads to a success or failure dialog. The fields are shared state that the
 * server callbacks and the UI handlers keep up to date, and CloseTask tears everything down after
 * firing OnClose.
 */
using UnityEngine;
using System.Collections;
using System;
using GoldWarehouse.UI;

namespace GoldWarehouse.Control
{
	public class GoldWarehouseDepositController : MonoBehaviour
	{
		private GoldWarehouseInputWindow moneyInputWindow;
		private GoldWarehouseConfirmWindow confirmWindow;
		/// <summary>
		/// Clamped amount from the last valid input; the confirm text, the fee and the deposit
		/// request all read it.
		/// </summary>
		private int inputDepositMoney;
		/// <summary>
		/// Kept as long because the bank balance and the cap can exceed int range.
		/// </summary>
		private long depositMoney;
		private int haveMoney;
		private int depositCommission = 5;
		/// <summary>
		/// Default cap, replaced in LoadConstValue when the constant exists; the remaining capacity
		/// shown is this minus depositMoney.
		/// </summary>
		private long maxStoreMax = 50000000000L;
		private int minDepositMoney = 100;

		/// <summary>
		/// 処理終了時に呼ばれる。キャンセルならtrue
		/// </summary>
		public event Action<bool> OnClose = (isCancel) => { };

		/// <summary>
		/// GoldWarehouseDepositControllerを生成する
		/// </summary>
		/// <returns>生成したGoldWarehouseDepositController</returns>
		public static GoldWarehouseDepositController Create ()
		{
			// Awake runs inside AddComponent, so the constants are loaded before Create returns;
			// Start runs later, which gives the caller time to subscribe to OnClose.
			var controllerGo = new GameObject ("GoldWarehouseDepositController");
			var controller = controllerGo.AddComponent<GoldWarehouseDepositController> ();
			return controller;
		}

		/// <summary>
		/// Unityのコールバック。初期化時に呼ばれる。
		/// </summary>
		void Awake ()
		{
			LoadConstValue ();
		}

		/// <summary>
		/// Unityのコールバック。開始時に呼ばれる。
		/// </summary>
		/// <returns>IEnumerator列挙子</returns>
		IEnumerator Start ()
		{
			// 初回手数料があるかをチェック
			yield return (CheckCommissionAtFirstTime ());

			// 預けるモーダルの準備コルーチンを開始
			yield return (SetupDepositInputWindow ());
		}

		/// <summary>
		/// 初回手数料情報をチェックする
		/// </summary>
		/// <returns>IEnumerator列挙子</returns>
		IEnumerator CheckCommissionAtFirstTime ()
		{
			// 貯金モードメッセージのキー
			string BANK_TEXT_KEY = "before_bank_text" + NetManager.inst.mainPlayer.playerNo;

			// 手数料があるかをチェック
			if (0 < depositCommission) {
				// 初回貯金メッセージが表示済みであるかをチェック
				if (PlayerPrefs.GetInt (BANK_TEXT_KEY, 0) == 0) {
					// フラグを立てて表示済みにする
					PlayerPrefs.SetInt (BANK_TEXT_KEY, 1);
					// The flag is stored before the notice opens, so it is shown at most once per
					// player number, even if the flow is left early.
					OkWindowExec mesg = OkWindowExec.Create (
						                    (result) => {},
						                    // 貯金おすましモード開始
						                    StringTable.GetStringTable ((StringTable.TableData)1969),
						                    // 最初の貯金ならば、貯金額に応じて貯金手数料がかかります。
						                    string.Format (StringTable.GetStringTable ((StringTable.TableData)1970), depositCommission)
					                    );
					// Waits one frame before setting the button label, then polls until the notice
					// object is destroyed; Unity's null comparison becomes true once the window
					// closes.
					yield return null;
					if (mesg != null) {
						mesg.SetButtonLabelText (StringTable.GetStringTable ((StringTable.TableData)10));
					}
					// Bank first-deposit notice: the deposit window, whose focus would take the back key, opens once the notice is closed.
					while (mesg != null) {
						yield return null;
					}
				}
			}
		}

		/// <summary>
		/// 定数組から設定値を読み込む
		/// </summary>
		void LoadConstValue ()
		{
			// 貯金の最大額
			ConstElement constElem = GlobalResources.GLOBAL_RESOURCES.constData.Find (GameConstants.BANK_STORED_MAX);
			// A missing constant keeps the field default; a value that is present but not numeric
			// makes Parse throw.
			if (null != constElem) {
				maxStoreMax = long.Parse (constElem.value [0]);
			}

			// 貯金手数料%
			constElem = GlobalResources.GLOBAL_RESOURCES.constData.Find (GameConstants.BANK_DEPOSIT_COMMISSION);
			if (null != constElem) {
				depositCommission = int.Parse (constElem.value [0]);
			}

			// 預け入れ可能最小金額
			constElem = GlobalResources.GLOBAL_RESOURCES.constData.Find (GameConstants.BANK_DEPOSIT_MIN_MONEY);
			if (null != constElem) {
				minDepositMoney = int.Parse (constElem.value [0]);
			}
		}

		/// <summary>
		/// 金庫に「いくら預けるか」を入力するウィンドウをセットアップする
		/// </summary>
		/// <returns>IEnumerator列挙子</returns>
		IEnumerator SetupDepositInputWindow ()
		{
			// 通信中ダイアログ
			CommonUtilBase.CreateConnectDialog ();

			// 所持金を取得
			yield return NetManager.inst.ExchangePacket<ChrStatResponsePacket> (
				(arg1) => {
					// The callbacks write straight into the fields, so these values are current
					// only after each yield returns.
					this.haveMoney = arg1.inHaveMoney;
				},
				new ChrStatRequestPacket ());

			// サーバーから最新の金庫に預けている金額を取得
			yield return CommonApi.BankGetStatusStart (delegate (BankStatusResponse obj) {
				this.depositMoney = obj.money;
			});

			// 有効コースを取得
			int courseType = 0;
			// The course lookup runs after the first-time notice in Start, so that notice uses the
			// fee rate from the constants.
			yield return (MyPageCourseInfo.GetEnableCourseType_1Day (
				(ret) => courseType = ret, AccountInfo.inst.user_course_types));

			// 全コース会員は手数料なし
			if (MyPageCourseInfo.IsCouseType_All_ (courseType)) {
				// A zero fee also hides the fee line below and selects the fee-free confirm
				// message.
				depositCommission = 0;
			}

			// 入力ウィンドウを生成する
			if (moneyInputWindow == null) {
				// The window and its handlers are created only once, so later calls only refresh
				// the labels and do not subscribe twice.
				moneyInputWindow = GoldWarehouseInputWindow.Create ();
				moneyInputWindow.TitleLabel = StringTable.GetStringTable ((StringTable.TableData)1971);
				moneyInputWindow.OnInput += OnMoneyInput;
				moneyInputWindow.TitleInputMoneyLabel = StringTable.GetStringTable ((StringTable.TableData)1972);
				moneyInputWindow.InputDefaultLabel = StringTable.GetStringTable ((StringTable.TableData)1973);
				moneyInputWindow.EnterButtonLabel = StringTable.GetStringTable ((StringTable.TableData)1968);
				moneyInputWindow.CancelButtonLabel = StringTable.GetStringTable ((StringTable.TableData)2);
				moneyInputWindow.OnEnterButtonClick += SetupConfirmWindow;
				moneyInputWindow.OnCancelButtonClick += delegate {
					CloseTask (true);
				};
			}

			// 所持金と預けている金額を表示
			System.Text.StringBuilder messageColumn = new System.Text.StringBuilder ();
			// Example: a 5 percent fee, a balance of 1,000 and the default cap give a message with
			// the fee line followed by the remaining capacity of 49,999,999,000.
			if (0 < depositCommission) {
				// 手数料を表示する
				messageColumn.Append (string.Format (StringTable.GetStringTable ((StringTable.TableData)1974), depositCommission));
			}
			// 金庫に預けられる金額を表示する
			messageColumn.Append (string.Format (
				// 残り｛0｝{1}まで預けられます。
				StringTable.GetStringTable ((StringTable.TableData)1965),
				// 預かり可能額
				string.Format (StringTable.GetStringTable ((StringTable.TableData)1995), maxStoreMax - depositMoney)));
			moneyInputWindow.MessageLabel = messageColumn.ToString ();
			moneyInputWindow.TitleDepositLabel = StringTable.GetStringTable ((StringTable.TableData)1966);
			moneyInputWindow.DepositLabel = string.Format (StringTable.GetStringTable ((StringTable.TableData)1995), depositMoney);
			moneyInputWindow.TitleHaveMoney = StringTable.GetStringTable ((StringTable.TableData)1967);
			moneyInputWindow.HaveMoneyLabel = string.Format (StringTable.GetStringTable ((StringTable.TableData)1995), haveMoney);
			// 金額入力がされていないので無効にしておく
			moneyInputWindow.EnterButtonEnabled = false;

			// 通信中ダイアログを閉じる
			CommonUtilBase.DeleteConnectDialog ();
		}

		/// <summary>
		/// モーダルを閉じて処理を終了する
		/// </summary>
		/// <param name='isCancel'>キャンセルならtrue</param>
		void CloseTask (bool isCancel)
		{
			// コールバック呼び出し
			OnClose (isCancel);

			// 入力ウィンドウを削除
			if (moneyInputWindow != null) {
				// OnClose has already fired by this point, so listeners run while both windows
				// still exist.
				Destroy (moneyInputWindow.gameObject);
			}

			// 確認ウィンドウも一緒に削除
			if (confirmWindow != null) {
				Destroy (confirmWindow.gameObject);
			}

			// 自身を削除
			Destroy (gameObject);
		}

		/// <summary>
		/// 入力ウィンドウで入力された時に呼ばれる
		/// </summary>
		/// <param name="input">入力UIInputコンポーネント</param>
		/// <param name="inputString">入力文字</param>
		private void OnMoneyInput (UIInput input, string inputString)
		{
			// 入力が空の場合あり得る
			if (string.IsNullOrEmpty (inputString)) {
				// An empty field only disables the enter button; inputDepositMoney keeps its
				// previous value.
				moneyInputWindow.EnterButtonEnabled = false;
				return;
			}

			// Text that does not parse as an int, such as letters or a value above int range,
			// clears the field.
			int inputText;
			if (false == int.TryParse (inputString, out inputText)) {
				input.text = string.Empty;
				moneyInputWindow.EnterButtonEnabled = false;
				return;
			}
			// 金庫預け額が下限と上限及び所持金の範囲内かをチェック
			inputDepositMoney = Mathf.Clamp (inputText, minDepositMoney, GameConstants.MONEY_MAX);
			// Only this comparison decides whether enter is enabled; the amount is already inside
			// the range allowed by the clamp.
			if (inputDepositMoney > haveMoney) {
				// 所持金を超えたら赤くする
				input.activeColor = Color.red;
				moneyInputWindow.EnterButtonEnabled = false;
			} else {
				// 範囲内になったら通常色に戻して、決定ボタン有効化
				input.activeColor = Color.white;
				moneyInputWindow.EnterButtonEnabled = true;
			}

			// Writes the clamped and formatted amount back into the field, so the user sees the
			// value that will actually be sent.
			input.text = string.Format (StringTable.GetStringTable ((StringTable.TableData)1995), inputDepositMoney);
		}

		/// <summary>
		/// 入力後の確認ウィンドウをセットアップする
		/// </summary>
		private void SetupConfirmWindow ()
		{
			// The confirm window is reused across retries, and its click handler is attached only
			// when it is first created.
			if (confirmWindow == null) {
				confirmWindow = GoldWarehouseConfirmWindow.Create ();
				confirmWindow.TitleLabel = StringTable.GetStringTable ((StringTable.TableData)1975);
				confirmWindow.TitleMoneyNotationLabel = StringTable.GetStringTable ((StringTable.TableData)1976);
				confirmWindow.YesButtonLabel = StringTable.GetStringTable ((StringTable.TableData)10);
				confirmWindow.NoButtonLabel = StringTable.GetStringTable ((StringTable.TableData)2);
				confirmWindow.OnYesOrNoButtonClick += (bool result) => OnConfirmButtonClick (result);
			}
			confirmWindow.MoneyNotationLabel = string.Format (StringTable.GetStringTable ((StringTable.TableData)1995), inputDepositMoney);
			if (0 < depositCommission) {
				// 手数料を入れて確認メッセージを出す
				// 手数料定率分を算出する
				int commission = (int)((double)inputDepositMoney * (double)depositCommission / 100.0);
				confirmWindow.MessageLabel = string.Format (
					StringTable.GetStringTable ((StringTable.TableData)1977),
					string.Format (StringTable.GetStringTable ((StringTable.TableData)1995), commission)
				);
			} else {
				// 手数料を入れずに確認メッセージを出す
				confirmWindow.MessageLabel = StringTable.GetStringTable ((StringTable.TableData)1983);
			}

			// Only one of the two windows is active at a time; the confirm answer or a failed
			// deposit switches them back.
			confirmWindow.gameObject.SetActive (true);
			moneyInputWindow.gameObject.SetActive (false);
		}

		/// <summary>
		/// 入力後の確認ウィンドウの結果を受けて処理を分岐
		/// </summary>
		/// <param name="result">有効ならtrue</param>
		private void OnConfirmButtonClick (bool result)
		{
			// True sends the request; false hides the confirm window and returns to the input
			// window, where the last amount is still set.
			if (result) {
				// 有効が押された
				// 預ける処理開始
				StartDepositProcess ();
			} else {
				// 無効が押された
				// 確認ウィンドウを閉じて
				confirmWindow.gameObject.SetActive (false);
				// 預けるウィンドウを開く
				moneyInputWindow.gameObject.SetActive (true);
			}
		}

		/// <summary>
		/// 預ける処理を開始する
		/// </summary>
		private void StartDepositProcess ()
		{
			// 預けるサーバー処理コルーチンを開始
			StartCoroutine (StartDepostProcessInternal ());
		}

		/// <summary>
		/// 預けるサーバー処理コルーチン
		/// </summary>
		/// <returns>IEnumerator列挙子</returns>
		IEnumerator StartDepostProcessInternal ()
		{
			// 通信中ダイアログ
			CommonUtilBase.CreateConnectDialog ();

			// 預ける
			ServerApiResult resultCode = ServerApiResult.None;
			// resultCode keeps ServerApiResult.None if the callback never runs, and that falls
			// into the failure branch below.
			yield return CommonApi.BankDepositStart (
				(BankDepositResponse dst) => {
					// Only the result code is kept; new balances are fetched again on success.
					resultCode = dst.result;
				},
				inputDepositMoney);

			// 成功なら結果ダイアログを表示
			// 失敗なら失敗した旨を表示
			if (ServerApiResult.GAMEAPIRESULT_OK == resultCode) {
				// On success the connect dialog stays open until CreateSuccesssDialog has fetched
				// fresh values and closes it.
				StartCoroutine (CreateSuccesssDialog ());
			} else {
				// 通信中ダイアログを閉じる
				CommonUtilBase.DeleteConnectDialog ();
				// The failure dialog leads back to the input window, so the user can try again
				// without restarting the flow.
				CreateDepositFailedDialog (resultCode);
			}
		}

		/// <summary>
		/// 預けた結果を表示するダイアログコルーチン
		/// </summary>
		/// <returns>IEnumerator列挙子</returns>
		IEnumerator CreateSuccesssDialog ()
		{
			// 所持金再取得
			yield return NetManager.inst.ExchangePacket<ChrStatResponsePacket> (
				(arg1) => {
					// Fetches cash on hand and the bank balance again, so the result dialog shows
					// server values rather than locally computed ones.
					this.haveMoney = arg1.inHaveMoney;
				},
				new ChrStatRequestPacket ());

			// サーバーから最新の金庫に預けている金額を取得
			yield return CommonApi.BankGetStatusStart (delegate (BankStatusResponse obj) {
				this.depositMoney = obj.money;
			});

			// 通信中ダイアログを閉じる
			CommonUtilBase.DeleteConnectDialog ();

			// 表示
			GoldWarehouseResultWindow dialog = GoldWarehouseResultWindow.Create ();
			// 預けられました
			dialog.TitleLabel = StringTable.GetStringTable ((StringTable.TableData)1978);
			// 無利息でお金をお預かりいたします。
			dialog.MessageLabel = StringTable.GetStringTable ((StringTable.TableData)1979);
			dialog.OkButtonLabel = StringTable.GetStringTable ((StringTable.TableData)0);
			dialog.TitleDepositLabel = StringTable.GetStringTable ((StringTable.TableData)1966);
			dialog.TitleHaveMoney = StringTable.GetStringTable ((StringTable.TableData)1967);
			dialog.DepositLabel = string.Format (StringTable.GetStringTable ((StringTable.TableData)1995), depositMoney);
			dialog.HaveMoneyLabel = string.Format (StringTable.GetStringTable ((StringTable.TableData)1995), haveMoney);
			// OK is the only way out after a successful deposit; it fires OnClose with false and
			// destroys the controller.
			dialog.OnOkButtonClick += () => {
				Destroy (dialog.gameObject);
				dialog = null;
				CloseTask (false);
			};
		}

		/// <summary>
		/// 預けられなかった旨のダイアログを表示する
		/// </summary>
		/// <param name="resultCode">結果コード</param>
		private void CreateDepositFailedDialog (ServerApiResult resultCode)
		{
			// The confirm window is hidden here, so only the reopened input window stays active.
			OkWindowExec dialog = OkWindowExec.Create ((res) => {confirmWindow.gameObject.SetActive (false); moneyInputWindow.gameObject.SetActive (true);},
														// 預けられませんでした
														StringTable.GetStringTable ((StringTable.TableData)1980),
														GetErrorMessageAtDepositFailed (resultCode));
			dialog.SetButtonLabelText (StringTable.GetStringTable ((StringTable.TableData)10));
		}

		/// <summary>
		/// 金庫預けに失敗した際のエラーメッセージを取得
		/// </summary>
		/// <returns>エラーメッセージ</returns>
		/// <param name="resultCode">結果コード</param>
		private string GetErrorMessageAtDepositFailed (ServerApiResult resultCode)
		{
			// Only the too-much-money code gets its own message; every other code, including None,
			// returns the same table entry.
			if (ServerApiResult.GAMEAPIRESULT_TOO_MANY_BANK_MONEY == resultCode) {
				return StringTable.GetStringTable ((StringTable.TableData)1981);
			} else if (ServerApiResult.GAMEAPIRESULT_FAIL == resultCode) {
				return StringTable.GetStringTable ((StringTable.TableData)1982);
			} else if (ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER == resultCode) {
				return StringTable.GetStringTable ((StringTable.TableData)1982);
			} else if (ServerApiResult.GAMEAPIRESULT_INVALID_TYPE == resultCode) {
				return StringTable.GetStringTable ((StringTable.TableData)1982);
			} else {
				return StringTable.GetStringTable ((StringTable.TableData)1982);
			}
		}
	}
}
