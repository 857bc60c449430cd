/*
 * Runs the two-step room-creation flow for defense battles: a list window where the player browses
 * defense entries by category and picks one, and a detail window where the room settings are
 * edited. A caller must call Init with a result callback, then SetInfo to build and show the
 * windows for an NPC. Button events from both windows are routed back into this component. Create
 * runs as a coroutine that checks the settings, asks the player to confirm, and reports CreateRoom
 * or Cancel through the callback. The isExecuting flag locks the flow while that coroutine is
 * running.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static DefenseElement;

public class DefenseCreateControl : MonoBehaviour
{
	public enum ResultType
	{
		None,
		CreateRoom,
		Cancel,
	}

	protected virtual DefenseCreateWindow window { get; set; }
	protected virtual DefenseCreateDetailWindow detailWindow { get; set; }

	/// <summary>
	/// Receives Cancel with a null setting when the list window is closed, or CreateRoom with the
	/// confirmed setting.
	/// </summary>
	private Action<ResultType, DefenseAcceptanceMode.RoomSetting> resultAction { get; set; }

	/// <summary>
	/// True from the start of the create check until the confirm dialog closes or the flow returns
	/// to the detail window; it blocks re-entry and closing.
	/// </summary>
	private bool isExecuting { get; set; }
	private Category currentCategory { get; set; }
    /// <summary>
    /// Stays null until a bar is clicked; the Next button does nothing while it is null.
    /// </summary>
    private DefenseElement selectElement { get; set; }
    private List<InventoryListResponsePacket.Bag> itemList { get; set; }
    private ChrStatResponsePacket charaStatusPacket { get; set; }

    private NPCElement npcElement { get; set; }

    public void Init( Action<ResultType, DefenseAcceptanceMode.RoomSetting> resultAction )
	{
		this.resultAction = resultAction;
	}

	public void SetInfo(NPCElement npcElement, List<InventoryListResponsePacket.Bag> itemList, ChrStatResponsePacket charaStatus)
    {
		// The selection is cleared first so that the check at the end can tell whether any entry
		// got selected during this call.
		selectElement = null;

		this.npcElement = npcElement;
		this.itemList = itemList;
		this.charaStatusPacket = charaStatus;

		currentCategory = Category.INVALID;

		CreateWindow();
		window.gameObject.SetActive(true);

		// A null table skips filling the list entirely, so the detail pane is cleared below.
		var tmpTblData = DefenseAcceptanceMode.FindDispDefenseData(currentCategory, DefenseAcceptanceMode.Week.This, npcElement);
		if (tmpTblData != null)
		{
			window.SetCategory( currentCategory );
			window.SetElements(tmpTblData);
			// If the first category has no entries, UpdateCategory moves on to the next category
			// that does, starting from INVALID (random).
			if (tmpTblData.Length > 0)
				OnClickBar(tmpTblData[0]);
			else
				UpdateCategory(currentCategory);
		}

        if (selectElement == null)
            window.SetDetail(null);
    }

	/// <summary>
	/// Returns straight to the detail window, for example after the caller has handled a failed
	/// creation.
	/// </summary>
	public void Continue()
    {
		window.gameObject.SetActive(false);
		detailWindow.gameObject.SetActive(true);
	}

	private void Awake()
    {
        currentCategory = Category.INVALID;
    }

	private void OnDestroy()
	{
		DestroyWindow();
	}

	/// <summary>
	/// Both windows are built inactive and wired to this component's handlers, and SetInfo shows
	/// the list window afterwards.
	/// </summary>
	protected virtual void CreateWindow()
	{
		var obj = CommonApiBase.CreateUi(GameSystemBase.UIRoot.gameObject, null, "GiganticBattle/MenuWindow/Defense/DefenseCreateWindow", true);
		{
			window = obj.GetComponent<DefenseCreateWindow>();
			window.onClickClose.AddListener(OnClickCloseButton);
			window.onClickCreate.AddListener(OnClickNextButton);
			window.onClickScale.AddListener(OnClickCategoryButton);
			window.onClickBar.AddListener(OnClickBar);
		}
		obj.SetActive(false);

		obj = CommonApiBase.CreateUi(GameSystemBase.UIRoot.gameObject, null, "GiganticBattle/MenuWindow/Defense/DefenseCreateDetailWindow", true);
		{
			detailWindow = obj.GetComponent<DefenseCreateDetailWindow>();
			detailWindow.onClickCreate.AddListener(OnCreateButton);
			detailWindow.onClickClose.AddListener(OnClickBackButton);
		}
		obj.SetActive(false);
	}

	public virtual void DestroyWindow()
	{
		// Uses Unity's object truthiness, so windows that were never created or are already
		// destroyed are skipped.
		if (window)
		{
			window.onClickClose.RemoveListener(OnClickCloseButton);
			window.onClickCreate.RemoveListener(OnClickNextButton);
			window.onClickScale.RemoveListener(OnClickCategoryButton);
			window.onClickBar.RemoveListener(OnClickBar);

			Destroy(window.gameObject);
		}

		if (detailWindow)
		{
			detailWindow.onClickCreate.RemoveListener(OnCreateButton);
			detailWindow.onClickClose.RemoveListener(OnClickBackButton);

			Destroy(detailWindow.gameObject);
		}
	}

	private void OnClickCloseButton()
	{
		if (isExecuting)
			return;

		resultAction.Invoke(ResultType.Cancel, null);
	}

	private void OnClickNextButton()
	{
		if (selectElement == null)
			return;

		window.gameObject.SetActive(false);
		detailWindow.gameObject.SetActive(true);
		detailWindow.SetElement(selectElement);
	}

	private void OnClickBar(DefenseElement element)
	{
		selectElement = element;

		window.SetDetail(element);
		window.SetSelect(element);
	}

	private void OnClickCategoryButton()
	{
		UpdateCategory(currentCategory);
	}

	private void OnClickBackButton()
	{
		window.gameObject.SetActive(true);
		detailWindow.gameObject.SetActive(false);
	}

	private void OnCreateButton()
	{
		var setting = detailWindow.roomSetting;
		StartCoroutine(CreateCheckTask(setting));
	}

	private IEnumerator CreateCheckTask(DefenseAcceptanceMode.RoomSetting setting)
	{
		// The do/while(false) lets a break jump to the restore code at the end, which shows the
		// detail window again and unlocks the flow.
		do
		{
			if (isExecuting)
				yield break;

			isExecuting = true;
			// Both windows are hidden while dialogs are shown on top of them.
			window.gameObject.SetActive(false);
			detailWindow.gameObject.SetActive(false);

			if (setting.hasPassword == true && (true == string.IsNullOrEmpty(setting.password)))
			{
				var passwordWindow = OkWindowExec.Create(null, StringTable.GetStringTable(StringTable.TableData.Defense_CreateOkWindow_title), StringTable.GetStringTable(StringTable.TableData.Defense_CreateOkWindow_messageNoPassword));
				// Waits until the dialog object has been destroyed, since a destroyed Unity object
				// evaluates as false.
				yield return new WaitWhile(() => passwordWindow);
				break;
			}

            string errorStr = null;
            var check = DefenseAcceptanceMode.CheckRoomJoinable(str => errorStr = str, setting, itemList, charaStatusPacket, false); 
            if (check)
            {
                // On success the confirm task takes over unlocking the flow and choosing the next
                // window, so the restore code below is skipped.
                yield return CreateConfirmTask(setting);
                yield break;
            }

            // The error text from CheckRoomJoinable comes before the generic cannot-create
            // message.
            var okw = OkWindowExec.Create(null, StringTable.GetStringTable(StringTable.TableData.Defense_CreateOkWindow_title), errorStr + StringTable.GetStringTable(StringTable.TableData.Defense_CreateOkWindow_messageCanNotCreateRoom));
            yield return new WaitWhile(() => okw);
		} while (false);

		isExecuting = false;
		window.gameObject.SetActive(false);
		detailWindow.gameObject.SetActive(true);
	}

	private IEnumerator CreateConfirmTask(DefenseAcceptanceMode.RoomSetting setting)
	{
		bool result = false;
		// The callback stores the player's yes or no choice, and that choice is read only after
		// the dialog has closed.
		var yesNoWindow = YesNoExec.Create((dest) => result = dest, StringTable.GetStringTable(StringTable.TableData.Defense_CreateYesNoWindow_title), DefenseAcceptanceMode.CreateRoomSettingStr(setting) + StringTable.GetStringTable(StringTable.TableData.Defense_CreateYesNoWindow_message));
		yield return new WaitWhile(() => yesNoWindow);

		isExecuting = false;
		if (result)
		{
			resultAction.Invoke(ResultType.CreateRoom, setting);
		}
		else
		{
			window.gameObject.SetActive(false);
			detailWindow.gameObject.SetActive(true);
		}
	}

	private void UpdateCategory(Category startCategory)
    {
		// Advance to the next category. Any value above 3 wraps back to INVALID (random), so repeated clicks
		// cycle through the categories.
		currentCategory++;
		if (currentCategory > (Category)3)
			currentCategory = Category.INVALID;

		var dispTblData = DefenseAcceptanceMode.FindDispDefenseData(currentCategory, DefenseAcceptanceMode.Week.This, npcElement);

		// A null table stops the walk immediately, but currentCategory has already advanced.
		if (dispTblData == null)
			return;

		if (dispTblData.Length == 0)
        {
			// Empty categories are skipped by recursion until the cycle comes back around to
			// startCategory. For example, starting at 3 when every category is empty, the walk
			// goes INVALID, then each category in turn, and stops at 3, leaving the window
			// unchanged.
			if (startCategory != currentCategory)
				UpdateCategory(startCategory);
			return;
		}

		window.SetCategory(currentCategory);
		window.SetElements(dispTblData);
		if (dispTblData.Length > 0)
			OnClickBar(dispTblData[0]);
	}
}
