/*
 * Shows the item attached to a friend mail and lets the player claim it, on top of the base friend
 * mail window. AttachCreate builds the prefab and calls SetInfo, which fills the base mail data,
 * turns off delete mode and looks up the attached item to fill its label, icon, frame and item
 * parts. OnClickTask routes each button by its GameObject name. The receipt button asks for
 * confirmation, and ReceiptTask then calls the server, hides the window and reports Result.Update
 * through m_Result once the result dialog is closed. The confirmation callbacks, the profile close
 * callback, unknown buttons and OnEnable clear m_isClickUpdate.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FriendAttachMailWindow : FriendMailWindow
{
	[SerializeField]
	private UILabel m_ReceiptButtonLabel;

	[SerializeField]
	private UILabel m_AttachTextLabel;

	[SerializeField]
	private UILabel m_AttachItemNameLabel;

	[SerializeField]
	private UISprite m_AttachItemTexture;

	[SerializeField]
	private UISprite m_AttachFrameTexture;

	[SerializeField]
	private UIGrid m_RankRoot;

	/// <summary>
	/// Item data row for the attached item, set by AttachItemSet. It stays null when the item
	/// number has no entry, and then no attachment display is filled.
	/// </summary>
	private ItemElement m_Element;

	protected ItemBarCommonParts CommonParts;

	public static FriendAttachMailWindow AttachCreate(global::System.Action<global::MailMenuWindow.Result> res, global::MailInfo info, int protectingCount)
	{
		FriendAttachMailWindow component = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "System/FriendAttachMailWindow").GetComponent<FriendAttachMailWindow>();
		// The mode passed here is always Friend, whatever the mail holds.
		component.SetInfo(res, info, global::FriendMailWindow.MailMode.Friend, protectingCount);
		return component;
	}

	protected override void Awake()
	{
		base.Awake();
		m_ReceiptButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.MAIL_RECEIPT_BUTTON);
		m_AttachTextLabel.text = StringTable.GetStringTable(StringTable.TableData.MAIL_ATTACH_TEXT);
		CommonParts.GetRankIcon(m_RankRoot);
	}

	protected override void SetInfo(global::System.Action<global::MailMenuWindow.Result> res, global::MailInfo info, global::FriendMailWindow.MailMode mode, int protectingCount)
	{
		base.SetInfo(res, info, mode, protectingCount);
		DeleteButtonOffMode();
		AttachItemSet();
	}

	private void AttachItemSet()
	{
		m_Element = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_MailInfo.appended_item_no);
		if (m_Element != null)
		{
			// Item name, then a table string, then the attached count. For example, a count of 3
			// puts 3 at the end.
			m_AttachItemNameLabel.text = m_Element.jpName + StringTable.GetStringTable(StringTable.TableData.WEIGHT, 24u) + m_MailInfo.appended_item_count;
			AtlasResources.inst.SetItemSpriteAtlas(m_AttachItemTexture, m_Element.iconPath);
			// The frame uses the icon's atlas, so both frame sprite names must exist in the atlas
			// that SetItemSpriteAtlas chose.
			m_AttachFrameTexture.atlas = m_AttachItemTexture.atlas;
			// Item kinds 6 and 7 get the special frame, and every other kind gets the normal one.
			if (m_Element.itemKind == 6 || m_Element.itemKind == 7)
			{
				m_AttachFrameTexture.spriteName = "ResultFrame_SP";
			}
			else
			{
				m_AttachFrameTexture.spriteName = "ResultFrame_Normal";
			}
			CommonParts.SetInfo(m_Element);
		}
	}

	private IEnumerator ReceiptExec()
	{
		// Total weight is unit weight times count. With weight 5 and count 20 the total is 100,
		// and a maxWeight of 100 takes the garage confirmation, because the test is
		// greater-or-equal.
		if (m_Element.weight * m_MailInfo.appended_item_count >= PlayerController.inst.playerStatus.maxWeight)
		{
			YesNoExec.Create(delegate(bool res)
			{
				// The click lock is released on both Yes and No, and only Yes starts the receipt.
				m_isClickUpdate = false;
				if (res)
				{
					StartCoroutine(ReceiptTask(to_garage: true));
				}
			}, StringTable.GetStringTable(StringTable.TableData.MAIL_RECEIPT_TITLE), StringTable.GetStringTable(StringTable.TableData.MAIL_RECEIPT_TO_GARAGE_CONFIRM));
		}
		else
		{
			YesNoExec.Create(delegate(bool res)
			{
				m_isClickUpdate = false;
				if (res)
				{
					StartCoroutine(ReceiptTask(to_garage: false));
				}
			}, StringTable.GetStringTable(StringTable.TableData.MAIL_RECEIPT_TITLE), StringTable.GetStringTable(StringTable.TableData.MAIL_RECEIPT_CONFIRM));
		}
		yield break;
	}

	private IEnumerator ReceiptTask(bool to_garage)
	{
		CommonUtilBase.CreateConnectDialog();
		// Starts as FAIL, so if the callback never sets it, the generic error branch runs.
		ServerApiResult s_res = ServerApiResult.GAMEAPIRESULT_FAIL;
		yield return CommonApi.MailGainItemStart(delegate(ServerApiResult res)
		{
			s_res = res;
		}, m_MailInfo.group, m_MailInfo.mail_no, to_garage);
		// The shortcut is refreshed only after a successful receipt of a kind 1 item flagged with
		// isShortCut, while the connect dialog is still shown.
		if (s_res == ServerApiResult.GAMEAPIRESULT_OK && m_Element.itemKind == 1 && m_Element.isShortCut == 1)
		{
			yield return ShortCutManager.m_inst.ItemShortCutUpdate(m_Element.itemNo);
		}
		CommonUtilBase.DeleteConnectDialog();
		// The window is hidden here but destroyed only when the result dialog is dismissed, which
		// also sends Update to the caller.
		CommonUtilBase.SetActiveRecursively(gameObject, false);
		if (s_res == ServerApiResult.GAMEAPIRESULT_OK)
		{
			if (!to_garage)
			{
				// Quest target progress is recorded only when the item went to the player rather
				// than to the garage.
				SceneManager.questProgressManager.SetTargetItemInfo(m_Element.itemNo, m_MailInfo.appended_item_count);
			}
			OkWindowExec.Create(delegate(bool res)
			{
				m_Result(MailMenuWindow.Result.Update);
				Object.Destroy(gameObject);
			}, StringTable.GetStringTable(StringTable.TableData.MAIL_RECEIPT_SUCCESS_TITLE), StringTable.GetStringTable(StringTable.TableData.MAIL_RECEIPT_SUCCESS));
		}
		else if (s_res == ServerApiResult.GAMEAPIRESULT_MAIL_NOT_FOUND || s_res == ServerApiResult.GAMEAPIRESULT_MAIL_EXPIRED || s_res == ServerApiResult.GAMEAPIRESULT_ALREADY_GAINED || s_res == ServerApiResult.GAMEAPIRESULT_INVENTRY_STACK_OVERFLOW)
		{
			// These four results all show one message, chosen only by the destination.
			string message = (to_garage ? StringTable.GetStringTable(StringTable.TableData.MAIL_RECEIPT_GARAGE_FULL) : StringTable.GetStringTable(StringTable.TableData.MAIL_RECEIPT_FULL));
			OkWindowExec.Create(delegate(bool res)
			{
				m_Result(MailMenuWindow.Result.Update);
				Object.Destroy(gameObject);
			}, StringTable.GetStringTable(StringTable.TableData.MAIL_RECEIPT_ERROR_TITLE), message);
		}
		else
		{
			OkWindowExec.Create(delegate(bool res)
			{
				m_Result(MailMenuWindow.Result.Update);
				Object.Destroy(gameObject);
			}, StringTable.GetStringTable(StringTable.TableData.MAIL_RECEIPT_ERROR_TITLE), StringTable.GetStringTable(StringTable.TableData.MAIL_RECEIPT_ERROR));
		}
		yield return null;
	}

	protected IEnumerator ProfileExec()
	{
		// Filled inside the profile callback. If that callback does not run, the struct keeps its
		// default values.
		BlackListSearchWindow.OPCInfo player = default(BlackListSearchWindow.OPCInfo);
		yield return CommonApi.GetCharacterProfileStart(delegate(GetCharacterProfileRespons.CharacterProfileInfo prof)
		{
			player.name = m_MailInfo.player_name;
			player.playerNo = m_MailInfo.player_no;
			player.jobNo = prof.job_no;
			player.level = prof.level;
		}, m_MailInfo.player_no);
		string reportMessage = (string.IsNullOrEmpty(m_MailInfo.messsage) ? string.Empty : m_MailInfo.messsage);
		BlackListDetailWindow component = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "System/BlackListDetailWindow").GetComponent<BlackListDetailWindow>();
		component.Player = player;
		// The first callback opens a report on the mail's sender with the mail text. The second
		// shows this window again, releases the click lock and destroys the detail window.
		StartCoroutine(component.Init(delegate(global::UnityEngine.GameObject window)
		{
			((global::UnityEngine.GameObject)Object.Instantiate(Resources.Load(GameConstants.SYSTEM_RESOURCES_PATH + "SystemMailReport"))).GetComponent<global::BlackListManager>().OpenReport(m_MailInfo.player_no, reportMessage, m_MailInfo.player_name, window);
		}, delegate(global::UnityEngine.GameObject window)
		{
			gameObject.SetActive(value: true);
			m_isClickUpdate = false;
			Object.Destroy(window);
		}));
		// Hidden while the detail window is open, and shown again by its close callback.
		gameObject.SetActive(value: false);
	}

	protected override IEnumerator OnClickTask(global::UnityEngine.GameObject component)
	{
		string name = component.name;
		if (name == "CloseButton")
		{
			yield return Close();
		}
		else if (name == "DeleteButton")
		{
			yield return DeleteExec();
		}
		else if (name == "ProtectButton")
		{
			yield return ProtectExec();
		}
		else if (name == "ReplyButton")
		{
			yield return ReplyExec();
		}
		else if (name == "ProfileButton")
		{
			yield return ProfileExec();
		}
		else if (name == "ReceiptButton")
		{
			yield return ReceiptExec();
		}
		else
		{
			// Unknown button names only release the click lock.
			m_isClickUpdate = false;
		}
		yield return null;
	}

	private void OnEnable()
	{
		// Clears the click lock each time the window is enabled, including after the profile view
		// shows it again.
		m_isClickUpdate = false;
	}

	protected override List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		list.Add(m_AddressButton);
		// The receipt and close buttons are taken as the parent objects of their labels.
		list.Add(m_ReceiptButtonLabel.transform.parent.gameObject);
		list.AddRange(m_DescPanel.GetFocusObjList());
		list.Add(m_ReplyButtonObj);
		list.Add(m_ProtectionButtonObj);
		list.Add(m_DeleteButtontObj);
		list.Add(m_CloseButtonLabel.transform.parent.gameObject);
		return list;
	}
}
