/*
 * Runs the flow that restores a previously deleted character by using an item. Create spawns this
 * component, and its Start coroutine fetches the deleted-character list from the server. It then
 * checks whether a slot is free, and either shows an error popup and closes, or builds a paged
 * selection window. Bar clicks and page changes share the fetched info array and the current
 * selectBar, re-binding the pooled bars and restarting the avatar preview. The OK button asks for
 * confirmation and then sends a resurrection request. The error, cancel, success and failure paths
 * all end in Close, which raises OnClose and destroys the UI and this object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using RestorationDeletedCharacter.UI;

namespace RestorationDeletedCharacter.Ctrl {
	/// <summary>
	/// レストレーション削除キャラコントローラー
	/// </summary>
	public class RestorationDeletedCharacterController : MonoBehaviour {
		/// <summary>
		/// 1ページに表示するキャラバーの最大数
		/// </summary>
		const int BAR_NUM_MAX = 10;

		/// <summary>
		/// キャラスクロールパネルUIのプレハブパス
		/// </summary>
		readonly string BAR_PREFAB_PATH = "RestorationChara/RestorationCharacterBar";

		/// <summary>
		/// 確認ウィンドウのプレハブパス
		/// </summary>
		readonly string CONFIRM_WINDOW_PATH = "Common2/CommonConnfirmWindow";

		/// <summary>
		/// レストレーション削除キャラウィンドウUI
		/// </summary>
		RestorationDeletedCharacterWindow ui;

		#region Event
		/// <summary>
		/// ウィンドウ閉じたら発生するイベント
		/// </summary>
		public event Action<bool> OnClose = (result) => { };
		#endregion

		/// <summary>
		/// 削除したキャラクター情報
		/// </summary>
		DeleteChrListResponse.DeleteCharacterInfo[] deletedCharaInfoArray;
		/// <summary>
		/// キャラクター選択バー情報のリスト
		/// </summary>
		List<CharacterSelectBar> deleteCharaSelectBarList = new List<CharacterSelectBar>();

		/// <summary>
		/// 現在選択しているキャラクターバー
		/// </summary>
		CharacterSelectBar selectBar;

		/// <summary>
		/// 引数となるアイテムのユニークID
		/// </summary>
		public long SelectItemUniqueId { private get; set; }

		/// <summary>
		/// レストレーション削除キャラウィンドウを作成
		/// </summary>
		public static RestorationDeletedCharacterController Create(Action<bool> onClose, long itemUid) {
			// Unity calls Start on the new component only after Create returns, so the close
			// handler and item id set here are already in place when the flow begins.
			var instance = new GameObject().AddComponent<RestorationDeletedCharacterController>();
			instance.OnClose += onClose;
			instance.SelectItemUniqueId = itemUid;
			return instance;
		}

		/// <summary>
		/// オンラインに接続し、使用可能かどうか返す
		/// </summary>
		private System.Collections.IEnumerator Start() {
			DeleteChrListResponse deletedChararesponse = null;
			string errorMsg = null;
			{ //----ファンションを通信ネットワーク
				CommonUtilBase.CreateConnectDialog();
				// The callback keeps the whole response for the usability check below, and keeps
				// the info array that paging, preview and confirmation all index later.
				yield return NetManager.inst.ExchangePacket<DeleteChrListResponse>((response) => {
					deletedChararesponse = response;
					deletedCharaInfoArray = response.characterInfo;
				}, new DeleteChrListRequest());
				CommonUtilBase.DeleteConnectDialog();
			} //----ファンションを通信ネットワーク
			{ //----使用可能か認識
				// CanUseItem reports synchronously, so errorMsg is already set when it is tested;
				// null or empty means the item can be used.
				CanUseItem((res) => errorMsg = res, deletedChararesponse);
				if (!string.IsNullOrEmpty(errorMsg)) {
					//------エラー時のポップアップ起動
					OkWindowExec okWindow = OkWindowExec.Create((result) => { }, StringTable.GetStringTable(StringTable.TableData.CMN_RESTORATIONCHARA_FAILED), errorMsg);
					okWindow.SetButtonLabelText(StringTable.GetStringTable(StringTable.TableData.CMN_OK));
					// The negated Unity object turns true once the popup has been destroyed, so
					// the coroutine waits for the player to dismiss it before closing.
					yield return new WaitUntil(() => !okWindow);
					//------エラー時のポップアップ起動
					//------終わる前にやること
					Close(false);
					//------終わる前にやること
					yield break;
				}
			} //----使用可能か認識
			{ //----WindowOpen
				// Open window
				SetupRestorationCharaWindow();
			} //----WindowOpen
		}

		/// <summary>
		/// 指定したアイテムが使用可能かどうか確認する
		/// </summary>
		/// <param name="result">程度のエラーかどうかのメッセージ</param>
		private void CanUseItem(Action<string> result, DeleteChrListResponse response) {
			//-----取得したキャラクター数と今使えるキャラクター数を求める
			int characterLeft = response.characterMax - response.characterEnableNum;
			//-----取得したキャラクター数と今使えるキャラクター数を求める
			//-----キャラ数の確認-------
			if (characterLeft <= 0) {
				// With characterMax 5 and characterEnableNum 5, characterLeft is 0 and this
				// max-count reason is sent. This check is made before the characterNum check.
				result(StringTable.GetStringTable(StringTable.TableData.CMN_RESTORATIONCHARA_FAILED_REASON_MAXCNT));
			} else if (response.characterNum <= 0) {
				// Reached only when a slot is free but characterNum is zero or less.
				result(StringTable.GetStringTable(StringTable.TableData.CMN_RESTORATIONCHARA_FAILED_REASON_CREATING));
			} else {
				// Null tells Start there is no error, so the selection window is opened.
				result(null);
			}
		}

		/// <summary>
		/// レストレーション削除キャラウィンドウを作成
		/// </summary>
		private void SetupRestorationCharaWindow() {
			//-----UIControllerの準備
			ui = RestorationDeletedCharacterWindow.Create();
			// The pool of BAR_NUM_MAX bars comes back through the list callback into
			// deleteCharaSelectBarList, which later steps read from index 0. The per-bar callback
			// does nothing.
			ui.ScrollBarPanel.CreateAndSetBar<CharacterSelectBar>((bar, index) => { }, (list) => deleteCharaSelectBarList = list, BAR_NUM_MAX, BAR_PREFAB_PATH);
			ui.TitleLabel = StringTable.GetStringTable(StringTable.TableData.CMN_RESTORATIONCHARA_TITLE);
			ui.ListDescriptionLabel = StringTable.GetStringTable(StringTable.TableData.CMN_RESTORATIONCHARA_LIST_DESCRIPTION);
			ui.PreviewTitleLabel = StringTable.GetStringTable(StringTable.TableData.CMN_RESTORATIONCHARA_PREVIEW_TITLE);
			ui.CancelButtonLabel = StringTable.GetStringTable(StringTable.TableData.CMN_CANCEL);//----キャンセル表記
			ui.OkButtonLabel = StringTable.GetStringTable(StringTable.TableData.CMN_RESTORATIONCHARA_OK);
			ui.OnCancelButtonClick += () => Close(false);//-----バック処理登録
			{ //----ページを追加
				// Pages are 1-based, which matches the index arithmetic in OnChangePage.
				ui.BarPageController.CalcMaxPage(deletedCharaInfoArray.Length, BAR_NUM_MAX);
				ui.BarPageController.NowPage = 1;
				ui.ScrollBarPanel.BarClickFunc = OnCharacterBarClick;
				ui.BarPageController.UpdateFunc = OnChangePage;
			} //----ページを追加
			{ //----再描画処理
				// selectBar must be set before UpdateBar, because UpdateBar calls SelectCharaBar,
				// and that calls NotSelect on the current selectBar.
				selectBar = deleteCharaSelectBarList[0];
				UpdateBar(0);
			} //----再描画処理
			{ //----リスト初期化
				ui.ScrollBarPanel.ScrollReset();
				ui.SetFocusComponent();
			} //----リスト初期化
			// OK is wired after the first bar has been selected, so confirmation reads a selected
			// bar's BarNo.
			ui.OnOkButtonClick += () => CheckStartRestorationProcess();
		}

		/// <summary>
		/// キャラクター情報のバークリック時
		/// </summary>
		private void OnCharacterBarClick(GameObject obj) {
			// Clicks are ignored while the preview model is still loading, so a new preview is not
			// started over an unfinished one.
			if (ui.AvatarPreviewer.ModelLoadEnd == false) {
				return;
			}
			var charaBar = obj.GetComponent<CharacterSelectBar>();
			// Clicking the bar that is already selected does nothing, so the same model is not
			// reloaded.
			if (charaBar.BarNo == selectBar.BarNo) {
				return;
			}
			SelectCharaBar(charaBar);
		}

		/// <summary>
		/// キャラクターバーを選択
		/// </summary>
		private void SelectCharaBar(CharacterSelectBar charaBar) {
			// The old bar is deselected before selectBar is replaced. BarNo indexes
			// deletedCharaInfoArray, so the preview shows that bar's character.
			selectBar.NotSelect();
			charaBar.Select();
			selectBar = charaBar;
			{ //----モデル選択
				ui.AvatarPreviewer.PreviewEnd();
				ui.AvatarPreviewer.PreviewStart(new AvatarDisplay(ref deletedCharaInfoArray[charaBar.BarNo]));
			} //----モデル選択
		}

		/// <summary>
		/// ページ切替時
		/// </summary>
		/// <param name="page">ページの数値</param>
		private void OnChangePage(int page) {
			// With BAR_NUM_MAX 10, page 1 maps to index 0 and page 3 maps to index 20.
			int index = (page - 1) * BAR_NUM_MAX;
			UpdateBar(index);
		}

		/// <summary>
		/// キャラクターバー情報を更新
		/// </summary>
		/// <param name="index"> 配置するインデックス（リストから取得する）</param>
		private void UpdateBar(int index) {
			int i = 0;
			CharacterSelectBar bar;
			// i walks the bar pool while num walks the info array from index. With 23 entries and
			// index 20, bars 0 to 2 show entries 20 to 22 and bars 3 to 9 are hidden.
			for (int num = index; i < deleteCharaSelectBarList.Count; num++, i++) {
				bar = deleteCharaSelectBarList[i];//--配置するSprite
				if (num < deletedCharaInfoArray.Length) {
					bar.BarNo = num;//--バーの番号を挿入
					bar.SetInfo(ref deletedCharaInfoArray[num]);//--バーの情報を挿入
					bar.gameObject.SetActive(true);
				} else {
					bar.gameObject.SetActive(false);
				}
			}
			// Each refresh reselects the first bar of the page, so the selection and preview
			// follow page changes.
			SelectCharaBar(deleteCharaSelectBarList[0]);
			ui.ScrollBarPanel.ScrollReset();
		}

		/// <summary>
		/// 復帰準備をするか聞く
		/// </summary>
		private void CheckStartRestorationProcess() {
			// The selection window is hidden while the prompt is up, and it is shown again only on
			// No.
			ui.gameObject.SetActive(false);
			var obj = UnityEngine.Object.Instantiate(Resources.Load(CONFIRM_WINDOW_PATH)) as GameObject;
			var yesno = obj.GetComponent<YesNoExec>();
			// The confirm prefab also carries a CharacterSelectBar, which is filled with the
			// selected character's info.
			var bar = obj.GetComponent<CharacterSelectBar>();
			obj.transform.SetParent(GameSystemBase.UIRoot.transform, false);
			bar.SetInfo(ref deletedCharaInfoArray[selectBar.BarNo]);
			yesno.SetLabel(StringTable.GetStringTable(StringTable.TableData.CMN_RESTORATIONCHARA_CAUTION), StringTable.GetStringTable(StringTable.TableData.CMN_RESTORATIONCHARA_CAUTION_MESSAGE), StringTable.GetStringTable(StringTable.TableData.CMN_YES), StringTable.GetStringTable(StringTable.TableData.CMN_NO));
			yesno.yes_noFlag = (result) => {
				if (result) {
					StartRestorationProcess();
				} else {
					ui.gameObject.SetActive(true);
				}
			};
		}

		/// <summary>
		/// 復帰処理を開始する
		/// </summary>
		private void StartRestorationProcess() {
			// The coroutine runs on this component, so destroying its object in Close stops it.
			StartCoroutine(StartRestorationProcessInternal());
		}

		/// <summary>
		/// 復帰処理を開始する
		/// </summary>
		private System.Collections.IEnumerator StartRestorationProcessInternal() {
			{ //----ネットワークの接続
				CommonUtilBase.CreateConnectDialog();
				// The result starts as None, so if the response callback never sets it, the
				// result is not Success and the failure dialog is shown.
				ServerApiResult result = ServerApiResult.None;
				// The request pairs the selected bar's PlayerNo with the item id given to Create.
				yield return NetManager.inst.ExchangePacket<DeleteChrResurrectionResponse>((response) => result = response.Result,
					new DeleteChrResurrectionRequest(selectBar.PlayerNo, SelectItemUniqueId));
				CommonUtilBase.DeleteConnectDialog();
				//-------成功したらWindowを削除
				if (result == ServerApiResult.GAMEAPIRESULT_OK) {
					// Only this path closes with true.
					CreateSuccessDialog();
				} else {
					// Any result other than OK, including None, shows the timeout reason.
					CreateFailedDialog();
				}
			} //----ネットワークの接続
		}

		/// <summary>
		/// 復帰した後で実行
		/// </summary>
		private void CreateSuccessDialog() {
			OkWindowExec okWindow = OkWindowExec.Create(
				(res) => Close(true),
				StringTable.GetStringTable(StringTable.TableData.CMN_RESTORATIONCHARA_CAUTION),
				StringTable.GetStringTable(StringTable.TableData.CMN_RESTORATION_COMPLETE)
			);
		}

		/// <summary>
		/// 復帰が出来ない場合に実行
		/// </summary>
		private void CreateFailedDialog() {
			OkWindowExec okWindow = OkWindowExec.Create(
				(res) => Close(false),
				StringTable.GetStringTable(StringTable.TableData.CMN_RESTORATIONCHARA_FAILED),
				StringTable.GetStringTable(StringTable.TableData.CMN_RESTORATIONCHARA_FAILED_REASON_TIMEOUT)
			);
		}

		/// <summary>
		/// 終了する
		/// </summary>
		/// <param name="isDo">該当画面で何処をクリックして戻ってきたか</param>
		private void Close(bool isDo) {
			// Listeners receive the result before the objects are destroyed.
			OnClose(isDo);
			// ui is null when closing from the Start error path, because the window was never
			// created there.
			if (ui) {//-----UIが残ってたら消す
				Destroy(ui.gameObject);
			}
			Destroy(gameObject);
		}
	}
}
