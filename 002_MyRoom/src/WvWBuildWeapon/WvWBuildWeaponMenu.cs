/*
 * Drives the construction menu where the player picks a buildable object from a paged list and
 * then builds it, previews its 3D model or reads its description. Awake builds a fixed pool of
 * list bars, fills them from WvWBuildWeaponManager's list and opens the detail view; Start then
 * selects the first entry and hands input focus to the panel. Button clicks arrive through
 * OnChildClick, and bar clicks through the scroll panel's callback into ClickBar. The isClickTask
 * flag is shared by every input path: each handler sets it before acting and must clear it when
 * done, or the whole menu stops reacting. The selected bar drives the icon, cost, description,
 * preview model and the build button's state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace WvWBuildWeapon {
	/// <summary>
	/// 建造物UIコントロール
	/// </summary>
	public class WvWBuildWeaponMenu : UiPanelControl {
		#region const

		// バーの表示上限値
		private const int MAX_BAR = 10;

		#endregion

		#region 変数
		////////////
		// プレハブ/
		////////////
		// 建造物バーのプレハブパス
		private readonly string barPrefabPath = WvWObjectConsoleBar.ResPath;


		//////////////////
		/// インスペクタ表示用/
		//////////////////
		/// <summary>
		/// 左タイトルラベル
		/// </summary>
		[SerializeField]
		private UILabel leftTitleLabel = null;
		/// <summary>
		/// 右タイトルラベル
		/// </summary>
		[SerializeField]
		private UILabel rightTitleLabel = null;
		/// <summary>
		/// 所持結晶数表記ラベル
		/// </summary>
		[SerializeField]
		private UILabel possessionCrystalNumTextLabel = null;
		/// <summary>
		/// 所持結晶数ラベル
		/// </summary>
		[SerializeField]
		private UILabel possessionCrystalNumLabel = null;

		/// <summary>
		/// 詳細ボタン用デキストラベル
		/// </summary>
		[SerializeField]
		private UILabel detailButtonLabel = null;
		/// <summary>
		/// 詳細ボタン
		/// </summary>
		[SerializeField]
		private GameObject detailButton = null;
		/// <summary>
		/// プレビューボタン用デキストラベル
		/// </summary>
		[SerializeField]
		private UILabel previewButtonLabel = null;
		/// <summary>
		/// プレビューボタン
		/// </summary>
		[SerializeField]
		private GameObject previewButton = null;
		/// <summary>
		/// 閉じるボタン用テキストラベル
		/// </summary>
		[SerializeField]
		private UILabel closeButtonLabel = null;
		/// <summary>
		/// 閉じるボタン
		/// </summary>
		[SerializeField]
		private GameObject closeButton = null;
		/// <summary>
		/// 建築ボタン用テキストラベル
		/// </summary>
		[SerializeField]
		private UILabel buildButtonLabel = null;
		/// <summary>
		/// 建築ボタン
		/// </summary>
		[SerializeField]
		private GameObject buildButton = null;
		/// <summary>
		/// 建築ボタンのコライダー
		/// </summary>
		[SerializeField]
		private Collider buildButtonCollider = null;
		/// <summary>
		/// 建築ボタンのスプライト
		/// </summary>
		[SerializeField]
		private UISprite buildButtonSprite = null;

		/// <summary>
		/// ヘルプブックボタン
		/// </summary>
		[SerializeField]
		private GameObject helpBookButton = null;

		/// <summary>
		/// 選択武器名
		/// </summary>
		[SerializeField]
		private UILabel selectedWeaponNameLabel = null;
		/// <summary>
		/// 選択武器コスト
		/// </summary>
		[SerializeField]
		private UILabel selectedWeaponCostLabel = null;
		/// <summary>
		/// 選択武器アイコン
		/// </summary>
		[SerializeField]
		private UISprite selectedWeaponIcon = null;
		/// <summary>
		/// 説明パネル
		/// </summary>
		[SerializeField]
		private ItemDescPanel descPanel = null;
		/// <summary>
		/// 詳細表示オブジェクト
		/// </summary>
		[SerializeField]
		private GameObject detailRoot = null;
		/// <summary>
		/// プレビューオブジェクト
		/// </summary>
		[SerializeField]
		private GameObject previewRoot = null;
		/// <summary>
		/// プレビュー画像の左上の置き場所
		/// </summary>
		[SerializeField]
		private Transform previewLeftTop = null;
		/// <summary>
		/// プレビュー画像の右下の置き場所
		/// </summary>
		[SerializeField]
		private Transform previewRightBottom = null;
		/// <summary>
		/// ビューワーへの入力を受け付けるコライダーオブジェクト
		/// </summary>
		[SerializeField]
		private GameObject previewColliderObj = null;
		/// <summary>
		/// モデルビューワー
		/// </summary>
		[SerializeField]
		private MonsterViewer viewer = null;

		/// <summary>
		/// スクロールバーパネル
		/// </summary>
		[SerializeField]
		private ScrollBarPanel_lambda scrollBarPanel = null;

		/// <summary>
		/// バーページコントロール
		/// </summary>
		[SerializeField]
		private BarPageControl barPageControl = null;

		/// <summary>
		/// MAX_BAR件数生成した建造物バーリスト
		/// </summary>
		private List<WvWObjectConsoleBar> barList = null;

		/// <summary>
		/// クリック処理中か
		/// </summary>
		private bool isClickTask = false;

		/// <summary>
		/// 選択中の建造物バー
		/// </summary>
		private WvWObjectConsoleBar selectedBar = null;

		/// <summary>
		/// 詳細/プレビューのどちらを表示しているか
		///   true:詳細  false:プレビュー
		/// </summary>
		private bool isDispDetail = false;

		/// <summary>
		/// 遊び方
		/// </summary>
		private HelpBookElement helpBookElement;

		/// <summary>
		/// パネルフォーカスコントロール
		/// </summary>
		private UIFocusableComponent focus = null;

		#endregion

		#region メソッド

		/// <summary>
		/// 建造物UI表示制御を生成する
		/// </summary>
		/// <returns>生成したオブジェクト</returns>
		public static GameObject Create() {
			// Instantiates the menu prefab under the common UI root; Awake and Start on the new
			// object do the rest of the setup.
			return CommonApiBase.CreateUi (GameConstants.UI_ROOT_PATH, "WvWBuildWeapon/WvWBuildWeapon");
		}

		/// <summary>
		/// Awake
		/// </summary>
		protected override void Awake() {
			base.Awake ();

			// Order matters: barList is only assigned by the callback passed in InitScrollBarCon,
			// so UpdateBar and later focus setup must run after it.
			SetText ();
			SetHelpBookElement ();
			AddButtonComponent ();
			InitScrollBarCon ();
			InitPageControl ();
			UpdateBar ();
			// The menu always opens on the detail panel, with the model viewer hidden.
			isDispDetail = true;
			SwitchDetailOrPreview (isDispDetail);
			scrollBarPanel.ScrollReset ();
		}

		/// <summary>
		/// Start
		/// </summary>
		private void Start() {
			// With an empty list nothing is selected, and the build button stays disabled from
			// UpdateBar; otherwise the first bar is selected, which is possible because
			// selectedBar is still null and isClickTask is still false here.
			if (WvWBuildWeaponManager.inst.buildWeaponList.Count > 0) {
				ClickBar (barList [0].gameObject);
			}
			SetFocus ();
		}

		#region 初期化系メソッド

		/// <summary>
		/// テキスト設定
		/// </summary>
		private void SetText() {
			leftTitleLabel.text = StringTable.GetStringTable (StringTable.TableData.UI_WEAPON_SELECT_CATEGORY);
			rightTitleLabel.text = StringTable.GetStringTable (StringTable.TableData.UI_WEAPON_SELECT_CATEGORY_DESCRIPTION);
			possessionCrystalNumTextLabel.text = StringTable.GetStringTable (StringTable.TableData.UI_WEAPON_SELECT_POSSESSION_CRYSTAL);
			// Shows zero until UpdateDispPossessionCrystal writes the manager's crystal count.
			possessionCrystalNumLabel.text = "0";
			detailButtonLabel.text = StringTable.GetStringTable (StringTable.TableData.UI_COMMON_BU_DETAIL);
			previewButtonLabel.text = StringTable.GetStringTable (StringTable.TableData.UI_BU_PREVIEW);
			closeButtonLabel.text = StringTable.GetStringTable (StringTable.TableData.UI_MAIN_GAMEEND_NO);
			buildButtonLabel.text = StringTable.GetStringTable (StringTable.TableData.UI_WEAPON_SELECT_BUTTON);
		}

		/// <summary>
		/// 遊び方要素を設定する
		/// </summary>
		private void SetHelpBookElement() {
			// The help button stays visible only when all three lookups succeed: an invite entry
			// for this window exists, it is enabled, and its help book id resolves; any failure
			// hides the button.
			var helpBookID = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find (UiWindowNameEnum.WvWBuildWeaponMenu);
			if (helpBookID == null) {
				helpBookButton.SetActive (false);
				return;
			}

			var contentInviteElement = (ContentInviteElement)helpBookID;
			if (!contentInviteElement.isEnable) {
				helpBookButton.SetActive (false);
				return;
			}

			helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find (contentInviteElement.help_book_id);
			if (helpBookElement == null) {
				helpBookButton.SetActive (false);
				return;
			}
		}

		/// <summary>
		/// ボタンコンポーネントの追加
		/// </summary>
		private void AddButtonComponent() {
			// Each button gets a UiComponentControl pointing back at this panel, which is how
			// clicks reach OnChildClick.
			closeButton.AddComponent<UiComponentControl> ().panelControll = this;
			buildButton.AddComponent<UiComponentControl> ().panelControll = this;
			previewButton.AddComponent<UiComponentControl> ().panelControll = this;
			detailButton.AddComponent<UiComponentControl> ().panelControll = this;
			helpBookButton.AddComponent<UiComponentControl> ().panelControll = this;
		}

		/// <summary>
		/// The back key is ignored while another action is running; ClickClose clears the flag
		/// again.
		/// </summary>
		public override void OnBackKey() {
			if (isClickTask) {
				return;
			}

			isClickTask = true;
			ClickClose ();
		}

		/// <summary>
		/// UIコンポーネントコントロールからのボタンクリック処理
		/// </summary>
		/// <param name="component">ボタンGameObject</param>
		public override void OnChildClick(GameObject component) {
			// Blocks a second click while one is still being handled; the flag is cleared by the
			// handler that ClickTask dispatches to.
			if (isClickTask) {
				return;
			}

			isClickTask = true;
			CommonUtilBase.StartCoroutine (ClickTask (component));
		}

		/// <summary>
		/// ボタンクリック処理
		/// </summary>
		/// <param name="button">ボタン</param>
		private IEnumerator ClickTask(GameObject button) {
			// Dispatch goes by GameObject name, so renaming a button in the prefab silently routes
			// it to the final else branch.
			var buttonName = button.name;

			if (buttonName == "CloseButton") {
				ClickClose ();
			} else if (buttonName == "BuildButton") {
				// Build is the only action that waits; isClickTask stays set until the
				// confirmation flow has finished.
				yield return CommonUtilBase.StartCoroutine (ClickBuild ());
			} else if (buttonName == "PreviewButton") {
				ClickPreview ();
			} else if (buttonName == "DetailButton") {
				ClickDetail ();
			} else if (buttonName == "HelpBookButton") {
				ClickHelpBook ();
			} else {
				// An unknown button must clear the flag itself, since no handler will.
				isClickTask = false;
				yield break;
			}
		}

		/// <summary>
		/// 閉じるボタンクリック処理
		/// </summary>
		private void ClickClose() {
			// Unity destroys the object at the end of the frame, so the flag reset that follows
			// still runs.
			Destroy (this.gameObject);

			isClickTask = false;
		}

		/// <summary>
		/// 詳細ボタンクリック処理
		/// </summary>
		private void ClickDetail() {
			// 詳細ボタンはフォーカスから押せるようにしているので押せた時点で詳細
			if (isDispDetail) {
				isClickTask = false;
				return;
			}
			// isDispDetail is updated after the switch, so the switch relies on selectedBar rather
			// than on the flag to decide what to load.
			SwitchDetailOrPreview (true);
			isDispDetail = true;
			isClickTask = false;
		}

		/// <summary>
		/// プレビューボタンクリック処理
		/// </summary>
		private void ClickPreview() {
			// プレビューボタンはフォーカスから押せるようにしているので押せた時点でプレビュー
			if (!isDispDetail) {
				isClickTask = false;
				return;
			}

			SwitchDetailOrPreview (false);
			isDispDetail = false;
			isClickTask = false;
		}

		/// <summary>
		/// 建造物設置ボタンクリック処理
		/// </summary>
		private IEnumerator ClickBuild() {
			// The menu is destroyed only when the confirmation returns YES; any other answer
			// leaves it open with the same selection.
			yield return CommonUtilBase.StartCoroutine (WvWBuildWeaponExec.BuildConfirmExec (result => {
				if (result == GameConstants.WindowResult.YES) {
					Destroy (this.gameObject);
				}
			}, selectedBar.Data));
			// Cleared only after the confirmation coroutine finishes, so bars and buttons stay
			// inert while the dialog is up.
			isClickTask = false;
		}

		/// <summary>
		/// ヘルプブックボタンクリック処理
		/// </summary>
		private void ClickHelpBook() {
			// The flag is cleared first, so the early return on a missing help book does not leave
			// the menu locked.
			isClickTask = false;
			if (helpBookElement == null) {
				return;
			}

			// The menu hides itself while the help content is shown, and the completion callback
			// shows it again.
			gameObject.SetActive (false);

			// 処理開始
			var windowExec = HelpContentExec.Create (res => {
				gameObject.SetActive (true);
			}, helpBookElement);
		}

		/// <summary>
		/// スクロールバー制御を初期化する
		/// </summary>
		private void InitScrollBarCon() {
			// Creates MAX_BAR bars from the prefab path and keeps them as the reusable pool; the
			// per-bar setup callback does nothing, because UpdateBar fills the bars later.
			scrollBarPanel.CreateAndSetBar<WvWObjectConsoleBar> (
				(bar, idx) => {},
				list => barList = list,
				MAX_BAR,
				barPrefabPath
			);
			// Routes every bar click to ClickBar, which applies the same isClickTask guard as the
			// buttons.
			scrollBarPanel.BarClickFunc = ClickBar;
		}

		/// <summary>
		/// ページコントロールを初期化する
		/// </summary>
		private void InitPageControl() {
			// Starts at page 1 of 1; UpdateBar then recomputes the page count from the data
			// through CalcMaxPage.
			barPageControl.MaxPage = 1;
			barPageControl.NowPage = 1;
			barPageControl.UpdateFunc = UpdatePageControl;
		}

		/// <summary>
		/// ページコントロール更新メソッド
		/// </summary>
		/// <param name="pageIdx">ページ</param>
		private void UpdatePageControl(int pageIdx) {
			// Any page change redraws the whole bar pool and clears the current selection.
			UpdateBar ();
		}

		/// <summary>
		/// バークリック時処理
		/// </summary>
		private void ClickBar(GameObject bar) {
			if (isClickTask) {
				return;
			}

			var label = bar.GetComponent<WvWObjectConsoleBar> ();
			// Clicking the bar that is already selected does nothing, so its data is not reloaded.
			if (label == null || selectedBar == label) {
				return;
			}

			isClickTask = true;
			CommonUtilBase.StartCoroutine (ClickBarTask (label));
		}

		/// <summary>
		/// バークリック処理タスク
		/// </summary>
		/// <param name="bar">クリックしたバー</param>
		private IEnumerator ClickBarTask(WvWObjectConsoleBar bar) {
			// 表示制御
			if (selectedBar != null) {
				selectedBar.ChangeNormalColor ();
			}
			// クリックしたバーの色を変える
			bar.ChangeSelectColor ();
			// 選択バー更新
			selectedBar = bar;
			UpdateDispSelectedWeaponInfo (selectedBar.Data);
			// isDispDetail false means the preview is showing, so the 3D model is reloaded only
			// while it is visible. SwitchDetailOrPreview loads it for the current selection when
			// the preview is opened again.
			if (!isDispDetail) {
				SetPreviewInfo (selectedBar.Data);
			}
			// The build button is enabled only when the manager reports enough crystals for this
			// entry's summon cost.
			SetBuildButtonEnable (WvWBuildWeaponManager.inst.CheckEnoughCrystal (selectedBar.Data.summon_need_cost));

			isClickTask = false;
			yield break;
		}

		/// <summary>
		/// 建造物バーを更新する
		/// </summary>
		private void UpdateBar() {
			var dataList = WvWBuildWeaponManager.inst.buildWeaponList;

			// データがなければすべての建造物バーを非表示にして中断
			if (dataList.Count <= 0) {
				NoneDispBar ();
				SetBuildButtonEnable (false);
				return;
			}

			// ページコントロール更新
			barPageControl.CalcMaxPage (dataList.Count, MAX_BAR);

			// The first data index on the current page is the zero-based page index times MAX_BAR.
			// For example, with 13 entries and page index 1, bars 0 to 2 show entries 10 to 12 and
			// bars 3 to 9 are hidden.
			var pageNum = barPageControl.NowPageAsIdx * MAX_BAR;
			var idx = 0;
			while (idx < barList.Count) {
				// デフォルト色戻し
				barList [idx].ChangeNormalColor ();

				// バーがデータリストの数を超えたら建造物バーを非表示にする
				if (dataList.Count > pageNum) {
					// 表示
					barList [idx].SetParameter (dataList [pageNum], WvWBuildWeaponManager.inst.PossessionCrystal);
					// Each bar also receives the current crystal count along with its entry.
					barList [idx].gameObject.SetActive (true);
				} else {
					barList [idx].gameObject.SetActive (false);
				}

				++pageNum;
				++idx;
			}

			// 選択中のバーは選択を解除する
			if (selectedBar != null) {
				// The bars were just reloaded, so the old selection may point at a bar that now
				// holds different data; it is dropped, and the build button stays disabled until a
				// bar is clicked again.
				selectedBar = null;
				NoneSelectedWeaponBar ();
				descPanel.DescText = string.Empty;
				SetBuildButtonEnable (false);
			}
		}

		/// <summary>
		/// すべての建造物バーを非表示にする
		/// </summary>
		private void NoneDispBar() {
			// Used when the list is empty; every pooled bar is reset to normal colour and hidden.
			var idx = 0;
			while (idx < barList.Count) {
				barList [idx].ChangeNormalColor ();
				barList [idx].gameObject.SetActive (false);

				++idx;
			}
		}

		/// <summary>
		/// 所持結晶数表示を更新する
		/// </summary>
		public void UpdateDispPossessionCrystal() {
			possessionCrystalNumLabel.text = WvWBuildWeaponManager.inst.PossessionCrystal.ToString();
		}

		/// <summary>
		/// 建造ボタンの有効無効設定
		/// </summary>
		/// <param name="isEnable">true:有効 false:無効</param>
		private void SetBuildButtonEnable(bool isEnable) {
			// Disabling the collider is what stops clicks; the gray tint on the sprite and label
			// is only the visual cue.
			Color setColor = isEnable ? Color.white : Color.gray;

			buildButtonSprite.color = setColor;
			buildButtonCollider.enabled = isEnable;
			buildButtonLabel.color = setColor;
		}

		/// <summary>
		/// 詳細かプレビューか表示を切り替える
		/// </summary>
		/// <param name="isDetail">詳細を表示するならtrue</param>
		private void SwitchDetailOrPreview(bool isDetail) {
			// false hides detailRoot and shows the preview and model viewer, and true shows the
			// detail panel. isDispDetail follows the same meaning, so true in this class always
			// means the detail panel is visible.
			if (!isDetail) {
				// Showing the preview loads the model for the current selection, so a bar chosen
				// while the detail panel was visible still appears in the preview.
				detailRoot.SetActive (false);
				previewRoot.SetActive (true);
				viewer.gameObject.SetActive (true);
				viewer.EnableModel = true;
				if (selectedBar != null) {
					SetPreviewInfo (selectedBar.Data);
				}
			} else {
				// Hiding the model before deactivating the viewer is the reverse of the order used
				// when showing it.
				viewer.EnableModel = false;
				detailRoot.SetActive (true);
				previewRoot.SetActive (false);
				viewer.gameObject.SetActive (false);
			}
		}

		/// <summary>
		/// 選択したアイテムの情報を表示する
		/// </summary>
		/// <param name="selectElement">選択したアイテムのデータ</param>
		private void UpdateDispSelectedWeaponInfo(WvWControlObjectMenuElement selectElement) {
			// 選択したアイテムのバー情報を表示する
			SetSelectedWeaponBar (selectElement);

			// 選択したアイテムの説明情報を表示する
			SetSelectedWeaponDescription (selectElement);
		}

		/// <summary>
		/// 建造物バーにデータを設定する
		/// </summary>
		/// <param name="selectElement">選択したアイテムのデータ</param>
		private void SetSelectedWeaponBar(WvWControlObjectMenuElement selectElement) {
			AtlasResources.inst.SetSkillSpriteAtlas (selectedWeaponIcon, selectElement.icon_name);
			selectedWeaponNameLabel.text = selectElement.skill_name;
			// The label shows owned over required, for example 5 owned and a cost of 3 gives "5/3
			// C".
			selectedWeaponCostLabel.text = WvWBuildWeaponManager.inst.PossessionCrystal + "/" + selectElement.summon_need_cost + " C";
		}

		/// <summary>
		/// 建造物バーを无くす
		/// </summary>
		private void NoneSelectedWeaponBar() {
			// Resets the selected-item area to a fixed placeholder sprite with empty name and
			// cost.
			selectedWeaponIcon.spriteName = "待機中アイコン";
			selectedWeaponNameLabel.text = string.Empty;
			selectedWeaponCostLabel.text = string.Empty;
		}

		/// <summary>
		/// 説明文に選択した建造物バーの説明を設定する
		/// </summary>
		/// <param name="selectElement">表示情報</param>
		private void SetSelectedWeaponDescription(WvWControlObjectMenuElement selectElement) {
			descPanel.DescText = selectElement.skill_explain;
		}

		/// <summary>
		/// プレビュー情報を設定する
		/// </summary>
		private void SetPreviewInfo(WvWControlObjectMenuElement info) {
			// The entry's createWeaponID leads to weapon data, and the player's team picks which
			// monster number that weapon uses.
			var weaponData = GlobalResources.GLOBAL_RESOURCES.wvwWeaponData.FindUniqueID (info.createWeaponID);
			if (weaponData == null) {
				// If either lookup fails the method returns early, and the viewer keeps whatever
				// model it last loaded.
				return;
			}

			// 建築物のモンスターNOを取得してする
			int mobID = weaponData.GetMobNo ((int)PlayerController.inst.fieldPlayer.teamType);
			Monster monsterData = GlobalResources.GLOBAL_RESOURCES.monsterData.find (mobID);

			if (monsterData == null) {
				return;
			}

			// The model path repeats the mesh name as both folder and file: prefix, name, slash,
			// name.
			viewer.SetScale (1500f);
			string path = GameConstants.RESOURCE_PATH_MOB + monsterData.msh_name + GameConstants.RESOURCE_PATH_SLASH + monsterData.msh_name;
			StartCoroutine (viewer.InitTask (path));
		}

		/// <summary>
		/// このインスタンスにフォーカスを当てる
		/// </summary>
		private void SetFocus() {
			// The focus list is built from the current pool, so it must run after InitScrollBarCon
			// has filled barList.
			focus = UIFocusableComponent.CreateAndSetFocus (
				GetFocusObjList ().ToArray (),
				UIFocusableComponent.OperationMode.BUTTON,
				gameObject
			);
		}

		/// <summary>
		/// フォーカスを当てるオブジェクトのリストを取得する
		/// </summary>
		/// <returns>リスト</returns>
		private List<GameObject> GetFocusObjList()
		{
			// Collects focus targets in this order: every pooled bar, the page arrows and page
			// input, the detail and preview buttons, the description panel's objects, then build,
			// close and help.
			List<GameObject> result = new List<GameObject>();

			int i = 0;
			while (true) {
				if (i >= barList.Count) {
					break;
				}
				result.Add (barList[i].gameObject);
				i++;
			}
			// Bars are added whether they are active or hidden, since the list covers the whole
			// pool.
			result.Add (barPageControl.LeftArrowObject);
			result.Add (barPageControl.PageInputObject);
			result.Add (barPageControl.RightArrowObject);
			result.Add (detailButton);
			result.Add (previewButton);
			result.AddRange (descPanel.GetFocusObjList ());
			result.Add (buildButton);
			result.Add (closeButton);
			result.Add (helpBookButton);

			return result;
		}
		#endregion

		#endregion
	}
}
