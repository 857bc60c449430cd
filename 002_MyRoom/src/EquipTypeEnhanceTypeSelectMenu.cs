/*
 * Builds and runs a Unity UI panel where the player picks an enhance type for the equipment
 * currently selected in EquipTypeEnhanceManager. Create instantiates the panel and stores the
 * result callback, Awake fills the fixed labels and places an item bar, and the InitInfo coroutine
 * then builds one name bar per enhance-type element with a known monster race plus a trailing
 * empty bar. Clicks and key input reach ClickBar, which asks the manager for material and money
 * costs and enables OK only for a real element. OK either shows a cannot-change message or hands
 * the chosen element to the callback and moves the manager to Confirm, while close or back returns
 * it to EquipItemSelect.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// Attached to each list bar to carry the enhance-type element it stands for; a null element marks
/// the empty bar.
/// </summary>
public class EquipTypeEnhanceTypeSelectBar : MonoBehaviour
{
	public ItemTypeEnhanceElement ItemTypeEnhanceElement {
		get;
		set;
	}
};

public class EquipTypeEnhanceTypeSelectMenu : UiPanelControl
{
	[SerializeField] private UILabel m_leftTitleLabel					= null;
	[SerializeField] private UILabel m_rightTitleLabel					= null;
	[SerializeField] private UILabel m_typeEnhanceDescLabel			= null;

	[SerializeField] private UILabel m_costMatetialLabel				= null;
	[SerializeField] private UILabel m_costMatetialTitleLabel		    = null;

	[SerializeField] private UILabel m_costMoneyLabel					= null;
	[SerializeField] private UILabel m_costMoneyTitleLabel			    = null;

	[SerializeField] private UILabel m_okButtonLabel					= null;
	[SerializeField] private UILabel m_closeButtonLabel				    = null;

	[SerializeField] private MatDispPanel m_matDispPanel				= null;
	[SerializeField] private ScrollBarPanel_lambda m_ScrollBarPanel			= null;
	[SerializeField] private GameObject m_itemBarBaseCreatePoint		= null;

	[SerializeField] private UIButton m_okButton					= null;
	[SerializeField] private UISprite m_okButtonBack				= null;

	/// <summary>
	/// Assigned only in Create and invoked in ChangeEnhanceTypeConfirmWindow with the selected
	/// element.
	/// </summary>
	private System.Action<ItemTypeEnhanceElement> m_Result				= null;

	/// <summary>
	/// Holds bars in creation order: the enhance-type bars first, then the empty bar last, so index
	/// 0 is the first type bar when any exist.
	/// </summary>
	private List<NameBar> m_BarList										= new List<NameBar>();
	/// <summary>
	/// True while InitInfo rebuilds the list, so OnBackKey ignores the back key until the bars
	/// exist and one is selected.
	/// </summary>
	private bool m_backEventSkip 				 								= false;
	private UIFocusableComponent	m_FocusCom									=	null;
	private ItemBarBase m_itemBarBaseObject											=	null;
	/// <summary>
	/// Set in ClickBar to true only when both the material cost and the money cost can be paid;
	/// ClickOK reads it.
	/// </summary>
	private bool m_enhanceEnable																=	false;

	private ItemTypeEnhanceElement m_selectTypeEnhanceEle		= null;
	/// <summary>
	/// Full tint for the OK button when a real type is selected, grey tint when the empty bar is
	/// selected.
	/// </summary>
	private readonly Color32 ON_BUTTON_COLOR	= new Color32 (255, 255, 255, 255);
	private readonly Color32 OFF_BUTTON_COLOR	= new Color32 (121, 121, 121, 255);

	public static EquipTypeEnhanceTypeSelectMenu Create( System.Action<ItemTypeEnhanceElement> in_result )
	{
		var go = CommonApiBase.CreateUi( GameConstants.UI_ROOT_PATH, Module.ostr("adp0") );
		var ret = go.GetComponent<EquipTypeEnhanceTypeSelectMenu>();

		ret.m_Result = in_result;

		return ret;
	}

	// awake
	protected override void Awake()
	{
		base.Awake();
		
		// Links the close and OK button objects to this panel through panelControll.
		m_closeButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl> ().panelControll = this;
		m_okButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl> ().panelControll = this;

		// タイトル文字
		m_leftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.TITLE_LABEL_ENHANCE_TYPE);

		// 説明文.
		m_typeEnhanceDescLabel.text = StringTable.GetStringTable(StringTable.TableData.WINDOW_ENHANCE_TYPE_MESSAGE);

		// 素材文字.
		m_costMatetialLabel.text = StringTable.GetStringTable(StringTable.TableData.WINDOW_ENHANCE_TYPE_CHANGE_COST);
		m_costMatetialTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.WINDOW_ENHANCE_TYPE_CHANGE_COST_MATERIAL);
		m_costMoneyTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.WINDOW_ENHANCE_AMPLIFY_COST_MONEY);

		m_okButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ID_OK);
		m_closeButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ID_CLOSE);

		// 生成.
		m_itemBarBaseObject = ItemBarBase.Create();
		// Parents the item bar under the anchor and resets local position and scale so it sits
		// exactly on the anchor at unit size.
		m_itemBarBaseObject.transform.parent = m_itemBarBaseCreatePoint.transform;
		m_itemBarBaseObject.transform.localPosition = Vector3.zero;
		m_itemBarBaseObject.transform.localScale = new Vector3(1f, 1f, 1f);
	}

	// 情報セット
	public IEnumerator InitInfo ()
	{
		m_backEventSkip = true;

		// Existing bars are destroyed and the list emptied first, so InitInfo can be run again
		// without duplicating bars.
		m_ScrollBarPanel.AllBarDestroy ();
		m_BarList.Clear();

		ItemTypeEnhanceElement[] tmpTypeEleTable = GlobalResources.GLOBAL_RESOURCES.itemTypeEnhanceData.elements;
		for (var tmpTypeEleTableIndex = 0; tmpTypeEleTableIndex < tmpTypeEleTable.Length; tmpTypeEleTableIndex++)
		{
			var ele = tmpTypeEleTable[tmpTypeEleTableIndex];
			CreateBar (ele);
		}

		// さらにバーの生成（何もしないためのバー）
		CreateNullBar ();

		// Waits one frame before selecting a bar and clearing the back-key skip flag.
		yield return 0;

		m_backEventSkip = false;
		// Selects the first bar, which is the first element with a known race, or the empty bar if
		// no element matched.
		ClickBar (m_BarList[0]);

		// 選択中の装備の情報をセット.
		var equipInfo = EquipTypeEnhanceManager.inst.SelectEquipItem;
		m_itemBarBaseObject.SetItem (equipInfo.Bag.Value);

		// アーマー.
		if (equipInfo.ClothInfo != null) {
			m_itemBarBaseObject.SetClothUniqueInfo (equipInfo.Bag.Value, equipInfo.ClothInfo);
		} else {
			// 武器だった場合.
			if (equipInfo.WeaponInfo != null) {
				m_itemBarBaseObject.SetWeaponUniqueInfo (equipInfo.Bag.Value, equipInfo.WeaponInfo);
			}
		}

		SetFocus ();
	}

	// バー作る.
	void CreateBar ( ItemTypeEnhanceElement ele )
	{
		// Looks the race up by the element type cast to byte; elements with no race get no bar, so
		// 5 elements with 2 unknown types give 3 type bars plus the empty bar.
		var race = GlobalResources.GLOBAL_RESOURCES.monsterRaceData.find ((byte)ele.type);
		if (race == null) {
			return;
		}

		m_ScrollBarPanel.CreateAndSetBar<NameBar>(
			(bar, idx) => {
				bar.transform.localScale = new Vector3(0.8f, 1f,1f);
				bar.NameText = race.name;
				bar.gameObject.AddComponent<EquipTypeEnhanceTypeSelectBar>().ItemTypeEnhanceElement = ele;
				// Prefixes the object name with the element id, so id 3 gives "3_" followed by the
				// original name.
				bar.gameObject.name = ele.id.ToString() + "_" +  bar.gameObject.name; 
			},
			(list) => this.m_BarList.AddRange(list.ToArray()),
			1, NameBar.ResPath, this);
	}

	// Barを生成.
	void CreateNullBar () {
		//　何もしない欄を１個作る.

		m_ScrollBarPanel.CreateAndSetBar<NameBar>(
			(bar, idx) =>
			{
				bar.transform.localScale = new Vector3(0.8f,1.0f,1.0f);
				bar.NameText = StringTable.GetStringTable(StringTable.TableData.THE_LIST_EMPTY);
				// The null element is what makes ClickBar disable the OK button for this bar.
				bar.gameObject.AddComponent<EquipTypeEnhanceTypeSelectBar>().ItemTypeEnhanceElement = null;
						bar.gameObject.name = "normal" + bar.gameObject.name;
			}, 
			(list)=>
			{
				this.m_BarList.AddRange(list.ToArray());
			}, 
			1, NameBar.ResPath, this );
	}

	private void ClickBar(NameBar typeBar)
	{
		if (typeBar == null) {
			return;
		}

		// 更新なったときに戻す.
		foreach (var bar in m_BarList) {
			bar.ChangeNormalColor ();
		}

		typeBar.ChangeSelectColor ();

		var comp = typeBar.gameObject.GetComponent<EquipTypeEnhanceTypeSelectBar> ();
		var EnhanceTypeEle = comp.ItemTypeEnhanceElement;
		string matListStr = string.Empty;
		string matCostStr = string.Empty;

		// The manager fills the material list and count strings through the refs and returns
		// whether the material cost is met; it is called with a null element for the empty bar
		// too.
		bool costCheck = EquipTypeEnhanceManager.inst.GetCostItemString (
							 EnhanceTypeEle, ref matListStr, ref matCostStr);

		// 表示.

		// リスト表示.
		this.m_matDispPanel.CountLabel.text = matCostStr;
		this.m_matDispPanel.DescText = matListStr;

		// 友情.
		this.m_costMoneyLabel.text = EquipTypeEnhanceManager.inst.GetCostMoneyString ();

		// OK only proceeds when materials and money are both sufficient.
		m_enhanceEnable = costCheck && EquipTypeEnhanceManager.inst.isEnableCostMoney ();


		// タイトル文字差し替え.
		this.m_rightTitleLabel.text = string.Format (StringTable.GetStringTable (StringTable.TableData.WINDOW_ENHANCE_TYPE_CANGE), typeBar.NameText);

		// ボタンカラー変化.
		bool check = (EnhanceTypeEle != null);
		m_selectTypeEnhanceEle = EnhanceTypeEle;

		// The OK collider follows only whether a type is chosen, not the cost, so a real type with
		// too little cost still allows a click and ClickOK then shows the cannot-change message.
		Color32 c = (check == true ? ON_BUTTON_COLOR : OFF_BUTTON_COLOR);

		m_okButton.GetComponent<Collider> ().enabled = check;
		m_okButton.defaultColor = c;
		m_okButtonLabel.color = c;
		m_okButtonBack.color = c;
	}

	private void ClickOK() {
		if (m_enhanceEnable == false) {
			// The panel is hidden while the message window is open and shown again in its callback
			// whatever the result.
			this.gameObject.SetActive (false);
			OkWindowExec.Create (
				(bool _ret) => {
					this.gameObject.SetActive (true);
				},
				StringTable.GetStringTable (StringTable.TableData.TITLE_LABEL_ENHANCE_TYPE),
				StringTable.GetStringTable (StringTable.TableData.WINDOW_ENHANCE_TYPE_CANNOT_CHANGE));
			return;
		}

		ChangeEnhanceTypeConfirmWindow ();
		return;
	}

	private void WindowClose() {
		
		EquipTypeEnhanceManager.inst.ChangeState (EquipTypeEnhanceManager.State.EquipItemSelect);
	}

	private void ChangeEnhanceTypeConfirmWindow() {
		// The callback gets the element before the manager switches to the Confirm state.
		m_Result (m_selectTypeEnhanceEle);

		EquipTypeEnhanceManager.inst.ChangeState (EquipTypeEnhanceManager.State.Confirm);
	}

	// 有効.
	public override void OnChildClick (GameObject component)
	{
		StartCoroutine (OnClickTask (component));
	}

	private IEnumerator OnClickTask (GameObject component)
	{
		// A bar click is handled first; the name checks below then catch the OK and close buttons.
		NameBar bar = component.GetComponent<NameBar> ();
		if (bar != null) {
			ClickBar (bar);
		}

		if (component.name == "E_SellButtonBack") {
			ClickOK ();
			yield break;
		}

		if (component.name == "CloseButton") {
			WindowClose ();
			yield break;
		}
	}

	public override void OnBackKey() {
		// Back key is ignored while InitInfo is still building the list.
		if (m_backEventSkip) {
			return;
		}

		WindowClose ();
	}

	// フォーカスオブジェクトのリストを取る(子クラスで使う).
	public GameObject[] GetFocusObjList()
	{
		// Focus order is the bars, then the material panel objects, then the close button, then
		// the OK button.
		List<GameObject> objList = new List<GameObject>();

		foreach (var bar in m_BarList) {
			objList.Add (bar.gameObject);
		}

		objList.AddRange (m_matDispPanel.GetFocusObjList ());
		objList.Add (m_closeButtonLabel.transform.parent.gameObject);
		objList.Add (m_okButtonLabel.transform.parent.gameObject);
				
		return objList.ToArray();
	}

	private void SetFocus()
    {
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(
			GetFocusObjList(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject);
		// Submitting on a type bar moves focus to the OK button; submitting on the empty bar or on
		// any non-bar object does nothing here.
		m_FocusCom.onSubmitKeyAction = (GameObject obj) =>
		{
			if (obj == null) {
				return;
			}

			var _bar = obj.GetComponent<EquipTypeEnhanceTypeSelectBar>();
			if(_bar != null)
			{
				//	タイプが選ばれたバーのとき
				if (_bar.ItemTypeEnhanceElement != null) {
					m_FocusCom.SelectObject( m_okButtonLabel.transform.parent.gameObject, false );
				}
			}
		};
	}
}
