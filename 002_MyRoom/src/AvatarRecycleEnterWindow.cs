/*
 * Shows a confirmation window for recycling a set of selected inventory items into one reward
 * item. Create instantiates the prefab and calls Init, which keeps the result callback and the
 * selection and lists the names of valid items in the description panel. Awake fills the fixed
 * labels, sets focus and reads the reward item number from constant data. The OK button runs
 * ExchangeTask, which sends the selected unique numbers to the server behind a connecting dialog
 * and then opens a success or error window. Every path reports through the stored callback and
 * destroys this window; on the server paths this happens in the delegate given to the follow-up
 * window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AvatarRecycleEnterWindow : UiPanelControl
{
	[SerializeField]
	private UILabel m_TitleLabel;

	[SerializeField]
	private UILabel m_OKButtonLabel;

	[SerializeField]
	private UILabel m_CancelButtonLabel;

	[SerializeField]
	private UILabel m_TextLabel;

	[SerializeField]
	private UILabel m_MessageLabel;

	[SerializeField]
	private ItemDescPanel m_DescPanel;

	private InventoryListResponsePacket.Bag[] m_SelectItems;

	/// <summary>
	/// Stays 0 if the constant entry is not found in Awake.
	/// </summary>
	private int m_RecycleGainItemNo;

	private System.Action<GameConstants.WindowResult> m_Result;

	private UIFocusableComponent m_FocusCom;

	public static AvatarRecycleEnterWindow Create(System.Action<GameConstants.WindowResult> result, InventoryListResponsePacket.Bag[] in_select_item)
	{
		AvatarRecycleEnterWindow component = CommonApiBase.CreateUi("ResourceTables/AvatarRecycleEnterWindow", "UI/AvatarRecycle/AvatarRecycleEnterWindow").GetComponent<AvatarRecycleEnterWindow>();
		component.Init(result, in_select_item);
		return component;
	}

	protected override void Awake()
	{
		base.Awake();
		m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData._3609);
		m_OKButtonLabel.text = StringTable.GetStringTable(StringTable.TableData._3608);
		m_CancelButtonLabel.text = StringTable.GetStringTable(StringTable.TableData._2);
		SetFocus();
		ConstElement constElement = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.RECYCLE_GAIN_ITEM_NO);
		if (constElement != null)
		{
			// Only the first value of the constant entry is used, and int.Parse throws if that
			// value is not numeric.
			m_RecycleGainItemNo = int.Parse(constElement.value[0]);
		}
		m_TextLabel.text = StringTable.GetStringTable(StringTable.TableData._3610);
		m_MessageLabel.text = StringTable.GetStringTable(StringTable.TableData._3611);
	}

	private void Init(System.Action<GameConstants.WindowResult> result, InventoryListResponsePacket.Bag[] in_select_item)
	{
		m_Result = result;
		m_SelectItems = in_select_item;
		foreach (InventoryListResponsePacket.Bag bag in m_SelectItems)
		{
			// Entries with a non-positive item number or unique number, such as an empty slot with
			// itemNo 0, get no line in the description.
			if (bag.itemNo <= 0 || bag.itemUniqueNo <= 0)
			{
				continue;
			}
			ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(bag.itemNo);
			m_DescPanel.DescText = m_DescPanel.DescText + itemElement.jpName + "\n";
		}
	}

	private IEnumerator ExchangeTask()
	{
		// Every selected entry is put in the request array, including entries that Init left out
		// of the description.
		long[] array = new long[m_SelectItems.Length];
		for (int num = 0; num < m_SelectItems.Length; num++)
		{
			array[num] = m_SelectItems[num].itemUniqueNo;
		}
		CreationResponsePacket resPacket = null;
		// The response is written to the captured local, which is read only after the wait below
		// has finished.
		System.Action<CreationResponsePacket> callback = delegate(CreationResponsePacket res)
		{
			resPacket = res;
		};
		ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_RecycleGainItemNo);
		CommonUtilBase.CreateConnectDialog();
		object wait = CommonApi.RecycleStart(callback, itemElement.itemNo, array);
		// Yielding the object that RecycleStart returns suspends the coroutine until that wait
		// ends, so resPacket is read afterwards.
		yield return wait;
		CommonUtilBase.DeleteConnectDialog();
		ServerApiResult result = resPacket.result;
		if (result == ServerApiResult.GAMEAPIRESULT_OK)
		{
			CreateSuccessWindow createSuccessWindow = CreateSuccessWindow.Create(delegate
			{
				m_Result(GameConstants.WindowResult.OK);
				Object.Destroy(base.gameObject);
			});
			// With created_in_garage the message is built from three strings with the reward item
			// name between the second and the third; otherwise only the second string is used.
			if (resPacket.created_in_garage)
			{
				createSuccessWindow.LabelSet(StringTable.GetStringTable(StringTable.TableData._2268), StringTable.GetStringTable(StringTable.TableData._2269) + itemElement.jpName + StringTable.GetStringTable(StringTable.TableData._2270), itemElement, resPacket.amount);
			}
			else
			{
				createSuccessWindow.LabelSet(StringTable.GetStringTable(StringTable.TableData._2268), StringTable.GetStringTable(StringTable.TableData._2269), itemElement, resPacket.amount);
			}
			createSuccessWindow.WindowReposition();
			createSuccessWindow.CategoryButtonOff();
		}
		else if (result == ServerApiResult.GAMEAPIRESULT_INVENTRY_STACK_OVERFLOW)
		{
			OkWindowExec.Create(delegate
			{
				m_Result(GameConstants.WindowResult.OK);
				Object.Destroy(base.gameObject);
			}, StringTable.GetStringTable(StringTable.TableData._2254), StringTable.GetStringTable(StringTable.TableData._2271));
		}
		else
		{
			OkWindowExec.Create(delegate
			{
				m_Result(GameConstants.WindowResult.OK);
				Object.Destroy(base.gameObject);
			}, StringTable.GetStringTable(StringTable.TableData._2254), StringTable.GetStringTable(StringTable.TableData._1164));
		}
		// Hides this window while the result window is open; it is only destroyed by that window's
		// delegate.
		base.gameObject.SetActive(false);
	}

	public override void OnChildClick(GameObject component)
	{
		StartCoroutine(OnClickTask(component));
	}

	protected virtual IEnumerator OnClickTask(GameObject component)
	{
		string buttonName = component.name;
		if (buttonName == GameConstants.BUY_OK_BUTTON_NAME)
		{
			// The click coroutine waits on the nested exchange and finishes only after the
			// exchange has finished.
			yield return ExchangeTask();
		}
		else if (buttonName == GameConstants.CANCEL_BUTTON_NAME)
		{
			m_Result(GameConstants.WindowResult.Cancel);
			Object.Destroy(base.gameObject);
		}
	}

	public override void OnBackKey()
	{
		// The back key does nothing while an overlay panel exists, so the overlay can handle it
		// first.
		if (OverlayUiPanelControl.isExist)
		{
			return;
		}
		m_Result(GameConstants.WindowResult.Cancel);
		Object.Destroy(base.gameObject);
	}

	private void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, base.gameObject);
	}

	/// <summary>
	/// Focus order is the description panel's objects first, then the OK and Cancel buttons, which
	/// are reached as the parents of their labels.
	/// </summary>
	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		list.AddRange(m_DescPanel.GetFocusObjList());
		list.Add(m_OKButtonLabel.transform.parent.gameObject);
		list.Add(m_CancelButtonLabel.transform.parent.gameObject);
		return list;
	}
}
