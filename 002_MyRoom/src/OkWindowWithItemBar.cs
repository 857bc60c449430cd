/*
 * A single-button window that shows one item bar under a title, a message and a framed message.
 * Callers create it, then fill the bar with an item, shop coins or gacha tickets and set the
 * texts. The OK button and the back key both just destroy it; no callback is run.
 */
using System.Collections.Generic;
using UnityEngine;

public class OKWindowWithItemBar : UiPanelControl {
	// プレハブの名前.
	private const string PrefabName = "OKWindowWithItemBar";


	[SerializeField] DispItemBarBase m_DispItemBar;
	[SerializeField] UILabel m_TitleLabel;
	[SerializeField] UILabel m_OKButtonLabel;
	[SerializeField] UILabel m_Msg;
	[SerializeField] UILabel m_FrameMsg;
	[SerializeField] BoxCollider m_Col;
	
	public UILabel TitleLabel{
		get{
			return m_TitleLabel;
		}
	}

	public UILabel OKButtonLael{
		get{
			return m_OKButtonLabel;
		}
	}

	public UILabel Msg{
		get{
			return m_Msg;
		}
	}

	public UILabel FrameMsg{
		get{
			return m_FrameMsg;
		}
	}

	public BoxCollider Col{
		get{
			return m_Col;
		}
	}

	public DispItemBarBase DispItemBar {
		get{
			return m_DispItemBar;
		}
	}

	public static OKWindowWithItemBar Create()
	{

		var window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, PrefabName).GetComponent<OKWindowWithItemBar>();

		return window;
	}

	protected override void Awake() {
		base.Awake ();

		// The OK button's parent object is the only entry in the focus list.
		var components = new List<GameObject>();
		components.Add( m_OKButtonLabel.transform.parent.gameObject );
		UIFocusableComponent.CreateAndSetFocus(components.ToArray(), UIFocusableComponent.OperationMode.VERTICAL, this.gameObject);
	}

	public override void OnChildClick(GameObject component) {
		string componentName = component.name;
		// A child counts as the OK button only when its name is "ButtonOK".
		if (componentName != null && componentName == "ButtonOK") {
			ClickOK();
		}
	}

	public override void OnBackKey() {
		ClickOK();
	}

	public void SetModal() {
		m_Col.size = new Vector3(GameSystemBase.UIRootWidth * 1.5f, GameSystemBase.UIRootHeight * 1.5f, 1f);
		var position = gameObject.transform.position;
		// World z is -600 scaled by the lossy z scale; with a z scale of 0.5 it becomes -300.
		position.z = -600f * gameObject.transform.lossyScale.z;
		gameObject.transform.position = position;
	}

	void ClickOK(){
		// Closing only destroys the window; it reports nothing to the caller.
		Object.Destroy(this.gameObject);
	}

	public void SetMsg(string title, string msg, string frameMsg)
	{
		m_TitleLabel.text = title;
		m_Msg.text = msg;
		m_FrameMsg.text = frameMsg;
	}

	/// <summary>
	/// The title, the message and three lines in the frame, one under another.
	/// </summary>
	public void SetMsgLabel(string title, string msg, string frameMsg1, string frameMsg2, string frameMsg3)
	{
		SetMsg(title, msg, frameMsg1 + "\n" + frameMsg2 + "\n" + frameMsg3);
	}

	public void SetItemInfoForCollectBook( InventoryListResponsePacket.Bag item ) {
		m_DispItemBar.SetItemInfo( item );
		// Both labels are blanked after SetItemInfo, so whatever that call wrote to them is
		// cleared for the collection book view.
		m_DispItemBar.ParamLabel.text = string.Empty;
		m_DispItemBar.ItemCountLabel.text = string.Empty;
	}

	public void SetShopCoinInfo( int num ) {
		// The bar's labels and icon are written directly instead of through an item, since a coin
		// amount has no item number.
		m_DispItemBar.NameLabel.text = StringTable.GetStringTable(StringTable.TableData.SHOP_COIN);
		m_DispItemBar.ItemCountLabel.text = num.ToString();
		AtlasResources.inst.SetItemSpriteAtlas(m_DispItemBar.IconSprite, "general_shopCoin");
		// The frame copies the icon's atlas after SetItemSpriteAtlas has set it, so this line has
		// to come second.
		m_DispItemBar.IconWaku.atlas = m_DispItemBar.IconSprite.atlas;
	}

	public void SetGachaTicketInfo( int num ) {
		m_DispItemBar.NameLabel.text = StringTable.GetStringTable(StringTable.TableData.GACHA_TICKET);
		m_DispItemBar.ItemCountLabel.text = num.ToString();
		AtlasResources.inst.SetItemSpriteAtlas(m_DispItemBar.IconSprite, "general_coin");
		// As with shop coins, the frame takes the icon's atlas only after the icon sprite is set.
		m_DispItemBar.IconWaku.atlas = m_DispItemBar.IconSprite.atlas;
	}

	public void SetItemInfo( InventoryListResponsePacket.Bag item ) {
		m_DispItemBar.SetItemInfo( item );
	}

	public void SetButtonText( string text ) {
		m_OKButtonLabel.text = text;
	}
}
