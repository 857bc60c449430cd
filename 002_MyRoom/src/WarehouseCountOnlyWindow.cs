/*
 * Lets the player choose a quantity of one inventory item, then starts WarehouseWindowManager's
 * DrawerTask or DepositTask with that count. After Create, the caller must set Manager and call
 * SetInfo. SetInfo sets the upper limit, starts the count at that limit and picks texts by TYPE.
 * The count changes through the plus/minus buttons or typed input, which is clamped to
 * 1..m_maxStack, and the buttons are hidden at the limits. Confirming, cancelling or pressing back
 * only hides the panel, and OnEnable resets focus when it is shown again.
 */
using UnityEngine;
using System.Collections.Generic;

public class WarehouseCountOnlyWindow : UiPanelControl
{

	/// <summary>
	/// Chooses both the texts set in SetText and which manager task PushOK starts.
	/// </summary>
	public enum TYPE
	{
		DRAWER,
		DEPOSIT
	}

	//------------------------------
	// シリアライズプロパティ(GUI)
	//------------------------------
	[SerializeField]
	private UILabel m_titleLabel;
	[SerializeField]
	private UILabel m_countLabel;
	[SerializeField]
	private UIInput m_coutInputLabel;
	[SerializeField]
	private UILabel m_cancelButtonLabel;
	[SerializeField]
	private UILabel m_selectButtonLabel;
	[SerializeField]
	private GameObject m_upButton;
	[SerializeField]
	private GameObject m_downButton;

	[SerializeField]
	private DispItemBarBase m_itemBar;

	/// <summary> アイテム数   </summary>
	private int m_itemCount;

	/// <summary> 最大所長数 </summary>
	private int m_maxStack;

	/// <summary> 取扱種別 </summary>
	private TYPE m_type;

	/// <summary> 操作対象アイテム </summary>
	private InventoryListResponsePacket.Bag m_item;

	private ItemElement m_itemInfo;

	private UIFocusableComponent m_focusCom;

	private WarehouseWindowManager m_mane;


	/// <summary>
	/// Must be set before any click or back key, since those handlers use m_mane without a null
	/// check.
	/// </summary>
	public WarehouseWindowManager Manager
	{
		set { m_mane = value; }
	}

	//------------------------------
	// パブリックメソッド(static)
	//------------------------------
	//-------------------------------------------------------
	/// <summary>
	/// インスタンス

	/// </summary>
	public static WarehouseCountOnlyWindow Create()
	{
		var window = CommonApiBase.CreateUi(
			"Window/prefabs/Menu/WarehousePanel",
			"WarehouseCountOnlyWindow",
			 true).GetComponent<WarehouseCountOnlyWindow>();
		return window;
	}


	/// <summary>
	/// Setアイテム情報

	/// </summary>
	public void SetInfo(InventoryListResponsePacket.Bag bag, ItemElement ele, TYPE type, int maxCount = 0)
	{
		m_item = bag;

		// The limit is the smaller of the bag count and the item's maxStack, e.g. 150 held with
		// maxStack 99 gives 99.
		if (bag.itemCount > ele.maxStack)
		{
			m_maxStack = ele.maxStack;
		}
		else
		{
			m_maxStack = bag.itemCount;
		}

		// A positive maxCount replaces that limit outright, even when it is larger.
		if (maxCount > 0)
		{
			m_maxStack = maxCount;
		}

		// The count starts at the limit, which is why the up button is hidden just below.
		m_itemCount = m_maxStack;

		m_coutInputLabel.text = m_itemCount.ToString();

		m_upButton.SetActive(false);
		// The down button is enabled only when the bag holds more than one. Otherwise it keeps its
		// prefab state.
		if (bag.itemCount > 1)
		{
			m_downButton.SetActive(true);
		}

		m_itemBar.SetItemInfo(m_item);
		m_itemInfo = ele;

		m_type = type;
		SetText();
	}

	//------------------------------
	// プロテクトメソッド
	//------------------------------
	protected override void Awake()
	{
		base.Awake();

		m_cancelButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.BT_Cancel);
		m_countLabel.text = StringTable.GetStringTable(StringTable.TableData.MENU_GoldMenu_05);

