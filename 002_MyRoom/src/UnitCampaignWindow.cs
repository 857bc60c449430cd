/*
 * Runs a panel that lists campaign entries as selectable bars and shows the chosen entry's
 * details, with apply, URL and close buttons. The owner assigns the Action properties and drives
 * it with SetElements and SetDetailElement. SetElements fills a pool of bar instances that grows
 * from a prefab but never shrinks. SetDetailElement highlights the matching bar and toggles the
 * buttons. Button clicks, the back key and bar clicks are passed to those Actions, which are
 * called without null checks. Each bar copies onClickBar when it is created, so that Action must
 * be assigned before the first bars are made.
 */
using System;
using System.Collections.Generic;
using UnityEngine;



public class UnitCampaignWindow : UiPanelControl
{
	[SerializeField] UILabel _leftTitleLabel;
	[SerializeField] UILabel _rightTitleLabel;
	[SerializeField] UILabel _urlButtonLabel;
	[SerializeField] UILabel _applyButtonLabel;
	[SerializeField] UILabel _closeButtonLabel;

	[SerializeField] UIDraggablePanel _detailPanel;
	[SerializeField] UILabel _detailLabel;

	[SerializeField] GameObject _urlButton;
	[SerializeField] GameObject _applyButton;
	[SerializeField] GameObject _closeButton;
	[SerializeField] BoxCollider _applyButtonCollider;
	[SerializeField] UISprite _applyButtonSprite;

	#region component

	UILabel leftTitleLabel
	{
		get{ return _leftTitleLabel; }
	}

	UILabel rightTitleLabel
	{
		get{ return _rightTitleLabel; }
	}

	UILabel urlButtonLabel
	{
		get{ return _urlButtonLabel; }
	}

	UILabel applyButtonLabel
	{
		get{ return _applyButtonLabel; }
	}

	UILabel closeButtonLabel
	{
		get{ return _closeButtonLabel; }
	}

	UIDraggablePanel detailPanel
	{
		get{ return _detailPanel; }
	}

	UILabel detailLabel
	{
		get{ return _detailLabel; }
	}

	GameObject urlButton
	{
		get{ return _urlButton; }
	}

	GameObject applyButton
	{
		get{ return _applyButton; }
	}

	GameObject closeButton
	{
		get{ return _closeButton; }
	}

	BoxCollider applyButtonCollider
	{
		get{ return _applyButtonCollider; }
	}

	UISprite applyButtonSprite
	{
		get{ return _applyButtonSprite; }
	}

	#endregion



	#region delegate

	public virtual Action onClickUrl
	{
		get;
		set;
	}

	public virtual Action onClickApply
	{
		get;
		set;
	}

	public virtual Action onClickClose
	{
		get;
		set;
	}

	public virtual Action<UnitCampaignControl.UnitCampaignBarData> onClickBar
	{
		get;
		set;
	}

	#endregion



	#region private field

	List<UnitCampaignBar> barList
	{
		get;
		set;
	}

	UIFocusableComponent focusCom
	{
		get;
		set;
	}

	/// <summary>
	/// Grey tint applied to both the label and the sprite of the apply button while it is disabled.
	/// </summary>
	readonly Color32 OFF_BUTTON_COLOR = new Color32( (byte)121, (byte)121, (byte)121, (byte)255 );

	#endregion



