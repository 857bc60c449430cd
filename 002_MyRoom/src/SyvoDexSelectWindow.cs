/*
 * A three-choice window: deposit, retrieve or close. Create builds it from the prefab, binds the
 * shared manager and registers the object for deletion; Awake fills the labels from the string
 * table and sets vertical focus. Clicks are routed by the clicked child's name, and each choice
 * calls the manager before destroying this window.
 */
using System.Collections.Generic;
using UnityEngine;

public class SyvoDexSelectWindow : UiPanelControl
{
	private SyvoDexUIManager manager;

	[SerializeField] private UILabel titleLabel;
	[SerializeField] private UILabel depositButtonLabel;
	[SerializeField] private UILabel retrieveButtonLabel;
	[SerializeField] private UILabel closeButtonLabel;

	[SerializeField] private GameObject depositButton;
	[SerializeField] private GameObject retrieveButton;
	[SerializeField] private GameObject closeButton;

	private GameObject[] a_page_ctrl;

	private UIFocusableComponent focusCom = null;
	private UIFocusableComponent detailFocusCom = null;
	private HelpBookElement helpBookElement;

	public static SyvoDexSelectWindow Create()
	{
		SyvoDexSelectWindow com = CommonApiBase.CreateUi("Windows_SyvoDex", "SyvoDexSelectWindow").GetComponent<SyvoDexSelectWindow>();
		// The manager is set only after CreateUi returns. Awake doesn't use it; only the click
		// handlers do.
		com.manager = SyvoDexUIManager.inst;
		CommonApiBase.AddDeleteUIObject(com.gameObject);
		return com;
	}

	protected override void Awake()
	{
		base.Awake();
		titleLabel.text = StringTable.GetStringTable(StringTable.TableData.SID_MARKET_SELECT);
		depositButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.SID_MARKET_DEPOSIT);
		retrieveButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.SID_MARKET_RETRIEVE);
		closeButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.SID_SYSTEM_MENU);
		SetFocus();
	}

	private void OnDepositButton()
	{
		// The coroutine runs on the manager rather than this window, so it keeps going after this
		// object is destroyed on the next line.
		manager.StartCoroutine(manager.CreateDepositWindow());
		Destroy(this.gameObject);
	}

	private void OnRetrieveButton()
	{
		manager.StartCoroutine(manager.CreateRetrieveWindow());
		Destroy(this.gameObject);
	}

	private void OnClose()
	{
		manager.AllDelete();
		Destroy(this.gameObject);
	}

	public override void OnBackKey()
	{
		// The back key follows the same path as the close button.
		OnClose();
	}

	private void SetFocus()
	{
		// The list order sets the vertical focus order: deposit, retrieve, close.
		UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.VERTICAL, gameObject);
	}

	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> a_object_list = new List<GameObject>();

		a_object_list.Add(depositButton);
		a_object_list.Add(retrieveButton);
		a_object_list.Add(closeButton);
		return a_object_list;
	}
	public override void OnChildClick(GameObject component)
	{
		// Matching uses the clicked GameObject's name, so a child with any other name does
		// nothing.
		string need_id = component.name;
		if (need_id == "DepositButton")
		{
			OnDepositButton();
		}
		else if (need_id == "RetrieveButton")
		{
			OnRetrieveButton();
		}
		else if (need_id == "CloseButton")
		{
			OnClose();
		}
	}
}
