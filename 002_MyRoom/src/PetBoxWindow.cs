/*
 * Shows a paged list of the player's pets on the left, with details and action buttons for the
 * selected pet on the right. Create instantiates the prefab and calls Init, which stores the
 * caller's callback and pet array and fills the bars; Init relies on the ten reusable bars and
 * callbacks that Awake sets up. Selecting a bar runs RightInfoUpdate, which loads the pet's text
 * and model and decides which buttons are enabled. Button clicks go through OnChildClick to
 * OnClickTask, which dispatches on the clicked object's name. m_IsClick is shared by all these
 * coroutines to keep actions from overlapping. Actions that change server state hide the window,
 * show a result dialog, and on close re-show it and reload through InfoUpdate.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PetBoxWindow : UiPanelControl
{
	/// <summary>
	/// 最大アイテムバー数.
	/// </summary>
	private readonly int MAX_BAR_COUNT = 10;

	/// <summary>
	/// Tab background sprites swapped by SetRightWindowMode; the selected tab gets SELECT_SPRITE
	/// and the other gets NON_SELECT_SPRITE.
	/// </summary>
	private readonly string NON_SELECT_SPRITE = "ht_list_1";
	private readonly string SELECT_SPRITE    = "ht_list_2";

	/// <summary>
	/// Tint for the active tab's background; BUTTON_OFF_COLOR is the grey that the *ButtonEnable
	/// methods apply to disabled buttons.
	/// </summary>
	private readonly Color32 BUTTONSELECT_COLOR = new Color32((byte)84    , (byte)255, (byte)0, (byte)80 );
	private readonly Color32 BUTTON_OFF_COLOR   = new Color32((byte)121 , (byte)121 , (byte)121 , (byte)255);

	public PetBoxWindow() {}

	/// <summary>
	/// ペットボックスを生成
	/// </summary>
	public static PetBoxWindow Create(System.Action<GameConstants.WindowResult> result, PetData[] datas, PetData? take_pet)
	{
		var obj = CommonApiBase.CreateUi("Prefab/MenuPets/PetBoxWindow", "PetBoxWindow").GetComponent<PetBoxWindow>();
		obj.Init(result, datas, take_pet);
		return obj;
	}

	/// <summary>
	/// 初期化
	/// </summary>
	private void Init(System.Action<GameConstants.WindowResult> result, PetData[] datas, PetData? take_pet)
	{
		this.m_Result      = result;
		this.m_PetDatas    = datas;
		this.m_TakePetData = take_pet;

		// Page count comes from the pet count and page size; NowPage is 1-based, which the base
		// index calculation in UpdateBar relies on.
		this.m_BarPageCtrl.CalcMaxPage(this.m_PetDatas.Length, this.MAX_BAR_COUNT);
		this.m_BarPageCtrl.NowPage = 1;

		// Runs alongside the rest of Init: the left title is filled in only when the server
		// replies, while UpdateBar below runs at once without waiting.
		this.StartCoroutine(this.BoxAmountUpdate());

		// No pet is selected yet, so this first repaint selects the first visible bar (see the
		// selection rule in UpdateBar).
		this.UpdateBar();
	}

	protected override void Awake()
	{
		// Adds the base class's redirect component to every direct child; button presses are then
		// handled by object name in OnChildClick.
		for (int i=0; i < this.transform.childCount; i++) {
			this.AddRedirectComponentToChild(this.transform.GetChild(i).gameObject);
		}

		this.m_PetBarList = new List<PetBar>();

		// The bar prefab is loaded once here, because CreateBar further down instantiates it
		// MAX_BAR_COUNT times.
		this.m_BarPrefab   = (GameObject)Resources.Load("Prefab/MenuPets/PetBar");
		this.m_IsClick     = false;

		// 拡張残数ラベル
		this.m_ExtensionButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.NUM_3929);
		
		// 戻るボタン
		this.m_BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_BACK);

		// Changing the page only repaints the existing bars; no data is fetched.
		this.m_BarPageCtrl.UpdateFunc = (page) =>
		{
			this.UpdateBar();
		};

		this.m_ScrollBarPanel.BarClickFunc = bar => {
			ClickBar(bar);
		};

		// 連れ歩きボタン
		this.m_StrollButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.NUM_3930);

		// 閲覧タブ
		this.m_PreviewButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.NUM_3908);
		// 状態タブ
		this.m_StatusButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.NUM_3909);


		// Hides the whole extension button, not just its label, when either the platform setting
		// or the shop manager flag says to skip the AC shop. Its parent is still added to the
		// focus list later.
		if (TorrelixSetting.Instance.GetDataOnPlatform().IgnoreACShop || AcShopManager.ignore_ac_shop) {
			if (this.m_ExtensionButtonLabel.transform.parent != null) {
				this.m_ExtensionButtonLabel.transform.parent.gameObject.SetActive(false);
			}
		}

		// 生成ボタン
		this.m_CreateButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.NUM_3931);

		// お気に入りボタン
		this.m_FavoriteButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.NUM_3932);

		// 売却ボタン
		this.m_SellButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.NUM_3933);

		this.inputEvent += () =>
		{
			BackEvent();
		};

		// Must run before SetFocus, because the focus list is built from the bars in m_PetBarList.
		CreateBar();

		// フォーカスを設定
		SetFocus();
	}

	private void Start()
	{
		// The right pane always opens on the preview tab, with the pet model visible.
		this.SetRightWindowMode(PetManageWindow.WindowMode.Preview);
	}

	/// <summary>
	/// Reloads after an action has changed server state. It clears the walking pet, reapplies the
	/// current tab (restoring the model that the dialogs hid), refreshes the box count, and
	/// refetches the list and walking pet. It then returns to page 1 and repaints. m_SelectPetData
	/// is kept, so the same pet is reselected if it appears on page 1.
	/// </summary>
	private IEnumerator InfoUpdate()
	{
		CommonUtilBase.CreateConnectDialog();

		this.m_TakePetData = null;
		this.SetRightWindowMode(this.m_SelectMode);
		
		yield return this.BoxAmountUpdate();

		this.m_PetDatas = null;

		// The callback replaces both the pet array and the walking pet; the page count below is
		// recalculated from the new array length.
		yield return PetManageWindow.GetPetList((data, take) =>
		{
			this.m_PetDatas    = data.ToArray();
			this.m_TakePetData = take;
		});

		this.m_BarPageCtrl.CalcMaxPage(this.m_PetDatas.Length, this.MAX_BAR_COUNT);
		this.m_BarPageCtrl.NowPage = 1;

		CommonUtilBase.DeleteConnectDialog();

		this.UpdateBar();
	}

	private IEnumerator BoxAmountUpdate()
	{
		// The callback fills the left title from a format string using the current count and the
		// maximum as arguments 0 and 1.
		yield return CommonApi.PetGetBoxAmountStart((num, max) =>
		{
			this.m_LeftTitleLabel.text = String.Format(StringTable.GetStringTable(StringTable.TableData.NUM_3928), num, max);
		});
	}


	/// <summary>
	/// バー生成
	/// </summary>
	private void CreateBar()
	{
		// Builds all bars once and leaves them hidden. UpdateBar decides which ones are shown and
		// fills in their data.
		for (int i = 0; i < this.MAX_BAR_COUNT; i++)
		{
			var obj     = CommonApiBase.CreatePreUI(this.m_BarPrefab, this.m_ScrollBarPanel.BarRoot.transform);
			var bar     = obj.GetComponent<PetBar>();
			this.m_PetBarList.Add(bar);

			m_ScrollBarPanel.AddBar(bar.gameObject);

			// グリッドの更新
			this.m_ScrollBarPanel.BarRoot.Reposition();

			// 非選択状態に
			bar.gameObject.SetActive(false);

			// Lets a drag that starts on a bar scroll the panel.
			var dragContents = bar.gameObject.AddComponent<UIDragPanelContents>();
			dragContents.draggablePanel = this.m_ScrollBarPanel.draggablePanel;
		}
	}

	/// <summary>
	/// バー情報の更新
	/// </summary>
	private void UpdateBar()
	{
		// Index of the first pet on this page. For example, page 3 gives (3-1)*10 = 20, so the
		// bars show pets 20 to 29; with 23 pets, bars 0 to 2 are shown and bars 3 to 9 are hidden.
		int base_no = (this.m_BarPageCtrl.NowPage - 1) * this.MAX_BAR_COUNT;

		for (int i = 0; i < this.MAX_BAR_COUNT; i++)
		{
			int no = base_no + i;

			if (no >= this.m_PetDatas.Length)
			{
				this.m_PetBarList[i].gameObject.SetActive( false );
				continue;
			}

			this.m_PetBarList[i].gameObject.SetActive( true );

			this.m_PetBarList[i].PetData = this.m_PetDatas[no];

			// With no selection, the first visible bar is clicked. RightInfoUpdate sets
			// m_SelectPetData before its first yield, so later bars on the page fail this test.
			// With a selection, only the bar holding the same pet_uid is clicked again; every
			// other bar is shown unhighlighted.
			if (!this.m_SelectPetData.HasValue || this.m_SelectPetData.Value.pet_uid == this.m_PetDatas[no].pet_uid)
			{
				this.ClickBar(this.m_PetBarList[i].gameObject);
			}
			else
			{
				this.m_PetBarList[i].ChangeColor(false);
			}
		}

		// Scrolls back to the top after each repaint, so a page change always starts at the first
		// bar.
		this.m_ScrollBarPanel.ScrollReset();
	}

	
	/// <summary>
	/// バークリック時
	/// </summary>
	private void ClickBar(GameObject obj)
	{
		// Returns silently for a null object or one without a PetBar component.
		if (null == obj) { return; }

		var bar = obj.GetComponent<PetBar>();

		if (null == bar) { return; }

		// Only one bar is highlighted at a time; the previous bar loses its highlight before the
		// new one gets it.
		if (null != this.m_SelectBar)
		{
			this.m_SelectBar.ChangeColor(false);
		}

		bar.ChangeColor(true);
		this.m_SelectBar = bar;

		// While another task holds m_IsClick, only the highlight moves and no detail load is
		// started.
		if (false == this.m_IsClick)
		{
			this.StartCoroutine(this.RightInfoUpdate(bar.PetData, bar.Element));
		}
	}

	/// <summary>
	/// ペット情報更新
	/// </summary>
	private IEnumerator RightInfoUpdate(PetData data, PetsElement ele)
	{
		this.m_IsClick = true;

		CommonUtilBase.CreateConnectDialog();

		this.m_SelectPetData = data;
		this.m_SelectPetEle  = ele;

		this.m_RightTitleLabel.text = PetStatusWindow.GetPetNameText(data, ele);

		yield return PetStatusWindow.GetStatusText((text) =>
		{
			this.m_StateDescPanel.DescText = text;
		}, data);

		// ペット表示
		yield return this.m_PetViewer.InitTask(ele);

		// Set to false only for pets that are neither walking nor at taking_mode 0; both create
		// button branches below respect it.
		bool create_ok = true;

		// 連れ歩き中のペットか
		if (this.m_TakePetData.HasValue &&
		    this.m_TakePetData.Value.pet_uid == data.pet_uid)
		{
			this.m_StrollButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.NUM_3938);
			this.StrollButtonEnable(true);
			this.SellButtonEnable(false);
		}
		else if (data.taking_mode == 0)
		{
			this.m_StrollButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.NUM_3930);
			this.StrollButtonEnable(true);
			this.SellButtonEnable(true);
		}
		else
		{
			this.m_StrollButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.NUM_3930);
			this.StrollButtonEnable(false);
			this.CreateButtonEnable(false);
			create_ok = false;
			this.SellButtonEnable(false);
		}

		// 最大レベルの場合は進化
		if (this.m_SelectPetEle.max_lv <= data.st_lv)
		{
			this.m_CreateButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.NUM_3972);
			var next = GlobalResources.GLOBAL_RESOURCES.petsData.FindNextRankPet(ele);
			this.CreateButtonEnable(next != null && create_ok);
			this.m_SynEvoMode = PetBoxWindow.SynEvoMode.Evolution;
		}
		else
		{
			this.m_CreateButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.NUM_3931);
			this.CreateButtonEnable(create_ok);
			this.m_SynEvoMode = PetBoxWindow.SynEvoMode.Synthesis;
		}

		// A locked pet can never be sold, whatever the walking rules above allowed; only the
		// favorite label changes here, and the favorite button stays enabled.
		if (data.lock_flg)
		{
			this.m_FavoriteButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.NUM_3950);
			this.SellButtonEnable(false);
		}
		else
		{
			this.m_FavoriteButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.NUM_3932);
		}

		CommonUtilBase.DeleteConnectDialog();

		this.m_IsClick = false;
	}


	/// <summary>
	/// 右ウィンドウのモード変更
	/// </summary>
	private void SetRightWindowMode(PetManageWindow.WindowMode mode)
	{
		// Stores the mode so later code can tell whether to restore the model. It shows one pane
		// and hides the other, and swaps sprite and tint between the two tab backgrounds. The 3D
		// model is enabled only in preview mode.
		this.m_SelectMode = mode;

		if (mode == PetManageWindow.WindowMode.Preview)
		{
			this.m_PreviewModeObj.SetActive(true);
			this.m_StatusModeObj.SetActive(false);

			this.m_PreviewButtonBack.spriteName = this.SELECT_SPRITE;
			this.m_PreviewButtonBack.color      = this.BUTTONSELECT_COLOR;

			this.m_StatusButtonBack.color       = Color.white;
			this.m_StatusButtonBack.spriteName  = this.NON_SELECT_SPRITE;

			this.m_PetViewer.EnableModel = true;
		}
		else
		{
			this.m_PreviewModeObj.SetActive(false);
			this.m_StatusModeObj.SetActive(true);

			this.m_PreviewButtonBack.color      = Color.white;
			this.m_PreviewButtonBack.spriteName = this.NON_SELECT_SPRITE;

			this.m_StatusButtonBack.spriteName  = this.SELECT_SPRITE;
			this.m_StatusButtonBack.color       = this.BUTTONSELECT_COLOR;

			this.m_PetViewer.EnableModel = false;
		}
	}

	/// <summary>
	/// 連れ歩き開始
	/// </summary>
	private IEnumerator PetStrollTask()
	{
		// Confirms first if another pet is already walking, then asks the server to make the
		// selected pet walk. It sets up the player's pet controller, shows the resulting stat
		// bonuses in an OK dialog, and hides this window until that dialog closes.
		string      title    = string.Empty;
		string      text     = string.Empty;
		bool        yes_no   = false;
		bool        is_ok    = false;
		PetsElement take_ele = null;

		this.m_IsClick = true;

		if (this.m_TakePetData.HasValue)
		{
			// Looks up the walking pet's element by pet_no so its name can go into the
			// confirmation text next to the selected pet's name.
			take_ele = GlobalResources.GLOBAL_RESOURCES.petsData.find(this.m_TakePetData.Value.pet_no);

			// The model is hidden while the dialog is open; on cancel it is restored only if the
			// preview tab is active.
			this.m_PetViewer.EnableModel = false;

			var yes_no_exec = YesNoExec.Create((res)=>{
				yes_no = res;
			}, StringTable.GetStringTable(StringTable.TableData.NUM_3934), String.Format(StringTable.GetStringTable(StringTable.TableData.NUM_3935), take_ele.pet_name, this.m_SelectPetEle.pet_name));
			yes_no_exec.SetButtonText(StringTable.GetStringTable(StringTable.TableData.NUM_3936), StringTable.GetStringTable(StringTable.TableData.COMMON_CANCEL));

			// A destroyed Unity object compares as false, so this loop waits frame by frame until
			// the dialog is closed.
			while (yes_no_exec){
				yield return null;
			}

			if (false == yes_no)
			{
				if (this.m_SelectMode == PetManageWindow.WindowMode.Preview)
				{
					this.m_PetViewer.EnableModel = true;
				}
				this.m_IsClick = false;
				yield break;
			}
		}

		CommonUtilBase.CreateConnectDialog();

		#region status_update
		// The true flag requests walking for the selected pet_uid; is_ok becomes true only on
		// GAMEAPIRESULT_OK, and any other result leads to the failure message.
		yield return CommonApi.PetChangeTakingStart((res) =>
		{
			if (res == ServerApiResult.GAMEAPIRESULT_OK)
			{
				is_ok = true;
			}
		}, this.m_SelectPetData.Value.pet_uid, true);
		#endregion

		if (is_ok)
		{
			// Creates the player's pet controller the first time, otherwise reinitializes the
			// existing one with the new pet's element.
			if (PlayerController.inst.PetCtrl == null)
			{
				PlayerController.inst.PetCtrl = PetController.Create(PlayerController.inst, this.m_SelectPetEle);
			}
			else
			{
				PlayerController.inst.PetCtrl.Init(PlayerController.inst, this.m_SelectPetEle);
			}

			title = StringTable.GetStringTable(StringTable.TableData.NUM_3934);

			#region pet_info_update
			// Builds the bonus text only when the server returns a value. Without one, text stays
			// empty and the dialog shows only the closing message.
			yield return CommonApi.PetGetStatusEffectStart((info) =>
			{
				if (info.HasValue)
				{
					var e = info.Value;
					
					#region 各項目のテキストを作成
					StringTable.TableData index;
					string str;
					string _text = string.Empty;

					// power_ss
					if (e.add_str != 0)
					{
						index = StringTable.TableData.NUM_1282;
						str   = "\n発発 : ";
						_text += StringTable.GetStringTable(index) + str + String.Format("{0}", e.add_str);
					}

					// guard
					if (e.add_int != 0)
					{
						index = StringTable.TableData.NUM_1283;
						str   = "\n守守 : ";
						_text += StringTable.GetStringTable(index) + str + String.Format("{0}", e.add_int);
					}

					// defense_ss
					if (e.add_vit != 0)
					{
						index = StringTable.TableData.NUM_1284;
						str   = "\n防防 : ";
						_text += StringTable.GetStringTable(index) + str + String.Format("{0}", e.add_vit);
					}

					// game
					if (e.add_men != 0)
					{
						index = StringTable.TableData.NUM_1285;
						str   = "\nゲゲ : ";
						_text += StringTable.GetStringTable(index) + str + String.Format("{0}", e.add_men);
					}

					// run_away_ss
					if (e.add_dex != 0)
					{
						index = StringTable.TableData.NUM_1286;
						str   = "\n逃逃 : ";
						_text += StringTable.GetStringTable(index) + str + String.Format("{0}", e.add_dex);
					}

					// 施す者
					if (e.add_hp != 0)
					{
						index = StringTable.TableData.NUM_1307;
						str   = "\n施施 : ";
						_text += StringTable.GetStringTable(index) + str + String.Format("{0}", e.add_hp);
					}

					// 縁繋ぎ
					if (e.add_sp != 0)
					{
						index = StringTable.TableData.NUM_1308;
						str   = "\n縁縁 : ";
						_text += StringTable.GetStringTable(index) + str + String.Format("{0}", e.add_sp);
					}

					// trainer_text
					index = StringTable.TableData.NUM_3951;
					// The heading from the string table goes first; since every stat line starts
					// with a newline, the heading plus its "\n" leaves a blank line before the
					// first stat.
					_text = (StringTable.GetStringTable(index) + "\n" + _text);
					#endregion

					text = _text;
				}
			}, this.m_SelectPetData.Value.pet_uid);
			#endregion

			// The walk-started message naming the selected pet always follows the bonus text.
			text = text + String.Format(StringTable.GetStringTable(StringTable.TableData.NUM_3937), this.m_SelectPetEle.pet_name);
		}
		else
		{
			title = StringTable.GetStringTable(StringTable.TableData.NUM_3934);
			text  = StringTable.GetStringTable(StringTable.TableData.NUM_3944);
		}

		CommonUtilBase.DeleteConnectDialog();

		// The window must be active again before StartCoroutine, because Unity cannot start a
		// coroutine on an inactive GameObject. m_IsClick stays set until the dialog is closed.
		OkWindowExec.Create((res)=>{
			this.gameObject.SetActive(true);
			this.StartCoroutine(this.InfoUpdate());
			this.m_IsClick = false;
		}, title, text);

		this.gameObject.SetActive(false);
	}

	/// <summary>
	/// 連れ歩き解除
	/// </summary>
	private IEnumerator PetLeaveTask()
	{
		string title = string.Empty;
		string text  = string.Empty;

		this.m_IsClick = true;

		CommonUtilBase.CreateConnectDialog();

		#region status_update
		yield return CommonApi.PetChangeTakingStart((res) =>
		{
			if (res == ServerApiResult.GAMEAPIRESULT_OK)
			{
				title = StringTable.GetStringTable(StringTable.TableData.NUM_3938);
				text  = String.Format(StringTable.GetStringTable(StringTable.TableData.NUM_3939), this.m_SelectPetEle.pet_name);

				if (PlayerController.inst.PetCtrl != null)
				{
					PlayerController.inst.PetCtrl.Delete();
				}
			}
			else
			{
				title = StringTable.GetStringTable(StringTable.TableData.NUM_3938);
				text  = StringTable.GetStringTable(StringTable.TableData.NUM_3945);
			}
		}, this.m_SelectPetData.Value.pet_uid, false);
		#endregion

		CommonUtilBase.DeleteConnectDialog();

		OkWindowExec.Create((res) =>
		{
			this.gameObject.SetActive(true);
			this.m_SelectPetData = null;
			this.StartCoroutine(this.InfoUpdate());
			this.m_IsClick = false;
		}, title, text);

		this.gameObject.SetActive(false);
	}

	/// <summary>
	/// お気に入り(ロック)切り替え
	/// </summary>
	private IEnumerator FavoriteTask()
	{
		string title      = string.Empty;
		string text       = string.Empty;
		bool   yes_no     = false;
		bool   lock_state = true;

		this.m_IsClick = true;

		// Requires a selected pet; a copy of its data is taken so the uid and current lock_flg are
		// read once.
		var data = this.m_SelectPetData.Value;

		if (!data.lock_flg)
		{
			lock_state = true;
			title      = StringTable.GetStringTable(StringTable.TableData.NUM_3940);
			text       = String.Format(StringTable.GetStringTable(StringTable.TableData.NUM_3941), this.m_SelectPetEle.pet_name);
		}
		else
		{
			lock_state = false;
			title      = StringTable.GetStringTable(StringTable.TableData.NUM_3942);
			text       = String.Format(StringTable.GetStringTable(StringTable.TableData.NUM_3943), this.m_SelectPetEle.pet_name);
		}

		this.m_PetViewer.EnableModel = false;

		// As in PetStrollTask, the model is hidden while the dialog is open and restored on cancel
		// only in preview mode.
		var yes_no_exec = YesNoExec.Create((res) =>
		{
			yes_no = res;
		},
		title,
		text);

		while (yes_no_exec)
		{
			yield return null;
		}

		if (false == yes_no)
		{
			if (this.m_SelectMode == PetManageWindow.WindowMode.Preview)
			{
				this.m_PetViewer.EnableModel = true;
			}
			this.m_IsClick = false;
			yield break;
		}

		CommonUtilBase.CreateConnectDialog();

		yield return CommonApi.PetChangeLockStart((res) =>
		{
			if (res == ServerApiResult.GAMEAPIRESULT_OK)
			{
				text = lock_state
					? StringTable.GetStringTable(StringTable.TableData.NUM_3946)
					: StringTable.GetStringTable(StringTable.TableData.NUM_3948);
			}
			else
			{
				text = lock_state
					? StringTable.GetStringTable(StringTable.TableData.NUM_3947)
					: StringTable.GetStringTable(StringTable.TableData.NUM_3949);
			}
		}, data.pet_uid, lock_state);

		CommonUtilBase.DeleteConnectDialog();

		OkWindowExec.Create((res) =>
		{
			this.gameObject.SetActive(true);
			this.StartCoroutine(this.InfoUpdate());
			this.m_IsClick = false;
		}, title, text);

		this.gameObject.SetActive(false);
	}

	/// <summary>
	/// 連れ歩きボタンの有効化
	/// </summary>
	private void StrollButtonEnable(bool enable) {
		// Enabled buttons are white and disabled ones grey. The same colour goes to the button
		// colour component, the label and the background. The collider on the label's parent is
		// toggled, and OnChildClick ignores clicks on objects whose collider is disabled.
		var color = enable ? Color.white : (Color)this.BUTTON_OFF_COLOR;
		this.m_StrollButtonColor.Cancel(color);
		this.m_StrollButtonLabel.color = color;
		this.m_StrollButtonBack.color  = color;
		this.m_StrollButtonLabel.transform.parent.GetComponent<Collider>().enabled = enable;
	}

	/// <summary>
	/// 生成ボタンの有効化
	/// </summary>
	private void CreateButtonEnable(bool enable)
	{
		var color = enable ? Color.white : (Color)this.BUTTON_OFF_COLOR;
		// The create button's colour component is m_CompoundButtonColor; otherwise this works like
		// StrollButtonEnable.
		this.m_CompoundButtonColor.Cancel(color);
		this.m_CreateButtonLabel.color = color;
		this.m_CreateButtonBack.color  = color;
		this.m_CreateButtonLabel.transform.parent.GetComponent<Collider>().enabled = enable;
	}

	/// <summary>
	/// 売却ボタンの有効化
	/// </summary>
	private void SellButtonEnable(bool enable)
	{
		var color = enable ? Color.white : (Color)this.BUTTON_OFF_COLOR;
		this.m_SellButtonColor.Cancel(color);
		this.m_SellButtonLabel.color = color;
		this.m_SellButtonBack.color = color;
		this.m_SellButtonLabel.transform.parent.GetComponent<Collider>().enabled = enable;
	}

	public override void OnChildClick(UnityEngine.GameObject component)
	{
		// Clicks on buttons disabled by the *ButtonEnable methods stop here, before any coroutine
		// starts.
		if (false == component.GetComponent<Collider>().enabled)
		{
			return;
		}

		this.StartCoroutine(this.OnClickTask(component));
	}

	private IEnumerator OnClickTask(GameObject component)
	{
		// Drops the click entirely while any task holds m_IsClick; it is not queued.
		if (this.m_IsClick)
		{
			yield break;
		}

		string name = component.name;

		if (name == null)
		{
			yield break;
		}

		// The name table is static, so it is built on the first click and shared by every
		// instance. Names not in the table are ignored.
		if (PetBoxWindow.s_ButtonTypeTable == null)
		{
			Dictionary<string, int> type = new Dictionary<string, int>(8);
			type.Add("Button_Extension", 0);//拡張
			type.Add("Button_Back", 1);//戻る
			type.Add("Button_Preview", 2);//閲覧タブ
			type.Add("Button_Status", 3);//状態タブ
			type.Add("Button_Stroll", 4);//連れ歩き
			type.Add("Button_Evo", 5);//合成・進化
			type.Add("Button_Favorite", 6);//お気に入り
			type.Add("Button_Sell", 7);//売却
			PetBoxWindow.s_ButtonTypeTable = type;
		}

		int num;
		if (!PetBoxWindow.s_ButtonTypeTable.TryGetValue(name, out num))
		{
			yield break;
		}

		switch (num) {
			// Opens the shop at the platform's pet box item and hides this window. When the shop
			// returns, the window is re-shown and the guard released; the main UI is then hidden
			// and gameplay input marked invalid.
			case 0:
				// Acショップ
				this.m_IsClick = true;
				AcShopManager.Create((res) =>
					{
						this.gameObject.SetActive(true);
						this.m_IsClick = false;

						UIManager.MainUIVisible = false;
						SceneManager.invalidGamePlay = true;
					},
					AcShopTopWindow.AcShopCategory.RECOMMEND_ID,
					TorrelixSetting.Instance.GetDataOnPlatform().ACShopItemIdPetBoxFrame);
				this.gameObject.SetActive(false);
				break;
			// Reports Cancel to the caller and destroys the window; the guard is never released
			// because the object is gone.
			case 1:
				// 戻る
				this.m_IsClick = true;
				this.m_Result.Invoke(GameConstants.WindowResult.Cancel);
				Destroy(this.gameObject);
				break;
			// The tab switches are synchronous, so the guard is held only for the length of the
			// call.
			case 2:
				this.m_IsClick = true;
				this.SetRightWindowMode(PetManageWindow.WindowMode.Preview);
				this.m_IsClick = false;
				break;
			case 3:
				this.m_IsClick = true;
				this.SetRightWindowMode(PetManageWindow.WindowMode.Status);
				this.m_IsClick = false;
				break;
			// Toggles walking: it leaves if the selected pet is the walking one, otherwise it
			// strolls. Each task sets m_IsClick itself. This requires a selected pet.
			case 4:
				if (this.m_TakePetData.HasValue &&
				    this.m_TakePetData.Value.pet_uid == this.m_SelectPetData.Value.pet_uid)
				{
					yield return this.PetLeaveTask();
				}
				else
				{
					yield return this.PetStrollTask();
				}
				break;
			case 5:
				this.m_IsClick = true;
				if (this.m_SynEvoMode == PetBoxWindow.SynEvoMode.Synthesis)
				{
					#region 合成画面へ
					// Synthesis candidates exclude the selected pet, any pet with nonzero
					// taking_mode, locked pets and the walking pet. For example, from 5 pets, with
					// one selected, one locked and one walking, 2 candidates remain.
					List<PetData> petData_list = new List<PetData>();
					var petsdatas = this.m_PetDatas;
					for (int i = 0; i < petsdatas.Length; i++) {
						var pet = petsdatas[i];
						if (pet.pet_uid == this.m_SelectPetData.Value.pet_uid) { continue; }
						if (pet.taking_mode != 0) { continue; }
						if (pet.lock_flg) { continue; }
						if (this.m_TakePetData.HasValue && pet.pet_uid == this.m_TakePetData.Value.pet_uid) { continue; }
						petData_list.Add(pet);
					}

					PetSynthesisMenu menu = null;
					// The menu variable is assigned from Create so the callback can destroy the
					// menu. Cancel returns to this window; any other result reports OK and closes
					// both windows.
					menu = PetSynthesisMenu.Create((res)=>{
						if (res == GameConstants.WindowResult.Cancel) {
							GameObject.Destroy(menu.gameObject);
							this.gameObject.SetActive(true);
							this.m_IsClick = false;
						} else {
							this.m_Result.Invoke(GameConstants.WindowResult.OK);
							GameObject.Destroy(menu.gameObject);
							GameObject.Destroy(this.gameObject);
						}
					}, petData_list, this.m_SelectPetData.Value);
					this.gameObject.SetActive(false);
					#endregion
				}
				else
				{
					#region 進化画面へ
					// An OK result reports OK and destroys this window; anything else re-shows it.
					// The guard is released in both cases.
					PetEvolutionWindow.Create((res)=>{
						if (res == GameConstants.WindowResult.OK) {
							this.m_Result.Invoke(GameConstants.WindowResult.OK);
							Destroy(this.gameObject);
						} else {
							this.gameObject.SetActive(true);
						}
						this.m_IsClick = false;
					}, this.m_SelectPetData.Value, this.m_SelectPetEle);
					this.gameObject.SetActive(false);
					#endregion
				}
				break;
			case 6:
				yield return this.FavoriteTask();
				break;
			case 7:
				#region 売却画面へ
				{
					// The sell screen receives a one-item list holding only the selected pet. The
					// menu is destroyed on any result; Cancel re-shows this window, and anything
					// else reports OK and closes it.
					List<PetData> petData_list = new List<PetData>();
					petData_list.Add(this.m_SelectPetData.Value);
					PetSellConfirmMenu menu = null;
					menu = PetSellConfirmMenu.Create((res)=>{
						GameObject.Destroy(menu.gameObject);
						if (res == GameConstants.WindowResult.Cancel) {
							this.gameObject.SetActive(true);
							this.m_IsClick = false;
						} else {
							this.m_Result.Invoke(GameConstants.WindowResult.OK);
							Destroy(this.gameObject);
						}
					}, petData_list);
					this.gameObject.SetActive(false);
				}
				#endregion
				break;
			default:
				break;
		}
	}
	
	/// <summary>
	/// 戻るボタンキー押下
	/// </summary>
	public override void OnBackKey()
	{
		// The back key is ignored while an overlay panel exists; otherwise it reports Cancel to
		// the caller and destroys the window.
		if (OverlayUiPanelControl.isExist == true)
		{
			return;
		}

		this.m_Result.Invoke(GameConstants.WindowResult.Cancel);

		Destroy(this.gameObject);
	}

	/// <summary>
	/// Set by RightInfoUpdate from the pet's level and read by OnClickTask case 5 to pick the
	/// synthesis or evolution screen.
	/// </summary>
	private enum SynEvoMode {
		Synthesis,
		Evolution}


	[SerializeField]
	private UILabel m_LeftTitleLabel;               //左タイトル
	[SerializeField]
	private UILabel m_ExtensionButtonLabel;         //拡張残り数
	[SerializeField]
	private UILabel m_BackButtonLabel;				//戻るボタンラベル

	[SerializeField]
	private ScrollBarPanel_lambda m_ScrollBarPanel; //スクロールウィンドウ
	[SerializeField]
	private BarPageControl m_BarPageCtrl;           //ページコントロール
	private List<PetBar>              m_PetBarList;      //アイテムバーのリスト
	private GameObject                m_BarPrefab;       //アイテムバー
	/// <summary>
	/// The currently highlighted bar; ClickBar removes its highlight before highlighting a new one.
	/// </summary>
	private PetBar                    m_SelectBar;

	[SerializeField]
	private UILabel m_RightTitleLabel;              //右タイトル

	[SerializeField]
	private UILabel m_PreviewButtonLabel;           //閲覧タブラベル
	[SerializeField]
	private UILabel m_StatusButtonLabel;            //状態タブラベル
	[SerializeField]
	private UILabel m_StrollButtonLabel;            //連れ歩きボタンラベル
	[SerializeField]
	private UILabel m_CreateButtonLabel;            //生成ボタンラベル
	[SerializeField]
	private UILabel m_FavoriteButtonLabel;          //お気に入りボタンラベル
	[SerializeField]
	private UILabel m_SellButtonLabel;              //売却ボタンラベル
	[SerializeField]
	private UISprite m_PreviewButtonBack;           //閲覧ボタン背景
	[SerializeField]
	private UISprite m_StatusButtonBack;            //状態ボタン背景
	[SerializeField]
	private UISprite m_StrollButtonBack;            //連れ歩きボタン背景
	[SerializeField]
	private UISprite m_CreateButtonBack;            //生成ボタン背景
	[SerializeField]
	private UISprite m_SellButtonBack;              //売却ボタン背景
	[SerializeField]
	private UIButtonColor m_StrollButtonColor;      //連れ歩きボタンのカラー
	[SerializeField]
	private UIButtonColor m_CompoundButtonColor;    //合成ボタンのカラー
	[SerializeField]
	private UIButtonColor m_FavoriteButtonColor;    //お気に入りボタンのカラー
	[SerializeField]
	private UIButtonColor m_SellButtonColor;        //売却ボタンのカラー

	[SerializeField]
	private GameObject m_PreviewModeObj;            //閲覧モードのオブジェクトまとめ
	[SerializeField]
	private PetViewer m_PetViewer;                  //ペット表示
	[SerializeField]
	private GameObject m_StatusModeObj;             //状態モードのオブジェクトまとめ
	[SerializeField]
	private ItemDescPanel m_StateDescPanel; 	    //ステータス表示
	
	private PetData[]                 m_PetDatas;          //ペット情報リスト
	private PetData?                  m_TakePetData;       //連れ歩き中のペット
	private PetData?                  m_SelectPetData;     //選択ペット
	/// <summary>
	/// Element of the selected pet, set together with m_SelectPetData; its names and max_lv drive
	/// the labels and the evolve rule.
	/// </summary>
	private PetsElement               m_SelectPetEle;
	/// <summary>
	/// Last tab chosen; InfoUpdate reapplies it, and cancel paths check it before showing the model
	/// again.
	/// </summary>
	private PetManageWindow.WindowMode m_SelectMode;
	private System.Action<GameConstants.WindowResult> m_Result; //終了通知
	
	/// <summary>
	/// Set by every task that opens a dialog or sub-window and cleared in that flow's close
	/// callback; while set, button clicks are dropped and bar clicks only move the highlight.
	/// </summary>
	private bool m_IsClick;         //連打防止
	private PetBoxWindow.SynEvoMode   m_SynEvoMode;

	
	private UIFocusableComponent m_FocusCom; //フォーカスコンポーネント

	private static Dictionary<string, int> s_ButtonTypeTable; //ボタン名と処理番号の対応

	/// <summary>
	/// フォーカスを設定
	/// </summary>
	private void SetFocus()
	{
		// フォーカスリストの設定
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(
			GetFocusObjList().ToArray(),
			UIFocusableComponent.OperationMode.NORMAL,
			this.gameObject
		);

		// The cancel key moves focus to the back button rather than closing the window directly.
		m_FocusCom.onCancelKeyAction = () =>
		{
			m_FocusCom.SelectObject(
				m_BackButtonLabel.transform.parent.gameObject, false);
		};
	}


	/// <summary>
	/// フォーカス対象リストを取得
	/// </summary>
	private List<GameObject> GetFocusObjList()
	{
		// Lists all ten bars, including hidden ones, then the page buttons, header buttons, tabs,
		// the status panel's items and the four action buttons, in that order.
		var tmp = new List<GameObject>();

		// ペットバー
		foreach (var item in m_PetBarList)
		{
			tmp.Add(item.gameObject);
		}

		// 「前へ」「次へ」ボタン
		tmp.AddRange(m_BarPageCtrl.GetFocusObjList());

		// 拡張残数ラベル
		tmp.Add(m_ExtensionButtonLabel.transform.parent.gameObject);

		// 戻るボタン
		tmp.Add(m_BackButtonLabel.transform.parent.gameObject);

		// 閲覧・状態切り替えボタン
		tmp.Add(m_PreviewButtonLabel.transform.parent.gameObject);
		tmp.Add(m_StatusButtonLabel.transform.parent.gameObject);

		// ステータス説明
		tmp.AddRange(m_StateDescPanel.GetFocusObjList());

		// 連れ歩きボタン
		tmp.Add(m_StrollButtonLabel.transform.parent.gameObject);

		// 生成ボタン
		tmp.Add(m_CreateButtonLabel.transform.parent.gameObject);

		// お気に入りボタン
		tmp.Add(m_FavoriteButtonLabel.transform.parent.gameObject);

		// 売却ボタン
		tmp.Add(m_SellButtonLabel.transform.parent.gameObject);

		return tmp;
	}
}
