/*
 * A shop menu panel that lets the player choose buy, sell, bulk sale or close, and stores that
 * choice for an owner to poll through IsEnd and SelectKind. SetManager must be called before
 * Start, because Start and SetHelpBookElement read the manager's NPC type and text dictionary.
 * Boot resets the choice and shows the panel, and End hides it. The four sell-filter checkboxes
 * are loaded from PlayerPrefs in Awake, copied into the manager when Sell or BulkSale is clicked,
 * and written back to PlayerPrefs in OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShopBuySellSelectWindow : UiPanelControl
{
	[SerializeField]
	private UILabel m_TitleLabel;

	[SerializeField]
	private UILabel m_BuyLabel;

	[SerializeField]
	private UILabel m_SellLabel;

	[SerializeField]
	private UILabel m_BulkSaleButtonLabel;

	[SerializeField]
	private UILabel m_CloseLabel;

	private ShopWindowManager m_Manager;

	/// <summary>
	/// Invalid means nothing has been chosen yet. Any other value blocks further clicks until Boot
	/// sets it back to Invalid.
	/// </summary>
	private ShopBuySellSelectWindow.eSelect m_Select;

	private HelpBookElement m_helpBookElement;

	[SerializeField]
	private UICheckbox m_DetCheck;

	[SerializeField]
	private UICheckbox m_CntCheck;

	[SerializeField]
	private UILabel m_CntLabel;

	[SerializeField]
	private UICheckbox m_EQItemCheck;

	[SerializeField]
	private UICheckbox m_RareItemCheck;

	[SerializeField]
	private UILabel m_DetCheckMsgLabel;

	[SerializeField]
	private UILabel m_CntCheckMsgLabel;

	[SerializeField]
	private UILabel m_AlreadyEQItemMsgLabel;

	[SerializeField]
	private UILabel m_RareItemMsgLabel;

	[SerializeField]
	private UILabel m_RareItemDescMsgLabel;

	[SerializeField]
	private UILabel m_SellOptionTitleLabel;

	[SerializeField]
	private GameObject m_BulkSaleButton;

	[SerializeField]
	private GameObject m_helpBookButton;

	private const string SHOP_OP_ITEM_DETAIL = "SHOP_OP_ITEM_DETAIL";

	private const string SHOP_OP_EACH_SELECT = "SHOP_OP_EACH_SELECT";

	private const string SHOP_OP_NO_UPGRADE = "SHOP_OP_NO_UPGRADE";

	private const string SHOP_OP_NO_RARE = "SHOP_OP_NO_RARE";

	public ShopBuySellSelectWindow()
	{
	}

	/// <summary>
	/// This turns true as soon as any choice is stored, including Close, so the owner should read
	/// SelectKind to tell which choice was made.
	/// </summary>
	public bool IsEnd
	{
		get
		{
			return this.m_Select != ShopBuySellSelectWindow.eSelect.Invalid;
		}
	}

	public ShopBuySellSelectWindow.eSelect SelectKind
	{
		get
		{
			return this.m_Select;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		this.SetFocus();
		this.LoadCheckBoxOption();
	}

	private void Start()
	{
		NPCType npcType = this.m_Manager.NpcType;
		// If the NPC type matches none of these three, the title label keeps whatever text it
		// already had.
		if (npcType == NPCType.KakeYuBunbox)
		{
			this.m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.ShopBDSelect_TitleYuBunbox);
		}
		else if (npcType == NPCType.KakeReisou)
		{
			this.m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.ShopBDSelect_TitleReisou);
		}
		else if (npcType == NPCType.Normal)
		{
			this.m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.ShopBDSelect_TitleShop);
		}
		// The numbers are keys into the manager's text dictionary. Only the bulk sale label is
		// checked for null, so every other label must be assigned or Start throws.
		this.m_BuyLabel.text = this.m_Manager.m_TextDict[13];
		this.m_SellLabel.text = this.m_Manager.m_TextDict[12];
		this.m_CloseLabel.text = this.m_Manager.m_TextDict[10];
		if (this.m_BulkSaleButtonLabel != null)
		{
			this.m_BulkSaleButtonLabel.text = this.m_Manager.m_TextDict[69];
		}
		this.m_DetCheckMsgLabel.text = this.m_Manager.m_TextDict[75];
		this.m_CntCheckMsgLabel.text = this.m_Manager.m_TextDict[76];
		this.m_AlreadyEQItemMsgLabel.text = this.m_Manager.m_TextDict[77];
		this.m_RareItemMsgLabel.text = this.m_Manager.m_TextDict[79];
		this.m_RareItemDescMsgLabel.text = this.m_Manager.m_TextDict[78];
		this.m_SellOptionTitleLabel.text = this.m_Manager.m_TextDict[66];
		this.SetHelpBookElement();
	}

	public override void OnChildClick(GameObject _component)
	{
		// Once a choice is set, every click is ignored, including HelpBook, so a second click
		// before Boot cannot overwrite the first choice.
		if (!this.IsEnd)
		{
			string name = _component.name;
			if (name == "Buy")
			{
				this.m_Select = ShopBuySellSelectWindow.eSelect.Buy;
			}
			else if (name == "Sell")
			{
				// Sell copies all four checkbox states into the manager. BulkSale copies only the
				// upgrade and rare filters, so the manager keeps its earlier detail and count
				// flags.
				this.m_Manager.IsNoDetailCheck = this.m_DetCheck.isChecked;
				this.m_Manager.IsCntCheck = this.m_CntCheck.isChecked;
				this.m_Manager.IsNoUpgradeItemCheck = this.m_EQItemCheck.isChecked;
				this.m_Manager.IsNoRareItemCheck = this.m_RareItemCheck.isChecked;
				this.m_Select = ShopBuySellSelectWindow.eSelect.Sell;
			}
			else if (name == "BulkSale")
			{
				this.m_Manager.IsNoUpgradeItemCheck = this.m_EQItemCheck.isChecked;
				this.m_Manager.IsNoRareItemCheck = this.m_RareItemCheck.isChecked;
				this.m_Select = ShopBuySellSelectWindow.eSelect.BulkSale;
			}
			else if (name == "Close")
			{
				this.m_Select = ShopBuySellSelectWindow.eSelect.Close;
			}
			else if (name == "HelpBook")
			{
				this.OnClickHelpBook();
			}
		}
	}

	public void SetManager(ShopWindowManager _manager)
	{
		this.m_Manager = _manager;
	}

	private void SetHelpBookElement()
	{
		UiWindowNameEnum uiWindowNameEnum;
		NPCType npcType = this.m_Manager.NpcType;
		// This maps the NPC type to a help-content key. Any other type hides the button and leaves
		// m_helpBookElement unset.
		if (npcType == NPCType.KakeYuBunbox)
		{
			uiWindowNameEnum = UiWindowNameEnum.ShopBuySellSelectWindow_Weapon;
		}
		else if (npcType == NPCType.KakeReisou)
		{
			uiWindowNameEnum = UiWindowNameEnum.ShopBuySellSelectWindow_Armor;
		}
		else if (npcType == NPCType.Normal)
		{
			uiWindowNameEnum = UiWindowNameEnum.ShopBuySellSelectWindow_Shop;
		}
		else
		{
			this.m_helpBookButton.SetActive(false);
			return;
		}
		ContentInviteElement? contentInviteElement = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(uiWindowNameEnum);
		if (contentInviteElement != null)
		{
			ContentInviteElement value = contentInviteElement.Value;
			this.m_helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(value.help_book_id);
		}
		// The element stays null when no invite entry exists. The button is left visible only when
		// the invite entry is enabled.
		if (this.m_helpBookElement != null)
		{
			this.m_helpBookButton.SetActive(true);
			if (!contentInviteElement.Value.isEnable)
			{
				this.m_helpBookButton.SetActive(false);
			}
		}
	}

	public void Boot()
	{
		CommonUtilBase.SetActiveRecursively(base.gameObject, true);
		// Resetting the choice here makes IsEnd false again, which lets the same instance be
		// reused for a new selection.
		this.m_Select = ShopBuySellSelectWindow.eSelect.Invalid;
		if (this.m_helpBookElement == null)
		{
			this.m_helpBookButton.SetActive(false);
		}
	}

	public void End()
	{
		CommonUtilBase.SetActiveRecursively(base.gameObject, false);
	}

	public override void OnBackKey()
	{
		// Unlike clicks, this is not guarded by IsEnd, so the back key replaces any earlier choice
		// with Close.
		this.m_Select = ShopBuySellSelectWindow.eSelect.Close;
	}

	private void OnClickHelpBook()
	{
		if (this.m_helpBookElement == null)
		{
			return;
		}
		// The panel is hidden while help content is shown. The callback reactivates it whatever
		// result it receives.
		base.gameObject.SetActive(false);
		HelpContentExec helpContentExec = HelpContentExec.Create(delegate(bool res)
		{
			base.gameObject.SetActive(true);
		}, this.m_helpBookElement);
	}

	private void SetFocus()
	{
		// Besides the focus list, explicit neighbour links are added: Buy is tied to the detail
		// checkbox and Sell to the upgrade checkbox, and those checkboxes plus the rare checkbox
		// link back to their buttons.
		UIFocusableComponent uifocusableComponent = UIFocusableComponent.CreateAndSetFocus(this.GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject);
		uifocusableComponent.AddItemLinkElem(new UIFocusableItemLinkElem(this.m_BuyLabel.transform.parent.gameObject, null, null, this.m_DetCheck.gameObject, null));
		uifocusableComponent.AddItemLinkElem(new UIFocusableItemLinkElem(this.m_DetCheck.gameObject, null, null, null, this.m_BuyLabel.transform.parent.gameObject));
		uifocusableComponent.AddItemLinkElem(new UIFocusableItemLinkElem(this.m_SellLabel.transform.parent.gameObject, null, null, this.m_EQItemCheck.gameObject, null));
		uifocusableComponent.AddItemLinkElem(new UIFocusableItemLinkElem(this.m_EQItemCheck.gameObject, null, null, null, this.m_SellLabel.transform.parent.gameObject));
		uifocusableComponent.AddItemLinkElem(new UIFocusableItemLinkElem(this.m_RareItemCheck.gameObject, null, null, null, this.m_SellLabel.transform.parent.gameObject));
	}

	private List<GameObject> GetFocusObjList()
	{
		// This sets the focus order: buy, sell, the four checkboxes, bulk sale only when assigned,
		// then close.
		List<GameObject> list = new List<GameObject>
		{
			this.m_BuyLabel.transform.parent.gameObject,
			this.m_SellLabel.transform.parent.gameObject,
			this.m_DetCheck.gameObject,
			this.m_CntCheck.gameObject,
			this.m_EQItemCheck.gameObject,
			this.m_RareItemCheck.gameObject
		};
		if (this.m_BulkSaleButton != null)
		{
			list.Add(this.m_BulkSaleButton);
		}
		list.Add(this.m_CloseLabel.transform.parent.gameObject);
		return list;
	}

	private void LoadCheckBoxOption()
	{
		// When no value is saved, the detail, no-upgrade and no-rare filters start checked, while
		// each-select defaults to 0 and so starts unchecked.
		this.m_DetCheck.isChecked = (PlayerPrefs.GetInt("SHOP_OP_ITEM_DETAIL", 1) == 1);
		this.m_CntCheck.isChecked = (PlayerPrefs.GetInt("SHOP_OP_EACH_SELECT") == 1);
		this.m_EQItemCheck.isChecked = (PlayerPrefs.GetInt("SHOP_OP_NO_UPGRADE", 1) == 1);
		this.m_RareItemCheck.isChecked = (PlayerPrefs.GetInt("SHOP_OP_NO_RARE", 1) == 1);
	}

	/// <summary>
	/// When detail is checked, the count checkbox becomes clickable and its mark turns red, shown
	/// at alpha 1 if checked and 0 if not. When detail is unchecked, the count checkbox is grayed
	/// and its collider disabled, but its checked state is kept and still copied on Sell.
	/// </summary>
	private void OnDetActivate()
	{
		if (this.m_DetCheck.isChecked)
		{
			this.m_CntCheck.GetComponent<Collider>().enabled = true;
			this.m_CntLabel.color = Color.white;
			this.m_CntCheck.checkSprite.color = Color.red;
			this.m_CntCheck.checkSprite.alpha = ((!this.m_CntCheck.isChecked) ? 0f : 1f);
		}
		else
		{
			this.m_CntLabel.color = Color.gray;
			this.m_CntCheck.checkSprite.color = Color.gray;
			this.m_CntCheck.GetComponent<Collider>().enabled = false;
		}
	}

	private void OnDestroy()
	{
		// Each state is saved as 1 or 0, so LoadCheckBoxOption restores it by comparing against 1.
		PlayerPrefs.SetInt("SHOP_OP_ITEM_DETAIL", (!this.m_DetCheck.isChecked) ? 0 : 1);
		PlayerPrefs.SetInt("SHOP_OP_EACH_SELECT", (!this.m_CntCheck.isChecked) ? 0 : 1);
		PlayerPrefs.SetInt("SHOP_OP_NO_UPGRADE", (!this.m_EQItemCheck.isChecked) ? 0 : 1);
		PlayerPrefs.SetInt("SHOP_OP_NO_RARE", (!this.m_RareItemCheck.isChecked) ? 0 : 1);
	}

	/// <summary>
	/// Invalid is the first member and therefore the default value 0, so a new instance starts with
	/// no choice.
	/// </summary>
	public enum eSelect
	{
		Invalid,
		Buy,
		Sell,
		BulkSale,
		Close
	}
}
