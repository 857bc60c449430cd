/*
 * Shows the details of one inventory bag entry and offers the actions that fit it: use, equip or
 * unequip, destroy, shortcut registration, item lock, and slot attach, detach or unlock. Create
 * builds the window and binds the owning ItemBagWindow. SetInfo then loads the entry, works out
 * whether it is equipped, starts the description coroutine and sets which buttons are live through
 * ButtonModeSet. Clicks pass through OnChildClick into the OnClickTask coroutine, which dispatches
 * on the button's GameObject name. Most actions hide this window and the bag window, open a dialog
 * or run a server request, then show both again, reapply the current mode with ChangeWindowMode
 * and restart itemBagWindow.Init to reload the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using RestorationDeletedCharacter.Ctrl;
using UnityEngine;

/// <summary>
/// アイテム選択ウィンドウ
/// </summary>
public class ItemDetailWindow : UiPanelControl
{
	/// <summary>
	/// Mode the window is currently in. The restore callbacks after dialogs pass it back to
	/// ChangeWindowMode so the right set of buttons reappears, and the SlotUseButton branch reads
	/// it to pick the detach dialog or the check dialog.
	/// </summary>
	private ItemDetailWindowMode windowMode = ItemDetailWindowMode.Normal;
	/// <summary>
	/// Grey applied to a button's label and back when the button is turned off. The button is
	/// actually made inert by disabling its Collider, which OnChildClick checks.
	/// </summary>
	private static readonly UnityEngine.Color32 OFF_BUTTON_COLOR = new UnityEngine.Color32(121, 121, 121, 255);

	// ウィンドウ動作モード
	public enum ItemDetailWindowMode
	{
		/// <summary>
		/// Normal shows the use, destroy, shortcut and lock buttons. The three slot modes hide them
		/// and show the slot use button and slot info window instead (see ChangeWindowMode).
		/// </summary>
		Normal = 0,
		SlotAttachItem = 1,
		SlotDetachItem = 2,
		SlotUnLockItem = 3
	}

	[SerializeField]
	private UILabel m_TitleLabel;        // タイトルラベル

	[SerializeField]
	private UILabel m_UseButtonLabel;    // 使用ボタンのラベル

	[SerializeField]
	private UILabel m_DestroyButtonLable;    // 破棄ボタンのラベル

	[SerializeField]
	private UILabel m_ShortcutButtonLabel;    // ショートカットボタンのラベル

	[SerializeField]
	private UILabel m_ItemLockButtonLabel;    // アイテムロックボタンのラベル

	[SerializeField]
	private DispItemBarBase m_DispItemBar;    // アイテム情報表示クラス

	[SerializeField]
	private ItemDescPanel m_ItemDescPanel;    // Descスクロール

	[SerializeField]
	private GameObject m_UseButtonObj;    // 使用ボタンオブジェクト

	[SerializeField]
	private UISprite m_UseButtonBack;    // 使用ボタンのバック

	[SerializeField]
	private GameObject m_DestroyButtonObj;    // 破棄ボタンオブジェクト

	[SerializeField]
	private UISprite m_DestroyButtonBack;    // 破棄ボタンのバック

	[SerializeField]
	private GameObject m_ShortCutButtonObj;    // ショートカットボタンオブジェクト

	[SerializeField]
	private UISprite m_ShortCutButtonBack;    // ショートカットボタンのバック

	[SerializeField]
	private GameObject m_ItemLockButtonObj;    // アイテムロックボタンオブジェクト

	/// <summary>
	/// Owning bag window, assigned only in Create. SetInfo and nearly every click branch call into
	/// it, so a window built without Create has nothing to query.
	/// </summary>
	private ItemBagWindow itemBagWindow;  // アイテムリストインスタンス

	/// <summary>
	/// Bag is a struct (it is used as Bag?), so this is a copy taken in SetInfo. Its fields, such
	/// as locked, keep the values from that call until SetInfo runs again.
	/// </summary>
	private InventoryListResponsePacket.Bag bagInfo;				// 選択しているアイテム

	private ItemElement itemElement = null;							// アイテムエレメント
	/// <summary>
	/// Cast of itemElement.itemKind. It picks the equip check, the description builder and the
	/// ButtonModeSet branch.
	/// </summary>
	private ItemElementBase.NewItemKind selectItemCategory;			// アイテム表示

	private ItemElementBase.NewItemSubKind selectItemSubCategory;	// サブカテゴリ
	/// <summary>
	/// Set in SetInfo, and true only for weapons, armor, one-piece and avatar armor that the bag
	/// window reports as worn. It switches the use label to unequip, blocks the destroy button and
	/// turns on the attribute timer in Update.
	/// </summary>
	private bool isEquip;											// 装備中
	/// <summary>
	/// Set true by OnChildClick before OnClickTask starts, and set back by that coroutine's result
	/// callback. While true, further clicks are dropped and UpdateElapsedTime stops rewriting the
	/// description.
	/// </summary>
	public bool isUseClick { get; private set; }					// メニューのボタン操作中

	private ItemDescription.ItemDescInfo itemDescInfo;              // アイテム説明格納情報
	/// <summary>
	/// Time accumulator handed by reference to ItemDescription.AttributeTimeUpdate each frame. It
	/// is reset to 0 whenever a new description arrives.
	/// </summary>
	private float attDeltaTime;
	/// <summary>
	/// Handle of the last description coroutine, kept so SetInfo can stop it before starting
	/// another. The click handlers also store the itemBagWindow.Init coroutine here, so a SetInfo
	/// call while that reload runs stops it as well.
	/// </summary>
	private Coroutine setDescriptionCoroutine = null;                               // 説明文書き換え処理を実行中のコルーチン

	/// <summary>
	/// Evaluated once in Awake from the channel's field number. ButtonModeSet uses it to grey out
	/// use for items of sub kind 13.
	/// </summary>
	private bool isRecoveryInvalidField = false;                                    // 現在いるフィールドが無効化されているか

	//新スロット用
	[SerializeField]
	private GameObject m_SlotUseButtonObj;    // 使用ボタンオブジェクト
	[SerializeField]
	private UILabel m_SlotUseButtonLabel;    // 使用ボタンのラベル
	[SerializeField]
	private UISprite m_SlotItemInfoWindow;    // スロットのアイテム情報用ウィンドウ
	[SerializeField]
	private UILabel m_SlotItemInfoLabel;    // スロットのアイテム情報用ウィンドウラベル

	/// <summary>
	/// Buff description built in ChangeWindowMode for SlotAttachItem and appended to the slot info
	/// label.
	/// </summary>
	private string buffInfoText = null;
	/// <summary>
	/// ItemInfo for the slot item chosen with UseButton. ChangeWindowMode reads its item number in
	/// SlotAttachItem mode, and the SlotUseButton branch passes it to the slot dialogs.
	/// </summary>
	private ItemInfo slotItemInfo = null;
	/// <summary>
	/// Item number of the white paper item, read from constant data in Awake; 0 when the constant
	/// is missing.
	/// </summary>
	private int whitePaperItemNo = 0;
	/// <summary>
	/// Item number from constant data that routes the use button to the main tower transport
	/// window; 0 when the constant is absent.
	/// </summary>
	private int mapChangeItemNo = 0;

	/// <summary>
	/// Seconds left on the item's special buff, set by InitItemSpecialBuffInfo and decreased each
	/// frame. A value of 0 or below means no countdown line is shown.
	/// </summary>
	private float elapsedTime = 0f;

	private System.Text.StringBuilder stringBuilderCache = null;
	/// <summary>
	/// Lazily created builder shared by SetInfo, GetElapsedTimeString and UpdateElapsedTime. Each
	/// user empties it before and after use. GetElapsedTimeString depends on this, because it is
	/// called while a caller's Append chain on the same builder is being evaluated.
	/// </summary>
	private System.Text.StringBuilder stringBuilder {
		get {
			return stringBuilderCache ?? (stringBuilderCache = new System.Text.StringBuilder());
		}
	}

	public ItemDetailWindow()
	{
	}

	/// <summary>
	/// Instantiates the window prefab and binds the bag window before returning, so the caller can
	/// call SetInfo right away. The object is also registered with CommonApiBase.AddDeleteUIObject.
	/// </summary>
	public static ItemDetailWindow Create(ItemBagWindow in_bag_window)
	{
		var obj = CommonApiBase.CreateUi("PrefabEtc", "ItemBag/ItemDetailWindow");
		var window = obj.GetComponent<ItemDetailWindow>();

		// ウィンドウ破棄とともに削除される
		window.itemBagWindow = in_bag_window;
		CommonApiBase.AddDeleteUIObject(window.gameObject);

		return window;
	}

	protected override void Awake()
	{
		base.Awake();
		// Fixed labels are set once here. ButtonModeSet later overwrites the use and shortcut
		// label texts per item; the lock button label is set only here.
		m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.ID_COMMON_MENU_USE);
		m_UseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ID_ITEM_USE);
		var data = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.MAIN_TOWER_TRANSPORT_ITEM_NO);
		// The constant's first value is parsed as an int, and a missing constant leaves the number
		// at 0.
		mapChangeItemNo = ((data != null) ? int.Parse(data.value[0]) : 0);
		m_DestroyButtonLable.text = StringTable.GetStringTable(StringTable.TableData.ID_ITEM_DEMOLISH);
		m_ShortcutButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ID_ITEM_SHORTCUT_REGIST);
		m_ItemLockButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ID_COMMON_MENU_ITEM_LOCK_TEXT_NONE);
		var itemNoConstData = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.COLLECT_BOOK_WHITE_PAPER_ITEM_ID);
		whitePaperItemNo = ((itemNoConstData != null) ? int.Parse(itemNoConstData.value[0]) : 0);

		RecoveryInvalidFieldElement recoveryInvalidFieldElement =
			GlobalResources.GLOBAL_RESOURCES.recoveryInvalidFieldData.find(NetManager.inst.channelFieldNo);
		// Any entry in the recovery-invalid table for the current field counts as a match; the
		// entry's contents are not read.
		isRecoveryInvalidField = (recoveryInvalidFieldElement != null);
	}

	// 更新
	private void Update()
	{
		//装備中の場合は属性の時間表示を更新
		if (isEquip)
		{
			// The attribute time in the description is refreshed only for equipped items.
			// itemDescInfo and attDeltaTime are updated in place through ref.
			ItemDescription.AttributeTimeUpdate(ref itemDescInfo, ref attDeltaTime, m_ItemDescPanel.Desc);
		}
		// Runs every frame whatever the equip state, ticking the special buff countdown.
		UpdateElapsedTime();
	}


	/// <summary>
	/// アイテム情報使用時に設定
	/// </summary>
	/// <param name="in_Bag"></param>
	public void SetInfo(InventoryListResponsePacket.Bag in_Bag)
	{
		// The scroll position is reset first so a new item's text starts at the top.
		m_ItemDescPanel.ScrollReset();
		bagInfo = in_Bag;

		//アイテムナンバーから登録情報検索
		itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(bagInfo.itemNo);
		// The item's use hands the bag entry on (the name change reads its element's name).
		bagInfo.itemElement = itemElement;

		//アイテムの種類取得
		selectItemCategory = (ItemElementBase.NewItemKind)itemElement.itemKind;

		//アイテムのサブカテゴリ取得
		selectItemSubCategory = (ItemElementBase.NewItemSubKind)itemElement.itemsubKind;

		ItemDescription.EQItemDesc? eq_desc = null;

		//装備中か
		if (selectItemCategory == ItemElementBase.NewItemKind.WEAPON)
		{
			// Weapons ask the bag window's weapon check by unique number, and armor, one-piece and
			// avatar armor ask the avatar check. Everything else counts as not equipped.
			isEquip = itemBagWindow.IsWeaponEquip(bagInfo.itemUniqueNo);
		}
		else if (selectItemCategory == ItemElementBase.NewItemKind.ARMOR
			|| selectItemCategory == ItemElementBase.NewItemKind.ONE_PIECE
			|| selectItemCategory == ItemElementBase.NewItemKind.AVA_ARMOR)
		{
			isEquip = itemBagWindow.IsAvatarEquip(bagInfo.itemUniqueNo);
		}
		else
		{
			isEquip = false;
		}

		// Runs before the description coroutine starts, so the first text it writes already
		// carries the countdown line.
		InitItemSpecialBuffInfo(bagInfo.itemUniqueNo);

		//武器情報取得
		if (selectItemCategory == ItemElementBase.NewItemKind.WEAPON)
		{
			ItemInfoWeaponResponsePacket weaponPacket = null;

			//ユニークNoから武器情報を取得
			var weaponUniqueInfo = itemBagWindow.GetWeaponUniqueInfo(bagInfo.itemUniqueNo);
			weaponPacket = weaponUniqueInfo.wepPacket;

			//現在装備中の武器の情報
			ItemElement exeItemInfo = null;
			ItemInfoWeaponResponsePacket saveWeaponPacket = null;
			InventoryListResponsePacket.Bag? savedBag;

			// GetEquipWeaponInfo gives null when no weapon is worn. Then exeItemInfo and
			// saveWeaponPacket stay null and SetWeaponDesc gets no comparison target.
			savedBag = itemBagWindow.GetEquipWeaponInfo(); //保存した現在の装備武器
			if (savedBag.HasValue)
			{
				//ユニークNoから武器情報を取得
				var saveWeaponInfo = itemBagWindow.GetWeaponUniqueInfo(savedBag.Value.itemUniqueNo);
				saveWeaponPacket = saveWeaponInfo.wepPacket;

				exeItemInfo = GlobalResources.GLOBAL_RESOURCES.itemData.find(savedBag.Value.itemNo);
			}

			// A null arousal_count is passed as 0.
			ItemBagUIManager.SetWeaponDesc(desc =>
			{
				eq_desc = desc;
			}, weaponPacket, itemElement, bagInfo.uneven_reduce, exeItemInfo, saveWeaponPacket, in_Bag.arousal_count ?? 0);
		}
		//防具情報取得
		else if (selectItemCategory == ItemElementBase.NewItemKind.ARMOR)
		{
			ItemInfoClothingResponsePacket clothPacket = null;
			ItemElement exeItemInfo = null;

			//ユニークNoから防具情報を取得
			var clothUniqueInfo = itemBagWindow.GetClothUniqueInfo(bagInfo.itemUniqueNo);
			clothPacket = clothUniqueInfo.clothPacket;

			var savePacket = (ItemInfoClothingResponsePacket)null;

			InventoryListResponsePacket.Bag? resBag ;

			// EquipPartsCheck maps the item's kind and sub kind to an equip site, and the armor
			// worn there becomes the comparison target. ONE_PIECE and AVA_ARMOR get no equip
			// description here.
			resBag = itemBagWindow.GetEquipArmorInfo(ItemBagUIManager.EquipPartsCheck(
					this.itemElement.itemKind, this.itemElement.itemsubKind));

			if (resBag.HasValue)
			{
				//ユニークNoから防具情報を取得
				var saveClothInfo = itemBagWindow.GetClothUniqueInfo(resBag.Value.itemUniqueNo);
				savePacket = saveClothInfo.clothPacket;

				exeItemInfo = GlobalResources.GLOBAL_RESOURCES.itemData.find(resBag.Value.itemNo);
			}

			ItemBagUIManager.SetArmorDesc(desc =>
				{
					eq_desc = desc;
				},
				clothPacket, this.itemElement, bagInfo.uneven_reduce, exeItemInfo, savePacket,in_Bag.arousal_count ?? 0);
		}

		// Must follow the isEquip assignment, since the use label and the destroy button depend on
		// it.
		ButtonModeSet();

		// 既存の説明文を更新する処理が動いていたら停止しておく
		if (setDescriptionCoroutine != null)
		{
			// Stopping the previous run keeps its callback from landing after this one and
			// overwriting the new item's text.
			StopCoroutine(setDescriptionCoroutine);
		}

		// SetDescription reports through the callback. The elapsed-time line goes in front of the
		// description, so the countdown sits at the top of the panel.
		this.setDescriptionCoroutine = StartCoroutine(
				ItemDescription.SetDescription(this.bagInfo, 0, (desc) => 
				{
					this.itemDescInfo = desc;
					//描画基準データ追加
					attDeltaTime = 0f;

					// GetElapsedTimeString is evaluated as the Append argument and empties the
					// shared builder before returning, so the builder holds only this text when
					// ToString runs. The clear after it leaves the builder empty for the next
					// user.
					stringBuilder.Remove(0, stringBuilder.Length);
					m_ItemDescPanel.DescText =
						stringBuilder.Append(GetElapsedTimeString())
							.Append(desc.desc)
							.ToString();
					stringBuilder.Remove(0, stringBuilder.Length);

					m_DispItemBar.NameLabel.text = desc.name;
					// When itemKind is not 3, the parameter label shows desc.param. When itemKind
					// is 3, the label is cleared only if itemsubKind is 4, and otherwise keeps its
					// previous text.
					if(itemElement.itemKind != 3)
					{
						m_DispItemBar.ParamLabel.text = desc.param;
					}
					else if(itemElement.itemsubKind == 4)
					{
						m_DispItemBar.ParamLabel.text = string.Empty;
					}
					// アイコンセット
					m_DispItemBar.SetItemIcon(itemElement);
					// The element icon path comes from the description result, not from
					// itemElement.
					m_DispItemBar.ElementIconPath = desc.attIconName;
					m_DispItemBar.CommonParts.SetDescription(desc);
				},false,false,false)
			);
	}
	
	private void InitItemSpecialBuffInfo(long itemUid)
	{
		// Without special buff data from the manager, the countdown is turned off.
		if (ItemBagUIManager.m_inst.EnableItemSpecialBuffRes == null)
		{
			elapsedTime = 0;
			return;
		}

		// Remaining time is measured from ItemSpecialBuffInitTime, so the seconds since then are
		// subtracted. Example: 600 seconds remaining at init with 120 seconds passed gives 480. A
		// negative result means the buff has run out and no line is shown.
		elapsedTime = ItemBagUIManager.m_inst.GetItemSpecialBuffRemainingTime(itemUid) -
						(float)(DateTime.Now - ItemBagUIManager.m_inst.ItemSpecialBuffInitTime).TotalSeconds;
	}

	private string GetElapsedTimeString()
	{
		// Example: 3725.4 seconds gives TotalHours 1.03, Minutes 2 and Seconds 5, so the time
		// reads 1:2:5. The parts are not zero padded, and TotalHours lets hours pass 24: 90000
		// seconds reads 25:0:0.
		if (elapsedTime > 0)
		{
			var result = String.Empty;
			var elapsedTimeSpan = TimeSpan.FromSeconds(elapsedTime);
			stringBuilder.Remove(0, stringBuilder.Length);
			// The [ff6600] and [-] markers are NGUI color tags. The two newlines leave a blank
			// line before the description that follows.
			stringBuilder.Append("[ff6600]")
				.Append(StringTable.GetStringTable(StringTable.TableData.ID_SPECIAL_BUFF_REMAINING_TIME))
				.Append((int)elapsedTimeSpan.TotalHours).Append(":")
				.Append(elapsedTimeSpan.Minutes).Append(":")
				.Append(elapsedTimeSpan.Seconds).Append("\n\n[-]");
			// The result is copied out and the builder emptied, because callers may already be
			// building text with the same builder.
			result = stringBuilder.ToString();
			stringBuilder.Remove(0, stringBuilder.Length);
			return result;
		}

		return string.Empty;
	}

	private void UpdateElapsedTime()
	{
		if (elapsedTime > 0)
		{
			// Time.deltaTime makes this a per-frame countdown that advances only while the
			// component updates.
			elapsedTime -= Time.deltaTime;
			if (elapsedTime <= 0)
			{
				stringBuilder.Remove(0, stringBuilder.Length);
				// On expiry the countdown line is dropped and the plain description is restored
				// once. Later frames skip this block because elapsedTime is no longer positive.
				m_ItemDescPanel.DescText = itemDescInfo.desc;
			}
			else if (!isUseClick)
			{
				stringBuilder.Remove(0, stringBuilder.Length);
				// While a button action is running the text is left alone. Otherwise the countdown
				// line is rebuilt each frame through SetDescText.
				m_ItemDescPanel.SetDescText(stringBuilder.Append(GetElapsedTimeString()).Append(itemDescInfo.desc).ToString());
			}
		}
	}


	private void ButtonModeSet()
	{
		//使用可能か
		var bUse = true;
	
		// Sets the label, color and collider of the use, shortcut and destroy buttons from the
		// item's category, lock state and equip state. The item lock and slot buttons are not
		// touched.
		var category = selectItemCategory;

		switch (category)
		{
			//アイテム
			case ItemElementBase.NewItemKind.USE:
				{
					// For USE items the use button is on unless one of the conditions below
					// matches.
					m_UseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ID_ITEM_USE); //使用
					bUse = true;

					//ユーザーレイド開始アイテムはフィールドで使用可否が決まる
					if (itemElement.isUserRaidStart)
					{
						FieldElement fieldElement = GlobalResources.GLOBAL_RESOURCES.fieldData.find(NetManager.inst.channelFieldNo);
						// A user raid start item is usable only if the current field exists in
						// field data and allows raid start; an unknown field blocks it.
						bUse = (fieldElement != null) ? fieldElement.userraid_start : false;
					}

					// The use button goes grey for sub kind 24, for locked entries except sub kind
					// 42, when raid start is not allowed, for sub kinds 35 and 36 while an
					// EvolutionDungeonController instance exists, and for sub kind 13 on a
					// recovery-invalid field.
					if (itemElement.itemsubKind == 24
						|| (bagInfo.locked && itemElement.itemsubKind != 42)
						|| !bUse
						|| (EvolutionDungeonController.m_inst != null
							&& (itemElement.itemsubKind == 35 || itemElement.itemsubKind == 36))
						//回復不能フィールドで、回復アイテムの場合、使用不能
						|| (itemElement.itemsubKind == 13 && isRecoveryInvalidField))
					{
						m_UseButtonLabel.color = OFF_BUTTON_COLOR;
						m_UseButtonBack.color = OFF_BUTTON_COLOR;
						m_UseButtonObj.GetComponent<Collider>().enabled = false;
					}
					else
					{
						m_UseButtonLabel.color = Color.white;
						m_UseButtonBack.color = Color.white;
						m_UseButtonObj.GetComponent<Collider>().enabled = true;
					}

					//ショートカットボタンの初期化
					m_ShortcutButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ID_ITEM_SHORTCUT_REGIST);
					// Shortcut registration needs isShortCut above 0 and an unlocked entry. This
					// matches ItemLockTask removing newly locked items from shortcuts.
					if (itemElement.isShortCut > 0 && !bagInfo.locked)
					{
						m_ShortcutButtonLabel.color = Color.white;
						m_ShortCutButtonBack.color = Color.white;
						m_ShortCutButtonObj.GetComponent<Collider>().enabled = true;
					}
					else
					{
						m_ShortcutButtonLabel.color = OFF_BUTTON_COLOR;
						m_ShortCutButtonBack.color = OFF_BUTTON_COLOR;
						m_ShortCutButtonObj.GetComponent<Collider>().enabled = false;
					}
					break;
				}
			//武器・防具
			case ItemElementBase.NewItemKind.WEAPON:
			case ItemElementBase.NewItemKind.ARMOR:
				{
					//ショートカット登録不可
					m_ShortcutButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ID_ITEM_SHORTCUT_REGIST);
					m_ShortcutButtonLabel.color = OFF_BUTTON_COLOR;
					m_ShortCutButtonBack.color = OFF_BUTTON_COLOR;
					m_ShortCutButtonObj.GetComponent<Collider>().enabled = false;

					// The shortcut button is off for weapons and armor. The use button stays
					// active and reads unequip or equip according to isEquip.
					m_UseButtonLabel.text = isEquip
						? StringTable.GetStringTable(StringTable.TableData.ID_COMMON_MENU_UNEQUIP) //外す
						: StringTable.GetStringTable(StringTable.TableData.ID_COMMON_MENU_EQUIP); //装備
					m_UseButtonLabel.color = Color.white;
					m_UseButtonBack.color = Color.white;
					m_UseButtonObj.GetComponent<Collider>().enabled = true;
					break;
				}
			//使用できないアイテム
			case ItemElementBase.NewItemKind.WHETESTONE:
			// Whetstones and upgrade items cannot be used from here, so the use button is greyed.
			case ItemElementBase.NewItemKind.UPGRADEITEM:
				{
					m_UseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ID_ITEM_USE);
					m_UseButtonLabel.color = OFF_BUTTON_COLOR;
					m_UseButtonBack.color = OFF_BUTTON_COLOR;
					m_UseButtonObj.GetComponent<Collider>().enabled = false;
					break;
				}
			//アバター
			case ItemElementBase.NewItemKind.AVA_ARMOR:
			case ItemElementBase.NewItemKind.ONE_PIECE:
				{
					m_ShortcutButtonLabel.color = OFF_BUTTON_COLOR;
					m_ShortCutButtonBack.color = OFF_BUTTON_COLOR;
					m_ShortCutButtonObj.GetComponent<Collider>().enabled = false;

					// Avatar kinds get the same shortcut and use button states as weapons and
					// armor.
					m_UseButtonLabel.text = isEquip
						? StringTable.GetStringTable(StringTable.TableData.ID_COMMON_MENU_UNEQUIP) //外す
						: StringTable.GetStringTable(StringTable.TableData.ID_COMMON_MENU_EQUIP); //装備
					m_UseButtonLabel.color = Color.white;
					m_UseButtonBack.color = Color.white;
					m_UseButtonObj.GetComponent<Collider>().enabled = true;
					break;
				}
			// Other categories leave the use and shortcut buttons as the previous call set them;
			// only the destroy button below is updated.
			default:
				break;
		}

		//ロックされていたら、破棄ボタン使用不能
		if (bagInfo.locked)
		{
			// A locked entry cannot be destroyed, whether or not it is equipped.
			m_DestroyButtonLable.color = OFF_BUTTON_COLOR;
			m_DestroyButtonBack.color = OFF_BUTTON_COLOR;
			m_DestroyButtonObj.GetComponent<Collider>().enabled = false;
		}
		else
		{
			m_DestroyButtonLable.color = Color.white;
			m_DestroyButtonBack.color = Color.white;
			//装備中は破棄できない
			if (isEquip)
			{
				// An equipped entry cannot be destroyed: the back goes grey and the collider is
				// off, while the label stays white.
				m_DestroyButtonBack.color = OFF_BUTTON_COLOR;
				m_DestroyButtonObj.GetComponent<Collider>().enabled = false;
			}
			else
			{
				m_DestroyButtonObj.GetComponent<Collider>().enabled = true;
			}
		}
	}

	/// <summary>
	/// アイテムロックの通信タスク
	/// </summary>
	/// <returns></returns>
	private IEnumerator ItemLockTask()
	{
		// Stays None if the callback never sets it. The message below then shows the failure text,
		// since anything but OK does.
		var result = ServerApiResult.None;

		CommonUtilBase.CreateConnectDialog();

		// Requests the opposite of the current lock state, so the one button both locks and
		// unlocks.
		yield return CommonApi.ItemLockStart(res =>
		{
			result = res;
		}, bagInfo.itemUniqueNo, !bagInfo.locked);   // アイテムロック

		CommonUtilBase.DeleteConnectDialog();

		string title = StringTable.GetStringTable(StringTable.TableData.ID_COMMON_MENU_ITEM_LOCK_TEXT_NONE); //アイテムロック
		// bagInfo is not updated by the request, so bagInfo.locked below still holds the state
		// before the toggle and picks the unlock or lock message.
		string text = string.Empty;

		if (bagInfo.locked)
		{
			//ロック解除
			text = (result == ServerApiResult.GAMEAPIRESULT_OK)
				? string.Format(StringTable.GetStringTable(StringTable.TableData.ID_COMMON_MENU_ITEM_UNLOCK_RESULT), itemElement.jpName)
				: StringTable.GetStringTable(StringTable.TableData.ID_COMMON_MENU_ITEM_LOCK_FAILED);
		}
		else
		{
			if (result == ServerApiResult.GAMEAPIRESULT_OK)
			{
				//ロックしたアイテムはショートカットから外す
				var shortCutIndexList = ShortCutManager.m_inst.myCharaShortcut
					.GetItemIndexs(bagInfo.itemUniqueNo);
				// GetItemIndexs lists the shortcut slots holding this unique item. Each one is
				// reset, so a locked item does not stay on a shortcut.
				for (var i = 0; i < shortCutIndexList.Length; ++i)
				{
					ShortCutManager.m_inst.ShortcutReset(shortCutIndexList[i]);
				}
			}
			// Runs whether or not the lock succeeded.
			ShortCutManager.m_inst.ShortCutButtonUpdate();

			text = (result == ServerApiResult.GAMEAPIRESULT_OK)
				? string.Format(StringTable.GetStringTable(StringTable.TableData.ID_COMMON_MENU_ITEM_LOCK_RESULT), itemElement.jpName)
				: StringTable.GetStringTable(StringTable.TableData.ID_COMMON_MENU_ITEM_LOCK_FAILED);
		}

		// Both windows stay hidden until the result dialog is closed. The close callback shows
		// them, reapplies the mode and reloads the bag list, since the lock state may have
		// changed.
		CommonUtilBase.SetActiveRecursively(this.gameObject, false);
		itemBagWindow.gameObject.SetActive(false);
		OkWindowExec.Create((res) =>
		{
			//メニュー操作再開
			CommonUtilBase.SetActiveRecursively(this.gameObject, true);
			itemBagWindow.gameObject.SetActive(true);
			//ボタンの有効無効切り替え
			this.ChangeWindowMode(this.windowMode);
			this.setDescriptionCoroutine = StartCoroutine(itemBagWindow.Init());
		}, title, text);
	}

	void ElementUpgradeWindowCreateExec()
	{
		// The arrays start empty, so if GetElementWeapons yields nothing, the length check below
		// shows the no-target dialog.
		var inventory = new InventoryListResponsePacket.Bag[0];
		var weapons = new CommonUtilBase.WeaponUniqueInfos[0];
		var cloths = new CommonUtilBase.ClothUniqueInfos[0];

		//メニュー操作停止
		itemBagWindow.gameObject.SetActive(false);
		this.gameObject.SetActive(false);

		// The element type from item data is reduced to its last decimal digit; for example, 23
		// becomes 3.
		var elementType = (ElementType)((int)ItemData.GetElementType(itemElement) % 10);
		var isStrengthening2 = itemElement.isElementStrengthening2;
		// Asks for gear matching that element; the first flag is the inverse of
		// isElementStrengthening2. The check right below reads the arrays at once, so only results
		// delivered during this call count.
		itemBagWindow.GetElementWeapons(
			elementType,
			!isStrengthening2,
			true,
			(b, w, c) =>
			{
				inventory = b;
				weapons = w;
				cloths = c;
			});

		if (inventory.Length <= 0)
		{
			// 元素アップグレード対象がいない場合確認ダイアログの表示
			OkWindowExec.Create((res) =>
			{
				this.gameObject.SetActive(true);
				itemBagWindow.gameObject.SetActive(true);
				this.ChangeWindowMode(this.windowMode);
			},
				StringTable.GetStringTable(StringTable.TableData.ID_WARNING_NOT_USE_TITLE),
				StringTable.GetStringTable(StringTable.TableData.ID_WARNING_NOT_USE_UPGRADE_ITEM));
		}
		else
		{
			// ダイアログの表示
			ElementUpgradeWindow.Create((result) =>
			{
				this.gameObject.SetActive(true);
				itemBagWindow.gameObject.SetActive(true);
				this.ChangeWindowMode(this.windowMode);

				// The bag list is reloaded only when the upgrade window did not end with Cancel.
				if (result != GameConstants.WindowResult.Cancel)
				{
					this.setDescriptionCoroutine = StartCoroutine(itemBagWindow.Init());
				}
			}, bagInfo, inventory, weapons, cloths, itemBagWindow.EQListPacket);
		}
	}

	/// <summary>
	/// ボタンをタップしたときの処理
	/// </summary>
	/// <param name="component"></param>
	public override void OnChildClick(GameObject component)
	{
		// A click is ignored while another action is running, when the button's collider is off
		// (greyed buttons), or while itemBagWindow.IsUseClick is false.
		if (isUseClick)
		{
			return;
		}
		if (!component.GetComponent<Collider>().enabled)
		{
			return;
		}
		if (!itemBagWindow.IsUseClick)
		{
			return;
		}

		// Set before StartCoroutine, because the coroutine runs up to its first yield inside that
		// call and can already set the flag back to false.
		isUseClick = true;

		StartCoroutine(OnClickTask((bool result) =>
		{
			isUseClick = result;
		}, component));
	}

	// 非アクティブ化された時
	private void OnDisable()
	{
		StopCoroutine("OnClickTask");
	}

	private IEnumerator OnClickTask(Action<bool> result, GameObject component)
	{
		// Dispatch is by the clicked GameObject's name. Names that match no branch fall through to
		// the final result(false).
		var buttonName = component.name;
		if (buttonName == null)
		{
			result(false);
			yield break;
		}

		//使用ボタン
		if (buttonName == "UseButton")
		{
			// Slot mode for the item. It is not Normal exactly when CheckSlotItem below is true,
			// since both test the same conditions.
			var mode = ItemSubKindToItemDetailWindowMode(itemElement);

			//スロット専用アイテム
			if (CheckSlotItem(itemElement))
			{
				// Saved for ChangeWindowMode and the later SlotUseButton press, which need the
				// slot item after the user picks a target.
				slotItemInfo = new ItemInfo(bagInfo.itemUniqueNo, bagInfo.itemNo, bagInfo.itemCount, bagInfo.locked);
				slotItemInfo.tradeState = bagInfo.tradeState;						//交換状態
				slotItemInfo.SetInfo(itemElement);

				// The bag window switches to target selection and returns false when it has
				// nothing to offer.
				if (itemBagWindow.ChangeWindowMode(mode, itemElement.itemNo))
				{
					itemBagWindow.SelectFrontBar();
				}
				else
				{
					//対象がない場合はエラーダイアログを表示する
					this.gameObject.SetActive(false);
					string dialogTitle = string.Empty;
					string dialogMessage = string.Empty;
					// The callback is invoked synchronously, so both strings are filled before the
					// dialog is created.
					GetSlotItemUseErrorDialogText(mode, (title, text) =>
					{
						dialogTitle = title;
						dialogMessage = text;
					});
					var dialog = OkWindowExec.Create((res) =>
					{
						this.gameObject.SetActive(true);
						itemBagWindow.gameObject.SetActive(true);
						this.ChangeWindowMode(ItemDetailWindowMode.Normal);
						result(false);
					}, dialogTitle, dialogMessage);

					// Waits each frame while dialog converts to true, keeping isUseClick set until
					// that happens.
					yield return new WaitWhile(() => (bool)dialog);
				}
			}
			//装備中の装備品を外す
			else if (isEquip)
			{
				// Unequip goes through a confirmation; only the window's children are hidden, not
				// the window object itself.
				itemBagWindow.gameObject.SetActive(false);
				CommonUtilBase.SetChildActiveRecursively(this.gameObject, false);
				string title = StringTable.GetStringTable(StringTable.TableData.ID_COMMON_MENU_UNEQUIP_TITLE);
				string text = string.Format(StringTable.GetStringTable(StringTable.TableData.ID_COMMON_MENU_UNEQUIP_CONFIRM), itemElement.jpName)
					+ "\n\n" + StringTable.GetStringTable(StringTable.TableData.ID_COMMON_CONFIRM_QUESTION);
				YesNoExec.Create((res) =>
				{
					if (res)
					{
						// ItemRemoveTask restores the windows itself when the request ends.
						StartCoroutine(ItemRemoveTask());
					}
					else
					{
						CommonUtilBase.SetActiveRecursively(this.gameObject, true);
						itemBagWindow.gameObject.SetActive(true);
						this.ChangeWindowMode(this.windowMode);
					}
				}, title, text);
			}
			//装備品
			else if (selectItemCategory == ItemElementBase.NewItemKind.WEAPON
				|| selectItemCategory == ItemElementBase.NewItemKind.ARMOR
				|| itemElement.isAvatar
				|| itemElement.itemsubKind == 42)
			{
				// An avatar item is refused while the avatar site is already occupied.
				if (itemElement.isAvatar && itemBagWindow.IsEquipParts(EquipSite.AVATAR))
				{
					//装備できない
					itemBagWindow.gameObject.SetActive(false);
					this.gameObject.SetActive(false);
					OkWindowExec.Create((res) =>
					{
						this.gameObject.SetActive(true);
						itemBagWindow.gameObject.SetActive(true);
						this.ChangeWindowMode(this.windowMode);
					}, StringTable.GetStringTable(StringTable.TableData.ID_WARNING_NOT_EQUIP_TITLE),
						StringTable.GetStringTable(StringTable.TableData.ID_WARNING_NOT_EQUIP_AVATAR));
				}
				else
				{
					itemBagWindow.gameObject.SetActive(false);
					CommonUtilBase.SetChildActiveRecursively(this.gameObject, false);
					string title = StringTable.GetStringTable(StringTable.TableData.ID_COMMON_MENU_EQUIP_TITLE);
					// Sub kind 42 uses a separate use-confirm text instead of the equip question.
					string text = (itemElement.itemsubKind == 42)
						? StringTable.GetStringTable(StringTable.TableData.ID_TITLE_USE_CONFIRM)
						: string.Format(StringTable.GetStringTable(StringTable.TableData.ID_COMMON_MENU_EQUIP_CONFIRM), itemElement.jpName)
							+ "\n\n" + StringTable.GetStringTable(StringTable.TableData.ID_COMMON_CONFIRM_QUESTION);
					YesNoExec.Create((res) =>
					{
						if (res)
						{
							// ItemEquipTask restores the windows after equipping and running its
							// checks.
							StartCoroutine(ItemEquipTask());
						}
						else
						{
							CommonUtilBase.SetActiveRecursively(this.gameObject, true);
							itemBagWindow.gameObject.SetActive(true);
							this.ChangeWindowMode(this.windowMode);
						}
					}, title, text);
				}
			}
			// 元素スキル付与アイテム
			else if (itemElement.isElementStrengtheningCategory)
			{
				ElementUpgradeWindowCreateExec();
			}
			// 転生ボーナススキル変更アイテム
			else if (itemElement.isChangeReincarnationBonusSkill)
			{
				itemBagWindow.gameObject.SetActive(false);
				this.gameObject.SetActive(false);
				var client = new ReincarnationBonusSkillChange.UIClient();
				// The windows come back in Normal mode; the list reloads only when the change went
				// through.
				client.Start((res) =>
				{
					itemBagWindow.gameObject.SetActive(true);
					this.gameObject.SetActive(true);
					this.ChangeWindowMode(ItemDetailWindowMode.Normal);
					if (res)
					{
						this.setDescriptionCoroutine = StartCoroutine(itemBagWindow.Init());
					}
				}, itemElement.jpName, bagInfo.itemUniqueNo);
			}
			// 名前変更アイテム
			else if (itemElement.isNameChangeItem)
			{
				//ボタン操作ロック
				itemBagWindow.gameObject.SetActive(false);
				this.gameObject.SetActive(false);
				// CharacterNameChange receives the bag entry itself, and the list reloads only
				// when a change was made.
				CharacterNameChange.CharacterNameChangeTask(
					(isChange, newName) =>
					{
						itemBagWindow.gameObject.SetActive(true);
						this.gameObject.SetActive(true);
						this.ChangeWindowMode(ItemDetailWindowMode.Normal);

						if (isChange)
						{
							this.setDescriptionCoroutine = StartCoroutine(itemBagWindow.Init());
						}
					}, bagInfo);
			}
			// 削除キャラクター復元アイテム
			else if (itemElement.isRestorationCharaItem)
			{
				itemBagWindow.gameObject.SetActive(false);
				this.gameObject.SetActive(false);
				// The windows are restored in Normal mode, and the list reloads only when the item
				// was used.
				RestorationDeletedCharacterController.Create((isUsed) =>
				{
					itemBagWindow.gameObject.SetActive(true);
					this.gameObject.SetActive(true);
					this.ChangeWindowMode(ItemDetailWindowMode.Normal);
					if (isUsed)
					{
						this.setDescriptionCoroutine = StartCoroutine(itemBagWindow.Init());
					}
				}, bagInfo.itemUniqueNo);
			}
			// 性転換アイテム
			else if (itemElement.isGenderChangeItem)
			{
				//ボタン操作ロック
				itemBagWindow.gameObject.SetActive(false);
				this.gameObject.SetActive(false);
				ChangeGender.ChangeGenderController.Create((isUsed) =>
				{
					if (isUsed)
					{
						// A successful gender change tears down the item bag UI through AllDelete
						// and starts a relogin, so the windows are not shown again.
						ItemBagUIManager.m_inst.AllDelete();
						this.ChangeWindowMode(ItemDetailWindowMode.Normal);

						// 再ログイン
						NetManager.inst.ReloginStart(false, true);
					}
					else
					{
						itemBagWindow.gameObject.SetActive(true);
						this.gameObject.SetActive(true);
						this.ChangeWindowMode(ItemDetailWindowMode.Normal);
					}
				}, itemElement, bagInfo.itemUniqueNo);
			}
			// メインタワー転送アイテム
			else if (itemElement.itemNo == mapChangeItemNo)
			{
				//ボタン操作ロック
				itemBagWindow.gameObject.SetActive(false);
				this.gameObject.SetActive(false);
				// The current channel field and a period of 0 are handed to the transport level
				// window.
				var fieldNo = NetManager.inst.channelFieldNo;
				var period = 0;
				MainTowerTransporterLevelWindow.Create((res) =>
				{
					if (res)
					{
						// On success this window is destroyed; otherwise both windows are
						// restored. Either way, the callback clears isUseClick.
						Destroy(this.gameObject);
					}
					else
					{
						this.gameObject.SetActive(true);
						itemBagWindow.gameObject.SetActive(true);
						this.ChangeWindowMode(ItemDetailWindowMode.Normal);
					}
					result(false);
				}, fieldNo, period, bagInfo.itemUniqueNo);
			}
			// 白紙アイテム
			else if (itemElement.itemNo == whitePaperItemNo)
			{
				itemBagWindow.gameObject.SetActive(false);
				// Only the bag window is hidden; this window's object is handed to the collect
				// book manager.
				var collectBookMenuManager = CollectBookMenuManager.CreateUseWhitePaper(PlayerController.inst.playerStatus.charaNo, this.gameObject);
				// Polls once per frame while the manager evaluates true, so isUseClick stays set
				// and further clicks are ignored for the whole collect book session.
				while (collectBookMenuManager)
				{
					yield return null;
				}
				itemBagWindow.gameObject.SetActive(true);
				this.ChangeWindowMode(ItemDetailWindowMode.Normal);
				this.setDescriptionCoroutine = StartCoroutine(itemBagWindow.Init());
			}
			// 回復アイテムの使用確認
			else if (!ItemUtil.UseCheckRecoveryItemWithPopUp(itemElement, PlayerController.inst.isHPMax, PlayerController.inst.isSPMax))
			{
				// When the recovery check fails, nothing else happens here: the flag is cleared
				// and the windows stay as they are.
				result(false);
			}
			// 複数所持している場合は個数選択
			else if (bagInfo.itemCount > 1)
			{
				// With several copies, the multi-use window receives ItemUseTask to run the chosen
				// count, and it restores the windows and reloads the list when it closes.
				ItemMultiUseWindow.Create((res) =>
				{
					CommonUtilBase.SetActiveRecursively(this.gameObject, true);
					itemBagWindow.gameObject.SetActive(true);
					this.ChangeWindowMode(this.windowMode);
					this.setDescriptionCoroutine = StartCoroutine(itemBagWindow.Init());
				}, ItemUseTask, bagInfo);
				itemBagWindow.gameObject.SetActive(false);
				CommonUtilBase.SetChildActiveRecursively(this.gameObject, false);
			}
			else
			{
				//ボタン操作ロック
				itemBagWindow.gameObject.SetActive(false);
				CommonUtilBase.SetChildActiveRecursively(this.gameObject, false);
				string use_title = StringTable.GetStringTable(StringTable.TableData.ID_ITEM_USE_TITLE); //使用
				string use_text = string.Format(StringTable.GetStringTable(StringTable.TableData.ID_ITEM_USE_CONFIRM), itemElement.jpName)
					+ "\n\n" + StringTable.GetStringTable(StringTable.TableData.ID_COMMON_CONFIRM_QUESTION);
				// With a single copy, the user confirms and ItemUseTask runs with a count of 1.
				YesNoExec.Create((res) =>
				{
					if (res)
					{
						StartCoroutine(ItemUseTask(bagInfo, 1));
					}
					else
					{
						//ボタン操作ロック（破棄）
						CommonUtilBase.SetActiveRecursively(this.gameObject, true);
						itemBagWindow.gameObject.SetActive(true);
						this.ChangeWindowMode(this.windowMode);
						this.setDescriptionCoroutine = StartCoroutine(itemBagWindow.Init());
					}
				}, use_title, use_text);
			}
		}
		//破棄ボタン
		else if (buttonName == "DestroyButton")
		{
			itemBagWindow.gameObject.SetActive(false);
			this.gameObject.SetActive(false);
			// The destroy window reloads the list only on Success. It is given unique weapon or
			// armor data for those two categories.
			var destroyWindow = ItemDestroyWindow.Create((res) =>
			{
				this.gameObject.SetActive(true);
				itemBagWindow.gameObject.SetActive(true);
				if (res == GameConstants.WindowResult.Success)
				{
					this.setDescriptionCoroutine = StartCoroutine(itemBagWindow.Init());
				}
			}, bagInfo);

			if (selectItemCategory == ItemElementBase.NewItemKind.WEAPON)
			{
				destroyWindow.SetWeaponInfo(itemBagWindow.GetWeaponUniqueInfo(bagInfo.itemUniqueNo));
			}
			else if (selectItemCategory == ItemElementBase.NewItemKind.ARMOR)
			{
				destroyWindow.SetArmorInfo(itemBagWindow.GetClothUniqueInfo(bagInfo.itemUniqueNo));
			}
		}
		//ショートカットボタン
		else if (buttonName == "ShortCutButton")
		{
			// The collider is checked again here; a greyed shortcut button just clears the flag.
			if (!m_ShortCutButtonObj.GetComponent<Collider>().enabled)
			{
				result(false);
			}
			else if (ShortCutManager.m_inst.ShortcutItemUnavailable)
			{
				// When the shortcut manager reports items unavailable, a notice is shown and
				// nothing is registered.
				itemBagWindow.gameObject.SetActive(false);
				this.gameObject.SetActive(false);
				OkWindowExec.Create((res) =>
				{
					this.gameObject.SetActive(true);
					itemBagWindow.gameObject.SetActive(true);
					result(false);
				}, StringTable.GetStringTable(StringTable.TableData.ID_ITEM_USE_TITLE),
					StringTable.GetStringTable(StringTable.TableData.ID_SHORTCUT_ITEM_UNAVAILABLE));
			}
			else
			{
				itemBagWindow.gameObject.SetActive(false);
				this.gameObject.SetActive(false);
				// Registration takes an ItemInfo built from the bag entry. The list is reloaded
				// when the register window closes, whatever its result.
				var itemInfo = new ItemInfo(bagInfo.itemUniqueNo, bagInfo.itemNo, bagInfo.itemCount, bagInfo.locked);
				itemInfo.SetInfo(itemElement);
				ShortCutRegistExec.Create<ItemInfo>((res) =>
				{
					this.gameObject.SetActive(true);
					itemBagWindow.gameObject.SetActive(true);
					this.setDescriptionCoroutine = StartCoroutine(itemBagWindow.Init());
				}, itemInfo, ShortcutKind.Item, ShortcutMode.Normal);
			}
		}
		//アイテムロックボタン
		else if (buttonName == "ItemLockButton")
		{
			// The confirm text depends on the current lock state; the lock text also adds an extra
			// sentence.
			string text;
			if (bagInfo.locked)
			{
				//アイテムロック解除確認
				text = string.Format(StringTable.GetStringTable(StringTable.TableData.ID_COMMON_MENU_ITEM_LOCK_DROP), itemElement.jpName);
			}
			else
			{
				//アイテムロック確認
				text = string.Format(StringTable.GetStringTable(StringTable.TableData.ID_COMMON_MENU_ITEM_LOCK_CONFIRM), itemElement.jpName)
					+ "\n\n" + StringTable.GetStringTable(StringTable.TableData.ID_COMMON_MENU_ITEM_LOCK_SENTENSE);
			}
			itemBagWindow.gameObject.SetActive(false);
			CommonUtilBase.SetChildActiveRecursively(this.gameObject, false);
			YesNoExec.Create((res) =>
			{
				if (res)
				{
					// ItemLockTask shows the result and restores the windows on its own.
					StartCoroutine(ItemLockTask());
				}
				else
				{
					CommonUtilBase.SetChildActiveRecursively(this.gameObject, true);
					itemBagWindow.gameObject.SetActive(true);
					this.ChangeWindowMode(this.windowMode);
				}
			}, StringTable.GetStringTable(StringTable.TableData.ID_COMMON_MENU_ITEM_LOCK_TEXT_NONE), text);
		}
		//スロット使用ボタン
		else if (buttonName == "SlotUseButton")
		{
			itemBagWindow.gameObject.SetActive(false);
			this.gameObject.SetActive(false);
			// Bag is a struct, so saveBag keeps this entry's values for DeleteUniqueInfo in the
			// close callback even if bagInfo is replaced meanwhile.
			var saveBag = bagInfo;

			// ItemInfo for the equipment the slot action targets, separate from slotItemInfo,
			// which describes the slot item.
			var weaponItemInfo = new ItemInfo(bagInfo.itemUniqueNo, bagInfo.itemNo, bagInfo.itemCount, bagInfo.locked);
			weaponItemInfo.tradeState = bagInfo.tradeState;						//交換状態
			weaponItemInfo.SetInfo(itemElement);
			var elementIconPath = string.Empty;

			if (selectItemCategory == ItemElementBase.NewItemKind.WEAPON)
			{
				var weaponUniqueInfos = itemBagWindow.GetWeaponUniqueInfo(bagInfo.itemUniqueNo);
				weaponItemInfo.weoinResPacket = weaponUniqueInfos.wepPacket;		//武器固有
				weaponItemInfo.m_elementType = weaponUniqueInfos.elementType;		//武器属性
				elementIconPath = weaponUniqueInfos.ElementIconPath;				//アイコン
			}
			else
			{
				// Any target that is not a weapon is read from cloth data.
				var clothUniqueInfos = itemBagWindow.GetClothUniqueInfo(bagInfo.itemUniqueNo);
				weaponItemInfo.clothResPacket = clothUniqueInfos.clothPacket;		//防具固有
				weaponItemInfo.m_elementType = clothUniqueInfos.elementType;		//防具属性
				elementIconPath = clothUniqueInfos.ElementIconPath;				//アイコン
			}

			Action<GameConstants.WindowResult> onClosed = (res) =>
			{
				this.gameObject.SetActive(true);
				this.ChangeWindowMode(ItemDetailWindowMode.Normal);
				// Only an OK result drops the entry's cached unique data and reloads the list.
				// Every result returns both this window and the bag window to Normal mode.
				if (res == GameConstants.WindowResult.OK)
				{
					itemBagWindow.DeleteUniqueInfo(ref saveBag);
					this.setDescriptionCoroutine = StartCoroutine(itemBagWindow.Init());
				}
				itemBagWindow.ChangeWindowMode(ItemDetailWindowMode.Normal, 0);
				itemBagWindow.gameObject.SetActive(true);
			};

			// Detach uses the select dialog with the full bag entry. Attach and unlock use the
			// check dialog with the monster type and whether arousal_count is above 0 (null counts
			// as no).
			if (windowMode == ItemDetailWindowMode.SlotDetachItem)
			{
				SlotItemSelectExec.Create(onClosed, this.slotItemInfo, weaponItemInfo, windowMode, elementIconPath, bagInfo);
			}
			else
			{
				SlotItemCheckExec.Create(
					onClosed,
					this.slotItemInfo,
					weaponItemInfo,
					windowMode,
					elementIconPath,
					bagInfo.monster_type,
					bagInfo.arousal_count.HasValue && bagInfo.arousal_count.Value > 0
				);
			}
		}

		// Reached by every branch except the null-name exit. Branches that only open a dialog get
		// here in the same frame, so isUseClick is cleared while that dialog is still open.
		result(false);
	}

	//--------------------------------
	// ウィンドウモードを切り替えます
	//--------------------------------
	public void ChangeWindowMode(ItemDetailWindowMode windowMode)
	{
		// The mode is stored first so the restore callbacks can reapply it.
		this.windowMode = windowMode;

		// Normal shows the four regular buttons, hides all slot controls and returns.
		if (this.windowMode == ItemDetailWindowMode.Normal)
		{
			this.m_UseButtonObj.SetActive(true);
			this.m_DestroyButtonObj.SetActive(true);
			this.m_ShortCutButtonObj.SetActive(true);
			this.m_ItemLockButtonObj.SetActive(true);
			this.m_SlotUseButtonObj.SetActive(false);
			this.m_SlotItemInfoWindow.gameObject.SetActive(false);
			this.m_SlotItemInfoLabel.gameObject.SetActive(false);
			return;
		}

		//項目表示OFF
		this.m_DestroyButtonObj.SetActive(false);
		// Slot modes show the inverse set of controls, then choose labels per mode.
		this.m_UseButtonObj.SetActive(false);
		this.m_ShortCutButtonObj.SetActive(false);
		this.m_ItemLockButtonObj.SetActive(false);
		this.m_SlotUseButtonObj.SetActive(true);
		this.m_SlotItemInfoWindow.gameObject.SetActive(true);
		this.m_SlotItemInfoLabel.gameObject.SetActive(true);

		switch (this.windowMode)
		{
			case ItemDetailWindowMode.SlotAttachItem: //装着
				{
					// The buff text starts empty and stays so unless both the slot item's element
					// and its slot buff entry (keyed by generalValue1) are found.
					this.buffInfoText = string.Empty;
					// slotItemInfo is set by the UseButton slot branch, so that branch must have
					// run before this mode is applied.
					var ele = GlobalResources.GLOBAL_RESOURCES.itemData.find(this.slotItemInfo.m_itemNo);
					if (ele != null)
					{
						var buff_data = GlobalResources.GLOBAL_RESOURCES.slotBuffData.find(ele.generalValue1);
						if (buff_data != null)
						{
							// A fixed phrase in NGUI red tags goes before the buff info text.
							this.buffInfoText = this.buffInfoText + "[ff0000]ＳＰ消費増加[-]" + buff_data.buff_info_text;
						}
					}
					this.m_SlotUseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ID_COMMON_SLOT_ATTACH_USE_BUTTON);
					this.m_SlotItemInfoLabel.text = StringTable.GetStringTable(StringTable.TableData.ID_COMMON_SLOT_INFO) + this.buffInfoText;
					break;
				}

			case ItemDetailWindowMode.SlotDetachItem: //外す
				this.m_SlotUseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ID_COMMON_SLOT_DETACH_USE_BUTTON);
				this.m_SlotItemInfoLabel.text = StringTable.GetStringTable(StringTable.TableData.ID_COMMON_SLOT_DETACH_INFO);
				break;

			case ItemDetailWindowMode.SlotUnLockItem: //ロック解除
				this.m_SlotUseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ID_COMMON_SLOT_UNLOCK_USE_BUTTON);
				this.m_SlotItemInfoLabel.text = StringTable.GetStringTable(StringTable.TableData.ID_COMMON_SLOT_UNLOCK_INFO);
				break;

			default:
				break;
		}
	}

	//--------------------------------
	// アイテム選択ウィンドウモードを取得
	//--------------------------------
	public ItemDetailWindowMode ItemSubKindToItemDetailWindowMode(ItemElement ele)
	{
		// isSlotAttachItem wins over the sub kind. Otherwise SLOT_DETACH and SLOT_UNLOCK_ITEM map
		// to their modes, and any other sub kind gives Normal.
		if (ele.isSlotAttachItem)
		{
			return ItemDetailWindowMode.SlotAttachItem;
		}

		var kind = (ItemElementBase.NewItemSubKind)ele.itemsubKind;
		switch (kind)
		{
			case ItemElementBase.NewItemSubKind.SLOT_DETACH:
				{
					return ItemDetailWindowMode.SlotDetachItem;
				}

			case ItemElementBase.NewItemSubKind.SLOT_UNLOCK_ITEM:
				{
					return ItemDetailWindowMode.SlotUnLockItem;
				}

			default:
				{
					return ItemDetailWindowMode.Normal;
				}
		}
	}

	//--------------------------------
	// スロット専用アイテムだったらtrue、それ以外false
	//--------------------------------
	private bool CheckSlotItem(ItemElement ele)
	{
		// Uses the same tests as ItemSubKindToItemDetailWindowMode, so this is true exactly when
		// that method returns a mode other than Normal.
		if (ele.isSlotAttachItem)
		{
			return true;
		}

		var kind = (ItemElementBase.NewItemSubKind)ele.itemsubKind;
		switch (kind)
		{
			case ItemElementBase.NewItemSubKind.SLOT_DETACH:
				{
					return true;
				}

			case ItemElementBase.NewItemSubKind.SLOT_UNLOCK_ITEM:
				{
					return true;
				}

			default:
				{
					return false;
				}
		}
	}

	//--------------------------------
	// スロットで使用するときに使用不可を選択したらエラーダイアログを表示する用。
	//--------------------------------
	private void GetSlotItemUseErrorDialogText(ItemDetailWindowMode in_windowMode, Action<string, string> dst)
	{
		// Attach has its own title, while detach and unlock share the common slot error title. Any
		// other mode, Normal included, gets the unlock texts.
		if(in_windowMode == ItemDetailWindowMode.SlotAttachItem)
		{
			dst.Invoke(
				StringTable.GetStringTable(StringTable.TableData.ID_COMMON_SLOT_ERROR_ATTACH_TITLE),
				StringTable.GetStringTable(StringTable.TableData.ID_COMMON_SLOT_ERROR_ATTACH)
			);
			return;
		}
		if (in_windowMode == ItemDetailWindowMode.SlotDetachItem)
		{
			dst.Invoke(
				StringTable.GetStringTable(StringTable.TableData.ID_COMMON_SLOT_ERROR_TITLE),
				StringTable.GetStringTable(StringTable.TableData.ID_COMMON_SLOT_ERROR_DETACH)
			);
			return;
		}
		dst.Invoke(
			StringTable.GetStringTable(StringTable.TableData.ID_COMMON_SLOT_ERROR_TITLE),
			StringTable.GetStringTable(StringTable.TableData.ID_COMMON_SLOT_ERROR_UNLOCK)
		);
	}

	public List<UnityEngine.GameObject> GetFocusObjList()
	{
		// Focus order is the description panel's objects first, then the use, destroy, lock,
		// shortcut and slot use buttons. Buttons hidden by the current mode are still in the list.
		var result = new List<UnityEngine.GameObject>();
		result.AddRange(m_ItemDescPanel.GetFocusObjList());
		result.Add(m_UseButtonObj);
		result.Add(m_DestroyButtonObj);
		result.Add(m_ItemLockButtonObj);
		result.Add(m_ShortCutButtonObj);
		result.Add(m_SlotUseButtonObj);
		return result;
	}

	IEnumerator ItemEquipTask()
	{
		// The callback replaces the whole packet with the server's response, so the 0 set below
		// matters only if no response is assigned.
		EquipPutOnResponsePacket equipPutOnResPacket = new EquipPutOnResponsePacket();

		//成功フラグをリセット
		equipPutOnResPacket.inResult = 0;

		CommonUtilBase.CreateConnectDialog();

		yield return CommonUtil.ItemEquip(response =>
			{
				equipPutOnResPacket = response;
			}, bagInfo, itemBagWindow.GetItemBagInfos(), null, null);

		EquipPutOnResponsePacket.Result res
		= (EquipPutOnResponsePacket.Result)
			equipPutOnResPacket.inResult;

		// On success, the avatar and shortcut skills are refreshed under the connect dialog. The
		// dialog is closed before EquipCheck so that its warning window can be seen.
		if (res == EquipPutOnResponsePacket.Result.SUCCESS)
		{
			//アバターの更新
			yield return this.AvatarUpdate();

			//ショートカットの魔法を使う条件を満たしているかをチェック
			yield return ShortCutManager.m_inst.ShortcutSkillLearningCheck();

			CommonUtilBase.DeleteConnectDialog();

			//装備条件の確認
			yield return this.EquipCheck(this.itemElement);
		}
		else
		{
			CommonUtilBase.DeleteConnectDialog();
		}

		// Runs on success and failure alike: both windows are shown, the mode is reapplied and the
		// list is reloaded.
		CommonUtilBase.SetActiveRecursively(this.gameObject, true);
		itemBagWindow.gameObject.SetActive(true);
		this.ChangeWindowMode(this.windowMode);

		//再度取得しなおす
		this.setDescriptionCoroutine = StartCoroutine(itemBagWindow.Init());
	}

	IEnumerator AvatarUpdate()
	{
		EquipListResponsePacket EquipRes = null;
		// Fetches the equip list from the server first, then rebuilds the player's avatar from it
		// and the current bag contents.
		yield return CommonUtil.GetEquipList(
			list =>
			{
				EquipRes = list;
			});
		// PlayerController.inst is cast to FieldPlayerController, so this path needs the field
		// player.
		yield return AvatarUtil.SetAvatarTask((FieldPlayerController)PlayerController.inst, EquipRes, itemBagWindow.GetItemBagInfos());
	}

	IEnumerator EquipCheck(ItemElement ie)
	{
		// One flag per check: level, gender, job, and weapon or shield conflict. Any set flag
		// shows the combined warning.
		byte[] check = new byte[4];
		string title = StringTable.GetStringTable(StringTable.TableData.ID_COMMON_CHECK_EQUIP_TITLE); //装備確認
		string question = StringTable.GetStringTable(StringTable.TableData.ID_COMMON_CHECK_EQUIP_Q);
		string warnings = string.Empty;

		ChrStatResponsePacket st = null;

		// Fresh character stats come from the server, since the level and job are compared below.
		yield return NetManager.inst.ExchangePacket<ChrStatResponsePacket>((respons) =>
		{
			st = respons;
		}, new ChrStatRequestPacket());

		//装備ができないレベル
		if (ie.equipLv > st.inBaseLv)
		{
			// Warns when the item's equipLv exceeds the base level; equal levels pass.
			warnings = warnings + "\n[ff9900]" + StringTable.GetStringTable(StringTable.TableData.ID_COMMON_CHECK_NO_LV) + "\n";
			check[0] = 1;
		}
		//性別が違う
		if (ie.gender != 0 && ie.gender - 1 != PlayerController.inst.GetAvatar.sex_no)
		{
			// A gender of 0 means no restriction. Otherwise gender minus 1 must equal sex_no, so
			// gender 1 matches sex_no 0 and gender 2 matches sex_no 1.
			check[1] = 1;
			warnings = warnings + "[ff9900]\n" + StringTable.GetStringTable(StringTable.TableData.ID_COMMON_CHECK_EQUIP_GENDER) + "\n";
		}
		//ジョブが違う
		if (!ie.CheckEquipJobAllTree(st.inJobNo))
		{
			// The job check is done over the whole job tree for the server-reported job number.
			check[2] = 1;
			warnings = warnings + "\n[ff9900]" + StringTable.GetStringTable(StringTable.TableData.ID_COMMON_CHECK_EQUIP_JOB) + "\n";
		}

		//装備中の武器
		InventoryListResponsePacket.Bag? before_weapon = itemBagWindow.GetEquipWeaponInfo();
		// The worn weapon and shield elements stay null when nothing is worn in that site.
		ItemElement weaponElement = null;
		if (before_weapon.HasValue)
		{
			weaponElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(before_weapon.Value.itemNo);
		}

		//装備中の盾
		InventoryListResponsePacket.Bag? before_shield = itemBagWindow.GetEquipArmorInfo(EquipSite.Shield);
		ItemElement shieldElement = null;
		if (before_shield.HasValue)
		{
			shieldElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(before_shield.Value.itemNo);
		}

		//両手武器
		if (ie.itemsubKind == 52)
		{
			// For sub kind 52, a warning is raised when the weapon site is already occupied.
			if (itemBagWindow.IsEquipParts(EquipSite.Weapon))
			{
				check[3] = 1;
				warnings = warnings + "\n[ff9900]" + StringTable.GetStringTable(StringTable.TableData.ID_COMMON_CHECK_TWO_WEAPONS);
			}
		}
		else if (ie.itemKind == 6 || ie.itemKind == 7)
		{
			//同じ種類の武器を装備中
			if (weaponElement != null && weaponElement.itemKind == 2 && weaponElement.itemsubKind == ie.itemsubKind)
			{
				// For item kinds 6 and 7, a warning is raised when the worn weapon has itemKind 2
				// and the same sub kind, or when the worn shield has itemKind 3 and a different
				// sub kind. Both can add text.
				check[3] = 1;
				warnings = warnings + "\n[ff9900]" + StringTable.GetStringTable(StringTable.TableData.ID_COMMON_CHECK_SAME_WEAPON);
			}
			//違う種類の盾を装備中
			if (shieldElement != null && shieldElement.itemKind == 3 && shieldElement.itemsubKind != ie.itemsubKind)
			{
				check[3] = 1;
				warnings = warnings + "\n[ff9900]" + StringTable.GetStringTable(StringTable.TableData.ID_COMMON_CHECK_SAME_ARMOR);
			}
		}

		//これまでのチェックが何かに引っかかっていたら
		if (check[0] != 0 || check[1] != 0 || check[2] != 0 || check[3] != 0)
		{
			// Any flagged check shows the title, question and all gathered warnings in one window,
			// and the task waits for it.
			yield return GuildManager.CreateOkWindow2Task(title, question, warnings);
		}
		else if (ie.itemsubKind == 52 && before_shield.HasValue)
		{
			//両手武器の装備で盾が外れた
			string shieldOffMessage = StringTable.GetStringTable(StringTable.TableData.ID_COMMON_CHECK_EQUIP_NOT);
			// With no warnings, equipping sub kind 52 while a shield is worn shows a separate
			// notice instead.
			yield return GuildManager.CreateOkWindowTask(title, shieldOffMessage);
		}
	}

	//--------------------------------
	// 装備を外す
	//--------------------------------
	IEnumerator ItemRemoveTask()
	{
		EquipTakeOffResponsePacket.Result result;

		//一時的に保存
		EquipTakeOffResponsePacket EquipTakeOffResPacket = null;

		CommonUtilBase.CreateConnectDialog();

		//装備品
		var packet = new EquipTakeOffRequestPacket(bagInfo.itemUniqueNo);

		// Takes off the entry by its unique number.
		yield return NetManager.inst.ExchangePacket<EquipTakeOffResponsePacket>(dst =>
			{
				EquipTakeOffResPacket = dst;
			}, packet);

		result
			= (EquipTakeOffResponsePacket.Result)
			EquipTakeOffResPacket.inResult;

		// On success, the avatar and shortcut skills are refreshed before the connect dialog
		// closes. On failure, the dialog closes first, and an error window is shown and awaited.
		if (result == EquipTakeOffResponsePacket.Result.SUCCESS)
		{
			//外したアバターを更新
			yield return this.AvatarUpdate();
			
			//ショートカットの魔法を使う条件を満たしているかをチェック
			yield return ShortCutManager.m_inst.ShortcutSkillLearningCheck();

			CommonUtilBase.DeleteConnectDialog();
		}
		else
		{
			CommonUtilBase.DeleteConnectDialog();
			yield return GuildManager.CreateOkWindowTask(
				StringTable.GetStringTable(StringTable.TableData.ID_COMMON_MENU_UNEQUIP_TITLE),
				StringTable.GetStringTable(StringTable.TableData.ID_COMMON_MENU_UNEQUIP_ERROR));
		}

		// Both outcomes end by restoring the windows and reloading the list.
		CommonUtilBase.SetActiveRecursively(this.gameObject, true);
		itemBagWindow.gameObject.SetActive(true);
		this.ChangeWindowMode(this.windowMode);

		//再度取得しなおす
		this.setDescriptionCoroutine = StartCoroutine(itemBagWindow.Init());
	}

	//--------------------------------
	// アイテム使用
	// use_bag：使用するアイテム
	// num：使用回数
	//--------------------------------
	public IEnumerator ItemUseTask(
			InventoryListResponsePacket.Bag use_bag, int num = 1)
	{
		InventoryUseResponsePacket inventoryUseResPacket = null;
		// Receives the registered id for copy paper; it is only used when the used item is copy
		// paper.
		var collectBookPaperItemNo = 0;
		var useItemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(use_bag.itemNo);

		//コピー用紙のアイテム番号
		var paperItemNumber = 0;
		// The copy paper number comes from constant data and is 0 when the constant is missing.
		ConstElement data = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.COLLECT_BOOK_COPY_PAPER_ITEM_ID);
		if (data != null)
		{
			paperItemNumber = int.Parse(data.value[0]);
		}
		// Limit shown in the limit-over message; 10 when the constant yields no value.
		var itemUseLimit = GlobalResources.GLOBAL_RESOURCES.constData.GetIntValueTry(GameConstants.BUFFEX_ITEM_USE_LIMIT) ?? 10;

		var text = string.Empty;

		//コピー用紙の登録先を取得
		if (paperItemNumber == use_bag.itemNo)
		{
			// This id is kept when the server callback does not set one.
			collectBookPaperItemNo = 1010001;
			yield return CommonApi.CollectBookGetPaperRegisteredId((sRes, id) =>
			{
				collectBookPaperItemNo = id;
			}, use_bag.itemUniqueNo);
		}

		//ユーザーレイド開始アイテム
		if (useItemElement != null && useItemElement.isUserRaidStart)
		{
			// Reception info is saved before the use request for user raid start items.
			UserRaidUtil.SaveReceptionBackInfo();
		}

		CommonUtilBase.CreateConnectDialog();

		// Sends one request per count and stops at the first result that is not OK, so
		// inventoryUseResPacket holds the last response. Example: with num 3 and the second
		// request failing, two requests are sent and the second result is reported.
		for (var cnt = 0; cnt < num; cnt++)
		{
			yield return NetManager.inst.ExchangePacket<InventoryUseResponsePacket>((dst) =>
				{
					inventoryUseResPacket = dst;
				}, new InventoryUseRequestPacket(use_bag.itemUniqueNo));

			if (inventoryUseResPacket.inResult != InventoryUseResponsePacket.Result.OK)
			{
				break;
			}
		}

		CommonUtilBase.DeleteConnectDialog();

		// The message is chosen from the last response only; earlier successful uses in the same
		// run get no separate message.
		switch (inventoryUseResPacket.inResult)
		{
			case InventoryUseResponsePacket.Result.OK:
				text = string.Format(StringTable.GetStringTable(StringTable.TableData.ID_ITEM_USE_RESULT), useItemElement.jpName);
				break;
			case InventoryUseResponsePacket.Result.NG_NON:
				text = StringTable.GetStringTable(StringTable.TableData.ID_ITEM_USE_ERROR_NOT_HAVE);
				break;
			case InventoryUseResponsePacket.Result.NG_BUFFEX_LIMIT_SAME_COUNT:
				// The limit-over text is formatted with itemUseLimit.
				text = string.Format(StringTable.GetStringTable(StringTable.TableData.ID_ITEM_USE_LIMIT_OVER), itemUseLimit);
				break;
			case InventoryUseResponsePacket.Result.NG_RANDOMBOX_MYBE_CANNOT_STACK:
				// This text names the items listed in itemNoS.
				text = string.Format(StringTable.GetStringTable(StringTable.TableData.ID_ITEM_USE_GET_ITEM),
					Torrelix.DataUtil.ItemElementToNameString(inventoryUseResPacket.itemNoS));
				break;
			default:
				text = StringTable.GetStringTable(StringTable.TableData.ID_ITEM_USE_ERROR);
				break;
		}

		// NG_RANDOMBOX_MYBE_CANNOT_STACK (items handed out) counts as a successful use for quest progress and shortcut refresh, even though
		// it gets its own result text.
		if (inventoryUseResPacket.inResult == InventoryUseResponsePacket.Result.OK
			|| inventoryUseResPacket.inResult == InventoryUseResponsePacket.Result.NG_RANDOMBOX_MYBE_CANNOT_STACK)
		{
			//クエストの進行を更新
			SceneManager.questProgressManager.AddTargetItemInfo(use_bag.itemNo, -1);
			// Records -1 for this item number once per call of this task, then reserves a quest
			// progress check.
			SceneManager.questProgressManager.ReservationQuestProgressCheck(0f, QuestProgressManager.RESERVE_TYPE.DEFAULT);

			//スキルのショートカットを外す
			if (useItemElement.itemsubKind == 34)
			{
				// For sub kind 34, every shortcut slot holding SkillShortcutData is reset and the
				// item bag UI is torn down with AllDelete.
				var shortcutData = ShortCutManager.m_inst.myCharaShortcut.shortcutData;
				for (var i = 0; i < shortcutData.Length; i++)
				{
					if (shortcutData[i] is SkillShortcutData)
					{
						ShortCutManager.m_inst.ShortcutReset(i);
					}
				}
				ItemBagUIManager.m_inst.AllDelete();
			}

			//ショートカット情報が更新されているのでアップデート
			ShortCutManager.m_inst.ShortCutButtonUpdate();

			//コピー用紙は結果画面を表示
			if (useItemElement.itemNo == paperItemNumber)
			{
				// Copy paper shows its result screen for the registered id, then restores the
				// windows and ends early, skipping the result dialog below.
				yield return CollectBookMenuManager.UsePaperResultTask(collectBookPaperItemNo, this.gameObject);

				CommonUtilBase.SetActiveRecursively(this.gameObject, true);
				itemBagWindow.gameObject.SetActive(true);
				this.ChangeWindowMode(this.windowMode);
				this.setDescriptionCoroutine = StartCoroutine(itemBagWindow.Init());
				yield break;
			}
		}

		// Shared close handler for both result dialogs: show the windows, reapply the mode and
		// reload the list.
		Action<bool> onClosed = (res) =>
		{
			CommonUtilBase.SetActiveRecursively(this.gameObject, true);
			itemBagWindow.gameObject.SetActive(true);
			this.ChangeWindowMode(this.windowMode);
			this.setDescriptionCoroutine = StartCoroutine(itemBagWindow.Init());
		};

		// The handed-out items' text lists the received items and can be long, so it goes in a scrollable
		// dialog.
		if (inventoryUseResPacket.inResult == InventoryUseResponsePacket.Result.NG_RANDOMBOX_MYBE_CANNOT_STACK)
		{
			OkWindowExec.CreateLabelScrollMenu(onClosed, StringTable.GetStringTable(StringTable.TableData.ID_ITEM_USE_TITLE), text);
		}
		else
		{
			// All other results, failures included, use the plain OK dialog.
			OkWindowExec.Create(onClosed, StringTable.GetStringTable(StringTable.TableData.ID_ITEM_USE_TITLE), text);
		}
	}
}
