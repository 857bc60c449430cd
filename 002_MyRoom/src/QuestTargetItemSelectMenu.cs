/*
 * Drives a panel where the player picks which held copies of a quest's target items to hand in.
 * InitInfo builds one bar per target slot in a draggable grid. Clicking a bar goes through
 * SelectExec, which highlights that bar and fills the companion list menu created in Awake.
 * SelectUniqueID, SelectCount, SelectisGarage and SelectUpdate copy a pick onto the current bar
 * and refresh the screen. On OK, world or event-collection quests send the picks to the server and
 * open a finish screen; other quests keep the chosen unique IDs for the caller and hide the panel.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class QuestTargetItemSelectMenu
	: UiPanelControl
{
	[SerializeField] UILabel	m_titleLabel;
	[SerializeField] UILabel	m_infoLabel;
	[SerializeField] UILabel	m_cancelButtonLabel;
	[SerializeField] UIDraggablePanel	m_targetItemBarPanel;
	[SerializeField] UIGrid				m_targetItemBarGrid;
	[SerializeField] UIButton			m_okButtonObj;
	[SerializeField] UISlicedSprite		m_okButtonSprite;
	[SerializeField] UILabel			m_okButtonLabel;

	/// <summary>
	/// Set in Awake, so the instance property returns the most recently woken menu.
	/// </summary>
	static QuestTargetItemSelectMenu s_instance	= null;

	/// <summary>
	/// True while WindowOFF has hidden the panel; OnBackKey ignores the back key until WindowON
	/// clears it.
	/// </summary>
	bool	m_backEventSkip			= false;
	/// <summary>
	/// Set only by WindowClose on a non-world, non-event-collection quest. The object is hidden,
	/// not destroyed, so isEnd can still be read.
	/// </summary>
	bool	m_end					= false;
	List<QuestTargetItemSelectBar>	m_targetItemSelectBarList	= null;
	GameObject m_barPrefab	= null;
	QuestTargetItemListMenu	m_listMenu	= null;
	/// <summary>
	/// The bar last passed to SelectExec. The SelectUniqueID, SelectCount and SelectisGarage
	/// setters write to it, so one of those must not run before a bar has been selected.
	/// </summary>
	QuestTargetItemSelectBar	m_selectBar	= null;
	/// <summary>
	/// Set only when OK is pressed on a quest that is neither a world quest nor an event-collection
	/// quest.
	/// </summary>
	bool	m_decide	= false;
	QuestElement	m_questElement			= null;	// クエストデータ.
	QuestAcceptInfo?	m_acceptQuestInfo	= null;	// クエスト受注情報.
	/// <summary>
	/// Indexed by target slot 0 to 2. A slot that got no bar keeps 0.
	/// </summary>
	long[]	m_finishItemSelect	= new long[3];
	UIFocusableComponent	m_FocusCom			= null;

	/// <summary>
	/// Passed with this gameObject to every bar in CreateBar. It must match the name of the
	/// SelectExec method below.
	/// </summary>
	readonly string	SELECT_METHOD_NAME	= "SelectExec";
	readonly Color32	ON_BUTTON_COLOR		= new Color32( 255, 255, 255, 255 );
	readonly Color32	OFF_BUTTON_COLOR	= new Color32( 121, 121, 121, 255 );


	public static QuestTargetItemSelectMenu instance
	{
		get	{ return s_instance; }
	}
	public bool isEnd
	{
		get	{ return m_end; }
	}
	public bool isDecide
	{
		get	{ return m_decide; }
	}
	public long[] FinishItemSelectUniqueID
	{
		get	{ return m_finishItemSelect; }
	}


	/// <summary>
	/// 破棄.
	/// </summary>
	void OnDestroy()
	{
		// The list menu is created in Awake as a separate UI object under the UI root, not as a
		// child. Destroying it here keeps it from outliving this menu.
		Destroy( m_listMenu.gameObject );
	}

	protected override void Awake()
	{
		base.Awake();
		s_instance	= this;

		GameObject	obj	= CommonApiBase.CreateUi( GameConstants.UI_ROOT_PATH,
			"UIMenuQuestTargetItemSelect" );
		m_listMenu			= obj.GetComponent<QuestTargetItemListMenu>();
		m_titleLabel.text	= StringTable.GetStringTable( StringTable.TableData.Quest3001 );// アイテムの選択
		m_infoLabel.text	= StringTable.GetStringTable( StringTable.TableData.Quest3002 );// 2アイテムを選択してください
		m_okButtonLabel.text	= StringTable.GetStringTable( StringTable.TableData.OK );// OK
		m_cancelButtonLabel.text	= StringTable.GetStringTable( StringTable.TableData.BACK );// 戻る

		// If this resource fails to load, m_barPrefab stays null, CreateBar returns at once, and
		// no bars are built.
		m_barPrefab	= (GameObject)Resources.Load( "UI/UIMenuQuestTargetItemSelectBar" );
		m_targetItemSelectBarList	= new List<QuestTargetItemSelectBar>();

		// This must follow the creation of the bar list, because GetFocusObjList iterates it. At
		// this point there are no bars, so focus covers only the two buttons and the list menu
		// until InitInfo calls SetParts.
		SetFocus();
	}


	/// <summary>
	/// 開始.
	/// </summary>
	public void InitStart( QuestElement _questElement,
		InventoryListResponsePacket.Bag[] _bag, EquipListResponsePacket _eqinfo )
	{
		// This overload passes no garage and no accept info. Stored items are never searched, and
		// m_acceptQuestInfo stays null.
		StartCoroutine( InitInfo( _questElement, _bag, null, _eqinfo, null ) );
	}
	public void InitStart( QuestElement _questElement,
		InventoryListResponsePacket.Bag[] _bag, InventoryListResponsePacket.Bag[] _garage,
		EquipListResponsePacket _eqinfo, QuestAcceptInfo? _acceptQuestInfo )
	{
		StartCoroutine( InitInfo( _questElement, _bag, _garage, _eqinfo, _acceptQuestInfo ) );
	}


	/// <summary>
	/// Builds one selection bar per target item of the quest. _garage may be null, which skips
	/// every stored-item search. Both m_questElement and m_acceptQuestInfo are assigned only after the
	/// bars are built and a frame has passed, so ChangeOKButton and SelectExec must not run before
	/// this finishes.
	/// </summary>
	IEnumerator InitInfo(
		QuestElement _questElement,
		InventoryListResponsePacket.Bag[] _bag,
		InventoryListResponsePacket.Bag[] _garage,
		EquipListResponsePacket _eqinfo,
		QuestAcceptInfo? _acceptQuestInfo
	) {
		// 通信中.
		CommonUtilBase.CreateConnectDialog();

		// One bar per item the quest asks for (its target slots 1 to 3 in order); each lists the
		// held copies of that item, carried and stored, that can be handed in. Locked or equipped
		// copies are left out.
		QuestTargetInfo[]	targets	= { _questElement.targetItem1, _questElement.targetItem2, _questElement.targetItem3 };
		for ( int i = 0; i < targets.Length; i ++ ) {
			QuestTargetInfo	target	= targets[i];
			// A slot with no target, an id of 0 or below, or an id unknown to itemData gets no
			// bar. For example, if only slots 1 and 3 are set, the bars get TargetIndex 0 and 2.
			if ( target == null || target.id <= 0 )
				continue;
			ItemElement	itemElement	= GlobalResources.GLOBAL_RESOURCES.itemData.find( target.id );
			if ( itemElement == null )
				continue;

			var		bagItems	= new List<InventoryListResponsePacket.Bag>();
			if ( _bag != null ) {
				bagItems.AddRange( _bag.Where( v => v.itemNo == target.id && QuestUtil.isFinishItemEnable( v, _eqinfo ) ) );
			}
			var		garageItems	= new List<InventoryListResponsePacket.Bag>();
			if ( _garage != null ) {
				garageItems.AddRange( _garage.Where( v => v.itemNo == target.id && ! v.locked ) );
			}

			// OnClickTask uses TargetIndex to map each bar back to its slot. ItemList is cleared
			// first, so a repeated InitInfo on the same QuestElement leaves exactly one entry.
			target.TargetIndex	= i;
			target.ItemList.Clear();
			QuestUtilInfo.FinishItemMultiSlotInfo	finishItemInfo
				= new QuestUtilInfo.FinishItemMultiSlotInfo( target, itemElement, bagItems, garageItems );
			target.ItemList.Add( finishItemInfo );

			// 表示選択バー生成.
			CreateBar( i, finishItemInfo, target, _questElement );
		}

		// ListPanelのリセット.
		m_targetItemBarPanel.ResetPosition();
		m_targetItemBarGrid.Reposition();
		yield return null;

		// 渡されたデータの初期化.
		m_questElement			= _questElement;
		m_acceptQuestInfo		= _acceptQuestInfo;

		// 通信中ダイアログ削除.
		CommonUtilBase.DeleteConnectDialog();

		// 初期化する.
		ChangeOKButton();

		// Focus is rebuilt now that the bars exist, so they join the focus order ahead of the
		// buttons.
		m_FocusCom.SetParts( GetFocusObjList(), true );
	}


	/// <summary>
	/// アイテムの情報を生成して返します.
	/// </summary>
	IEnumerator CreateItemInfo(
		Action<ItemInfo, CommonUtilBase.WeaponUniqueInfos, CommonUtilBase.ClothUniqueInfos, ItemDescription.ItemDescInfo>
		_dst, InventoryListResponsePacket.Bag _bagItem, QuestUtilInfo.FinishItemMultiSlotInfo _finishItemInfo )
	{
		// These locals are filled by the request callbacks. _dst is invoked once, after the item
		// request (if any) and the description request have both completed.
		ItemInfo					_itemInfo			= null;			// 返却用.
		CommonUtilBase.ClothUniqueInfos	_clothUniqueInfo	= default;		// 返却用.
		CommonUtilBase.WeaponUniqueInfos	_weaponUniqueInfo	= default;		// 返却用.
		ItemDescription.ItemDescInfo	_descInfo			= default;		// 返却用.

		// 引数をくっつける.
		_itemInfo	= new ItemInfo( _bagItem.itemUniqueNo, _bagItem.itemNo, _bagItem.itemCount, _bagItem.locked );

		// 剣か衣装か.
		if ( _finishItemInfo != null ) {
			// When _finishItemInfo is null, the kind and element type stay unset, no item request
			// is sent, and only the description is fetched. An item that is neither weapon nor
			// armor also skips the request, so its unique infos stay default.
			_itemInfo.m_itemKind	= _finishItemInfo.ItemKind;

			if ( _finishItemInfo.isWeapon ) {
				yield return NetManager.inst.ExchangePacket<ItemInfoWeaponResponsePacket>(
					_response => {
						_itemInfo.weoinResPacket	= _response;

						CommonUtil.GetWeaponUniqueInfo( _bagItem, _response, _uniqueInfo => {
							_weaponUniqueInfo		= _uniqueInfo;
							_itemInfo.m_elementType	= _weaponUniqueInfo.elementType;
						}, true );
					},
					new ItemInfoRequestPacket( _bagItem.itemUniqueNo )
				);
			} else if ( _finishItemInfo.isArmor ) {
				yield return NetManager.inst.ExchangePacket<ItemInfoClothingResponsePacket>(
					_response => {
						_itemInfo.clothResPacket	= _response;

						CommonUtil.GetClothUniqueInfo( _bagItem, _response, _uniqueInfo => {
							_clothUniqueInfo		= _uniqueInfo;
							_itemInfo.m_elementType	= _clothUniqueInfo.elementType;
						}, true );
					},
					new ItemInfoRequestPacket( _bagItem.itemUniqueNo )
				);
			}
		}

		// 説明文を取得します.
		yield return ItemDescription.SetDescription( _bagItem, 0, _info => _descInfo = _info, false, false, false );

		// 戻します.
		_dst.Invoke( _itemInfo, _weaponUniqueInfo, _clothUniqueInfo, _descInfo );
	}


	/// <summary>
	/// バーの生成.
	/// </summary>
	void CreateBar( int _idx, QuestUtilInfo.FinishItemMultiSlotInfo _finishItemInfo,
		QuestTargetInfo _targetItem, QuestElement _questElement )
	{
		if ( m_barPrefab == null )
			return;

		// Each bar is parented under the grid so Reposition lays it out. Adding
		// UIDragPanelContents lets a drag that starts on a bar scroll m_targetItemBarPanel.
		GameObject	obj	= CommonApiBase.CreatePreUI( m_barPrefab, m_targetItemBarGrid.transform );
		if ( obj == null )
			return;

		// ドラッグ対応.
		UIDragPanelContents		cons	= obj.AddComponent<UIDragPanelContents>();
		cons.draggablePanel	= m_targetItemBarPanel;

		QuestTargetItemSelectBar	info	= obj.GetComponent<QuestTargetItemSelectBar>();
		// The bar is given this gameObject, the method name and its slot index, so it can call
		// back into SelectExec with itself.
		info.InfoUpdate( this.gameObject, SELECT_METHOD_NAME, _idx,
			_finishItemInfo == null ? null : _finishItemInfo, _targetItem, _questElement ); // "SelectExec" は今は文字列で指定.

		m_targetItemSelectBarList.Add( info );
	}


	#region    // 保持処理

	/// <summary>
	/// 受け渡し情報.
	/// </summary>
	public void SelectUniqueID( long _uniqueID )
	{
		m_selectBar.SelectUniqueID	= _uniqueID;
	}
	public void SelectCount( int _count )
	{
		m_selectBar.SelectCount	= _count;
	}
	public void SelectisGarage( bool _b )
	{
		m_selectBar.isGarage	= _b;
	}

	#endregion // 保持処理


	/// <summary>
	/// 画面を更新.
	/// </summary>
	public void SelectUpdate()
	{
		// The panel is shown again, and SelectExec is rerun on the same bar. That call
		// reinitialises the list menu for that bar before the OK state is recomputed.
		WindowON();

		// バーの更新.
		m_selectBar.SelectUpdate();

		// デフォルトもアイテム選択しているかをチェックする.
		SelectExec( m_selectBar );

		// OKボタンの変更.
		ChangeOKButton();

		m_FocusCom.SetParts( GetFocusObjList(), true );
	}


	#region    // container付き Window.
	/// <summary>
	/// メニューを消す.
	/// </summary>
	public void WindowOFF()
	{
		m_backEventSkip	= true;

		CommonUtilBase.SetChildActiveRecursively( this.gameObject, false );
		m_listMenu.WindowOFF();
	}

	/// <summary>
	/// メニューを出す.
	/// </summary>
	public void WindowON()
	{
		m_backEventSkip	= false;

		CommonUtilBase.SetChildActiveRecursively( this.gameObject, true );
		m_listMenu.WindowON();
	}
	#endregion // container付き Window.


	/// <summary>
	/// OKボタンの状態を更新します.
	/// </summary>
	void ChangeOKButton()
	{
		// まずは一度判定する.
		bool	i	= true;
		// This reads m_questElement, so it depends on InitInfo having finished. For example, bars
		// holding IDs 5, 0 and 7 disable OK on a normal quest, because every bar needs a pick, but
		// enable it on a world quest, where one pick is enough.
		foreach ( var v in m_targetItemSelectBarList ) {
			// ユニークIDを持ってなかったら選択されていないので発行できないようにする.
			if ( v.SelectUniqueID <= 0 ) {
				i	= false;
				break;
			}
		}

		if ( m_questElement.isWorldQuest || m_questElement.isEventColQuest ) {
			i	= false;

			// ひとつでもユニークIDを持っていたら発行できるようにする.
			foreach ( var v in m_targetItemSelectBarList ) {
				if ( v.SelectUniqueID > 0 ) {
					i	= true;
					break;
				}
			}
		}

		if ( i ) {
			m_okButtonObj.GetComponent<Collider>().enabled	= true;
			m_okButtonSprite.color	= ON_BUTTON_COLOR;
			m_okButtonLabel.color	= ON_BUTTON_COLOR;
		} else {
			m_okButtonObj.GetComponent<Collider>().enabled	= false;
			m_okButtonSprite.color	= OFF_BUTTON_COLOR;
			m_okButtonLabel.color	= OFF_BUTTON_COLOR;
		}

		// Whichever state was chosen, the button's defaultColor is left at the ON colour.
		m_okButtonObj.defaultColor	= ON_BUTTON_COLOR;
	}


	#region ------------------------ button ------------------------
	/// <summary>
	/// メニューを閉じる
	/// </summary>
	void WindowClose()
	{
		// On a world or event-collection quest, closing destroys this menu and re-shows the detail
		// and list menus. Otherwise the panel is only hidden, and isEnd, isDecide and
		// FinishItemSelectUniqueID stay readable.
		if ( m_questElement.isWorldQuest || m_questElement.isEventColQuest ) {
			// 選択中に戻ると.
			Destroy( this.gameObject );
			QuestDetailMenu.instance.WindowON();
			QuestListMenu.instance.WindowON();
		} else {
			m_end	= true;

			WindowOFF();
		}
	}
	/// <summary>
	/// メニューを閉じる2
	/// </summary>
	void WindowAllClose()
	{
		// Hides the detail menu, reactivates the category and list menus, restarts the category
		// menu and repositions the list, then destroys this menu.
		CommonUtilBase.SetChildActiveRecursively( QuestDetailMenu.instance.gameObject, false );
		QuestOrderCategoryMenu.instance.gameObject.SetActive( true );
		QuestListMenu.instance.gameObject.SetActive( true );
		QuestOrderCategoryMenu.instance.InitStartAfterFinish();
		QuestListMenu.instance.MoveOrderCategoryPos();

		Destroy( this.gameObject );
	}


	/// <summary>
	/// 選択されている[選択]を実行します.
	/// </summary>
	void SelectExec( QuestTargetItemSelectBar _selectBar )
	{
		m_selectBar	= _selectBar;

		// 他を全部OFFにして選択を解除.
		foreach ( var v in m_targetItemSelectBarList ) {
			// Only the bar that matches _selectBar is switched on; every other bar is deselected.
			v.SelectExec( ( _selectBar == v ) );
		}

		// リストが生成され終わったらまた戻します.
		m_listMenu.InitInfo( _selectBar, m_questElement, m_acceptQuestInfo );

		m_FocusCom.SetParts( GetFocusObjList(), true );
	}

	public override void OnChildClick( GameObject component )
	{
		// Run as a coroutine because the OK path waits on server requests and on the finish
		// screen.
		StartCoroutine( OnClickTask( component ) );
	}

	IEnumerator OnClickTask( GameObject component )
	{
		if ( component.name == "ButtonCancel" ) {
			WindowClose();

		} else if ( component.name == "ButtonOk" ) {
			if ( m_questElement.isWorldQuest || m_questElement.isEventColQuest ) {
				// 決定中は操作させない.
				WindowOFF();

				// 通信中.
				CommonUtilBase.CreateConnectDialog();

				QuestUtilInfo.WorldItemSendInfo[]	_send;

				// クエスト完了引数.
				_send	= new QuestUtilInfo.WorldItemSendInfo[ 3 ];
				for ( int i = 0; i < _send.Length; i ++ ) {
					_send[i]	= new QuestUtilInfo.WorldItemSendInfo();
					foreach ( var v in m_targetItemSelectBarList ) {
						if( v.TargetIndex != i )	continue;
						_send[i].uniqueID	= v.SelectUniqueID;
						_send[i].itemCount	= v.SelectCount;
						_send[i].isGarage	= v.isGarage;
					}
				}

				// クエスト完了.
				ServerApiResult	_result				= ServerApiResult.GAMEAPIRESULT_OK;
				yield return CommonApi.QuestWorldItemSendStart( _response => _result = _response.result, m_questElement.quest_id, _send );

				// 通信中ダイアログ削除.
				CommonUtilBase.DeleteConnectDialog();

				// On failure an error dialog is shown, and dismissing it runs WindowAllClose.
				// Without the dialog, the panel would stay hidden by WindowOFF.
				if ( _result != ServerApiResult.GAMEAPIRESULT_OK ) {
					OkWindowExec.Create( ( _ret ) => {
						WindowAllClose();
					}, StringTable.GetStringTable( StringTable.TableData.CM0001 ),
					StringTable.GetStringTable( StringTable.TableData.Error30010004 ) );

				} else {
					List<long>		itemsuniqueIDList	= new List<long>();
					// Only entries with a positive unique ID are passed to the shortcut update,
					// and the call is skipped when there are none.
					foreach ( var _info in _send ) {
						if ( _info.uniqueID > 0 )
							itemsuniqueIDList.Add( _info.uniqueID );
					}

					// ショートカット.
					if ( itemsuniqueIDList.Count > 0 )
						yield return ShortCutManager.m_inst.ItemShortCutUpdate( itemsuniqueIDList.ToArray() );

					// 渡す情報.
					GameObject obj	= CommonApiBase.CreateUi( GameConstants.UI_ROOT_PATH, "UIMenuQuestWorldItemSendFinish" );
					QuestWorldItemSendFinishMenu	menu	= obj.GetComponent<QuestWorldItemSendFinishMenu>();
					menu.InitInfo( m_questElement, _send );

					// Only when this quest is the one the progress manager is tracking are the
					// inventory, equip list and achievement clears fetched again and handed to
					// SetQuestData.
					if ( SceneManager.questProgressManager.progressQuestId == m_questElement.quest_id ) {
						// データの再取得.
						InventoryListResponsePacket.Bag[]	bags	= default;
						yield return CommonApi.GetInventoryItemListStart( _response => bags = _response.inBag );

						EquipListResponsePacket		equip	= null;
						yield return NetManager.inst
							.ExchangePacket<EquipListResponsePacket>( _response => equip = _response, new EquipListRequestPacket() );

						int[]	achieve		= null;
						yield return CommonApi.AchieveGetClearListStart( dst => achieve = dst );

						SceneManager.questProgressManager.SetQuestData( m_questElement, m_acceptQuestInfo, bags, equip, achieve );
					}

					// 完了画面が閉じられるまで待つ.
					while ( obj != null )
						yield return null;

					// 終了.
					WindowAllClose();
				}

			} else {
				m_decide		= true;

				// 選択を保持する.
				for ( int i = 0; i < m_finishItemSelect.Length; i ++ ) {
					foreach ( var v in m_targetItemSelectBarList ) {
						if( v.TargetIndex == i ) {
							m_finishItemSelect[i]	= v.SelectUniqueID;
						}
					}
				}

				WindowClose();
			}
		}

		yield return null;
	}


	#endregion ------------------------ button ------------------------


	/// <summary>
	/// Backキー処理.
	/// </summary>
	public override void OnBackKey()
	{
		// Back key presses are ignored while the panel is hidden.
		if ( m_backEventSkip )	return;

		WindowClose();
	}


	#region 常設

	/// <summary>
	///	方向ボタンでもフォーカスしていけるように.
	/// </summary>
	void SetFocus()
	{
		m_FocusCom	= UIFocusableComponent.CreateAndSetFocus( GetFocusObjList().ToArray(),
			UIFocusableComponent.OperationMode.VERTICAL, this.gameObject );
	}

	List<GameObject> GetFocusObjList()
	{
		List<GameObject>	ret		= new List<GameObject>();

		// 個別のバー.
		foreach ( var v in m_targetItemSelectBarList ) {
			ret.Add( v.gameObject );
		}

		// The OK and Cancel targets are the parents of their labels. They come after the bars and
		// before the list menu's parts, which are included only when the list menu exists.
		ret.Add( m_okButtonLabel.transform.parent.gameObject );
		ret.Add( m_cancelButtonLabel.transform.parent.gameObject );

		// 右.
		if ( m_listMenu != null )	ret.AddRange( m_listMenu.GetFocusObjList() );


		return ret;
	}
	#endregion 常設
}