	/// <summary>
	/// Fills the fixed labels and hides the apply and URL buttons until an entry is selected.
	/// </summary>
	protected override void Awake()
	{
		barList = new List<UnitCampaignBar>();

		base.Awake();

		leftTitleLabel.text = StringTable.GetStringTable( StringTable.TableData.SaikyouRyKouryakusyasiori );
		applyButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.Tourokusurular );
		urlButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.URL1 );
		closeButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.SeiniomodoRu );

		SetButtonsActive( false );
	}


	/// <summary>
	/// Only the three buttons are matched here; bars report their clicks through the onClick value
	/// given to them in CreateBars.
	/// </summary>
	public override void OnChildClick( GameObject component )
	{
		if( component == closeButton )
		{
			onClickClose();
		}
		else if( component == applyButton )
		{
			onClickApply();
		}
		else if( component == urlButton )
		{
			onClickUrl();
		}
	}


	public override void OnBackKey()
	{
		onClickClose();
	}


	public void SetElements( UnitCampaignControl.UnitCampaignBarData[] datas )
	{
		// With no entries, one bar is kept as a placeholder with null data and any other bars are
		// hidden. If no bar exists yet, one is created. The SetDetailElement(null) call then
		// selects that placeholder, because its data equals null.
		if( datas.Length == 0 )
		{
			if( barList.Count == 0 )
			{
				CreateBars( 1 );
			}

			barList[0].data = null;
			barList[0].NonSelect();

			for( int i = 1; i < barList.Count; i++ )
			{
				barList[i].gameObject.SetActive( false );
			}

			rightTitleLabel.text = string.Empty;
			detailLabel.text = string.Empty;
			SetDetailElement( null );

			return;
		}


		// This is negative when the pool is already larger than the input. For example, 5 bars and
		// 3 entries gives -2: CreateBars makes nothing, and bars 3 and 4 are hidden below. With 3
		// bars and 5 entries, it creates 2.
		int barCount = datas.Length - barList.Count;
		CreateBars( barCount );

		for( int i = 0; i < barList.Count; i++ )
		{
			if( datas.Length > i )
			{
				barList[i].data = datas[i];
				barList[i].gameObject.SetActive( true );
				barList[i].NonSelect();
			}
			else
			{
				barList[i].gameObject.SetActive( false );
			}
		}

		// Asks the grid to lay out its children again, since bars may have been activated or
		// hidden.
		barRoot.repositionNow = true;
	}


	public void SetDetailElement( UnitCampaignControl.UnitCampaignBarData data )
	{
		for( int i = 0; i < barList.Count; i++ )
		{
			// Entries are compared by reference, so a bar is selected only when it holds this
			// exact object.
			if( data == barList[i].data )
			{
				barList[i].Select();
			}
			else
			{
				barList[i].NonSelect();
			}
		}

		if( data == null )
		{
			SetApplyButtonActive( false );
			rightTitleLabel.text = string.Empty;
			detailLabel.text = string.Empty;
			detailPanel.ResetPosition();
			SetButtonsActive( false );
			return;
		}


		SetButtonsActive( true );
		// Apply stays usable unless another player has already applied. For example, an entry
		// applied by the local player keeps the button enabled.
		if( data.isApplied && (data.appliedPlayerNo != NetManager.inst.mainPlayer.playerNo) )
		{
			SetApplyButtonActive( false );
		}
		else
		{
			SetApplyButtonActive( true );
		}
		rightTitleLabel.text = data.element.name;
		detailLabel.text = UnitCampaignControl.CreateDetailText( data );

		detailPanel.ResetPosition();
	}


	/// <summary>
	/// Turning off the collider blocks clicks, while the text and grey tint show the disabled
	/// state.
	/// </summary>
	void SetApplyButtonActive( bool isActive )
	{
		applyButtonCollider.enabled = isActive;

		if( isActive )
		{
			applyButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.Tourokusurular );
			applyButtonLabel.color = Color.yellow;
			applyButtonSprite.color = Color.white;
		}
		else
		{
			applyButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.KiradatayousumX );

			applyButtonLabel.color = OFF_BUTTON_COLOR;
			applyButtonSprite.color = OFF_BUTTON_COLOR;
		}
	}


	[SerializeField]
	UIGrid _barRoot;
	void CreateBars( int createCount )
	{
		GameObject barPrefab = (GameObject)Resources.Load( "Animation/Window_parts/Prefab/UnitCampaignBar" );
		for( var i = 0; i < createCount; i++ )
		{
			GameObject createBar = Instantiate( barPrefab );
			UnitCampaignBar createBarCom = createBar.GetComponent<UnitCampaignBar>();

			createBarCom.onClick = this.onClickBar;
			// Passing false keeps the prefab's local transform, so the grid positions the bar
			// inside _barRoot.
			createBar.transform.SetParent( _barRoot.transform, false );

			barList.Add( createBarCom );
		}
	}


	UIGrid barRoot
	{
		get{ return _barRoot; }
	}


	public void SetButtonsActive( bool isActive )
	{
		applyButton.SetActive( isActive );
		urlButton.SetActive( isActive );
	}


	public void SetFocus()
	{
		// Focus order is the bars, then apply, close and URL. The list is taken now, so bars
		// created later are not included.
		focusCom = UIFocusableComponent.CreateAndSetFocus( GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject );
		// Cancel moves focus to the close button instead of closing the panel.
		focusCom.onCancelKeyAction = () => 
		{
			focusCom.SelectObject( closeButton, false );
		};
	}


	List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		for( var i = 0; i < barList.Count; i++ )
		{
			list.Add( barList[i].gameObject );
		}
		list.Add( applyButton.gameObject );
		list.Add( closeButton.gameObject );
		list.Add( urlButton.gameObject );

		return list;
	}

}
