/*
 * Handles the clicks on the quest detail panel's buttons. Most handlers hide this panel and the
 * quest list, then open an OK or yes/no dialog with localized strings. The player's choice then
 * moves the player to another field, starts a coroutine or the AC shop purchase flow, or shows
 * both panels again. Thin helpers wrap OkWindowExec, YesNoExec and the prefab-based quest dialogs.
 * The same panel builds the list of objects for vertical focus navigation and keeps per-quest
 * "transfer used" and "return used" flags in PlayerPrefs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class QuestDetailMenu : UiPanelControl
{
    /// <summary>
    /// Sends the player to the quest's transferMap. Both panels are hidden before the field lookup,
    /// so the dialog callbacks decide whether they come back.
    /// </summary>
    private void OnClickTransfer()
    {
        WindowOFF();
        QuestListMenu.instance.WindowOFF();
        int destinationMapId = m_questElement.transferMap;
        FieldElement fieldElement = GlobalResources.GLOBAL_RESOURCES.fieldData.find(destinationMapId);
        // An id with no field entry returns here with both panels already hidden and no dialog
        // opened.
        if (fieldElement == null)
        {
            return;
        }

        // When the player is already in the destination field, only an OK notice is shown and no
        // move happens. Closing the notice calls WindowOFF again, so the panels stay hidden.
        if (destinationMapId == NetManager.inst.channelFieldNo)
        {
            string okTitle = StringValueAssetLoader.Instance["quest.transfer"];
            string okMessage = StringValueAssetLoader.Instance["quest.transfer_board"];
            string okButton = StringValueAssetLoader.Instance["dialog.dialog_close"];
            OpenOkDialog(okTitle, okMessage, okButton, delegate 
            {
                WindowOFF();
            });
        }
        else
        {
            string yesNoTitle = StringValueAssetLoader.Instance["quest.transfer"];
            // The field's field_jname fills the placeholder in the localized "transfer to"
            // message.
            string yesNoMessage = string.Format(StringValueAssetLoader.Instance["quest.transfer_board_to"], fieldElement.field_jname);
            string yesButton = StringValueAssetLoader.Instance["button.next"];
            string noButton = StringValueAssetLoader.Instance["button.return"];
            OpenYesNoDialog(yesNoTitle, yesNoMessage, yesButton, noButton, delegate (bool isYes)
            {
                // Yes moves the player through NetManager.MoveField. No shows both panels again,
                // which returns the player to the detail view they came from.
                if (isYes)
                {
                    WindowOFF();
                    QuestListMenu.instance.WindowOFF();
                    NetManager.inst.MoveField(destinationMapId);
                }
                else
                {
                    WindowON();
                    QuestListMenu.instance.WindowON();
                }
            });
        }
    }

    /// <summary>
    /// Works like OnClickTransfer but uses returnMap and has no same-field check. A yes opens a
    /// second OK notice, and the move waits until that notice closes.
    /// </summary>
    private void OnClickReturn()
    {
        WindowOFF();
        QuestListMenu.instance.WindowOFF();
        int destinationMapId = m_questElement.returnMap;
        FieldElement fieldElement = GlobalResources.GLOBAL_RESOURCES.fieldData.find(destinationMapId);
        string title = StringValueAssetLoader.Instance["quest.transfer"];
        if (fieldElement == null)
        {
            return;
        }
        string message = string.Format(StringValueAssetLoader.Instance["quest.transfer_board_to"], fieldElement.field_jname);
        string yesButton = StringValueAssetLoader.Instance["button.next"];
        string noButton = StringValueAssetLoader.Instance["button.return"];
        OpenYesNoDialog(title, message, yesButton, noButton, (bool isYes) =>
        {
            if (isYes)
            {
                var okTitle = StringValueAssetLoader.Instance["quest.transfer"];
                var okMessage = StringValueAssetLoader.Instance["quest.go_back_board"];
                var okButton = StringValueAssetLoader.Instance["name.okmessage17"];
                // The move runs only from the OK callback, so the "go back" notice is always seen
                // before the field changes.
                OpenOkDialog(okTitle, okMessage, okButton, () =>
                {
                    NetManager.inst.MoveField(destinationMapId);                    
                });
            }
            else
            {
                WindowON();
                QuestListMenu.instance.WindowON();
            }
        });
    }

    /// <summary>
    /// For MAP_QUEST_JOIN this only hides the panel. For other categories it asks for confirmation
    /// and then checks the PvP room through CheckParticipants, which continues into
    /// OnClickOpenQuest.
    /// </summary>
    private void OnClickJoin()
    {
        if (m_category == QuestUtilInfo.OrderCategory.MAP_QUEST_JOIN)
        {
            WindowOFF();
            return;
        }

        // Only the quest list is hidden here. The No branch shows both panels again.
        QuestListMenu.instance.WindowOFF();
        string okTitle = StringValueAssetLoader.Instance["quest.participate"];
        string okMessage = StringValueAssetLoader.Instance["quest.participate_board"];
        OpenYesNoDialog(okTitle, okMessage, (bool isYes) =>
        {
            if (isYes)
            {
                StartCoroutine(CheckParticipants());
            }
            else
            { 
                WindowON();
                QuestListMenu.instance.WindowON();
            }
        });
    }
    
    /// <summary>
    /// Both lookups are guards: a missing accept NPC or a missing field returns before any window
    /// is hidden.
    /// </summary>
    private void OnClickReportTransferButton()
    {
        var acceptNPCInfo = GlobalResources.GLOBAL_RESOURCES.npcData.find(m_questElement.accept_npc);
        if (acceptNPCInfo == null)
        {
            return;
        }
        var fieldElement = GlobalResources.GLOBAL_RESOURCES.fieldData.find(acceptNPCInfo.fieldNo);
        if (fieldElement == null)
        {
            return;
        }
        // The GameObjects are deactivated directly instead of through WindowOFF.
        gameObject.SetActive(false);
        QuestListMenu.instance.gameObject.SetActive(false);

        var okTitle = StringValueAssetLoader.Instance["quest.report_transfer"];
        var okMessage = StringValueAssetLoader.Instance["quest.report_transfer_board"];
        var yesText = StringValueAssetLoader.Instance["button.next"];
        var noText = StringValueAssetLoader.Instance["button.return"];

        OpenYesNoDialog(okTitle, okMessage, yesText, noText, (bool isYes) =>
        {
            if (isYes)
            {
                // The player is sent back in front of the NPC that gave the quest, in that NPC's
                // field.
                QuestUtil.QuestReportMapChange(acceptNPCInfo);
            }
        });
    }

    /// <summary>
    /// Without a DP recovery item in Bag, the player is told to buy one and the AC shop purchase
    /// opens. With an item, the recovery window opens directly with no bag passed in.
    /// </summary>
    private void OnClickDpRecover()
    {
        if (!QuestUtil.isHaveDPRecoverItem(Bag))
        {
            WindowOFF();
            QuestListMenu.instance.WindowOFF();
            var okTitle = StringValueAssetLoader.Instance["quest.long_purchase"];
            var okMessage = StringValueAssetLoader.Instance["quest.long_purchase_long"];
            OpenOkDialog(okTitle, okMessage, () => 
            {
                // The shop opens only when both ignore flags are false. If either is set, closing
                // the notice does nothing more.
                if (!TorrelixSetting.Instance.IgnoreACShop && !AcShopManager.ignore_ac_shop)
                {
                    AcShopItemBuyMenu.Create((bool success, InventoryListResponsePacket.Bag bag) =>
                    {
                        if (success)
                        {
                            // The bag returned by the purchase callback, not the panel's Bag, goes
                            // to the item-use recovery window.
                            ChangeDpRecoverWindow_UseItem(bag);
                        }
                        else
                        {
                            ReturnRecoverWindow();
                        }
                    }, TorrelixSetting.Instance.ACShopItemIdDungeonPoint, IndividualWebItemBuyDialog.ProductSituationCodeType.dp_repair, StringValueAssetLoader.Instance["quest.long_purchase"]);
                }
            });
        }
        else
        {
            ChangeDpRecoverWindow(null, false);
        }
    }

    /// <summary>
    /// Acts only for NPC_ACCEPT_ORDER. Other categories make this click do nothing.
    /// </summary>
    private void OnClickMapEnter()
    {
        if (m_category == QuestUtilInfo.OrderCategory.NPC_ACCEPT_ORDER)
        {
            WindowOFF();
            QuestListMenu.instance.WindowOFF();

            // Time-limited raid quests use the limit map entry dialog and always enter through the
            // world boss path.
            if (m_questElement.isGuerrillaRaidLimitQuest)
            {
                this.OpenQuestGraidLimitMapEnterDialog((isYes) =>
                {
                    if (isYes)
                    {
                        StartCoroutine(AllworldTransportStart());
                    }
                    else
                    {
                        WindowON();
                        QuestListMenu.instance.WindowON();
                    }
                });
                // Returning here keeps the standard enter dialog below from also opening.
                return;
            }

            string okTitle = StringValueAssetLoader.Instance["quest.valliant"];
            string okMessage = StringValueAssetLoader.Instance["quest.valliant_board"];
            OpenYesNoDialog(okTitle, okMessage, (bool isYes) =>
            {
                if (isYes)
                {
                    // Quests other than world boss quests enter their own instance map; world boss
                    // quests use the world boss map flow.
                    if (!m_questElement.isWorldBossQuest)
                    {
                        StartCoroutine(TransferStart());
                    }
                    else
                    {
                        StartCoroutine(AllworldTransportStart());    
                    }
                    
                }
                else
                {
                    WindowON();
                    QuestListMenu.instance.WindowON();
                }
            });
        }
    }

    /// <summary>
    /// Only quests for which QuestUtil reports a stockable open item go on. The purchase uses that
    /// quest's open item id.
    /// </summary>
    private void OnClickOpenQuest()
    {
        if (!QuestUtil.IsStockOpenQuestItem(m_questElement))
        {
            return;
        }

        WindowOFF();
        QuestListMenu.instance.WindowOFF();

        AcShopItemBuyMenu.Create((bool success, InventoryListResponsePacket.Bag bag) =>
        {
            if (success)
            {
                // On success the finish dialog gets the purchased item's itemUniqueNo from the
                // callback bag. Then DeleteTransferReturnUsedFlags resets this quest's transfer
                // and return flags.
                QuestFinishMenu finishMenu = OpenQuestFinishDialog();
                finishMenu.InitUseOpenItemStart(m_questElement, campaignElement, m_category, Bag, EqInfo, m_titleLabel.text, bag.itemUniqueNo);
                DeleteTransferReturnUsedFlags();
            }
            else
            {
                WindowON();
                QuestListMenu.instance.WindowON();
            }
        }, QuestUtil.GetQuestOpenItemID(m_questElement), IndividualWebItemBuyDialog.ProductSituationCodeType.quest_open, StringValueAssetLoader.Instance["QuestDetailMenu.open_play"] );
    }

    private IEnumerator OnClickViewProgress()
    {
        yield return null;
    }
    /// <summary>
    /// Back closes the panel only when back events aren't being skipped and no yes/no selection is
    /// in progress.
    /// </summary>
    public override void OnBackKey()
    {
        if (m_backEventSkip == false && false == isYesNoSelect)
        {
            WindowClose();
        }
    }

    // 選択項目設定
    private void SetFocus()
    {
        // Focus moves vertically in the order of GetFocusObjList, with this panel's GameObject as
        // owner.
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.VERTICAL, gameObject);
    }

    public List<GameObject> GetFocusObjList()
    {
        // 選択項目Obj取得
        var focusTarget = new List<GameObject>(23);

        // The list order is the vertical focus order. The capacity of 23 matches the entries
        // added: the frame, then 11 accept-order objects, 4 guerrilla, 2 map-quest, 2 no-order and
        // 3 world-quest entries. Each entry after the frame is the parent object of a label.
        focusTarget.Add(m_questDetailFrame);
        focusTarget.Add(m_accOdrOpenQuestLabel.transform.parent.gameObject);
        focusTarget.Add(m_accOdrViewProgressLabel.transform.parent.gameObject);
        focusTarget.Add(m_accOdrDeliverLabel.transform.parent.gameObject);
        focusTarget.Add(m_accOdrEnterLabel.transform.parent.gameObject);
        focusTarget.Add(m_accOdrQuestTransferLabel.transform.parent.gameObject);
        focusTarget.Add(m_accOdrQuestReturnLabel.transform.parent.gameObject);
        focusTarget.Add(m_ReportTransferButtonLabel.transform.parent.gameObject);
        focusTarget.Add(m_accOdrFinishLabel.transform.parent.gameObject);
        focusTarget.Add(m_accOdrSuspendLabel.transform.parent.gameObject);
        focusTarget.Add(m_accOdrCancelLabel.transform.parent.gameObject);
        focusTarget.Add(m_clrOdrCancelLabel.transform.parent.gameObject);

        focusTarget.Add(m_guerrillaQuestDpEnterLabel.transform.parent.gameObject);
        focusTarget.Add(m_guerrillaQuestFinishLabel.transform.parent.gameObject);
        focusTarget.Add(m_guerrillaQuestDpRecoverLabel.transform.parent.gameObject);
        focusTarget.Add(m_guerrillaQuestCancelLabel.transform.parent.gameObject);

        focusTarget.Add(m_mapQuestJoinLabel.transform.parent.gameObject);
        focusTarget.Add(m_mapQuestCancelLabel.transform.parent.gameObject);

        focusTarget.Add(m_noOrderOKLabel.transform.parent.gameObject);
        focusTarget.Add(m_noOrderCancelLabel.transform.parent.gameObject);
        
        focusTarget.Add(m_worldQuestDeliverLabel.transform.parent.gameObject);
        focusTarget.Add(m_worldQuestFinishLabel.transform.parent.gameObject);
        focusTarget.Add(m_worldQuestCancelLabel.transform.parent.gameObject);

        return focusTarget;
    }

    /// <summary>
    /// Yielding the returned Coroutine resumes this routine only after the room detail request
    /// completes. A true result continues into OnClickOpenQuest.
    /// </summary>
    private IEnumerator CheckParticipants()
    {
        yield return CheckParticipantsNum((bool isEnd) =>
        {
            if (isEnd)
            {
                OnClickOpenQuest();
            }
        });
    }
    
    /// <summary>
    /// Requests details for m_roomInfo's room_uid, so m_roomInfo must hold a value or .Value
    /// throws. Both paths report true to res.
    /// </summary>
    private Coroutine CheckParticipantsNum(Action<bool> res)
    {
        PvpRoomDetailInfo? info = null;
        return CommonApi.PvpGetRoomDetailStart(roomInfo =>
        {
            info = roomInfo;
            // A room below its full headcount shows a recruitment notice first; in both branches
            // the result passed on is true.
            if (info.Value.playerInfoS.Length < info.Value.maximum_join)
            {
                // For example, with 3 players and a maximum_join of 4, the recruitment notice is
                // shown first. With 4 of 4, res(true) runs at once.
                OpenOkDialog(
                    StringValueAssetLoader.Instance["pvp.recruitment"],
                    StringValueAssetLoader.Instance["pvp.recruit_board"],
                    () =>
                    {
                        // res runs before the window calls below, so OnClickOpenQuest has already
                        // hidden the panels and opened the shop by the time these lines run.
                        res(true);

                        WindowOFF();
                        Util.SetActive(this, true);
                    });
            }
            else
            {
                res(true);
            }
        }, m_roomInfo.Value.room_uid);
    }

    /// <summary>
    /// The OK window's bool is dropped, so onCloseCallback runs on any close.
    /// </summary>
    OkWindowExec OpenOkDialog(string titleText, string messageText, System.Action onCloseCallback)
    {
        OkWindowExec exec = OkWindowExec.Create((bool is_ok) =>
        {
            onCloseCallback();
        }, titleText, messageText);
        return exec;
    }

    OkWindowExec OpenOkDialog(string titleText, string messageText, string okButtonText, System.Action onCloseCallback)
    {
        OkWindowExec exec = OpenOkDialog(titleText, messageText, onCloseCallback);
        // The label is set on the created window, which replaces its default button text.
        exec.SetButtonLabelText(okButtonText);
        return exec;
    }

    YesNoExec OpenYesNoDialog(string titleText, string messageText, System.Action<bool> onCloseCallback)
    {
        YesNoExec exec = YesNoExec.Create(onCloseCallback, titleText, messageText);
        return exec;
    }

    YesNoExec OpenYesNoDialog(string titleText, string messageText, string yesButtonText, string noButtonText, System.Action<bool> onCloseCallback)
    {
        YesNoExec exec = OpenYesNoDialog(titleText, messageText, onCloseCallback);
        // Custom yes and no labels are applied after creation. The callback still receives true
        // for yes.
        exec.SetButtonText(yesButtonText, noButtonText);
        return exec;
    }

    /// <summary>
    /// A window under the UI root, made from its prefab.
    /// </summary>
    GameObject CreateInstance(string rootPath, string prefabPath)
    {
        return CommonApiBase.CreateUi(rootPath, prefabPath);
    }

    QuestConfirmMenu OpenQuestConfirmDialog(QuestConfirmMenu.ConfirmType confirmType)
    {
        // The confirm menu is initialized with this panel's current quest, category, accept info,
        // inventory, equipment, title text, achievement and clear info.
        GameObject dialogObject = CreateInstance(GameConstants.UI_ROOT_PATH, PrefabPath.WORK_FIELD_QUEST_CONFIRM);
        QuestConfirmMenu questConfirmMenu = dialogObject.GetComponent<QuestConfirmMenu>();
        questConfirmMenu.InitInfo(confirmType, m_questElement, campaignElement, m_category, m_acceptQuestInfo, Bag, EqInfo, m_titleLabel.text, achieve, m_questClearInfo);
        return questConfirmMenu;
    }

    QuestFinishMenu OpenQuestFinishDialog()
    {
        // Unlike the confirm dialog, this returns the menu uninitialized. The caller must init it,
        // as OnClickOpenQuest does with InitUseOpenItemStart.
        GameObject dialogObject = CreateInstance(GameConstants.UI_ROOT_PATH, PrefabPath.WORK_FIELD_QUEST_FINISH);
        QuestFinishMenu questFinishMenu = dialogObject.GetComponent<QuestFinishMenu>();
        return questFinishMenu;
    }

    QuestTargetItemSelectMenu OpenQuestTargetItemSelectDialog()
    {
        GameObject dialogObject = CreateInstance(GameConstants.UI_ROOT_PATH, PrefabPath.WORK_QUEST_TARGET_ITEM_SELECT);
        QuestTargetItemSelectMenu questTargetItemSelectMenu = dialogObject.GetComponent<QuestTargetItemSelectMenu>();
        questTargetItemSelectMenu.InitStart(m_questElement, Bag, Garage, EqInfo, m_acceptQuestInfo);
        return questTargetItemSelectMenu;
    }

    QuestGraidLimitMapMatchDialog OpenQuestGraidLimitMapMatchDialog()
    {
        string matchDialogTitle =  StringValueAssetLoader.Instance["quest.valliant_reach_count"];
        string matchDialogText =   StringValueAssetLoader.Instance["quest.valliant_reach_count_board"];
        string matchDialogButton = StringValueAssetLoader.Instance["quest.valliant_reach_count"];
        string matchDialogConfirmButton = StringValueAssetLoader.Instance["quest.valliant_reach_count_result"];

        // The delegate is created on first use and reused, so every match dialog gets the same
        // callback instance.
        if (this.matchDialogCallback == null) {
            this.matchDialogCallback = this.OnCloseMatchDialog;
        }

        return QuestGraidLimitMapMatchDialog.Create(this.matchDialogCallback, this.m_questElement, matchDialogTitle, matchDialogText, matchDialogButton, matchDialogConfirmButton);
    }

    /// <summary>
    /// Set lazily by OpenQuestGraidLimitMapMatchDialog. It is null until the first match dialog
    /// opens.
    /// </summary>
    System.Action<bool> matchDialogCallback;

    /// <summary>
    /// Closing the match dialog needs nothing here: MatchingWaitGraidBossMap polls the dialog and
    /// reads MatchSuccess.
    /// </summary>
    void OnCloseMatchDialog(bool isOk)
    {
    }

    QuestGraidLimitMapEnterDialog OpenQuestGraidLimitMapEnterDialog(System.Action<bool> onCloseCallback)
    {
        string matchDialogTitle =  StringValueAssetLoader.Instance["quest.valliant"];
        string matchDialogText =   StringValueAssetLoader.Instance["quest.valliant_board"];
        string matchDialogButton = StringValueAssetLoader.Instance["quest.valliant_enter"];
        return QuestGraidLimitMapEnterDialog.Create(onCloseCallback, matchDialogTitle, matchDialogText, matchDialogButton);
    }

    /// <summary>
    /// Key for the per-quest "return used" flag, the same key QuestConfirmMenu uses. For account
    /// quests it is per player, otherwise the player part is empty and the flag is shared by every
    /// character on the device.
    /// </summary>
    private string ReturnPrefsKey
    {
        // For example, an account quest with playerNo 12 and quest_id 500 formats the key with
        // "12" and 500. A non-account quest formats it with "" and 500. With no quest, the key is
        // the empty string.
        get
        {
            string playerId = "";
            if (m_questElement == null)
            {
                return string.Empty;
            }
            if(m_questElement.isAccountQuest)
            {
                playerId = NetManager.inst.mainPlayer.playerNo.ToString();
            }
            return string.Format(GameConstants.PREFS_KEY_RETURN, playerId, m_questElement.quest_id);
        }
    }

    bool LoadReturnUsedFlag()
    {
        // PlayerPrefs.GetInt returns 0 for a key that was never set, so a quest with no saved flag
        // reads as not used.
        return PlayerPrefs.GetInt(ReturnPrefsKey) != 0;
    }

    void SaveReturnUsedFlag()
    {
        // Any nonzero value counts as used. 1 is the only value written.
        PlayerPrefs.SetInt(ReturnPrefsKey, 1);
    }

    /// <summary>
    /// Built the same way as ReturnPrefsKey but with PREFS_KEY_TRANSFER, so the transfer and return
    /// flags for one quest never share a key.
    /// </summary>
    private string TransferPrefsKey
    {
        get
        {
            string playerId = "";
            if (m_questElement == null)
            {
                return string.Empty;
            }
            if (m_questElement.isAccountQuest) 
            {
                playerId = NetManager.inst.mainPlayer.playerNo.ToString();
            }
            return string.Format(GameConstants.PREFS_KEY_TRANSFER, playerId, m_questElement.quest_id);
        }
    }

    bool LoadTransferUsedFlag()
    {
        // Same default rule as LoadReturnUsedFlag: an unset key reads 0, so the flag reads false.
        return PlayerPrefs.GetInt(TransferPrefsKey) != 0;
    }

    void SaveTransferUsedFlag()
    {
        PlayerPrefs.SetInt(TransferPrefsKey, 1);
    }
}
