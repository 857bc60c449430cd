/*
 * Lets the player pick several friends as mail recipients, with a paged friend list on the left
 * and the chosen ones on the right. CreateInFriends builds the panel, stores the callback and
 * fills it through SetPlayerInfos. Awake must run first, because it creates the ListSelecter that
 * holds both the full list and the selection. Each click changes the selection, redraws both lists
 * and rebuilds focus; OK hands the selection to the callback, while cancel or back hands it null.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class MailMultiAddressSelectWindow : UiPanelControl 
{
	public static readonly string kRecourcePath = "UI/MailMultiAddressSelectPanel";

	[SerializeField] private UILabel m_left_title_label ;
	[SerializeField] private UILabel m_cancel_button_label;
	[SerializeField] private UILabel m_right_title_label ;
	[SerializeField] private UILabel m_message_label ;
	[SerializeField] private UILabel m_ok_button_label;
	/// <summary>
	/// Page size: the number of bars on one left-list page, used for the page count and for start
	/// offsets.
	/// </summary>
	[SerializeField] private int m_max_bar_amount = 10;
	[SerializeField] private BarPageControl m_bar_page_control;

	[SerializeField] private ScrollBarPanel_lambda m_left_list;
	[SerializeField] private ScrollBarPanel_lambda m_right_list;

	private ListSelecter<MailMultiAddressSelectBar.BarMetaData> m_list_selecter;

	private UIFocusableComponent m_focus;

	private System.Action<MailMultiAddressSelectBar.BarMetaData[]> m_call_back;
	private NoneBar m_right_noneBar;
	private NoneBar m_left_noneBar ;

	/// <summary>
	/// The window may be returned before any friends arrive; its lists fill when ListingFriend
	/// invokes the lambda.
	/// </summary>
	public static MailMultiAddressSelectWindow CreateInFriends( System.Action<MailMultiAddressSelectBar.BarMetaData[]> dst )
	{
		var window = CommonApiBase.CreateUi( GameConstants.UI_ROOT_PATH , kRecourcePath ).GetComponent<MailMultiAddressSelectWindow>();

		window.call_back = dst;

		CommonApi.ListingFriend( a=>
			{
				var b = new MailMultiAddressSelectBar.BarMetaData[ a.Length ];

				for( int i = b.Length - 1 ; i >= 0 ; i-- )
				{
					b[i] = new MailMultiAddressSelectBar.BarMetaData()
					{ 
						id = a[i].inCharaNo 
						, name = a[i].inCharaName
						, level = a[i].inLevel
						, job_name = GlobalResources.GLOBAL_RESOURCES.jobData.GetShortName( a[i].inJobNo )
					};
				}

				window.SetPlayerInfos( b );

				CommonUtilBase.DeleteConnectDialog();
			} 
			, true
		);

		return window ; 
	}

	public System.Action<MailMultiAddressSelectBar.BarMetaData[]> call_back
	{
		set{ m_call_back = value; }
	}

	public string  left_title_label_text
	{
		set{ m_left_title_label.text = value ; }
	}

	public string right_title_label_text
	{
		set{ m_right_title_label.text = value ; }
	}

	public string message_label_text
	{
		set{ m_message_label.text = value ; }
	}

	public int max_select_amount
	{
		// Writes through to the selecter created in Awake, so it can be set only after Awake has
		// run.
		set{ m_list_selecter.max_select_amount = value; }
	}

	protected override void Awake()
	{
		base.Awake();
		m_list_selecter = new ListSelecter<MailMultiAddressSelectBar.BarMetaData>();
		m_list_selecter.max_select_amount = 10;

		UIGrid last_grid = m_right_list.BarRoot ;

		// Each placeholder is sized to one grid cell. The right one starts visible because nothing
		// is selected yet; the left one stays hidden until a page turns out empty.
		m_right_noneBar = NoneBar.Create( m_right_list.BarRoot.transform , last_grid.cellWidth , last_grid.cellHeight , StringTable.GetStringTable( StringTable.TableData.MAIL_MULTI_SELECT_EMPTY_RIGHT ) );
		last_grid = m_left_list.BarRoot ;
		m_left_noneBar   = NoneBar.Create( m_left_list.BarRoot.transform  , last_grid.cellWidth , last_grid.cellHeight , StringTable.GetStringTable( StringTable.TableData.NODATA ) );
		m_left_noneBar.gameObject.SetActive( false );

		m_left_title_label.text   = StringTable.GetStringTable( StringTable.TableData.MAIL_MULTI_SELECT_LEFT_TITLE  );
		m_cancel_button_label.text= StringTable.GetStringTable( StringTable.TableData.CANCEL );
		m_right_title_label.text  = StringTable.GetStringTable( StringTable.TableData.MAIL_MULTI_SELECT_RIGHT_TITLE );
		m_message_label.text      = string.Format( StringTable.GetStringTable( StringTable.TableData.MAIL_MULTI_SELECT_MESSAGE ) , m_list_selecter.max_select_amount );
		m_ok_button_label.text    = StringTable.GetStringTable( StringTable.TableData.OK );

		m_bar_page_control.UpdateFunc = ( page ) =>
		{
			// Pages are 1-based here, so with 10 per page, page 3 starts at index 20.
			CreateFriendListBar( ( ( page -1 ) * m_max_bar_amount ) );
		};

		// Hooks the OK and cancel buttons (the labels' parents) to this panel, whose OnChildClick
		// tells them apart by object name.
		m_cancel_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_ok_button_label    .transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;

		m_right_list.BarClickFunc = ( bar )=>
		{
			// Removing a recipient redraws the current left page and the whole right list, then
			// rebuilds focus because the bars were recreated.
			m_list_selecter.RemoveSelect( bar.GetComponent<BarBase>().MetaData as MailMultiAddressSelectBar.BarMetaData );
			CreateFriendListBar( ( m_bar_page_control.NowPageAsIdx * m_max_bar_amount ) ) ;

			CreateSelectListBar();

			UpdateFocus();
		};

		m_left_list.BarClickFunc = ( bar )=>
		{
			m_list_selecter.AddSelect( bar.GetComponent<BarBase>().MetaData as MailMultiAddressSelectBar.BarMetaData );
			CreateFriendListBar( ( m_bar_page_control.NowPageAsIdx * m_max_bar_amount ) ) ;

			CreateSelectListBar();

			UpdateFocus();
		};
	}

	public void SetPlayerInfos( MailMultiAddressSelectBar.BarMetaData[] player_infos )
	{
		// Ceiling division: 23 entries at 10 per page give 2 plus 1 for the remainder, so 3 pages.
		// 0 entries give 0, which the next line raises to 1.
		m_bar_page_control.MaxPage = ( player_infos.Length / m_max_bar_amount ) + ( ( player_infos.Length % m_max_bar_amount ) == 0 ? ( 0 ):( 1 ) ) ;
		m_bar_page_control.MaxPage = ( m_bar_page_control.MaxPage > 0 ) ? ( m_bar_page_control.MaxPage ) : ( 1 );

		// A new list drops any earlier selection before the data is replaced and the view returns
		// to page 1.
		m_list_selecter.ClearAll();
		m_list_selecter.list_datas = player_infos;

		m_bar_page_control.NowPage = 1 ;

		CreateFriendListBar( 0 );
		UpdateFocus();
	}

	private void CreateFriendListBar( int start_index )
	{
		m_left_list.AllBarDestroy();

		// The count of entries left from start_index, capped at one page: 23 entries from index 20
		// give 3 bars, and from index 0 give 10.
		var bar_dst = m_list_selecter.list_datas.Length - start_index;
		if( bar_dst > m_max_bar_amount ) bar_dst = m_max_bar_amount;
		m_left_noneBar.gameObject.SetActive( false );

		m_left_list.CreateAndSetBar<MailMultiAddressSelectBar>( 
			( bar , bar_index )=>
		{
			bar.MetaData = m_list_selecter.list_datas[ start_index + bar_index ];
		}
		, (list)=>
		{
		}, bar_dst , MailMultiAddressSelectBar.kResourcePath );

		m_left_list.ScrollReset();

		if( bar_dst <= 0 )
		{
			m_left_noneBar.gameObject.SetActive( true );
			m_left_list.ScrollReset();
		}
	}

	private void CreateSelectListBar()
	{
		m_right_list.AllBarDestroy();

		var bar_dst = m_list_selecter.select_datas.Length;

		m_right_noneBar.gameObject.SetActive( false );
		m_right_list.CreateAndSetBar<MailMultiAddressSelectBar>( 
			( bar , bar_index )=>
		{
			bar.MetaData = m_list_selecter.select_datas[ bar_index ];
		}
		, (list)=>
		{
		}, bar_dst , MailMultiAddressSelectBar.kResourcePath );

		m_right_list.ScrollReset();

		if( bar_dst <= 0 )
		{
			m_right_noneBar.gameObject.SetActive( true );
			m_right_list.ScrollReset();
		}
	}

	#region implemented abstract members of UiPanelControl

	public override void OnChildClick (GameObject component)
	{
		var name = component.name;

		if( name != null )
		{
			if( name == "ButtonOkButton" )
			{
				// With a callback set, OK passes the current selection and the window does not
				// destroy itself; without one, the window just closes.
				if( m_call_back == null )Destroy( this.gameObject );
				else m_call_back( m_list_selecter.select_datas );
			}
			else if( name == "ButtonCancelButton" )
			{
				if( m_call_back == null )Destroy( this.gameObject );
				else m_call_back( null );
			}
		}
	}

	/// <summary>
	/// The back key behaves like cancel: the callback gets null, or the window closes when no
	/// callback is set.
	/// </summary>
	public override void OnBackKey ()
	{
		if( m_call_back == null )
		{
			Destroy( this.gameObject );
		}
		else
		{
			m_call_back( null );
		}
	}
	#endregion

	private void UpdateFocus()
	{
		// The list order sets vertical navigation: left bars, page controls, cancel, right bars,
		// then OK.
		var focus_obj_list = new List<GameObject>();

		focus_obj_list.AddRange( m_left_list.BarList.ToArray() );
		focus_obj_list.AddRange( m_bar_page_control.GetFocusObjList().ToArray() );
		focus_obj_list.Add( m_cancel_button_label.transform.parent.gameObject );
		focus_obj_list.AddRange( m_right_list.BarList.ToArray() );
		focus_obj_list.Add( m_ok_button_label.transform.parent.gameObject );

		// The old focus object is destroyed first, so each rebuild leaves a single focus
		// controller.
		if( m_focus != null )Destroy( m_focus.gameObject );

		m_focus = UIFocusableComponent.CreateAndSetFocus( focus_obj_list.ToArray() , UIFocusableComponent.OperationMode.VERTICAL , gameObject );
	}
}
