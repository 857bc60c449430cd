/*
 * Shows the reward for one user raid, found by its uid, and reports the server result to a
 * caller's callback. Create builds the window from its prefab and stores the callback and uid,
 * Awake fills the fixed labels and focus, and Start runs InitInfo. InitInfo keeps the window's
 * children hidden behind a connect dialog while it asks the server for the reward. On success it
 * shows the rank and reward text; on failure it opens an OK dialog chosen by result code instead.
 * Closing the window by either path passes m_comm_result to the callback and destroys the window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UserRaidRewardWindow : UiPanelControl
{
	/// <summary>
	/// Callers should build the window through this method, because WindowClose calls m_Result and
	/// InitInfo sends m_raid_uid, and only this method sets them.
	/// </summary>
	public static UserRaidRewardWindow Create(Action<ServerApiResult> in_result, int raid_uid)
	{
		UserRaidRewardWindow window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "UI_Prefabs/WindowUI/UserRaidReward/UserRaidReward").GetComponent<UserRaidRewardWindow>();
		window.m_Result = in_result;
		window.m_raid_uid = raid_uid;
		return window;
	}

	protected override void Awake()
	{
		base.Awake();
		this.m_titleLabel.text = StringTable.GetStringTable(StringTable.TableData.NetBTL_ResultRewardTitle);
		this.m_rankInfoLabel.text = StringTable.GetStringTable(StringTable.TableData.NetBTL_BossRankingReward);
		this.m_rankLabel.text = string.Empty;
		this.m_okButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Scene_ok);
		// SetChildActiveRecursively in InitInfo turns every child back on, including the help
		// button, so InitInfo hides the button again when no help entry was found.
		this.SetHelpBookElement();
		this.SetFocus();
	}

	private void SetHelpBookElement()
	{
		const UiWindowNameEnum window_name = UiWindowNameEnum.UserRaidRewardWindow;
		// The help button stays visible only when an invite entry exists for this window, is
		// enabled, and its help_book_id resolves to a help book element.
		ContentInviteElement? contentInviteElement = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(window_name);
		if (contentInviteElement != null && contentInviteElement.Value.isEnable)
		{
			this.m_helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(contentInviteElement.Value.help_book_id);
		}
		if (this.m_helpBookElement == null)
		{
			this.m_helpBookButton.SetActive(false);
		}
	}

	private void Start()
	{
		base.StartCoroutine(this.InitInfo());
	}

	private IEnumerator InitInfo()
	{
		// The window stays hidden until the server call ends, so only the connect dialog shows
		// while waiting.
		CommonUtilBase.SetChildActiveRecursively(base.gameObject, false);
		CommonUtilBase.CreateConnectDialog();
		// Starts as failure so that a request whose callback never sets a result is treated as a
		// failed call.
		this.m_comm_result = ServerApiResult.GAMEAPIRESULT_FAIL;
		// Left as default when the request fails, so the later rank label gets reward_rank 0 and
		// shows the fallback text.
		UserRaidRewardInfo reward_info = default(UserRaidRewardInfo);
		yield return CommonApi.UserRaidRewardStart(delegate(UserRaidRewardResponsePacket response)
		{
			this.m_comm_result = response.result;
			reward_info = response.reward_info;
		}, this.m_raid_uid);
		if (this.m_comm_result == ServerApiResult.GAMEAPIRESULT_OK)
		{
			List<long> eventList = new List<long>();
			UserRaidItemInfo[] item_infoS = reward_info.item_infoS;
			for (int i = 0; i < item_infoS.Length; i++)
			{
				UserRaidItemInfo userRaidItemInfo = item_infoS[i];
				// Only items with a positive unique_id are sent to the shortcut update; if none
				// qualify, the update is skipped.
				if (userRaidItemInfo.unique_id > 0L)
				{
					eventList.Add(userRaidItemInfo.unique_id);
				}
			}
			if (eventList.Count > 0)
			{
				yield return ShortCutManager.m_inst.ItemShortCutUpdate(eventList.ToArray());
			}
		}
		// Set before the result check, so it also runs on failure.
		this.m_rankLabel.text = this.ConvertRewardRankString(reward_info.reward_rank);
		CommonUtilBase.DeleteConnectDialog();
		if (this.m_comm_result == ServerApiResult.GAMEAPIRESULT_OK)
		{
			for (int j = 0; j < reward_info.item_infoS.Length; j++)
			{
				// Each reward item's id and count go to quest progress tracking, but only after a
				// successful call.
				SceneManager.questProgressManager.SetTargetItemInfo(reward_info.item_infoS[j].id, reward_info.item_infoS[j].num);
			}
			// Back key closing is allowed again only once a reward is shown; the failure branch
			// sets it to true.
			this.m_backEventSkip = false;
			this.m_rewardLabel.text = this.ConvertRewardString(reward_info);
			CommonUtilBase.SetChildActiveRecursively(base.gameObject, true);
			// The recursive activation above just turned the help button back on, so it is hidden
			// again here when there is no help entry.
			if (this.m_helpBookElement == null)
			{
				this.m_helpBookButton.SetActive(false);
			}
			// Resets the scroll panel after the text changes, so a long reward list starts at its
			// top.
			this.m_rewardPanel.ResetPosition();
			yield break;
		}
		string title = StringTable.GetStringTable(StringTable.TableData.NetBTL_ResultRewardTitle);
		string message = string.Empty;
		bool isScroll = false;
		switch (this.m_comm_result)
		{
		case ServerApiResult.GAMEAPIRESULT_INVENTRY_STACK_OVERFLOW:
		case ServerApiResult.GAMEAPIRESULT_INVENTRY_STACK_TOO_MANY:
		{
			// Overflow messages list every item and can be long, so these two codes use the
			// scrolling dialog.
			isScroll = true;
			string itemNames = string.Empty;
			UserRaidItemInfo[] items = reward_info.item_infoS;
			for (int k = 0; k < items.Length; k++)
			{
				// Items with id 0 add an empty name and no newline, so they leave no blank line in
				// the list.
				itemNames = itemNames + this.GetItemName(items[k]) + ((k < items.Length && items[k].id != 0) ? "\n" : string.Empty);
			}
			message = StringTable.GetStringTable(StringTable.TableData.UI_Text_ItemMaxOver) + itemNames;
			break;
		}
		case ServerApiResult.GAMEAPIRESULT_INVENTRY_WEIGHT_OVER:
			message = string.Concat(new object[]
			{
				StringTable.GetStringTable(StringTable.TableData.UI_Text_ItemWeightOver),
				"\n",
				StringTable.GetStringTable(StringTable.TableData.UI_Text_CurrentWeight),
				this.CalcRewardItemWeight(reward_info.item_infoS)
			});
			break;
		case ServerApiResult.GAMEAPIRESULT_USERRAID_ALREADY_REWARD_GET:
			message = StringTable.GetStringTable(StringTable.TableData.NetBTL_RaidRewardReceived);
			break;
		case ServerApiResult.GAMEAPIRESULT_USERRAID_NOT_ACCEPT:
			message = StringTable.GetStringTable(StringTable.TableData.NetBTL_RaidRewardNotFound);
			break;
		default:
			message = StringTable.SystemUI1;
			break;
		}
		// Blocks the back key while the error dialog is open; that dialog's OK callback closes
		// this window and reports the failed result.
		this.m_backEventSkip = true;
		if (isScroll)
		{
			OkWindowExec.CreateLabelScrollMenu(delegate(bool _ret)
			{
				this.WindowClose();
			}, title, message);
		}
		else
		{
			OkWindowExec.Create(delegate(bool _ret)
			{
				this.WindowClose();
			}, title, message);
		}
		yield break;
	}

	/// <summary>
	/// Adds each item's weight from the item table once per entry, whatever its num; ids of 0 or
	/// less are skipped. For example, entries with weights 3 and 5 give 8. The sum is cast to
	/// short.
	/// </summary>
	private short CalcRewardItemWeight(UserRaidItemInfo[] itemInfos)
	{
		short num = 0;
		for (int i = 0; i < itemInfos.Length; i++)
		{
			if (itemInfos[i].id > 0)
			{
				num = (short)(num + GlobalResources.GLOBAL_RESOURCES.itemData.find(itemInfos[i].id).weight);
			}
		}
		return num;
	}

	/// <summary>
	/// Returns an empty string for id 0, for an unknown id, or for a missing name; otherwise the
	/// name followed by "x" and the count.
	/// </summary>
	private string GetItemName(UserRaidItemInfo item)
	{
		if (item.id == 0)
		{
			return string.Empty;
		}
		ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(item.id);
		if (itemElement == null)
		{
			return string.Empty;
		}
		if (string.IsNullOrEmpty(itemElement.jpName))
		{
			return string.Empty;
		}
		return itemElement.jpName + "x" + item.num;
	}

	private string ConvertRewardString(UserRaidRewardInfo reward_info)
	{
		string text = string.Empty;
		text = "ボスを倒した報酬！\n";
		string bagItemText = string.Empty;
		bool firstBagItem = true;
		UserRaidItemInfo[] item_infoS = reward_info.item_infoS;
		for (int i = 0; i < item_infoS.Length; i++)
		{
			UserRaidItemInfo userRaidItemInfo = item_infoS[i];
			// Items not found in the item table are left out of the text.
			ItemElement item = GlobalResources.GLOBAL_RESOURCES.itemData.find(userRaidItemInfo.id);
			if (item != null)
			{
				text += string.Format("{0}x{1}\n", item.jpName, userRaidItemInfo.num);
				if (userRaidItemInfo.send_bag)
				{
					// Items with send_bag are also gathered into a second list, joined by a
					// separator and a newline. That list is added under its own heading only when
					// it is not empty.
					bagItemText = bagItemText + ((!firstBagItem) ? "、\n" : string.Empty) + string.Format("{0}x{1}", item.jpName, userRaidItemInfo.num);
					firstBagItem = false;
				}
			}
		}
		string text3;
		if (bagItemText != string.Empty)
		{
			text3 = text;
			text = string.Concat(new string[]
			{
				text3,
				"\n",
				StringTable.GetStringTable(StringTable.TableData.UI_Text_Get),
				"\n",
				bagItemText
			});
		}
		// Experience, the second experience type and money are each added on their own line only
		// when greater than zero.
		if (reward_info.add_exp > 0)
		{
			text3 = text;
			text = string.Concat(new string[]
			{
				text3,
				reward_info.add_exp.ToString(),
				"経験値",
				"\n"
			});
		}
		if (reward_info.add_jexp > 0)
		{
			text3 = text;
			text = string.Concat(new string[]
			{
				text3,
				reward_info.add_jexp.ToString(),
				"ジャッジ経験値",
				"\n"
			});
		}
		if (reward_info.add_money > 0)
		{
			text3 = text;
			text = string.Concat(new string[]
			{
				text3,
				reward_info.add_money.ToString(),
				"ルピー",
				"\n"
			});
		}
		return text;
	}

	/// <summary>
	/// Ranks 1, 2 and 3 get their own labels; any other value, including the 0 from a failed
	/// request, gets the last label.
	/// </summary>
	private string ConvertRewardRankString(int reward_rank)
	{
		if (reward_rank == 1)
		{
			return "大活躍!!";
		}
		if (reward_rank == 2)
		{
			return "大活躍!";
		}
		if (reward_rank == 3)
		{
			return "大活躍";
		}
		return "参加ボーナス";
	}

	public void WindowOFF()
	{
		CommonUtilBase.SetChildActiveRecursively(base.gameObject, false);
	}

	private void WindowClose()
	{
		// Reports the stored server result, which is still the failure value if the call never
		// succeeded, and then destroys the window.
		this.m_Result(this.m_comm_result);
		UnityEngine.Object.Destroy(base.gameObject);
	}

	public override void OnChildClick(GameObject component)
	{
		base.StartCoroutine(this.OnClickTask(component));
	}

	private IEnumerator OnClickTask(GameObject component)
	{
		// Clicks are told apart by the clicked object's name; names other than these two do
		// nothing.
		string a = component.name;
		if (a != null)
		{
			if (a == "Btn_Help")
			{
				this.OnClickHelpBook();
			}
			else if (a == "OkButton")
			{
				this.WindowClose();
			}
		}
		yield return null;
		yield break;
	}

	public override void OnBackKey()
	{
		// True while the error dialog is open, so the back key cannot close the window behind it.
		if (this.m_backEventSkip)
		{
			return;
		}
		this.WindowClose();
	}

	private void OnClickHelpBook()
	{
		if (this.m_helpBookElement == null)
		{
			return;
		}
		// The window is hidden while the help content is open and shown again from that content's
		// close callback.
		base.gameObject.SetActive(false);
		HelpContentExec.Create(delegate(bool res)
		{
			base.gameObject.SetActive(true);
		}, this.m_helpBookElement);
	}

	private void SetFocus()
	{
		List<GameObject> list = new List<GameObject>();
		// Focus moves horizontally between the background object and the OK button, which is the
		// parent of the OK label.
		list.Add(base.transform.Find("Bg/Bg").gameObject);
		list.Add(this.m_okButtonLabel.transform.parent.gameObject);
		UIFocusableComponent uifocusableComponent = UIFocusableComponent.CreateAndSetFocus(list.ToArray(), UIFocusableComponent.OperationMode.HORIZONTAL, base.gameObject);
	}

	[SerializeField]
	private UILabel m_titleLabel;

	[SerializeField]
	private UILabel m_rankInfoLabel;

	[SerializeField]
	private UILabel m_rankLabel;

	[SerializeField]
	private UILabel m_okButtonLabel;

	[SerializeField]
	private UILabel m_rewardLabel;

	[SerializeField]
	private UIDraggablePanel m_rewardPanel;

	[SerializeField]
	private GameObject m_helpBookButton;

	private Action<ServerApiResult> m_Result;

	private int m_raid_uid;

	private bool m_backEventSkip;

	private HelpBookElement m_helpBookElement;

	private ServerApiResult m_comm_result = ServerApiResult.GAMEAPIRESULT_FAIL;

	private enum UserRaidRewardRank
	{
		RAID_RANK_UNKNOWN,
		RAID_RANK_S,
		RAID_RANK_A,
		RAID_RANK_B,
		RAID_RANK_C
	}
}
