/*
 * Shows the recycle point top menu. On Awake it sets its labels from the string table, restores
 * three display-option checkboxes from PlayerPrefs, hides the help button when no help book is
 * configured, and sets button focus. Clicks are routed by the clicked object's name. Convert and
 * trade push the checkbox choices into RecyclePointManager, deactivate this panel and run the
 * matching RecyclePointExec coroutine, whose callback reactivates it. Close and the back key
 * destroy the panel, and OnDestroy writes the checkbox states back to PlayerPrefs, so the choices
 * carry over to the next opening.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace RecyclePoint
{
	/// <summary>
	/// リサイクルポイント画面トップビュー
	/// </summary>
	public class RecyclePointTopMenu : UiPanelControl
	{
		/// <summary>
		/// タイトルテキスト
		/// </summary>
		[SerializeField]
		private UILabel titleLabel;

		/// <summary>
		/// 表示設定テキスト
		/// </summary>
		[SerializeField]
		private UILabel optionTitleLabel;

		/// <summary>
		/// 加工ボタンテキスト
		/// </summary>
		[SerializeField]
		private UILabel convertButtonLabel;

		/// <summary>
		/// 交換ボタンテキスト
		/// </summary>
		[SerializeField]
		private UILabel tradeButtonLabel;

		/// <summary>
		/// 閉じるボタンテキスト
		/// </summary>
		[SerializeField]
		private UILabel closeButtonLable;

		/// <summary>
		/// 各アイテム詳細テキスト
		/// </summary>
		[SerializeField]
		private UILabel detailOpenTextLabel;

		/// <summary>
		/// 素材の所持数表示テキスト
		/// </summary>
		[SerializeField]
		private UILabel selectNumTextLabel;

		/// <summary>
		/// 強化個数一括表示
		/// </summary>
		[SerializeField]
		private UILabel dispUpgradeTextLabel;

		/// <summary>
		/// ヨーロッパ不可説明
		/// </summary>
		[SerializeField]
		private UILabel dispUpgradeDescTextLabel;

		/// <summary>
		/// 加工ボタンオブジェクト
		/// </summary>
		[SerializeField]
		private GameObject convertButton;

		/// <summary>
		/// 交換ボタンオブジェクト
		/// </summary>
		[SerializeField]
		private GameObject tradeButton;

		/// <summary>
		/// 閉じるボタンオブジェクト
		/// </summary>
		[SerializeField]
		private GameObject closeButton;

		/// <summary>
		/// ヘルプブックボタン
		/// </summary>
		[SerializeField]
		private GameObject helpBookButton;

		/// <summary>
		/// 各アイテム詳細チェックボックス
		/// </summary>
		[SerializeField]
		private UICheckbox detailOpenCheckBox;

		/// <summary>
		/// 素材所持数表示チェックボックス
		/// </summary>
		[SerializeField]
		private UICheckbox selectNumCheckBox;

		/// <summary>
		/// 強化個数
		/// </summary>
		[SerializeField]
		private UICheckbox dispUpgradeCheckBox;

		/// <summary>
		/// 素材所持数表示チェックボックスコライダー
		/// </summary>
		[SerializeField]
		private Collider selectNumCheckBoxCollider;

		/// <summary>
		/// ボタンクリック処理中か
		/// </summary>
		private bool isClickTask = false;

		/// <summary>
		/// ヘルプブック要素
		/// </summary>
		private HelpBookElement helpBookElement;

		/// <summary>
		/// ボタンフォーカス処理
		/// </summary>
		private UIFocusableComponent focus;

		/// <summary>
		/// 各アイテム詳細
		/// </summary>
		private const string RECYCLE_OP_ITEM_DETAIL = "RECYCLE_OP_ITEM_DETAIL";

		/// <summary>
		/// 素材所持数欄表示
		/// </summary>
		private const string RECYCLE_OP_EACH_SELECT = "RECYCLE_OP_EACH_SELECT";

		/// <summary>
		/// 強化個数
		/// </summary>
		private const string RECYCLE_OP_NO_UPGRADE = "RECYCLE_OP_NO_UPGRADE";

		/// <summary>
		/// リサイクルポイントメニュー生成
		/// </summary>
		/// <returns>リサイクルメニューオブジェクト</returns>
		public static GameObject Create()
		{
			// Instantiates the "recycle_point_menu" UI under the shared UI root; Awake below then
			// sets up the new instance.
			GameObject obj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "recycle_point_menu");
			return obj;
		}

		protected override void Awake()
		{
			// The base setup runs first. The help book lookup must come before any later code that
			// checks helpBookElement to decide whether the help button stays hidden.
			base.Awake();
			// テキスト
			SetText();
			// ヘルプブック要素
			SetHelpBookElement();
			// アクティベートチェックボックス
			LoadCheckBoxOption();
			// ボタンフォーカス
			SetFocus();
		}

		/// <summary>
		/// テキスト設定
		/// </summary>
		private void SetText()
		{
			titleLabel.text = StringTable.GetStringTable(StringTable.TableData.RECYCLE_POINT_MENU_TITLE);
			convertButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.RECYCLE_POINT_CONVERT_BUTTON_LABEL);
			tradeButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.RECYCLE_POINT_TRADE_BUTTON_LABEL);
			optionTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.RECYCLE_POINT_MENU_OPTION_TITLE);
			closeButtonLable.text = StringTable.GetStringTable(StringTable.TableData.RECYCLE_POINT_CLOSE_BUTTON_LABEL_DEFAULT);
			detailOpenTextLabel.text = StringTable.GetStringTable(StringTable.TableData.RECYCLE_POINT_DETAIL_OPEN);
			selectNumTextLabel.text = StringTable.GetStringTable(StringTable.TableData.RECYCLE_POINT_SELECT_NUM);
			dispUpgradeTextLabel.text = StringTable.GetStringTable(StringTable.TableData.RECYCLE_POINT_DISPLAY_UPGRADE);
			dispUpgradeDescTextLabel.text = StringTable.GetStringTable(StringTable.TableData.RECYCLE_POINT_DISPLAY_UPGRADE_DESC);
		}

		/// <summary>
		/// 子のクリック処理
		/// </summary>
		/// <param name="component">クリックした子のGameObjectのComponent</param>
		public override void OnChildClick(GameObject component)
		{
			// クリック処理中はクリック処理し無い
			if (isClickTask)
			{
				// While isClickTask is true, further clicks are dropped so a second coroutine
				// cannot start on top of a running one.
				return;
			}

			StartCoroutine(ClickTask(component));
		}
		/// <summary>
		/// クリック処理
		/// </summary>
		/// <param name="button">クリックしたボタン</param>
		/// <returns>コルーチン</returns>
		private IEnumerator ClickTask(GameObject button)
		{
			// Dispatch is by the clicked GameObject's name, so renaming a button in the prefab
			// silently disconnects it; names not listed here do nothing.
			string name = button.name;
			if (name == "bt_decide_convert")
			{
				yield return CommonUtilBase.StartCoroutine(ClickConvertButton());
			}
			else if (name == "bt_exchange")
			{
				yield return CommonUtilBase.StartCoroutine(ClickTradeButton());
			}
			else if (name == "bt_close")
			{
				ClickCloseButton();
			}
			// ヘルプブックボタン
			else if (name == "on_help")
			{
				ClickHelpBookButton();
			}

			yield break;
		}
		/// <summary>
		/// 端末の戻るボタンが押された時の処理.
		/// </summary>
		public override void OnBackKey()
		{
			// Uses the same guard as OnChildClick, so the back key cannot close the panel during a
			// click task.
			if (isClickTask)
			{
				return;
			}

			ClickCloseButton();
			return;
		}

		/// <summary>
		/// 閉じるボタンクリック
		/// </summary>
		private void ClickCloseButton()
		{
			// Destroying the panel also triggers OnDestroy, which saves the checkbox states.
			Destroy(this.gameObject);
		}

		/// <summary>
		/// 加工ボタンクリック
		/// </summary>
		/// <returns>コルーチン</returns>
		private IEnumerator ClickConvertButton()
		{
			// 設定反映
			SendCheckBoxInfo();
			// ボタン無効化
			CommonUtilBase.SetActiveRecursively(this.gameObject, false);
			// The callback runs when the convert flow finishes. Reactivating the whole hierarchy
			// recursively would also show helpBookButton, which Awake may have hidden. That is why
			// the button is hidden again when no help book exists.
			yield return CommonUtilBase.StartCoroutine(RecyclePointExec.ConvertMenuExec(() =>
			{
				isClickTask = false;
				// オブジェクトを表示状態へ
				CommonUtilBase.SetActiveRecursively(this.gameObject, true);
				// ヘルプブックがなければヘルプボタンを非表示に戻す
				if (helpBookElement == null)
				{
					helpBookButton.SetActive(false);
				}
			}));
			yield break;
		}

		/// <summary>
		/// 交換ボタンクリック
		/// </summary>
		/// <returns>コルーチン</returns>
		private IEnumerator ClickTradeButton()
		{
			// Unlike convert, the panel is deactivated before the settings are sent; both happen
			// before the trade flow starts, so the manager holds the current choices.
			CommonUtilBase.SetActiveRecursively(this.gameObject, false);
			// 設定反映
			SendCheckBoxInfo();
			// Same restore callback as in ClickConvertButton: clear the flag, reactivate
			// everything, then re-hide the help button if no help book exists.
			yield return CommonUtilBase.StartCoroutine(RecyclePointExec.TradeMenuExec(() =>
				{
					isClickTask = false;
					// オブジェクトを表示状態へ
					CommonUtilBase.SetActiveRecursively(this.gameObject, true);
					// ヘルプブックがなければヘルプボタンを非表示に戻す
					if (helpBookElement == null)
					{
						helpBookButton.SetActive(false);
					}
				}));
			yield break;
		}

		/// <summary>
		/// ヘルプボタンクリック
		/// </summary>
		private void ClickHelpBookButton()
		{
			// Does nothing if SetHelpBookElement found no help book, even though the button is
			// normally hidden in that case.
			if (helpBookElement == null)
			{
				return;
			}

			this.gameObject.SetActive(false);

			// The panel stays inactive while the help content is shown; the callback reactivates
			// it whatever result it receives.
			HelpContentExec hce = HelpContentExec.Create((bool res) =>
			{
				this.gameObject.SetActive(true);
			}, helpBookElement);
		}

		/// <summary>
		/// 各チェックボックス情報送信
		/// </summary>
		private void SendCheckBoxInfo()
		{
			RecyclePointManager instance = RecyclePointManager.instance;
			// The detail and upgrade flags get the inverse of their checkboxes, while the
			// select-num flag is passed as is. For example, a checked detail box gives
			// checkDispDetail false.
			instance.checkDispDetail = !detailOpenCheckBox.isChecked;
			instance.checkSelectNum = selectNumCheckBox.isChecked;
			instance.checkDispUpgradeItem = !dispUpgradeCheckBox.isChecked;
		}

		/// <summary>
		/// チェックボックス情報ロード
		/// </summary>
		private void LoadCheckBoxOption()
		{
			// チェックオプションセーブ状態ロード
			detailOpenCheckBox.isChecked = PlayerPrefs.GetInt(RECYCLE_OP_ITEM_DETAIL, 1) == 1 ? true : false;
			// Only the detail checkbox has an event receiver. ClickDetailCheckBox is named by
			// string, so renaming that method breaks the link without a compile error.
			detailOpenCheckBox.eventReceiver = this.gameObject;
			detailOpenCheckBox.functionName = "ClickDetailCheckBox";
			// No default is given here, so a missing key reads as 0 and this box starts unchecked.
			// The other two boxes default to 1, so they start checked.
			selectNumCheckBox.isChecked = PlayerPrefs.GetInt(RECYCLE_OP_EACH_SELECT) == 1 ? true : false;
			dispUpgradeCheckBox.isChecked = PlayerPrefs.GetInt(RECYCLE_OP_NO_UPGRADE, 1) == 1 ? true : false;
		}

		/// <summary>
		/// 各アイテム詳細チェックボックスクリック時処理
		/// </summary>
		private void ClickDetailCheckBox()
		{
			// The select-num option depends on the detail option. When detail is checked, the
			// select-num label and collider are re-enabled, and its check mark turns red, visible
			// only if that box is itself checked.
			if (detailOpenCheckBox.isChecked)
			{
				selectNumTextLabel.color = Color.white;
				selectNumCheckBox.GetComponent<Collider>().enabled = true;
				selectNumCheckBox.checkSprite.color = Color.red;
				selectNumCheckBox.checkSprite.alpha = selectNumCheckBox.isChecked ? 1 : 0;
			}
			else
			{
				// When detail is unchecked, the select-num box is greyed out and its collider
				// disabled so it cannot be toggled; its checked state is kept.
				selectNumTextLabel.color = Color.gray;
				selectNumCheckBox.GetComponent<Collider>().enabled = false;
				selectNumCheckBox.checkSprite.color = Color.gray;
			}
		}
		/// <summary>
		/// 削除時処理
		/// </summary>
		private void OnDestroy()
		{
			// 各チェックボックス状態保存
			PlayerPrefs.SetInt(RECYCLE_OP_ITEM_DETAIL, detailOpenCheckBox.isChecked ? 1 : 0);
			// Saved as 1 or 0, matching how LoadCheckBoxOption reads these keys back with == 1.
			PlayerPrefs.SetInt(RECYCLE_OP_EACH_SELECT, selectNumCheckBox.isChecked ? 1 : 0);
			PlayerPrefs.SetInt(RECYCLE_OP_NO_UPGRADE, dispUpgradeCheckBox.isChecked ? 1 : 0);
		}

		/// <summary>
		/// ヘルプブック要素を作成
		/// </summary>
		private void SetHelpBookElement()
		{
			// Finds this window's entry in the content-invite data; a null result means the window
			// has no entry.
			Nullable<ContentInviteElement> element = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(UiWindowNameEnum.RecyclePointTopMenu);
			if (element.HasValue)
			{
				var ele = element.Value;
				// Only enabled entries are used; the help book lookup may still return null if the
				// id is not found.
				if (ele.isEnable)
				{
					this.helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(ele.help_book_id);
				}
			}
			// ヘルプ動画データがない場合はヘルプボタンを非表示
			if (this.helpBookElement == null)
			{
				// Covers all three outcomes: no entry, a disabled entry, or an unknown help book
				// id.
				helpBookButton.SetActive(false);
			}
		}

		/// <summary>
		/// ボタンフォーカス設定
		/// </summary>
		private void SetFocus()
		{
			// The focus helper gets the list below as an array, together with this panel's
			// GameObject.
			focus = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject);
		}

		/// <summary>
		/// UIフォーカス用ボタンリスト取得
		/// </summary>
		/// <returns>FocusableObjectInfoリスト</returns>
		private List<GameObject> GetFocusObjList()
		{
			// The list holds six objects in a fixed order: three buttons, then three checkboxes.
			// The help button is not included.
			var objList = new List<GameObject>();
			objList.Add(convertButton);
			objList.Add(tradeButton);
			objList.Add(closeButton);
			objList.Add(detailOpenCheckBox.gameObject);
			objList.Add(selectNumCheckBox.gameObject);
			objList.Add(dispUpgradeCheckBox.gameObject);
			return objList;
		}
	}
}
