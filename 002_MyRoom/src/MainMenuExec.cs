/*
 * Opens main-menu windows by kind and reports whether each kind is currently available.
 * CreateUIManager first rejects the request when the player is dead, a login is in progress, a
 * window is already open (except for logout) or the main menu is inactive. It then builds the
 * window and records its GameObject in GameSystem.inst.nowWindowManager, the shared slot that the
 * open-window guard tests. Some kinds hide the main UI and restore it from the window's close
 * callback. GetEnable is a separate check of scene, PvController, server and field state, and
 * CreateUIManager never consults it.
 */
using System;
public static class MainMenuExec
{
    /// <summary>
    /// Each case stores the created window in nowWindowManager. A kind with no case, such as All,
    /// passes the guards and opens nothing.
    /// </summary>
    public static void CreateUIManager(UIManagerKind in_kind)
    {
	ShopBoxWindow shopBoxWindow;
	if (PlayerController.inst.IsDead)
	{
	    return;
	}
	if (NetManager.inst.isLoginWorking)
	{
	    return;
	}
	// LOG_OUT is the only kind that skips the one-open-window rule. The test uses Unity's object
	// truth check, so a destroyed window no longer blocks. Example: LOG_OUT with the status window
	// open reaches the switch and replaces the stored reference with the logout dialog.
	if (in_kind != UIManagerKind.LOG_OUT && GameSystem.inst.nowWindowManager)
	{
	    return;
	}
	if (!UIManager.mainMenuActive)
	{
	    return;
	}
	switch (in_kind)
	{
	case UIManagerKind.SHOP_MAIL_BOX:
	    {
		// Create can return null. The slot and the main UI visibility change only when a window
		// was made, so a failed create leaves the main menu as it was.
		shopBoxWindow = ShopBoxWindow.Create();
		if (shopBoxWindow != null)
		{
		    GameSystem.inst.nowWindowManager = (shopBoxWindow).gameObject;
		    UIManager.MainUIVisible = false;
		}
		break;
	    }
	case UIManagerKind.HELP_BOOK:
	    {
		GameSystem.inst.nowWindowManager = (HelpBookManager.m_inst.Create()).gameObject;
		break;
	    }
	case UIManagerKind.CHAT_LOG:
	    {
		GameSystem.inst.nowWindowManager = CommonApiBase.CreateUi("Chat","Prefab/UI/Chat/ChatWin");
		break;
	    }
	case UIManagerKind.MANAGEMENT_MAIL:
	    {
		// The empty result callback discards the window result, as the emotion, mail and shop
		// cases also do.
		GameSystem.inst.nowWindowManager = (NoticeMailMenuWindow.Create((GameConstants.WindowResult res) => { })).gameObject;
		break;
	    }
	case UIManagerKind.EMOTION:
	    {
		GameSystem.inst.nowWindowManager = (EmotionMenuExec.Create((GameConstants.WindowResult res) => { })).gameObject;
		break;
	    }
	case UIManagerKind.MAIL:
	    {
		GameSystem.inst.nowWindowManager = (MailMenuWindow.Create((GameConstants.WindowResult res) => { })).gameObject;
		break;
	    }
	case UIManagerKind.CONFIG:
	    {
		GameSystem.inst.nowWindowManager = UnityEngine.Object.Instantiate<UnityEngine.GameObject>(UnityEngine.Resources.Load<UnityEngine.GameObject>("Prefab/UI/SubMenu/ConfigWindow"));
		break;
	    }
	case UIManagerKind.PET_COLLECTS:
	    {
		GameSystem.inst.nowWindowManager = (PetCollectionMenu.Create()).gameObject;
		break;
	    }
	case UIManagerKind.WEB_SHOP:
	    {
		// Both the platform setting and AcShopManager.ignore_ac_shop must be off. If either is
		// set, nothing opens and nowWindowManager keeps its previous value.
		if (!TorrelixSetting.Instance.GetDataOnPlatform().IgnoreACShop)
		{
		    if (!AcShopManager.ignore_ac_shop)
		    {
			GameSystem.inst.nowWindowManager = ((AcShopManager.Create((GameConstants.WindowResult res) => { }, AcShopTopWindow.AcShopCategory.SALE_ID, null)).gameObject);
		    }
		}
		break;
	    }
	case UIManagerKind.APPLY:
	    {
		GameSystem.inst.nowWindowManager = CommonApiBase.CreateUi("Login","Prefab/UI/Login/LoginWindow/LoginApplyWindow");
		break;
	    }
	case UIManagerKind.ACHIEVE:
	    {
		GameSystem.inst.nowWindowManager = (AchievementCategoryMenu.Create()).gameObject;
		break;
	    }
	case UIManagerKind.ITEM_BAG:
	    {
		GameSystem.inst.nowWindowManager = UnityEngine.Object.Instantiate<UnityEngine.GameObject>(UnityEngine.Resources.Load<UnityEngine.GameObject>("Prefab/UI/ItemBagUI/ItemBagUI"));
		break;
	    }
	case UIManagerKind.STATUS:
	    {
		GameSystem.inst.nowWindowManager = UnityEngine.Object.Instantiate<UnityEngine.GameObject>(UnityEngine.Resources.Load<UnityEngine.GameObject>("Prefab/UI/Status/StatusWindow/StatusWindow"));
		HelpBookManager.m_inst.HelpUpdateMessage(4);
		break;
	    }
	case UIManagerKind.EQUIP:
	    {
		HelpBookManager.m_inst.HelpUpdateMessage(2);
		GameSystem.inst.nowWindowManager = EquipSetManager.Create(EquipSetManager.UI_TYPE.EQUIP);
		break;
	    }
	case UIManagerKind.CHANNEL:
	    {
		GameSystem.inst.nowWindowManager = CommonApiBase.CreateUi("profile","CHANNEL_PREFAB_PATH");
		// Sets IsInGame on the created window's ChannelSelectWindow component straight after
		// creation.
		GameSystem.inst.nowWindowManager.GetComponent<ChannelSelectWindow>().IsInGame = true;
		break;
	    }
	case UIManagerKind.PROFILE:
	    {
		GameSystem.inst.nowWindowManager = CommonApiBase.CreateUi("profile","Prefab/UI/ProfileData/Profileprefab");
		break;
	    }
	case UIManagerKind.SKILL:
	    {
		GameSystem.inst.nowWindowManager = UnityEngine.Object.Instantiate<UnityEngine.GameObject>(UnityEngine.Resources.Load<UnityEngine.GameObject>("Prefab/UI/SkillWindowManager"));
		HelpBookManager.m_inst.HelpUpdateMessage(5);
		break;
	    }
	case UIManagerKind.BORNUS:
	    {
		GameSystem.inst.nowWindowManager = CommonApiBase.CreateUi("Login","Prefab/UI/Login/LoginWindow/LoginBonusWindow");
		break;
	    }
	case UIManagerKind.QUEST:
	    {
		GameSystem.inst.nowWindowManager = QuestUtil.CreatePCQuestMenu();
		break;
	    }
	case UIManagerKind.GUILD:
	    {
		GameSystem.inst.nowWindowManager = GuildManager.m_inst.GuildMenuCreate();
		HelpBookManager.m_inst.HelpUpdateMessage(9);
		break;
	    }
	case UIManagerKind.FRIEND:
	    {
		// windowOpenFlag stops a second friend menu. While it is set, nothing is created, the slot
		// is unchanged and no help message is sent.
		if (!FriendManager.m_inst.windowOpenFlag)
		{
		    FriendManager.m_inst.Create();
		    GameSystem.inst.nowWindowManager = (FriendManager.m_inst.friendMenu).gameObject;
		    HelpBookManager.m_inst.HelpUpdateMessage(8);
		}
		break;
	    }
	case UIManagerKind.BLACK_LIST:
	    {
		GameSystem.inst.nowWindowManager = UnityEngine.Object.Instantiate<UnityEngine.GameObject>(UnityEngine.Resources.Load<UnityEngine.GameObject>("Prefab/UI/NewMenu/BlackListUI"));
		// OpenMain is called on the new instance's BlackListManager right after instantiation.
		GameSystem.inst.nowWindowManager.GetComponent<BlackListManager>().OpenMain();
		break;
	    }
	case UIManagerKind.PARTY:
	    {
		GameSystem.inst.nowWindowManager = PartyWindowManager.Create();
		HelpBookManager.m_inst.HelpUpdateMessage(7);
		break;
	    }
	case UIManagerKind.LOG_OUT:
	    {
		// The main UI is hidden before the dialog opens. It is restored only when the player
		// cancels (result false); yes logs out (the server told) and returns to the title
		// (CommonUtil.ReturnToTitle: the game closes).
		UIManager.MainUIVisible = false;
		// On a WvW server the WvW logout dialog opens in its place: its extra button leaves WvW
		// for the original server without logging out (WvWLogoutWindow.EndWvWTask).
		if (GameConstants.IsWvWServer(ServerInfo.currentServerInfo.serverGroupNo))
		{
		    GameSystem.inst.nowWindowManager = WvWLogoutWindow.Create((WvWLogoutWindow.eAction action) =>
		    {
			if (action == WvWLogoutWindow.eAction.No)
			{
			    UIManager.MainUIVisible = true;
			}
			else if (action == WvWLogoutWindow.eAction.Button1)
			{
			    CommonUtilBase.StartCoroutine(WvWLogoutWindow.EndWvWTask());
			}
			else if (action == WvWLogoutWindow.eAction.Yes)
			{
			    NetManager.inst.LogoutStart();
			    CommonUtilBase.StartCoroutine(CommonUtil.ReturnToTitle());
			}
		    }, StringTable.GetStringTable(1088), StringTable.GetStringTable(4115),
			StringTable.GetStringTable(StringTable.TableData.YESNO_BUTTONLABEL_YES), StringTable.GetStringTable(StringTable.TableData.YESNO_BUTTONLABEL_NO),
			string.Empty, StringTable.GetStringTable(StringTable.TableData.TEXT_WvWEndServerChange), true).gameObject;
		    break;
		}
		// Outside WvW the standard logout dialog is used, and CommonApi.LogoutAnswer handles the
		// player's choice.
		GameSystem.inst.nowWindowManager = CommonApi.CreateLogoutDialog(CommonApi.LogoutAnswer).gameObject;
		break;
	    }
	case UIManagerKind.AVATAR:
	    {
		GameSystem.inst.nowWindowManager = EquipSetManager.Create(EquipSetManager.UI_TYPE.AVATAR);
		break;
	    }
	case UIManagerKind.STATUS_EFFECT:
	    {
		// The main UI is hidden before creation. Only the window's close callback, which ignores
		// the result, shows it again.
		UIManager.MainUIVisible = false;
		GameSystem.inst.nowWindowManager = (MyPageStatusEffectWindow.Create((GameConstants.WindowResult res) =>
		{
		    UIManager.MainUIVisible = true;
		})).gameObject;
		break;
	    }
	case UIManagerKind.INFORMATION:
	    {
		// Only a coroutine is started. nowWindowManager is not set, so the open-window guard does
		// not see this view.
		CommonUtilBase.StartCoroutine(WebViewShopWindow.OpenInformationWebView(() => { }));
		break;
	    }
	case UIManagerKind.COLLECT_BOOK:
	    {
		// Opens the collect book for the local player's charaNo, with the default value as the
		// second argument.
		GameSystem.inst.nowWindowManager = (CollectBookMenuManager.Create(PlayerController.inst.playerStatus.charaNo, default)).gameObject;
		break;
	    }
	case UIManagerKind.MONSTER_COLLECTS:
	    {
		UIManager.MainUIVisible = false;
		// The UIClient lives only in this local. Its completion callback restores the main UI, and
		// nowWindowManager is left unchanged.
		MobBook.UIClient mobBookUI = new MobBook.UIClient();
		mobBookUI.Start(() =>
		{
		    UIManager.MainUIVisible = true;
		});
		break;
	    }
	case UIManagerKind.MYPAGE:
	    {
		// My page opens only in a development build (CreateMyPageWindow gives null otherwise);
		// its shop button opens the AC shop (ACShopWindowManager).
		MyPageWindow myPage = MyPageWindow.CreateMyPageWindow(MyPageWindow.eCalledKind.GAME_MENU);
		if (myPage != null)
		{
		    GameSystem.inst.nowWindowManager = myPage.gameObject;
		}
		break;
	    }
	case UIManagerKind.CASE_SELECT:
	    {
		UIManager.MainUIVisible = false;
		GameSystem.inst.nowWindowManager = (CaseSelectMenu.CreateMainMenu(() =>
		{
		    UIManager.MainUIVisible = true;
		})).gameObject;
		break;
	    }
	}
    }
    
