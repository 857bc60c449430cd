/*
 * A Unity panel for choosing how many of one inventory item to add to, or remove from, the upgrade
 * material list. Callers must set ItemBar first, because the MaxCnt setter and the description
 * lookup both read the item it caches, and must set MaxCnt before Init, because ADD mode starts
 * the count at MaxCnt. Init sets the mode, the starting count and the OK label, then fills the
 * description bar in a coroutine. OK passes the item and the chosen count to the item select
 * window's MaterialAdd or MaterialRemove and returns to that window, while Cancel and the back key
 * return with no material change.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EQUpgradeCountOnlyWindow : UiPanelControl {

	/// <summary>色指定用</summary>
	private const string BLUE_COLOR = "[4CCCFF]";
	/// <summary>中ボタン押してる時の間隔</summary>
	public const float COUNT_INTERVAL_TIME_NORMAL = 0.25f;
	/// <summary>大ボタン押してる時の間隔</summary>
	public const float COUNT_INTERVAL_TIME_FAST = 0.05f;

	/// <summary>
	/// The mode picks the starting count, the OK button text and whether OK adds or removes
	/// material.
	/// </summary>
	public enum WINDOW_MODE
	{
		/// <summary>通常</summary>
		ADD,
		/// <summary>削除のアレ</summary>
		DEL,
	}
	/// <summary>
	/// カウントボタンの種類
	/// </summary>
	enum BUTTON_KIND
	{
		/// <summary>増やす</summary>
		UP,

		/// <summary>減らす</summary>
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

	private EQUpgradeItemBar m_itemBar;
	public EQUpgradeItemBar ItemBar
	{
		get { return m_itemBar; }
		// The setter dereferences the bar, so it must not be null, and caches its Item for MaxCnt,
		// the description and OK.
		set { m_itemBar = value; m_Item = m_itemBar.Item; }
	}
	private InventoryListResponsePacket.Bag m_Item;
	private WINDOW_MODE m_Mode;

	private BUTTON_KIND m_ButtonKind;

	[SerializeField, Header("画像入れて")]
	private UISlider m_ExpBar = null;

	[SerializeField, Header("カウントインプット")]
	CountInput m_CountIntput = null;
	/// <summary>
	/// 最大アイテム数
	/// </summary>
	public int MaxCnt
	{
		get { return m_CountIntput.MaxCnt; }
		// The given value is capped at the item's maxStack: 120 with maxStack 99 gives 99, while 5
		// stays 5.
		set
		{
			m_CountIntput.MaxCnt = value;

			ItemElement elem = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_Item.itemNo);
			m_CountIntput.MaxCnt = elem.maxStack < m_CountIntput.MaxCnt ? elem.maxStack : m_CountIntput.MaxCnt;
		}
	}

	/// <summary>アイテム説明枠</summary>
	[SerializeField]
	DispItemBarBase m_ItemBarBase = null;

	private UIFocusableComponent m_FocusCom = null;



	protected override void Awake()
	{
		base.Awake();
		// Focus is built in Awake, so the count input and both button labels must already be wired
		// in the inspector.
		SetFocus();
	}

	void Start()
	{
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
		// ADD starts at the capped maximum, for example 99, and DEL starts at 1.
		m_CountIntput.NowCnt = mode == WINDOW_MODE.ADD ? m_CountIntput.MaxCnt : 1;

		m_OKLabel.text = wmane.GetText(m_Mode == WINDOW_MODE.DEL ?
			 EQUpgradeWindowManager.TEXT_KEY.CNT_DELETE :
			 EQUpgradeWindowManager.TEXT_KEY.CNT_SELECT);

		// The exp bar is hidden in this panel, but the description callback still sets its value.
		CommonUtilBase.SetActiveRecursively(m_ExpBar.gameObject, false);

		StartCoroutine(BarParamSet());
	}

	/// <summary>
	/// アイテム解説を更新する
	/// </summary>
	IEnumerator BarParamSet()
	{
		yield return ItemDescription.SetDescription(m_Item, 0, (ItemDescription.ItemDescInfo arg1) =>
			{
				ItemElement elem = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_Item.itemNo);
				m_ItemBarBase.SetItemDescInfo(arg1, elem);

				// exp_per is a percent turned into a 0 to 1 slider value, so 45 gives 0.45.
				m_ExpBar.sliderValue = arg1.exp_per / 100.0f;
			}, false, false, false);
	}

	/// <summary>
	/// ボタンクリック時の挙動
	/// </summary>
	/// <param name="component"></param>
	public override void OnChildClick(GameObject component)
	{
		// A null sender gives a null name, which matches neither button and is ignored.
		string compName = component == null ? null : component.name;

		// Buttons are told apart by GameObject name, so renaming them in the scene stops them
		// working here.
		if(compName == "Compound_button")
		{
			ClickOK();
		}
		else if(compName == "Compound_button_02")
		{
			EQUpgradeWindowManager.inst.ChangeItemSelectWindow(false);
		}
	}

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
		// The count chosen in the count input replaces the item's count before it is handed on.
		bag.itemCount = m_CountIntput.NowCnt;

		if ( m_Mode == WINDOW_MODE.ADD )
			wmane.ItemSelectWindow.MaterialAdd(bag);
		else
			wmane.ItemSelectWindow.MaterialRemove(bag);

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
		ret.AddRange(m_CountIntput.GetFocusObjList());
		// The label parents are the button objects, and focus runs from the count controls to OK
		// and then Cancel.
		ret.Add(m_OKLabel.transform.parent.gameObject);
		ret.Add(m_CancelLabel.transform.parent.gameObject);

		return ret;
	}
}
