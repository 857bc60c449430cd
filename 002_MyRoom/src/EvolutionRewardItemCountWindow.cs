/*
 * A popup for choosing how many units of one inventory stack to act on, from 1 up to the stack's
 * item count. It then either takes those units out of the garage into the sub-bag (accept) or
 * sends them to the garage, and reports the server result in an OK dialog. Create instantiates the
 * prefab and calls Init, which positions the panel and calls SetInfo to fill the icon, labels and
 * starting count. SetInfo uses m_itemIcon and m_FocusCom, which Awake creates, so Awake must run
 * before Init. The count changes by tapping, by holding (Update drives CountPress) or by typing
 * (CountCheck clamps the text).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EvolutionRewardItemCountWindow : UiPanelControl
{
	[SerializeField]
	private UILabel m_TitleLabel;

	[SerializeField]
	private UILabel m_AcceptButtonLabel;

	[SerializeField]
	private UILabel m_SendStorageButtonLabel;

	[SerializeField]
	private UILabel m_CancelButtonLabel;

	[SerializeField]
	private UILabel m_NumberTextLabel;

	[SerializeField]
	private UILabel m_ItemNameLabel;

	[SerializeField]
	private UILabel m_ItemDetailLabel;

	[SerializeField]
	private UILabel m_ItemEffectLabel;

	[SerializeField]
	private UISprite m_ElementIcon;

	[SerializeField]
	private UIGrid m_RankRoot;

	[SerializeField]
	private UILabel m_SlashLabel;

	[SerializeField]
	private InputCheck m_CountInput;

	[SerializeField]
	private GameObject m_UpButton;

	[SerializeField]
	private GameObject m_DownButton;

	[SerializeField]
	private GameObject m_AcceptButton;

	[SerializeField]
	private GameObject m_SendGarageButton;

	[SerializeField]
	private GameObject m_CancelButton;

	/// <summary>
	/// While a count button is held, the count steps every 0.25 s; after the hold has lasted 1.5 s,
	/// it steps every 0.05 s instead.
	/// </summary>
	private readonly float COUNT_INTERVAL_TIME_NORMAL = 0.25f;

	private readonly float COUNT_INTERVAL_TIME_FAST = 0.05f;

	private readonly float COUNT_INTERVAL_CHANGE_TIME = 1.5f;

	/// <summary>
	/// Holds the OK dialog created after a server call; OnBackKey does nothing while it is set.
	/// </summary>
	private GameObject dialog
	{
		get;
		set;
	}

	/// <summary>
	/// Seconds since the last step of a hold; CountPress resets it after each step.
	/// </summary>
	private float m_CountTime;

	/// <summary>
	/// Seconds since the hold began; this decides when stepping switches to the fast interval.
	/// </summary>
	private float m_SpeadUpTime;

	private float m_IntervalTime;

	private bool m_PressFlag;

	/// <summary>
	/// Direction of the current hold or tap: true counts up, false counts down.
	/// </summary>
	private bool m_UpDownFlag;

	/// <summary>
	/// The chosen count sent to the server; NumberChange and CountCheck keep it between 1 and
	/// m_Bag.itemCount.
	/// </summary>
	private int m_NowCount;

	private UIFocusableComponent m_FocusCom;

	[SerializeField]
	private GameObject m_BarWindow;

	[SerializeField]
	private Transform m_itemIconRoot;

	private InventoryListResponsePacket.Bag m_Bag;

	private ItemElement element;

	private Action<GameConstants.WindowResult> m_Result;

	protected ItemBarCommonParts CommonParts;

	private ItemIcon m_itemIcon;

	public static EvolutionRewardItemCountWindow Create(Action<GameConstants.WindowResult> res, InventoryListResponsePacket.Bag in_bag)
	{
		// CreateUi is given the object name and prefab path, and Init fills the new instance
		// before it is returned.
		EvolutionRewardItemCountWindow component = CommonApiBase.CreateUi("EvolutionRewardItemCountWindow", "UI/PopUp/EvolutionRewardItemCountWindow").GetComponent<EvolutionRewardItemCountWindow>();
		component.Init(res, in_bag);
		return component;
	}

	private void Init(Action<GameConstants.WindowResult> res, InventoryListResponsePacket.Bag in_bag)
	{
		m_Result = res;
		Vector3 localPosition = base.transform.localPosition;
		// Keeps y and z and sets x to half the UI root width minus 265, e.g. a width of 1280 gives
		// x = 375.
		base.transform.localPosition = new Vector3(GameSystemBase.UIRootWidth * 0.5f - 265f, localPosition.y, localPosition.z);
		m_Bag = in_bag;
		SetInfo(m_Bag);
		// This runs after SetInfo, so for non-pets the accept label set here replaces the
		// ITEM_ACCEPT text that ChangeItemDisp chose.
		m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_POP_TITLE_PARTS_COUNT);
		element = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_Bag.itemNo);
		if (element.isPet)
		{
			m_AcceptButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_POP_BUTTON_LABEL_EVOLUTION_CONTINUATION_PET);
		}
		else
		{
			m_AcceptButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_POP_BUTTON_LABEL_EVOLUTION_CONTINUATION);
		}
	}

	protected override void Awake()
	{
		base.Awake();
		// SetInfo calls m_itemIcon and m_FocusCom, so both are created here, before Init.
		m_itemIcon = ItemIcon.Create(m_itemIconRoot);
		CommonParts.GetRankIcon(m_RankRoot, m_SlashLabel);
		m_NumberTextLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_POP_TEXT_GET_COUNT);
		m_SendStorageButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_POP_BUTTON_LABEL_SEND_GARAGE);
		m_CancelButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_NAME_BACK_BUTTON);
		SetFocus();
	}

	public void SetInfo(InventoryListResponsePacket.Bag in_Bag)
	{
		// The connect dialog stays up until the description callback below deletes it.
		CommonUtilBase.CreateConnectDialog();
		m_Bag = in_Bag;
		element = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_Bag.itemNo);
		m_itemIcon.SetItemInfo(element);
		if (element.isPet)
		{
			ChangePetDisp();
		}
		else
		{
			ChangeItemDisp();
		}
		// The count starts at the whole stack, so Up is hidden and Down shows only when there is
		// more than one unit.
		m_NowCount = m_Bag.itemCount;
		m_CountInput.text = m_NowCount.ToString();
		if (m_NowCount > 1)
		{
			CommonUtilBase.SetActiveRecursively(m_DownButton, true);
		}
		else
		{
			CommonUtilBase.SetActiveRecursively(m_DownButton, false);
		}
		CommonUtilBase.SetActiveRecursively(m_UpButton, false);
		m_CountTime = 0f;
		m_SpeadUpTime = 0f;
		// Refreshes the focus targets, since ChangePetDisp may have hidden the send button.
		m_FocusCom.SetParts(GetFocusObjList(), true);
		StartCoroutine(ItemDescription.SetDescription(m_Bag, 0, delegate(ItemDescription.ItemDescInfo dec)
		{
			if (element.isPet)
			{
				// For pets, the item's own description is put before the generated text.
				m_ItemDetailLabel.text = element.jpDescription + dec.desc;
			}
			else
			{
				m_ItemDetailLabel.text = dec.desc;
			}
			m_ItemNameLabel.text = dec.name;
			m_ItemEffectLabel.text = dec.param;
			CommonParts.SetDescription(dec);
			if (dec.attIconName != string.Empty)
			{
				m_ElementIcon.enabled = true;
				m_ElementIcon.spriteName = dec.attIconName;
			}
			else
			{
				m_ElementIcon.enabled = false;
			}
			// Compares the detail label's drawn height (relative height times y scale) with the
			// bar window's y scale minus 10. For example, 12 × 30 = 360 against a scale of 300
			// gives 360 > 290, so the collider is enabled.
			Vector2 relativeSize = m_ItemDetailLabel.relativeSize;
			float y = relativeSize.y;
			Vector3 localScale = m_ItemDetailLabel.transform.localScale;
			float num = y * localScale.y;
			Vector3 localScale2 = m_BarWindow.transform.localScale;
			if (num > localScale2.y - 10f)
			{
				m_BarWindow.GetComponent<Collider>().enabled = true;
			}
			else
			{
				m_BarWindow.GetComponent<Collider>().enabled = false;
			}
			CommonUtilBase.DeleteConnectDialog();
		}, false, false, false));
	}

	private void ChangeItemDisp()
	{
		m_AcceptButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_POP_BUTTON_LABEL_ITEM_ACCEPT);
		// Item layout: Accept and Send sit side by side at y -265, with Cancel centred below them.
		m_CancelButton.transform.localPosition = new Vector3(0f, -345f, 0f);
		m_SendGarageButton.transform.localPosition = new Vector3(140f, -265f, 0f);
		m_AcceptButton.transform.localPosition = new Vector3(-140f, -265f, 0f);
	}

	private void ChangePetDisp()
	{
		// Pet layout: the send button is hidden, and Accept and Cancel share the bottom row.
		m_AcceptButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_POP_BUTTON_LABEL_EVOLUTION_CONTINUATION_PET);
		m_AcceptButton.transform.localPosition = new Vector3(-140f, -345f, 0f);
		m_CancelButton.transform.localPosition = new Vector3(140f, -345f, 0f);
		m_SendGarageButton.gameObject.SetActive(value: false);
	}

	/// <summary>
	/// Moves m_NowCount units of this stack's unique item from the SubBag to the GARAGE and waits
	/// for the server result.
	/// </summary>
	private IEnumerator MoveToGarage()
	{
		string message;
		CommonUtilBase.CreateConnectDialog();
		ServerApiResult result = ServerApiResult.None;
		yield return CommonApi.MoveToGarageStart(delegate(ServerApiResult res)
		{
			result = res;
		}, InventoryType.SubBag, this.m_Bag.itemUniqueNo, this.m_NowCount, InventoryType.GARAGE);
		CommonUtilBase.DeleteConnectDialog();
		message = string.Empty;
		if (result == ServerApiResult.GAMEAPIRESULT_OK)
		{
			message = string.Format(StringTable.GetStringTable(StringTable.TableData.ST_POP_STORAGE_CONTINUATION_ITEM), this.element.jpName, this.m_NowCount);
			dialog = OkWindowExec.Create(delegate
			{
				this.m_Result(GameConstants.WindowResult.EXECUTION);
				UnityEngine.Object.Destroy(this.gameObject);
			}, StringTable.GetStringTable(StringTable.TableData.ST_POP_TITLE_COMUNICATION_INFO), message).gameObject;
		}
		else
		{
			// Only these two failures get a message; any other failure shows the dialog with an
			// empty message. Every outcome still reports EXECUTION and closes the window when OK
			// is pressed.
			if (result == ServerApiResult.GAMEAPIRESULT_TOO_LOW_AMOUNT || result == ServerApiResult.GAMEAPIRESULT_INVENTRY_STACK_OVERFLOW)
			{
				message = StringTable.GetStringTable(StringTable.TableData.ST_POP_ERROR_INVALID_AMOUNT);
			}
			dialog = OkWindowExec.Create(delegate
			{
				this.m_Result(GameConstants.WindowResult.EXECUTION);
				UnityEngine.Object.Destroy(this.gameObject);
			}, StringTable.GetStringTable(StringTable.TableData.ST_POP_TITLE_COMUNICATION_INFO), message).gameObject;
		}
	}

	/// <summary>
	/// Takes m_NowCount units of the stack into the SubBag. Results not listed in the switch create
	/// no dialog, so the window stays open.
	/// </summary>
	private IEnumerator ItemDrawer()
	{
		string message;
		CommonUtilBase.CreateConnectDialog();
		ServerApiResult s_res = ServerApiResult.None;
		yield return CommonApi.MoveFromGarageStart(delegate(ServerApiResult obj)
		{
			s_res = obj;
		}, InventoryType.SubBag, this.m_Bag.itemUniqueNo, this.m_NowCount);
		CommonUtilBase.DeleteConnectDialog();
		// The element is looked up again from the bag's item number, and the success message uses
		// its name.
		this.element = GlobalResources.GLOBAL_RESOURCES.itemData.find(this.m_Bag.itemNo);
		switch (s_res)
		{
		case ServerApiResult.GAMEAPIRESULT_INVENTRY_MAYBE_STACK_OVERFLOW:
		case ServerApiResult.GAMEAPIRESULT_INVENTRY_WEIGHT_OVER:
			dialog = OkWindowExec.Create(delegate
			{
				this.m_Result(GameConstants.WindowResult.EXECUTION);
				UnityEngine.Object.Destroy(this.gameObject);
			}, StringTable.GetStringTable(StringTable.TableData.ST_POP_TITLE_GARAGE_INFO), StringTable.GetStringTable(StringTable.TableData.ST_POP_INVENTORY_OVER)).gameObject;
			break;
		case ServerApiResult.GAMEAPIRESULT_INVENTRY_STACK_OVERFLOW:
		case ServerApiResult.GAMEAPIRESULT_TOO_LOW_AMOUNT:
			dialog = OkWindowExec.Create(delegate
			{
				this.m_Result(GameConstants.WindowResult.EXECUTION);
				UnityEngine.Object.Destroy(this.gameObject);
			}, StringTable.GetStringTable(StringTable.TableData.ST_POP_TITLE_GARAGE_INFO), StringTable.GetStringTable(StringTable.TableData.ST_POP_ITEM_REGAIN_ERROR)).gameObject;
			break;
		case ServerApiResult.GAMEAPIRESULT_OK:
			if (this.element.isPet)
			{
				message = string.Format(StringTable.GetStringTable(StringTable.TableData.ST_POP_RESULT_STORAGE_PET), this.element.jpName);
			}
			else
			{
				message = string.Format(StringTable.GetStringTable(StringTable.TableData.ST_POP_RESULT_STORAGE_ITEM), this.element.jpName, this.m_NowCount);
			}
			dialog = OkWindowExec.Create(delegate
			{
				this.m_Result(GameConstants.WindowResult.EXECUTION);
				UnityEngine.Object.Destroy(this.gameObject);
			}, StringTable.GetStringTable(StringTable.TableData.ST_POP_TITLE_GARAGE_INFO), message).gameObject;
			// Quest progress is told the item number and count only when the take-out succeeds.
			SceneManager.questProgressManager.SetTargetItemInfo(this.element.itemNo, this.m_NowCount);
			break;
		}
	}

	/// <summary>
	/// Moves the count by one within 1..itemCount and shows or hides the arrows to match. For
	/// example, with itemCount 3 and a count of 2, stepping up gives 3 and hides Up; a step down
	/// then shows Up again.
	/// </summary>
	public void NumberChange(bool in_UpDownFlag)
	{
		if (in_UpDownFlag)
		{
			// Any step up leaves room to go down, so Down is shown first.
			if (!m_DownButton.activeInHierarchy)
			{
				CommonUtilBase.SetActiveRecursively(m_DownButton, true);
			}
			if (m_NowCount < m_Bag.itemCount)
			{
				m_NowCount++;
				m_CountInput.text = m_NowCount.ToString();
				if (m_NowCount == m_Bag.itemCount)
				{
					CommonUtilBase.SetActiveRecursively(m_UpButton, false);
				}
			}
			else if (m_UpButton.activeInHierarchy)
			{
				CommonUtilBase.SetActiveRecursively(m_UpButton, false);
			}
		}
		else
		{
			if (!m_UpButton.activeInHierarchy)
			{
				CommonUtilBase.SetActiveRecursively(m_UpButton, true);
			}
			if (m_NowCount > 1)
			{
				m_NowCount--;
				m_CountInput.text = m_NowCount.ToString();
				if (m_NowCount == 1)
				{
					CommonUtilBase.SetActiveRecursively(m_DownButton, false);
				}
			}
			else if (m_DownButton.activeInHierarchy)
			{
				CommonUtilBase.SetActiveRecursively(m_DownButton, false);
			}
		}
	}

	/// <summary>
	/// Parses the typed count and clamps it. With itemCount 5, typing "7" gives 5 with Up hidden,
	/// and typing "0" gives 1 with Down hidden. Text that is not a number resets the count to 1.
	/// When itemCount is 1, the first branch wins, so Down stays shown.
	/// </summary>
	public void CountCheck()
	{
		int result;
		if (int.TryParse(m_CountInput.text, out result))
		{
			if (result >= m_Bag.itemCount)
			{
				result = m_Bag.itemCount;
				if (m_UpButton.activeInHierarchy)
				{
					CommonUtilBase.SetActiveRecursively(m_UpButton, false);
				}
				if (!m_DownButton.activeInHierarchy)
				{
					CommonUtilBase.SetActiveRecursively(m_DownButton, true);
				}
			}
			else if (result <= 1)
			{
				result = 1;
				if (m_DownButton.activeInHierarchy)
				{
					CommonUtilBase.SetActiveRecursively(m_DownButton, false);
				}
				if (!m_UpButton.activeInHierarchy)
				{
					CommonUtilBase.SetActiveRecursively(m_UpButton, true);
				}
			}
			else
			{
				if (!m_UpButton.activeInHierarchy)
				{
					CommonUtilBase.SetActiveRecursively(m_UpButton, true);
				}
				if (!m_DownButton.activeInHierarchy)
				{
					CommonUtilBase.SetActiveRecursively(m_DownButton, true);
				}
			}
			m_NowCount = result;
			m_CountInput.text = m_NowCount.ToString();
		}
		else
		{
			m_NowCount = 1;
			m_CountInput.text = m_NowCount.ToString();
			if (m_DownButton.activeInHierarchy)
			{
				CommonUtilBase.SetActiveRecursively(m_DownButton, false);
			}
			if (!m_UpButton.activeInHierarchy)
			{
				CommonUtilBase.SetActiveRecursively(m_UpButton, true);
			}
		}
	}

	public override void OnChildClick(GameObject component)
	{
		StartCoroutine(OnClickTask(component));
	}

	/// <summary>
	/// Dispatches on the clicked object's name; both storage button names send to the garage.
	/// </summary>
	private IEnumerator OnClickTask(GameObject component)
	{
		switch (component.name)
		{
		case "AcceptButton":
			yield return ItemDrawer();
			break;
		case "GiveStorageButton":
		case "SendStorageButton":
			yield return MoveToGarage();
			break;
		case "CancelButton":
			m_Result(GameConstants.WindowResult.Cancel);
			UnityEngine.Object.Destroy(base.gameObject);
			break;
		case "UpButton":
			// A tap ends any hold and makes one step at the normal interval.
			m_PressFlag = false;
			m_UpDownFlag = true;
			m_CountTime = 0f;
			m_SpeadUpTime = 0f;
			m_IntervalTime = COUNT_INTERVAL_TIME_NORMAL;
			NumberChange(m_UpDownFlag);
			break;
		case "DownButton":
			m_PressFlag = false;
			m_UpDownFlag = false;
			m_CountTime = 0f;
			m_SpeadUpTime = 0f;
			m_IntervalTime = COUNT_INTERVAL_TIME_NORMAL;
			NumberChange(m_UpDownFlag);
			break;
		}
	}

	/// <summary>
	/// Once a result dialog exists, the back key is ignored so that dialog's OK callback closes the
	/// window.
	/// </summary>
	public override void OnBackKey()
	{
		if (dialog != null)
		{
			return;
		}
		m_Result(GameConstants.WindowResult.Cancel);
		UnityEngine.Object.Destroy(base.gameObject);
	}

	private void Update()
	{
		// While a button is held, CountPress runs every frame and decides when to step.
		if (m_PressFlag)
		{
			CountPress(m_UpDownFlag);
		}
	}

	public override void OnChildPress(GameObject component, bool isPressed)
	{
		OnPressTask(component, isPressed);
	}

	/// <summary>
	/// Pressing Up or Down starts a hold from zero timers at the normal interval; releasing only
	/// clears the flag. The timers are reset on the next press.
	/// </summary>
	private void OnPressTask(GameObject component, bool isPressed)
	{
		string name = component.name;
		switch (name)
		{
		case "UpButton":
			if (isPressed)
			{
				m_PressFlag = true;
				m_UpDownFlag = true;
				m_CountTime = 0f;
				m_SpeadUpTime = 0f;
				m_IntervalTime = COUNT_INTERVAL_TIME_NORMAL;
			}
			else
			{
				m_PressFlag = false;
			}
			break;
		case "DownButton":
			if (isPressed)
			{
				m_PressFlag = true;
				m_UpDownFlag = false;
				m_CountTime = 0f;
				m_SpeadUpTime = 0f;
				m_IntervalTime = COUNT_INTERVAL_TIME_NORMAL;
			}
			else
			{
				m_PressFlag = false;
			}
			break;
		}
	}

	/// <summary>
	/// Adds frame time to both timers and steps once m_CountTime reaches the interval. For example,
	/// a hold steps at about 0.25, 0.5, … 1.5 s; from the step where 1.5 s has passed, the interval
	/// becomes 0.05, giving about 20 steps per second.
	/// </summary>
	private void CountPress(bool in_UpDownFlag)
	{
		m_CountTime += Time.deltaTime;
		m_SpeadUpTime += Time.deltaTime;
		if (m_CountTime >= m_IntervalTime)
		{
			if (m_SpeadUpTime >= COUNT_INTERVAL_CHANGE_TIME)
			{
				m_IntervalTime = COUNT_INTERVAL_TIME_FAST;
			}
			NumberChange(in_UpDownFlag);
			// Resetting here rather than subtracting means a long frame gives at most one step.
			m_CountTime = 0f;
		}
	}

	private void SetFocus()
	{
		// Focus moves horizontally across the objects returned by GetFocusObjList.
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.HORIZONTAL, base.gameObject);
	}

	/// <summary>
	/// Builds the focus targets by child path and from the parents of the accept and cancel labels,
	/// with the count input last.
	/// </summary>
	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		list.Add(this.transform.Find("Buttons/AcceptButton").gameObject);
		list.Add(this.transform.Find("SendGarageButton/SendStorageButton").gameObject);
		list.Add(this.transform.Find("SendGarageButton").gameObject);
		list.Add(m_AcceptButtonLabel.transform.parent.gameObject);
		list.Add(m_CancelButtonLabel.transform.parent.gameObject);
		list.Add(m_CountInput.gameObject);
		return list;
	}
}
