/*
 * Shows one traded item's details in a dialog with a detail tab and a 3D preview tab. Create
 * instantiates the prefab, stores the close callback and starts SetInfoCoroutine, which requests
 * item details, waits for the matching reply, fills the item bar and description panel, then
 * enables or disables the preview tab by item kind. Button clicks set dispMode and call
 * DispUpdate, which swaps the active subtree and button highlight. Both close paths unsubscribe
 * the packet handler, invoke the callback with Close and destroy the window.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// 取引している商品・アイテムの詳細データ用ウィンドウ
/// </summary>
public class TradeItemDetailWindow : UiPanelControl {

	/// <summary>
	/// Which tab is shown; DispUpdate reads this to choose the active subtree and the highlighted
	/// button.
	/// </summary>
	private enum Mode {
		Detail		= 0,
		Preview		= 1,
	};

	// 非選択時のスプライト名
	readonly String NON_SELECT_SPRITE	= "d3231";

	// 選択時のスプライト名
	readonly String SELECT_SPRITE	= "d3291";

	// 選択時ボタン背景色
	readonly Color32 SELECT_COLOR = new Color32(84, 255, 0, 80);

	// 無効時ボタン背景色
	readonly Color32 OFF_BUTTON_COLOR = new Color32(121, 121, 121, 255);

	/**
	 * ウィンドウ座標
	 */
	readonly Vector3 DEFAULT_PANEL_POS = new Vector3(-15f, -85f, 0f);

	/**
	 *	geometryクリップ
	 */
	readonly Vector4 DEFAULT_PANEL_CLIPRANGE = new Vector4(0f, 0f, 450f, 380f);

	/**
	 * タイトルラベルオブジェクト
	 */
	[SerializeField]
	private UILabel TitleLabel = null;

	/**
	 *	詳細ボタンラベルオブジェクト
	 */
	[SerializeField]
	private UILabel DetailButtonLabel = null;

	/**
	 *	プレビューボタンラベルオブジェクト
	 */
	[SerializeField]
	private UILabel PreviewButtonLabel = null;

	/**
	 *	戻るボタンラベルオブジェクト
	 */
	[SerializeField]
	private UILabel BackButtonLabel = null;

	/**
	 *	詳細ボタン背景オブジェクト
	 */
	[SerializeField]
	private UISlicedSprite DetailButtonBack = null;

	/**
	 *	プレビューボタン背景オブジェクト
	 */
	[SerializeField]
	private UISlicedSprite PreviewButtonBack = null;

	/**
	 *	プレビューボタンオブジェクト
	 */
	[SerializeField]
	private GameObject PreviewButtonObj = null;

	/**
	 *	詳細表示オブジェクト
	 */
	[SerializeField]
	private GameObject DetailModeObj = null;

	/**
	 *	アイテム表示バーオブジェクト
	 */
	[SerializeField]
	private DispItemBarBase m_DispItemBar;

	/**
	 *	アイテムコメントパネルオブジェクト
	 */
	[SerializeField]
	private ItemDescPanel m_ItemDescPanel;

	/**
	 *	プレビュー表示オブジェクト
	 */
	[SerializeField]
	private GameObject PreviewModeObj = null;

	/**
	 *	プレビュー3Dオブジェクト
	 */
	[SerializeField]
	private AvatarPreview PreviewControl = null;

	/**
	 *	3Dオブジェクト表示用カメラ
	 */
	[SerializeField]
	private Camera PreviewCam = null;

	/**
	 *	プレビュー背景
	 */
	[SerializeField]
	private UISlicedSprite PreviewBack = null;

	/**
	 *	インベントリのアイテム情報
	 */
	private InventoryListResponsePacket.Bag m_Bag;

	/**
	 *	所持アイテムデータ
	 */
	private ItemElement selectElement;

	/**
	 *	フォーカス制御コンポーネント
	 */
	private UIFocusableComponent m_FocusCom = null;

	/**
	 *	戻す返答アクション
	 */
	private Action<GameConstants.WindowResult> result = null;

	/**
	 *	詳細情報受信ハンドラ
	 */
	private PacketRecieveHandler m_PacketHandler = null;

	/**
	 *	表示モード
	 */
	private Mode dispMode;

    /**
	 *	生成
	 *
	 *	@return		子クラスインスタンス
	 */
	public static TradeItemDetailWindow Create(Action<GameConstants.WindowResult> res, InventoryListResponsePacket.Bag bag)
	{
		// The callback is stored before loading starts; both close paths call it without a null
		// check, so a null res fails on close.
		TradeItemDetailWindow window = CommonApiBase.CreateUi("NormalTrade/Prefabs/TradeShop001", "Detail/UI001_CommonDialog").GetComponent<TradeItemDetailWindow>();
		window.result = res;
		window.SetInfo(bag);

		return window;
	}

	/// <summary>
	/// Awake this instance.
	/// </summary>
	protected override void Awake () {
		base.Awake();

		TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.BACK_DETAIL);
		DetailButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.DETAIL);
		PreviewButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.RESULT);
		BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.BACK);

		dispMode = Mode.Detail;
		// The preview button starts disabled and greyed; only SetInfoCoroutine re-enables it,
		// after the item kind is known.
		PreviewButtonObj.GetComponent<Collider>().enabled = false;
		PreviewButtonBack.color = OFF_BUTTON_COLOR;
		PreviewButtonLabel.color = OFF_BUTTON_COLOR;

		SetFocus();
	}

	private void Start()
	{
		// Reparenting under PreviewModeObj means toggling that object also shows or hides the
		// model.
		PreviewControl.transform.parent = PreviewModeObj.transform;

		//プレビュー初期化
		PreviewControl.ResetRootPos();
		PreviewControl.ResetModelTransform();
		PreviewControl.ResetPreviewCamera();

		//Viewポートを算出し、3Dカメラに設定
		float x = (transform.localPosition.x + PreviewBack.transform.localPosition.x - PreviewBack.transform.localScale.x / 2 + GameSystemBase.UIRootWidth / 2) / GameSystemBase.UIRootWidth;
		float y = (transform.localPosition.y + PreviewBack.transform.localPosition.y - PreviewBack.transform.localScale.y / 2 + GameSystemBase.UIRootHeight / 2) / GameSystemBase.UIRootHeight;
		float width = PreviewBack.transform.localScale.x / GameSystemBase.UIRootWidth;
		float height = PreviewBack.transform.localScale.y / GameSystemBase.UIRootHeight;
		this.PreviewCam.rect = new Rect(x, y, width, height);

		// The preview subtree stays hidden until the preview tab is selected.
		CommonUtilBase.SetActiveRecursively(PreviewModeObj, false);
	}

	/// <summary>
	/// 情報をセット
	/// </summary>
	public void SetInfo(InventoryListResponsePacket.Bag bag)
	{
		// Runs as a coroutine because it must wait for a network reply.
		StartCoroutine(SetInfoCoroutine(bag));
	}

	/**
	 *	アイテム詳細を設定
	 */
	IEnumerator SetInfoCoroutine(InventoryListResponsePacket.Bag bag)
	{
		m_Bag = bag;
		selectElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_Bag.itemNo);

		// The connect dialog stays up until the description callback deletes it.
		CommonUtilBase.CreateConnectDialog();

		// 詳細情報取得
		bool isFinish = false;
		NetManager.inst.SendPacket(new AuctionItemDetailRequest(m_Bag.itemUniqueNo), true);
		// Replies for other item unique numbers are ignored, so only the matching weapon info
		// completes the wait.
		PacketRecieveHandler handler = delegate (PacketType packetType, ResponsePacket packet) {
			if( (packet as ItemInfoWeaponResponsePacket) != null ) {
				ItemInfoWeaponResponsePacket info = (ItemInfoWeaponResponsePacket)packet;
				if( info.inUniqueNo == m_Bag.itemUniqueNo ) {
					// The reply's weapon_type is copied into the bag before SetDescription reads
					// it.
					m_Bag.uneven_reduce = info.weapon_type;
					isFinish = true;
				}
			}
		};
		NetManager.inst.packetRecieveEvent += handler;
		// Kept so a close during the wait can unsubscribe the handler; otherwise it would stay
		// attached to NetManager after the window is destroyed.
		m_PacketHandler = handler;

		// There is no timeout, so the coroutine waits until a matching reply arrives.
		yield return new WaitUntil( () => isFinish == true);

		NetManager.inst.packetRecieveEvent -= handler;

		yield return ItemDescription.SetDescription(m_Bag, 0, (arg1) => {
			m_ItemDescPanel.DescText = arg1.desc;
			m_DispItemBar.NameLabel.text = arg1.name;

			// Accessories show an empty parameter line instead of arg1.param.
			if(selectElement.isAccessory) {
				m_DispItemBar.ParamLabel.text = string.Empty;
			} else {
				m_DispItemBar.ParamLabel.text = arg1.param;
			}
			AtlasResources.inst.SetItemSpriteAtlas(m_DispItemBar.IconSprite, arg1.iconPath);
			m_DispItemBar.IconWaku.atlas = m_DispItemBar.IconSprite.atlas;
			m_DispItemBar.IconWaku.spriteName = arg1.iconwakuName;
			m_DispItemBar.ElementIconPath = arg1.attIconName;
			m_DispItemBar.CommonParts.SetDescription(arg1);

			CommonUtilBase.DeleteConnectDialog();
		}, true, false, false);

		// プレビュー可否の設定
		ItemElementBase element = selectElement;
		// Items of kind 0, 1, 4 or 5, or kind 3 with subkind 4 or 42, cannot be previewed. The
		// mode is forced back to Detail and the button is greyed and unclickable.
		if (element.itemKind == 1 || element.itemKind == 4 || element.itemKind == 5 || element.itemKind == 0
			|| (element.itemKind == 3 && (element.itemsubKind == 4 || element.itemsubKind == 42))) {
			dispMode = Mode.Detail;
			PreviewButtonObj.GetComponent<Collider>().enabled = false;
			PreviewButtonBack.color = OFF_BUTTON_COLOR;
			PreviewButtonLabel.color = OFF_BUTTON_COLOR;
		} else {
			// Only enables the button; dispMode is left unchanged, so the detail tab stays shown
			// until the user clicks preview.
			PreviewButtonObj.GetComponent<Collider>().enabled = true;
			PreviewButtonBack.color = Color.white;
			PreviewButtonLabel.color = Color.white;
		}

		DispUpdate();
	}

	/**
	 *	画面切り替えを行う
	 */
	private void DispUpdate() {

		// Each case sets both buttons and both subtrees, so the result doesn't depend on the
		// previous mode.
		switch (dispMode) {
		case Mode.Detail:
			DetailButtonBack.color = SELECT_COLOR;
			DetailButtonBack.spriteName = SELECT_SPRITE;
			PreviewButtonBack.color = Color.white;
			PreviewButtonBack.spriteName = NON_SELECT_SPRITE;
			CommonUtilBase.SetActiveRecursively(DetailModeObj, true);
			CommonUtilBase.SetActiveRecursively(PreviewModeObj, false);
			break;
		case Mode.Preview:
			DetailButtonBack.color = Color.white;
			DetailButtonBack.spriteName = NON_SELECT_SPRITE;
			PreviewButtonBack.color = SELECT_COLOR;
			PreviewButtonBack.spriteName = SELECT_SPRITE;

			CommonUtilBase.SetActiveRecursively(DetailModeObj, false);
			CommonUtilBase.SetActiveRecursively(PreviewModeObj, true);
			// PreviewStart is called each time the preview tab is selected, not only the first
			// time.
			PreviewControl.PreviewStart(selectElement);
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Dispatches on the clicked child's object name; unknown names do nothing.
	/// </summary>
	public override void OnChildClick(GameObject component)
	{
		String name = component.name;
		if( name != null ) {
			if( name == "BackPanel" ) {
				// The handler is removed before the callback and Destroy so no reply reaches a
				// destroyed window.
				NetManager.inst.packetRecieveEvent -= m_PacketHandler;
				this.result(GameConstants.WindowResult.Close);
				Destroy(this.gameObject);
			}
			else if( name == "DetailButton" ) {
				dispMode = Mode.Detail;
				DispUpdate();
			}
			else if( name == "PreviewButton" ) {
				dispMode = Mode.Preview;
				DispUpdate();
			}
		}
	}

	public override void OnBackKey()
	{
		// The back key is ignored while an overlay panel exists, leaving the key to that overlay.
		if(OverlayUiPanelControl.isExist) {
			return;
		}
		NetManager.inst.packetRecieveEvent -= m_PacketHandler;
		result(GameConstants.WindowResult.Close);
		Destroy(this.gameObject);
	}

	/**
	 *	フォーカスの有効登録を行う
	 */
	private void SetFocus()
	{
		// The focus component is built from the list below, so its order is the order given there.
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(this.GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject);
	}

	/**
	 *	フォーカスオブジェクトリストの取得
	 */
	public List<GameObject> GetFocusObjList()
	{
		// Each button is added through its label's parent, the object that holds the button
		// itself; the description panel's focus objects sit between the preview and back buttons.
		List<GameObject> list = new List<GameObject>();

		// 項目
		list.Add(DetailButtonLabel.transform.parent.gameObject);
		list.Add(PreviewButtonLabel.transform.parent.gameObject);
		list.AddRange(m_ItemDescPanel.GetFocusObjList());
		list.Add(BackButtonLabel.transform.parent.gameObject);

		return list;
	}
}
