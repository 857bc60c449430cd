/*
 * Lists what a gasha draw gained in a scrolling list of lineup bars: one bar per gained item, then
 * one per gained pet. Create instantiates the window, stores the manager and calls CreateBar.
 * CreateBar builds the bars, highlights the first one and rebuilds keyboard focus. Awake sets the
 * labels and registers the bar click handler. Clicking a bar moves the highlight there and asks
 * the manager for that item's status window. OK or the back key destroys the window.
 */
using System.Collections.Generic;

using UnityEngine;

public class CopperCoinGashaResultWindow : UiPanelControl
{
	//-------------------------------------
	//!< 定数-プロパティ
	//-------------------------------------
	private static readonly string RESOURCE_PATH = Module.gxn<string>(2186702101u);

	//-------------------------------------
	//!< 変数-プロパティ
	//-------------------------------------
	[SerializeField]
	UILabel m_title_label;

	[SerializeField]
	UILabel	m_message_label;

	[SerializeField]
	UILabel	m_ok_button_label;

	[SerializeField]
	ScrollBarPanel_lambda m_scroll_bar_panel;

	[SerializeField]
	UIPanel m_scroll_panel;

	/// <summary>
	/// Assigned only by Create; ClickBar needs it to open status windows.
	/// </summary>
	CopperCoinGashaManager m_gasha_manager;

	/// <summary>
	/// Filled by the list callback in CreateScrollbar; CreateBar and SetFocus read it right after
	/// CreateScrollbar returns, so they rely on that callback having run by then.
	/// </summary>
	List<CopperCoinGashaLineupBar> m_bar_list;

	CopperCoinGashaLineupBar m_select_bar;

	/// <summary>
	/// Rebuilt on every SetFocus call, and the previous one is destroyed first.
	/// </summary>
	UIFocusableComponent m_focus;

	//-------------------------------------
	//!< メソッド-プロパティ
	//-------------------------------------
	public CopperCoinGashaResultWindow()
	{
	}

	public static CopperCoinGashaResultWindow Create( GameGachaDoResponse res , CopperCoinGashaManager gasha_manager )
	{
		CopperCoinGashaResultWindow window = CommonApiBase.CreateUi( Module.gxl<string>( 3341118687u ) , RESOURCE_PATH ).GetComponent<CopperCoinGashaResultWindow>();
		window.m_gasha_manager = gasha_manager;

		window.CreateBar( res );

		return window;
	}

	protected override void Awake()
	{
		base.Awake();

		//!< ラベル反映
		m_title_label.text = StringTable.GetStringTable( StringTable.TableData.ID4032_ );
		m_message_label.text = StringTable.GetStringTable( StringTable.TableData.ID4033_ );
		m_ok_button_label.text = StringTable.GetStringTable( StringTable.TableData.ID10_ );

		//!< クリックイベントコンポーネント取得
		m_ok_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;

		//!< バークリックイベント
		m_scroll_bar_panel.BarClickFunc = ( GameObject bar ) =>
		{
			//!< クリックした時の処理を記載
			ClickBar( bar.GetComponent<CopperCoinGashaLineupBar>() );
		};
	}

	public void CreateBar( GameGachaDoResponse res )
	{
		CreateScrollbar( res );

		//!< 最新のものを選択状態にする
		foreach( var bar in m_bar_list )
		{
			// Picks the first non-null bar and stops: the first gained item, or the first pet when
			// no items were gained. With an empty list the selection stays null.
			if( bar == null )continue;

			m_select_bar = bar;
			m_select_bar.ChangeColor( true );

			break;
		}

		SetFocus();

	}

	private void ClickBar( CopperCoinGashaLineupBar bar )
	{
		// The old bar loses its highlight only when a different bar is clicked; clicking the
		// selected bar again just reapplies the highlight and reopens the status window.
		if( m_select_bar != bar )
		{
			//!< 色をもとにする
			m_select_bar.ChangeColor( false );
		}

		m_select_bar = bar;

		//!< 色を変更
		m_select_bar.ChangeColor( true );

		//!< ステータスウィンドウ生成
		m_gasha_manager.ShowStatusWindow( this.gameObject , bar.element.itemNo );
	}

	public override void OnChildClick( GameObject component )
	{
		// Only the child whose name matches this key closes the window; clicks from any other
		// child are ignored.
		if( component.name == Module.gxm<string>( 3803067795u ) )
		{
			Destroy( this.gameObject );
		}
	}

	public override void OnBackKey()
	{
		//!< OKが押されたのと同じ処理にする
		Destroy( this.gameObject );
	}

	//==============================================
	//!< フォーカス
	//==============================================

