/*
 * A Unity panel for choosing how many of one inventory item to add as upgrade material or to
 * remove from it, showing the item's description text and exp bar. Callers set ItemBar, which
 * caches the item, then MaxCnt, which is capped at the item's maxStack, then Init with a mode.
 * Init fixes the lower bound at 1, seeds the count and the OK label, and starts a coroutine whose
 * callback fills the description panel, the item bar and the exp slider. OK passes the item with
 * the chosen count to the item select window's MaterialAdd or MaterialRemove and returns to it,
 * while Cancel and the back key return with no change.
 */
using UnityEngine;
using System.Collections.Generic;

public class EQUpgradeCountWindow : UiPanelControl {

	private const string FILL_SLOT_ICON = "Jewel_yellow";
	private const string EMPTY_SLOT_ICON = "Jewel_space";
	private const string BLUE_COLOR = "[4CCCFF]";
	private readonly string WAKU_WHITE = "";
	private readonly string WAKU_BLUE = "";

	/// <summary>
	/// 中ボタン押してる時の間隔
	/// </summary>
	public const float COUNT_INTERVAL_TIME_NORMAL = 0.25f;
	/// <summary>
	/// 大ボタン押してる時の間隔
	/// </summary>
	public const float COUNT_INTERVAL_TIME_FAST = 0.05f;

	/// <summary>
	/// 表示するカウントウインドウのモード
	/// </summary>
	public enum WINDOW_MODE
	{
		/// <summary>
		/// アイテム合成
		/// </summary>
		ADD,
		/// <summary>
		/// 合成素材削除
		/// </summary>
		DEL,
	}
	/// <summary>
	/// カウントボタンの種類
	/// </summary>
	enum BUTTON_KIND
	{
		/// <summary>
		/// 増やす
		/// </summary>
		UP,
		/// <summary>
		/// 減らす
		/// </summary>
		DOWN,
	}


	[SerializeField,Header("[項目説明枠]タイトル")]
	private UILabel m_TitleLabel = null;
	[SerializeField,Header("[セレクトボタン]ラベル")]
	private UILabel m_OKLabel = null;
	[SerializeField,Header("[キャンセルボタン]ラベル")]
	private UILabel m_CancelLabel = null;
	[SerializeField,Header("選択数ラベル")]
	private UILabel m_CountLabel = null;

	/// <summary>アイテムの説明パネル・枠</summary>
	[SerializeField] ItemDescPanel m_ItemDescPanel = null;

	/// <summary>アイテム説明枠</summary>
	[SerializeField]
	DispItemBarBase m_DispItemBarBase = null;

	[SerializeField, Header("カウントインプット")]
	CountInput m_CountInput = null;

	/// <summary>
	/// 通常のマテリアル一覧に表示されているボタンクリック時に遷移される
	/// アイテムのアイコンや名前が表示されているバー
	/// </summary>
	private EQUpgradeItemBar m_itemBar;
	/// <summary>
	/// 通常のマテリアル一覧に表示されているボタンクリック時に遷移される
	/// アイテムのアイコンや名前が表示されているバー
	/// </summary>
	public EQUpgradeItemBar ItemBar
	{
		get { return m_itemBar; }
		// The setter dereferences the bar and caches its Item, so it must be set before MaxCnt and
		// Init.
		set { m_itemBar = value; m_Item = m_itemBar.Item; }
	}
	/// <summary>
	/// 操作するアイテム
	/// </summary>
	private InventoryListResponsePacket.Bag m_Item;

	private WINDOW_MODE m_Mode;

	[SerializeField, Header("画像入れて")]
	private UISlider m_ExpBar = null;

	/// <summary>
	/// This holds the last description returned by the coroutine, so it stays unset until the
	/// callback runs.
	/// </summary>
	private ItemDescription.ItemDescInfo m_ItemDescInfo;

	/// <summary>
	/// 最大アイテム数
	/// </summary>
	public int MaxCnt
	{
		get { return m_CountInput.MaxCnt; }
		set
		{
			// The value is stored first and then lowered to maxStack if larger, so 150 with
			// maxStack 99 gives 99.
			m_CountInput.MaxCnt = value;

			ItemElement elem = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_Item.itemNo);
			m_CountInput.MaxCnt = elem.maxStack < m_CountInput.MaxCnt ? elem.maxStack : m_CountInput.MaxCnt;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		// Focus is registered in Awake, before Init, so it depends only on serialized references
		// and not on the item.
		SetFocus();
	}