		// Kept so OnEnable can reset the selection each time the panel is reshown.
		m_focusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject);
	}

	//-------------------------------------------------------
	// 内部実装
	//-------------------------------------------------------

	private void SetText()
	{
		if (TYPE.DRAWER == m_type)
		{
			m_titleLabel.text = StringTable.GetStringTable(StringTable.TableData.MENU_WarehouseMenu_07);
			m_selectButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.MENU_WarehouseMenu_09);
		}
		else
		{
			m_titleLabel.text = StringTable.GetStringTable(StringTable.TableData.MENU_WarehouseMenu_12);
			m_selectButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.BT_Decide);
		}
	}

	private void PushOK()
	{
		if (TYPE.DRAWER == m_type)
		{
			// Started on GameSystem.inst rather than this object because the panel is deactivated
			// right after, and Unity stops coroutines on inactive objects.
			GameSystem.inst.StartCoroutine(m_mane.DrawerTask(m_item, m_itemInfo, m_itemCount));
		}
		else
		{
			GameSystem.inst.StartCoroutine(m_mane.DepositTask(m_item, m_itemInfo, m_itemCount));
		}
		this.gameObject.SetActive(false);
	}

	public override void OnChildClick(GameObject component)
	{
		string childName = component.name;
		if (childName != null)
		{
			if (childName == "PlusButton")
			{
				// There is no explicit clamp here, so staying within range depends on the plus
				// button being hidden once the limit is reached.
				m_itemCount++;
				if (m_itemCount >= m_maxStack)
				{
					m_upButton.SetActive(false);
				}
				if (!m_downButton.activeSelf)
				{
					m_downButton.SetActive(true);
				}
				m_coutInputLabel.text = m_itemCount.ToString();
			}
			else if (childName == "MinusButton")
			{
				// Likewise relies on the minus button being hidden at 1.
				m_itemCount--;
				if (m_itemCount <= 1 )
				{
					m_downButton.SetActive(false);
				}
				if (!m_upButton.activeSelf)
				{
					m_upButton.SetActive(true);
				}
				m_coutInputLabel.text = m_itemCount.ToString();
			}
			else if (childName == "CancelButton")
			{
				// Lets the manager accept item bar clicks again and reshows its main panel. The
				// back key does the same.
				m_mane.isClickBarTask = false;
				m_mane.SetMainActive(true);
				this.gameObject.SetActive(false);
			}

			else if (childName == "SelectButton")
			{
				this.PushOK();
			}
		}
	}

	public override void OnBackKey()
	{
		m_mane.isClickBarTask = false;
		m_mane.SetMainActive(true);
		gameObject.SetActive(false);
	}

	/// <summary>
	/// 個数入力が変わった時のメソッド

	/// </summary>
	private void OnInputItemCount(string _message)
	{
		int i = 0;
		// Any non-digit, including a minus sign, empties the whole input, so "-5" or "3a" becomes
		// 1.
		char[] charArr = _message.ToCharArray();
		for(; i < charArr.Length; i++)
		{
			if(charArr[i] < '0' || charArr[i] > '9')
			{
				_message = "";
				break;
			}
		}

		int inputCount = 1;
		if(_message.Length != 0)
		{
			// A string of digits too big for an int counts as the largest int, clamped below.
			if(!int.TryParse(_message, out inputCount))
			{
				inputCount = int.MaxValue;
			}
		}

		// Results of 1 or below, e.g. from "0" or empty input, become 1. For example, with a limit
		// of 20, "35" becomes 20 and hides the up button, while "7" shows both buttons.
		if(inputCount > 1)
		{
			if(inputCount >= m_maxStack)
			{
				inputCount = m_maxStack;
				m_upButton.SetActive(false);
				m_downButton.SetActive(true);
			}
			else
			{
				m_upButton.SetActive(true);
				m_downButton.SetActive(true);
			}
		}
		else
		{
			inputCount = 1;
			m_upButton.SetActive(true);
			m_downButton.SetActive(false);
		}

		m_itemCount = inputCount;
		// Rewrites the field so it shows the normalized count rather than what was typed.
		m_coutInputLabel.text = m_itemCount.ToString();
	}

	void OnEnable()
	{
		if (null != m_focusCom)
		{
			m_focusCom.SelectReset();
		}
	}

	/// <summary>
	/// Focus order is up, down, cancel, then select. The last two are the parents of their labels.
	/// </summary>
	private List<GameObject> GetFocusList()
	{
		var objs = new List<GameObject>();
		{
			objs.Add(m_upButton.gameObject);
			objs.Add(m_downButton.gameObject);

			objs.Add(m_cancelButtonLabel.transform.parent.gameObject);
			objs.Add(m_selectButtonLabel.transform.parent.gameObject);
		}

		return objs;
	}
}
