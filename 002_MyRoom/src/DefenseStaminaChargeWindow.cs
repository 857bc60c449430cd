/*
 * Drives a stamina-charge panel. Awake fills the fixed labels from the string table and builds
 * focus navigation over the select, charge and back buttons, with back selected first. Clicks on
 * those three buttons, and the back key, are forwarded as parameterless events for an owner to
 * handle. The owner pushes data back in through SetItem, SetStatus and the two label setters,
 * which overwrite what Awake wrote.
 */
using UnityEngine;
using UnityEngine.Events;
using System;
using System.Collections.Generic;

public class DefenseStaminaChargeWindow : UiPanelControl
{
	[SerializeField]
	private UILabel _titleLabel;
	
	private UILabel titleLabel
	{
		get { return this._titleLabel; }
	}
	
	[SerializeField]
	private UILabel _staminaRemainLabel;
	
	private UILabel staminaRemainLabel
	{
		get { return this._staminaRemainLabel; }
	}
	
	[SerializeField]
	private UILabel _staminaDescLabel;
	
	private UILabel staminaDescLabel
	{
		get { return this._staminaDescLabel; }
	}
	
	[SerializeField]
	private UILabel _descLabel;
	
	private UILabel descLabel
	{
		get { return this._descLabel; }
	}
	
	[SerializeField]
	private UILabel _tapToSelectLabel;
	
	private UILabel tapToSelectLabel
	{
		get { return this._tapToSelectLabel; }
	}
	
	[SerializeField]
	private UILabel _itemNameLabel;
	
	private UILabel itemNameLabel
	{
		get { return this._itemNameLabel; }
	}
	
	[SerializeField]
	private UILabel _itemCountLabel;
	
	private UILabel itemCountLabel
	{
		get { return this._itemCountLabel; }
	}
	
	[SerializeField]
	private UILabel _chargeButtonLabel;
	
	private UILabel chargeButtonLabel
	{
		get { return this._chargeButtonLabel; }
	}
	
	[SerializeField]
	private UILabel _backButtonLabel;
	
	private UILabel backButtonLabel
	{
		get { return this._backButtonLabel; }
	}
	
	[SerializeField]
	private GameObject _selectButton;
	
	private GameObject selectButton
	{
		get { return this._selectButton; }
	}
	
	[SerializeField]
	private GameObject _chargeButton;
	
	private GameObject chargeButton
	{
		get { return this._chargeButton; }
	}
	
	[SerializeField]
	private GameObject _backButton;
	
	private GameObject backButton
	{
		get { return this._backButton; }
	}
	
	/// <summary>
	/// Each event is created once with the window and exposed read-only, so owners add listeners
	/// rather than replacing the event.
	/// </summary>
	private ClickEvent _onClickSelect = new ClickEvent();
	public ClickEvent onClickSelect
	{
		get{ return this._onClickSelect; }
	}
	
	private ClickEvent _onClickCharge = new ClickEvent();
	public ClickEvent onClickCharge
	{
		get{ return this._onClickCharge; }
	}
	
	private ClickEvent _onClickBack = new ClickEvent();
	public ClickEvent onClickBack
	{
		get{ return this._onClickBack; }
	}
	
	[SerializeField]
	private GameObject _selectRoot;
	
	private GameObject selectRoot
	{
		get{ return this._selectRoot; }
	}
	
	[SerializeField]
	private GameObject _nonSeletRoot;
	
	private GameObject nonSeletRoot
	{
		get{ return this._nonSeletRoot; }
	}
	
	[SerializeField]
	private UISprite _itemSprite;
	
	private UISprite itemSprite
	{
		get{ return this._itemSprite; }
	}
	
	/// <summary>
	/// SetFocus runs last, after the base setup and the label texts. SetTitleLabel and
	/// SetStaminaDescLabel can later replace the title and description set here.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		
		this.titleLabel.text = StringTable.GetStringTable( StringTable.TableData.RankingDefenseChallengeTitle );
		this.staminaDescLabel.text = StringTable.GetStringTable( StringTable.TableData.RankingDefenseChallengeDesc );
		this.tapToSelectLabel.text = StringTable.GetStringTable( StringTable.TableData.RankingDefenseChallengeTapToSelect );
		this.chargeButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.RankingDefenseChallengeCharge );
		this.backButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.CommonBack );
		this.SetFocus();
	}
	
	/// <summary>
	/// The clicked object is compared by reference with the three serialized buttons. A click on
	/// any other child does nothing.
	/// </summary>
	public override void OnChildClick(GameObject component)
	{
		if( component == this.selectButton )
		{
			this.onClickSelect.Invoke();
		}
		else if( component == this.chargeButton )
		{
			this.onClickCharge.Invoke();
		}
		else if( component == this.backButton )
		{
			this.onClickBack.Invoke();
		}
	}
	
	/// <summary>
	/// The back key raises the same event as the back button, so both routes reach one handler.
	/// </summary>
	public override void OnBackKey()
	{
		this.onClickBack.Invoke();
	}
	
	/// <summary>
	/// A null item, or an item number that itemData cannot find, counts as no item. In that case
	/// the select root is hidden and the non-select root is shown instead.
	/// </summary>
	public void SetItem( InventoryListResponsePacket.Bag? item )
	{
		ItemElement itemElem = null;
		if( item != null )
		{
			InventoryListResponsePacket.Bag i = item.Value;
			itemElem = GlobalResources.GLOBAL_RESOURCES.itemData.find(i.itemNo);
		}
		bool hasItem = itemElem != null;
		
		this.selectRoot.SetActive( hasItem );
		this.nonSeletRoot.SetActive( !hasItem );
		
		// With no item, the name, count and sprite keep their previous values, hidden under the
		// inactive select root.
		if( hasItem )
		{
			this.itemNameLabel.text = itemElem.jpName;
			// The count label is always cleared here, so only the name and icon are shown.
			this.itemCountLabel.text = String.Empty;
			
			AtlasResources.inst.SetItemSpriteAtlas( this.itemSprite, itemElem.iconPath );
		}
	}
	
	/// <summary>
	/// Both overloads format the same remaining-stamina template. For stamina 3, the template's
	/// placeholder becomes 3. This overload reads the number from the status packet.
	/// </summary>
	public void SetStatus( DefenseStatusGetResponse packet )
	{
		this.staminaRemainLabel.text = string.Format( StringTable.GetStringTable( StringTable.TableData.RankingDefenseChallengeRemain ), packet.stamina);
	}
	
	public void SetStatus( int stamina )
	{
		this.staminaRemainLabel.text = string.Format( StringTable.GetStringTable( StringTable.TableData.RankingDefenseChallengeRemain ), stamina );
	}
	
	public void SetTitleLabel( string text )
	{
		this.titleLabel.text = text;
	}
	
	public void SetStaminaDescLabel( string text )
	{
		this.staminaDescLabel.text = text;
	}
	
	private void SetFocus()
	{
		// The list order, select then charge then back, is passed to the focus component as an
		// array. Back is then made the initial selection.
		UIFocusableComponent focus = UIFocusableComponent.CreateAndSetFocus(this.GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject);
		
		focus.SelectObject(this.backButton, false);
	}
	
	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		
		list.Add( this.selectButton );
		list.Add( this.chargeButton );
		list.Add( this.backButton );
		
		return list;
	}
	
	/// <summary>
	/// A parameterless UnityEvent subclass used as the type of all three click events.
	/// </summary>
	public class ClickEvent : UnityEvent
	{}
}
