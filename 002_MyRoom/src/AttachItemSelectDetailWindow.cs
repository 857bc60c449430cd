/*
 * Shows one inventory bag entry picked for attaching, lets the player choose a count, and on OK
 * hands the bag and count to the owning bag window. Create builds the UI and links that window.
 * SetInfo sets the count range and starts a coroutine that loads the description behind a connect
 * dialog. SetOffMode clears the panel to an empty state with the button hidden. The m_isTask flag
 * is shared by loading and clicking, so clicks are ignored while a description loads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AttachItemSelectDetailWindow : UiPanelControl
{
	#region	property

	[SerializeField]	private	UILabel			m_TitleLabel;					//	タイトル
	[SerializeField]	private	UILabel			m_AttachButtonLabel;			//	付与する
	[SerializeField]	private	UILabel			m_CountTextLabel;				//	付与数

	[SerializeField]	private DispItemBarBase m_DispItemBar;
	[SerializeField]	private ItemDescPanel	m_ItemDescPanel;
	[SerializeField]	private CountInput		m_CountInput;
	[SerializeField]	private GameObject		m_AttachButton;

	private InventoryListResponsePacket.Bag	m_Bag;
	private AttachItemSelectBagWindow		m_AttachItemBag;

	/// <summary>
	/// Set while a description load or a click is running; it blocks clicks and new loads.
	/// </summary>
	private bool							m_isTask;		//	重複防止
	/// <summary>
	/// Records a SetInfo call made during a load so the callback can reload with the latest m_Bag.
	/// </summary>
	private bool							m_isPending;

	#endregion


	public AttachItemSelectDetailWindow()
	{

	}

	/// <summary>
	/// m_AttachItemBag is only set here, and the OK button forwards to it, so windows should come
	/// from this method.
	/// </summary>
	public static AttachItemSelectDetailWindow Create( AttachItemSelectBagWindow bag )
	{
		GameObject obj = CommonApiBase.CreateUi( "ItemSelect","AttachSelectDetailWindow" );

		var control = obj.GetComponent<AttachItemSelectDetailWindow>();
		control.m_AttachItemBag = bag;

		return control;
	}

	protected override void Awake()
	{
		base.Awake();

		m_TitleLabel.text		= StringTable.GetStringTable( StringTable.TableData.M_Title2	);
		m_AttachButtonLabel.text= StringTable.GetStringTable( StringTable.TableData.MA_AttachIttome);

		m_CountTextLabel.text	= StringTable.GetStringTable( StringTable.TableData.M_Count		);

		m_isTask				= false;
	}

	public void SetInfo( InventoryListResponsePacket.Bag in_Bag )
	{
		m_Bag = in_Bag;

		//	レベルで制限はなしにする
		m_CountInput.MinCnt	= 1;

		//	インベントリから選択
		var itemElem		= GlobalResources.GLOBAL_RESOURCES.itemData.find( m_Bag.itemNo );

		if( itemElem != null )
		{
			// Example: 30 items with a maxStack of 20 give a max and starting count of 20; with 5
			// items, both are 5.
			m_CountInput.MaxCnt	= Mathf.Min( m_Bag.itemCount,	itemElem.maxStack );
			m_CountInput.NowCnt	= Mathf.Min( m_Bag.itemCount,	itemElem.maxStack );
		}
		else
		{
			// Without item data, the whole bag count is allowed.
			m_CountInput.MaxCnt	= m_Bag.itemCount;
			m_CountInput.NowCnt	= m_Bag.itemCount;
		}

		// Counts are updated even while busy, but a second description load waits until the current one finishes.
		if( m_isTask )
		{
			m_isPending		= true;
			return;
		}

		m_isTask			= true;
		CommonUtilBase.CreateConnectDialog ();
		// Keeps the bag being loaded, because later SetInfo calls overwrite m_Bag before this
		// callback runs.
		var loadBag			= m_Bag;

		StartCoroutine ( ItemDescription.SetDescription( loadBag, 0, ( ItemDescription.ItemDescInfo info )=>
		{
			m_ItemDescPanel.DescText	= info.desc;
			m_DispItemBar.SetItemDescInfo( info, itemElem );
			m_AttachButton.SetActive( true );
			// The connect dialog and m_isTask are only cleared here, once loading has finished.
			CommonUtilBase.DeleteConnectDialog ();
			m_isTask			= false;
			// A bag picked while this one loaded is loaded now, unless it is the same bag.
			if( m_isPending )
			{
				m_isPending		= false;
				if( m_Bag.itemUniqueNo != loadBag.itemUniqueNo || m_Bag.itemNo != loadBag.itemNo )
				{
					SetInfo( m_Bag );
				}
			}
		} ));
	}

	public void SetOffMode()
	{
		// Clearing m_isPending stops a running load from reloading when it completes.
		m_Bag				= new InventoryListResponsePacket.Bag();
		m_isPending			= false;

		//	レベルで制限はなしにする
		m_CountInput.MinCnt	= 0;

		//	0
		m_CountInput.MaxCnt	= 0;
		m_CountInput.NowCnt	= 0;


		m_AttachButton.SetActive( false );

	}

	public override void OnChildClick( GameObject component )
	{
		// Clicks arriving while a load or a click is in progress are dropped.
		if( m_isTask == false )
		{
			m_isTask	= true;

			StartCoroutine( OnClickTask( component ) );
		}
	}

	IEnumerator OnClickTask( GameObject component )
	{
		var			name	= component.name;

		if( name	== "Button_OK" )
		{
			m_AttachItemBag.AttachSelect( m_Bag, m_CountInput.NowCnt );
		}

		// The coroutine never yields before this, so the flag is cleared before OnChildClick
		// returns.
		m_isTask	= false;

		yield break;
	}

	public List<GameObject> GetFocusObjList()
	{
		var list			= new List<GameObject>();

		list.AddRange( m_ItemDescPanel.GetFocusObjList() );

		//	数量
		list.AddRange( m_CountInput.GetFocusObjList() );

		// The button label's parent is used as the attach button's focus target.
		list.Add( m_AttachButtonLabel.transform.parent.gameObject );

		return list;
	}

}