	//-----------------------
	//!< Private
	//-----------------------
	private void SetFocus()
	{
		List<GameObject> object_list = new List<GameObject>();

		foreach( var bar in m_bar_list )
		{
			object_list.Add( bar.gameObject );
		}
		// The OK button comes after every bar, so vertical navigation runs through the results top
		// to bottom and then reaches OK.
		object_list.Add( m_ok_button_label.transform.parent.gameObject );

		// Destroying the old focus component keeps repeated CreateBar calls from stacking focus
		// handlers on the same window.
		if( m_focus != null )
		{
			Destroy( m_focus.gameObject );
		}
		m_focus = UIFocusableComponent.CreateAndSetFocus( object_list.ToArray(), UIFocusableComponent.OperationMode.VERTICAL, this.gameObject );
		// Cancel moves focus to OK instead of closing; pressing OK then closes the window.
		m_focus.onCancelKeyAction = () =>
		{
			m_focus.SelectObject( m_ok_button_label.transform.parent.gameObject, false );
		};

		//!< デフォルトをOKボタンにしておく
		m_focus.SelectObject( m_ok_button_label.transform.parent.gameObject, false );
	}

	//==============================================
	//!< Private
	//==============================================
	#region Private

	/*----------------------------
	 *  スクロールバー生成
	 *---------------------------*/
	void CreateScrollbar( GameGachaDoResponse res )
	{
		//!< スクロールパネル領域再設定
		m_scroll_panel.clipRange = new Vector4( 0 , 0 , 450 , 450 );

		//!< スクロールバー生成
		m_scroll_bar_panel.CreateAndSetBar<CopperCoinGashaLineupBar>( ( CopperCoinGashaLineupBar bar, int idx ) =>
			{
			}, ( list ) =>
			{
				// The bar count requested below is items plus pets, so with 3 items and 2 pets the
				// bars are indices 0–2 for items and 3–4 for pets.
				m_bar_list = list;

				// Maps each bar kind to the initializer that fills a bar for that kind of element.
				CompactDictionary<CopperCoinGashaWindow.LineupBarKind, CopperCoinGashaLineupBarInitializer> initializer_list
					= new CompactDictionary<CopperCoinGashaWindow.LineupBarKind, CopperCoinGashaLineupBarInitializer>();
				initializer_list.Add( CopperCoinGashaWindow.LineupBarKind.USE_ITEM, new CopperCoinGashaUseItemBarInitializer() );
				initializer_list.Add( CopperCoinGashaWindow.LineupBarKind.PET, new CopperCoinGashaPetBarInitializer() );
				initializer_list.Add( CopperCoinGashaWindow.LineupBarKind.WAPON_ARMOR, new CopperCoinGashaWeaponArmorBarInitializer() );
				initializer_list.Add( CopperCoinGashaWindow.LineupBarKind.AVATER, new CopperCoinGashaAvatarBarInitializer() );

				int bar_index = 0;

				//!< 引き当て物をセットする
				for( int i = 0; i < res.gain_item_infoS.Length; i++ )
				{
					ItemElement element = GlobalResources.GLOBAL_RESOURCES.itemData.find( res.gain_item_infoS[i].item_no );

					CopperCoinGashaLineupBarInitializer initializer = null;

					// Weapon or armor is checked first, then avatar gear; everything else uses the
					// item initializer. The pet initializer is used only in the pet loop below.
					if( element.isWeapon || element.isArmor )
					{
						initializer = initializer_list[CopperCoinGashaWindow.LineupBarKind.WAPON_ARMOR];
					}
					else if( element.isAvatarWeapon || element.isAvatarArmor )
					{
						initializer = initializer_list[CopperCoinGashaWindow.LineupBarKind.AVATER];
					}
					else
					{
						initializer = initializer_list[CopperCoinGashaWindow.LineupBarKind.USE_ITEM];
					}

					initializer.InitializeBar( m_bar_list[bar_index], element );

					//!< NEWアイテムとして表示しない
					m_bar_list[bar_index].is_new = false;

					bar_index++;
				}
				//!< 引き当て物をセットする
				for( int i = 0; i < res.gain_pet_infoS.Length; i++ )
				{
					// Pets are looked up in the item data by their symbol item number, so the bar
					// shows that symbol item.
					ItemElement element = GlobalResources.GLOBAL_RESOURCES.itemData.find( res.gain_pet_infoS[i].pet_symbol_item_no );

					CopperCoinGashaLineupBarInitializer initializer = initializer_list[CopperCoinGashaWindow.LineupBarKind.PET];

					initializer.InitializeBar( m_bar_list[bar_index], element );

					//!< NEWアイテムとして表示しない
					m_bar_list[bar_index].is_new = false;

					// bar_index carries on from the item loop, so pet bars start right after the
					// last item bar.
					bar_index++;
				}
			}
			, res.gain_item_infoS.Length + res.gain_pet_infoS.Length
			, CopperCoinGashaLineupBar.BAR_RES_PATH );
	}

		#endregion
}