	void Start()
	{
		// Only texts that do not depend on the mode are set here, and the OK label waits for Init.
		SetText();
	}

	void SetText()
	{
		EQUpgradeWindowManager wmane = EQUpgradeWindowManager.inst;

		m_TitleLabel.text = wmane.GetText(EQUpgradeWindowManager.TEXT_KEY.CNT_TITLE);
		m_CancelLabel.text = wmane.GetText(EQUpgradeWindowManager.TEXT_KEY.CNT_CANCEL);
		m_CountLabel.text = wmane.GetText(EQUpgradeWindowManager.TEXT_KEY.CNT_COUNT);
	}

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="mode"></param>
	public void Init(WINDOW_MODE mode)
	{
		EQUpgradeWindowManager wmane = EQUpgradeWindowManager.inst;

		m_Mode = mode;
		// The lower bound is fixed at 1 each time, so the chosen count can go no lower than 1.
		m_CountInput.MinCnt = 1;
		// ADD starts at the capped maximum and DEL at 1, so MaxCnt must already be set.
		m_CountInput.NowCnt = mode == WINDOW_MODE.ADD ? m_CountInput.MaxCnt : 1;

		m_OKLabel.text = wmane.GetText(m_Mode == WINDOW_MODE.DEL ?
			EQUpgradeWindowManager.TEXT_KEY.CNT_DELETE : EQUpgradeWindowManager.TEXT_KEY.CNT_SELECT);

		DescSet();
	}

	private void DescSet()
	{
		// The description arrives later through the callback, so Init returns before the panel is
		// filled.
		StartCoroutine(ItemDescription.SetDescription(m_Item, 0, (ItemDescription.ItemDescInfo arg1) =>
			{
				m_ItemDescInfo = arg1;
				m_ItemDescPanel.DescText = arg1.desc;
				ItemElement elem = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_Item.itemNo);
				m_DispItemBarBase.SetItemDescInfo(arg1, elem);
				// exp_per is a percent, and 80 becomes a slider value of 0.8.
				m_ExpBar.sliderValue = arg1.exp_per / 100.0f;
			}, false, false, false));
	}

	public override void OnChildClick(GameObject component)
	{
		// A null sender yields a null name and falls through both name checks.
		string compName = component == null ? null : component.name;

		if ( compName == "Compound_button" )
			ClickOK();
		else if ( compName == "Compound_button_02" )
			EQUpgradeWindowManager.inst.ChangeItemSelectWindow(false);
	}

	/// <summary>
	/// The back key behaves the same as the Cancel button.
	/// </summary>
	public override void OnBackKey()
	{
		EQUpgradeWindowManager.inst.ChangeItemSelectWindow(false);
	}

	private void ClickOK()
	{
		EQUpgradeWindowManager wmane = EQUpgradeWindowManager.inst;

		// 素材アイテムウインドウ表示
		wmane.ItemSelectWindow.gameObject.SetActive(true);

		InventoryListResponsePacket.Bag bag = m_Item;
		// The count from the count input replaces itemCount before the add or remove call.
		bag.itemCount = m_CountInput.NowCnt;

		if ( m_Mode == WINDOW_MODE.ADD )
			wmane.ItemSelectWindow.MaterialAdd(bag);
		else
			wmane.ItemSelectWindow.MaterialRemove(bag);

		// The select window is switched back off after the update, and
		// ChangeItemSelectWindow(true) then handles its display.
		wmane.ItemSelectWindow.gameObject.SetActive(false);

		// 項目選択ウインドウに戻る
		wmane.ChangeItemSelectWindow(true);
	}

	private void SetFocus()
	{
		UIFocusableComponent.CreateAndSetFocus
		(
			GetFocusObjList().ToArray(),
			UIFocusableComponent.OperationMode.NORMAL,
			this.gameObject
		);
	}

	/// <summary>
	/// フォーカス移動可能なオブジェクトを返す
	/// </summary>
	/// <returns></returns>
	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> ret = new List<GameObject>();
		// Focus order runs from the description panel's objects to the count controls, then the OK
		// and Cancel button objects.
		ret.AddRange(m_ItemDescPanel.GetFocusObjList());
		ret.AddRange(m_CountInput.GetFocusObjList());
		ret.Add(m_OKLabel.transform.parent.gameObject);
		ret.Add(m_CancelLabel.transform.parent.gameObject);

		return ret;
	}
}