	/// <summary>
	/// Maps each kind to whether it may be used now. Every value from 0 through 30 has an explicit
	/// case, so only All or an unnamed cast value reaches default.
	/// </summary>
	public static bool GetEnable(UIManagerKind menuKind)
	{
		bool result;
		switch (menuKind)
		{
			case UIManagerKind.INFORMATION:
			case UIManagerKind.WEB_SHOP:
			case UIManagerKind.CONFIG:
			case UIManagerKind.HELP_BOOK:
			case UIManagerKind.LOG_OUT:
			case UIManagerKind.MYPAGE:
			case UIManagerKind.APPLY:
			case UIManagerKind.PARTY:
			case UIManagerKind.STATUS_EFFECT:
			{
				result = true;
				break;
			}
			case UIManagerKind.STATUS:
			case UIManagerKind.PROFILE:
			case UIManagerKind.SKILL:
			case UIManagerKind.EMOTION:
			case UIManagerKind.CHAT_LOG:
			case UIManagerKind.BORNUS:
			{
				// The tests run in order and the first match decides: a fixed-shortcut field
				// disables, no PvController enables, fixed avatar rules disable, and otherwise the
				// fixed shortcut rules decide. Example: with PvController present,
				// isFixedAvatarRules false and isFixedShortcutRules true, the result is false.
				if (SceneManager.isFixedShortcutField)
				{
					result = false;
				}
				else if (!PvController.m_inst)
				{
					result = true;
				}
				else if (PvController.m_inst.isFixedAvatarRules)
				{
					result = false;
				}
				else
				{
					result = (!PvController.m_inst.isFixedShortcutRules);
				}
				break;
			}
			default:
			{
				result = true;
				break;
			}
			case UIManagerKind.MAIL:
			case UIManagerKind.GUILD:
			case UIManagerKind.ACHIEVE:
			case UIManagerKind.QUEST:
			case UIManagerKind.SHOP_MAIL_BOX:
			case UIManagerKind.MANAGEMENT_MAIL:
			case UIManagerKind.COLLECT_BOOK:
			case UIManagerKind.PET_COLLECTS:
			case UIManagerKind.FRIEND:
			case UIManagerKind.BLACK_LIST:
			case UIManagerKind.MONSTER_COLLECTS:
			{
				// These kinds are available everywhere except on a WvW server group.
				result = (!GameConstants.IsWvWServer(ServerInfo.currentServerInfo.serverGroupNo));
				break;
			}
			case UIManagerKind.CHANNEL:
			{
				// The first matching test returns false: field number 30000 or above, an existing
				// TowerAttackController, an after-siege field, a WvW lobby field, a non-NORMAL
				// field rule, or an add_attr containing ADD_ATTR_KEY. Example: channelFieldNo
				// 30000 is off even on a normal field.
				if (NetManager.inst.channelFieldNo >= 30000)
				{
					result = false;
				}
				else if (TowerAttackController.m_inst != null)
				{
					result = false;
				}
				else if (TowerAttackController.CheckAfterSiegeField(NetManager.inst.channelFieldNo))
				{
					result = false;
				}
				else if (GameConstants.IsWvWServer(ServerInfo.currentServerInfo.serverGroupNo) && GlobalResources.GLOBAL_RESOURCES.wvwFieldData.IsLobbyField(NetManager.inst.channelFieldNo))
				{
					result = false;
				}
				else if (SceneManager.currentField != null && (SceneManager.currentField.field_rule != FieldVsRule.NORMAL || SceneManager.currentField.add_attr.Contains("ADD_ATTR_KEY")))
				{
					result = false;
				}
				else
				{
					// Guild room editing matters only once every earlier test has passed. A
					// channel change is allowed while no edit manager exists.
					result = (GuildRoomEdit.GuildRoomEditManager.GetInstance().edit_manager == null);
				}
				break;
			}
			case UIManagerKind.CASE_SELECT:
			{
				// Uses the same shortcut and avatar restrictions as the status group. Then a true
				// CrystalCaseEnableCheck skips the element check.
				if (SceneManager.isFixedShortcutField)
				{
					result = false;
				}
				else if (PvController.m_inst && (PvController.m_inst.isFixedAvatarRules || PvController.m_inst.isFixedShortcutRules))
				{
					result = false;
				}
				else if (CrystalCaseUtil.CrystalCaseEnableCheck())
				{
					result = true;
				}
				else
				{
					result = ElementCaseUtil.ElementCaseEnableCheck();
				}
				break;
			}
			case UIManagerKind.EQUIP:
			case UIManagerKind.AVATAR:
			case UIManagerKind.ITEM_BAG:
			{
				// Starts from the fixed-shortcut field flag and only narrows it. The PvController
				// rules can clear it but never set it back.
				bool isEnabled = !SceneManager.isFixedShortcutField;
				if (isEnabled && PvController.m_inst)
				{
					// Either fixed rule disables. Otherwise, in league mode these kinds turn off
					// once server time reaches the league matching date, and the serverTimeManager
					// test avoids reading time when there is no manager. Example: a server time
					// equal to that date already disables.
					if (PvController.m_inst.isFixedAvatarRules || PvController.m_inst.isFixedShortcutRules)
					{
						isEnabled = false;
					}
					else if (PvController.m_inst.isLeagueMode && SceneManager.serverTimeManager && SceneManager.serverTimeManager.SeverTime >= LeagueUtil.GetLeagueMatchingV2Date())
					{
						isEnabled = false;
					}
				}
				result = isEnabled;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Values are explicit and contiguous from 0 to 31. All has no case in CreateUIManager and
	/// falls to GetEnable's default of true.
	/// </summary>
	public enum UIManagerKind
	{
		STATUS = 0,
		PROFILE = 1,
		SKILL = 2,
		EMOTION = 3,
		CHAT_LOG = 4,
		EQUIP = 5,
		AVATAR = 6,
		ITEM_BAG = 7,
		BORNUS = 8,
		FRIEND = 9,
		BLACK_LIST = 10,
		MAIL = 11,
		PARTY = 12,
		GUILD = 13,
		CONFIG = 14,
		CHANNEL = 15,
		HELP_BOOK = 16,
		APPLY = 17,
		ACHIEVE = 18,
		QUEST = 19,
		LOG_OUT = 20,
		MYPAGE = 21,
		WEB_SHOP = 22,
		SHOP_MAIL_BOX = 23,
		STATUS_EFFECT = 24,
		MANAGEMENT_MAIL = 25,
		INFORMATION = 26,
		COLLECT_BOOK = 27,
		PET_COLLECTS = 28,
		MONSTER_COLLECTS = 29,
		CASE_SELECT = 30,
		All = 31,
	}
}
