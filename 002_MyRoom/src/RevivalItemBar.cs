/*
 * Shows one inventory bag as a row in a clipped, scrolling list. SetInfo must run first to fill
 * the labels and store the receiver, which OnClick later messages with the bag. Each frame the
 * row's collider is enabled only while the row lies near the panel's visible center.
 * BackColorCheck highlights the row whose unique number matches the given one.
 */
using UnityEngine;

public class RevivalItemBar : MonoBehaviour 
{
	#region define
	private readonly string NON_SELECT_SPRITE = "PUT_ItemBarBack";
	private readonly string SELECT_SPRITE = "PUT_ItemBarBackRed";
	private readonly Color32 NON_SELECT_COLOR = new Color32(255, 255, 255, 255);
	private readonly Color32 SELECT_COLOR = new Color32(84, 255, 0, 80);
	private readonly Color32 BLUE_COLOR = new Color32(0, 200, 255, 255);
	private readonly int WINDOW_HALF_SIZE = 200;
	#endregion //define

	#region serialize
	[SerializeField] private UILabel ItemNameLabel;	//!< アイテム名
	[SerializeField] private UILabel ItemNumLabel;	//!< アイテム数
	[SerializeField] private UISprite ItemTexture;	//!< アイテムテクスチャ
	[SerializeField] private UISprite KeyTexture;	//!< キーテクスチャ
	[SerializeField] private UISlicedSprite Background;	//!< 背景
	[SerializeField] private UISprite FrameTexture;	//!< フレーム
	#endregion //serialize

	#region member
	GameObject eventReceiver;
	string callWhenSelected;
	InventoryListResponsePacket.Bag bag;
	UIPanel m_panel;
	#endregion //member
	Transform parent;
	// 初期化処理
	void Start()
	{
		// The parent is the scrolled container, and its own parent must hold the UIPanel; Update
		// uses both, so moving the row elsewhere in the hierarchy breaks it.
		parent = this.transform.parent;
		m_panel = parent.parent.GetComponent<UIPanel>();

	}

	void Update()
	{
		// The clip center minus the parent's offset gives the visible center in the parent's
		// space. For example, clip y 100 and parent y -300 give 400, so a row at y 350 (range
		// 150..550) is clickable and a row at y 700 is not.
		if(m_panel.clipRange.y - parent.localPosition.y <=
		   this.transform.localPosition.y + WINDOW_HALF_SIZE &&
		   m_panel.clipRange.y - parent.localPosition.y >=
		   this.transform.localPosition.y - WINDOW_HALF_SIZE)
		{
			this.GetComponent<Collider>().enabled = true;
		}
		else
		{
			this.GetComponent<Collider>().enabled = false;
		}

	}

	// 情報セット
	public void SetInfo( GameObject in_eventReceiver, string callName, InventoryListResponsePacket.Bag inBag )
	{
		eventReceiver = in_eventReceiver;
		callWhenSelected = callName;
		bag = inBag;

		// Name and icon come from the shared item table, while the count and lock icon come from
		// the bag itself.
		ItemElement elm = GlobalResources.GLOBAL_RESOURCES.itemData.find(bag.itemNo);
		ItemNameLabel.text = elm.jpName;
		ItemNumLabel.text = bag.itemCount.ToString();

		AtlasResources.inst.SetItemSpriteAtlas(ItemTexture, elm.iconPath);
		// The frame reuses the atlas just chosen for the icon.
		FrameTexture.atlas = ItemTexture.atlas;

		KeyTexture.enabled = bag.locked;
	}

	// ユニークNoによる選択中、非選択中の色調整
	public void BackColorCheck( long uniqueNo )
	{
		if( bag.itemUniqueNo == uniqueNo ) {
			// Sprite and color are only rewritten when the state changes, so repeated calls leave
			// an already-set row untouched.
			if(Background.spriteName != SELECT_SPRITE) {
				Background.spriteName = SELECT_SPRITE;
				Background.color = SELECT_COLOR;
			}
		}
		else {
			if(Background.spriteName != NON_SELECT_SPRITE) {
				Background.spriteName = NON_SELECT_SPRITE;
				Background.color = NON_SELECT_COLOR;
			}
		}
	}
	
	private void OnClick()
	{
		// The method named in SetInfo is called on the receiver with the bag; with
		// DontRequireReceiver a missing method raises no error.
		eventReceiver.SendMessage(callWhenSelected, bag, SendMessageOptions.DontRequireReceiver);
	}
	
}
