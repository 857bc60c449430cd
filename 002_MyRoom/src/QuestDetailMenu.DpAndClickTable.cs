/*
 * Runs the DP countdown, the recovery-window switching, the detail layouts and the button click
 * routing for the quest detail panel. DpTimeUpdate derives the time left to full DP from
 * timeToFullDp minus the seconds since dpStatusFetchedTime, and starts FetchDpStatus when a
 * refetch is due; UpdateGuerrillaUI turns its output into labels and button states. Clicks come
 * through OnChildClick and are ignored while isYesNoSelect is set. Otherwise the clicked
 * GameObject's name is looked up in a static table that is built once and yields a task number,
 * and the switch turns that number into a handler. Most handlers hide this window and
 * QuestListMenu before opening a dialog.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class QuestDetailMenu : UiPanelControl
{
    /// <summary>
    /// Built on the first handled click and then shared by all instances. Two names map to task 4,
    /// so both open the map entry.
    /// </summary>
    private static Dictionary<string, int> s_clickTaskTable;

    public void WindowClose()
    {
        // The list menu is switched on through NGUITools and then its own GameObject is turned off
        // again, so it stays hidden before MoveOrderCategoryPos runs.
        m_select_bar = null;
        NGUITools.SetActive(gameObject, false);
        NGUITools.SetActive(QuestOrderCategoryMenu.instance.gameObject, true);
        NGUITools.SetActive(QuestListMenu.instance.gameObject, true);
        QuestListMenu.instance.gameObject.SetActive(false);
        QuestListMenu.instance.MoveOrderCategoryPos();
        // Clearing the flag makes the next close take the back-window path unless a finish sets it
        // again.
        if (isQuestFinish)
        {
            QuestOrderCategoryMenu.instance.InitStartAfterFinish();
            isQuestFinish = false;
        }
        else
        {
            QuestOrderCategoryMenu.instance.QuestDetailBackWindowON();
        }
    }

    /// <summary>
    /// While a fetch is in progress, now stays 0 and the stored time is shown unchanged. Example:
    /// timeToFullDp is 600 s and the fetch was 125.7 s ago, so 125 whole seconds are taken off and
    /// 475 s is formatted as 0, 7, 55.
    /// </summary>
    public void DpTimeUpdate(out string dpText, out string timeText)
    {
        float now = 0f;
        TimeSpan tmpTimeToFullDp = timeToFullDp;

        if (isFetchingDpStatus == false)
        {
            now = Time.unscaledTime - dpStatusFetchedTime;
            // A refetch is due when the countdown has passed zero or when the stored total, not
            // the remaining time, is an exact multiple of SYNC_TIME.
            if (tmpTimeToFullDp.TotalSeconds - now < 0 || tmpTimeToFullDp.TotalSeconds % SYNC_TIME == 0)
            {
                CommonUtilBase.StartCoroutine(FetchDpStatus());
            }
        }

        tmpTimeToFullDp = tmpTimeToFullDp - new TimeSpan(0, 0, 0, (int)now);
        // Within half a second of a fetch, an already full DP forces the shown time to zero even
        // if a positive time came back.
        if (tmpTimeToFullDp.TotalSeconds > 0 && now < 0.5f && IsDpFull())
        {
            tmpTimeToFullDp = new TimeSpan();
        }

        dpText = string.Format(StringTable.GetStringTable(StringTable.TableData.STR_QUEST_DP_INFO01), QuestOrderCategoryMenu.instance.DP);
        string timeFormat;
        // The full and not-full formats both take three arguments: the hours with a string in
        // front, then the minutes, then the seconds.
        if(IsDpFull())
        {
            timeFormat = StringTable.GetStringTable(StringTable.TableData.STR_QUEST_DP_INFO04) + Module.gxl<string>(918731040u);
        }
        else
        {
            timeFormat = StringTable.GetStringTable(StringTable.TableData.STR_QUEST_DP_INFO03) + Module.gxl<string>(39446477u);
        }
        timeText = string.Format(timeFormat, 
            (Module.gxm<string>(2624006385u) + tmpTimeToFullDp.Hours.ToString()), 
            tmpTimeToFullDp.Minutes, 
            tmpTimeToFullDp.Seconds);
    }
    public void ReturnRecoverWindow()
    {
        // Rebuilds the detail from the selected bar and the clear info that were kept from before,
        // and undoes ChangeDpRecoverWindow.
        InitInfo(m_select_bar, m_questClearInfo);
        QuestListMenu.instance.WindowON();
        NGUITools.SetActive(m_DpRecoverObj, false);
    }

    public void ChangeDpRecoverWindow(EvolutionDungeonItemBar bar, bool isFailInDP)
    {
        WindowOFF();
        QuestListMenu.instance.WindowOFF();
        NGUITools.SetActive(m_DpRecoverObj, true);
        NGUITools.SetActive(m_DpRecoverItemSelectObj, false);
        // A null bar gives the recovery menu an empty Bag, not null.
        InventoryListResponsePacket.Bag bagData = bar != null ? bar.Item : new InventoryListResponsePacket.Bag();
        m_DpRecoverMenu.Init(bagData, isFailInDP);
    }

    public void ChangeDpRecoverItemSelectWindow()
    {
        NGUITools.SetActive(m_DpRecoverObj, false);
        NGUITools.SetActive(m_DpRecoverItemSelectObj, true);
        // Only the item select object stays active. Selecting an item comes back through
        // ChangeDpRecoverWindow_UseItem.
        m_DpRecoverItemSelectMenu.Init(false);
    }

    public void ChangeDpRecoverWindow_UseItem(InventoryListResponsePacket.Bag bag)
    {
        WindowOFF();
        QuestListMenu.instance.WindowOFF();
        NGUITools.SetActive(m_DpRecoverObj, true);
        NGUITools.SetActive(m_DpRecoverItemSelectObj, false);
        m_DpRecoverMenu.Init_UseItem(bag);
    }

    private void SetButtonEnable(GameObject _btnObj, UISlicedSprite _sprite, UILabel _label, bool _b)
    {
        // Disabling the collider stops clicks, and the color shows the state. The label color
        // follows the same flag.
        _btnObj.GetComponent<Collider>().enabled = _b;
        _sprite.color = _b ? ON_BUTTON_COLOR : OFF_BUTTON_COLOR;
        _label.color = _b ? ON_BUTTON_COLOR : OFF_BUTTON_COLOR;
    }

    private void ChangeNotMatchNpcDetailView()
    {
        // The four layouts move the frame and panel up as their height shrinks: 15 for 460, 45 for
        // 400, 55 for 380 and 95 for 300. The clip height is 10 below the frame height, except in
        // this layout, where both are 400.
        m_questDetailFrame.transform.localPosition = new Vector3( -7F, 45F, 0F );
        m_questDetailPanel.transform.localPosition = new Vector3( -7F, 45F, 0F );
        m_questDetailFrame.transform.localScale = new Vector3( 467F, 400F, 1F );
        UIPanel panel = m_questDetailPanel.GetComponent<UIPanel>();
        panel.clipRange = new Vector4( 0F, 0F, 457F, 400F );
        m_questDetailScrBarBack.transform.localScale = new Vector3( 20F, 400F, 1F );
        m_questDetailScrBarFore.transform.localScale = new Vector3( 20F, 400F, 1F );
    }

    private void ChangeNormalDetailView()
    {
        m_questDetailFrame.transform.localPosition = new Vector3( -7F, 15f, 0F );
        m_questDetailPanel.transform.localPosition = new Vector3( -7F, 15f, 0F );
        m_questDetailFrame.transform.localScale = new Vector3( 467F, 460F, 1F );
        UIPanel panel = m_questDetailPanel.GetComponent<UIPanel>();
        panel.clipRange = new Vector4( 0F, 0F, 457F, 450F );
        m_questDetailScrBarBack.transform.localScale = new Vector3( 20F, 460F, 1F );
        m_questDetailScrBarFore.transform.localScale = new Vector3( 20F, 460F, 1F );
    }

    private void ChangeOpenQuestDetailView()
    {
        m_questDetailFrame.transform.localPosition = new Vector3( -7F, 55F, 0F );
        m_questDetailPanel.transform.localPosition = new Vector3( -7F, 55F, 0F );
        m_questDetailFrame.transform.localScale = new Vector3( 467F, 380F, 1F );
        UIPanel panel = m_questDetailPanel.GetComponent<UIPanel>();
        panel.clipRange = new Vector4( 0F, 0F, 457F, 370F );
        m_questDetailScrBarBack.transform.localScale = new Vector3( 20F, 380F, 1F );
        m_questDetailScrBarFore.transform.localScale = new Vector3( 20F, 380F, 1F );
    }

    /// <summary>
    /// The guerrilla layout also takes the whole seconds elapsed off the stored time to full and
    /// resets the fetch timestamp, so DpTimeUpdate counts elapsed time from the moment this view opens.
    /// </summary>
    private void ChangeGuerrillaDetailView()
    {
        m_questDetailFrame.transform.localPosition = new Vector3(-7F, 95f, 0F);
        m_questDetailPanel.transform.localPosition = new Vector3(-7F, 95f, 0F);
        m_questDetailFrame.transform.localScale = new Vector3(467F, 300F, 1F);
        UIPanel panel = m_questDetailPanel.GetComponent<UIPanel>();
        panel.clipRange = new Vector4(0F, 0F, 457F, 290F);
        m_questDetailScrBarBack.transform.localScale = new Vector3(20F, 300F, 1F);
        m_questDetailScrBarFore.transform.localScale = new Vector3(20F, 300F, 1F);
        if (isFetchingDpStatus == false)
        {
            // Example: timeToFullDp is 900 s and the view opens 42.8 s after the fetch, so 42 s
            // are removed and 858 s remain, counted from now.
            int elapsed = (int)(Time.unscaledTime - dpStatusFetchedTime);
            timeToFullDp = timeToFullDp - new TimeSpan(0, 0, 0, elapsed);
        }
        dpStatusFetchedTime = Time.unscaledTime;

        UpdateGuerrillaUI();
    }

    private void UpdateGuerrillaUI()
    {
        // The enter label shows the quest's DP cost.
        m_guerrillaQuestDpEnterLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.STR_QUEST_DP_ENTER), m_questElement.costDP);

        string dp;
        string time;
        DpTimeUpdate(out dp, out time);

        // DP and time text are joined into one label.
        m_guerrillaQuestDpInfoLabel.text = dp + Module.gxm<string>(4131699938u) + time;

        // Entry needs the current DP to be at least the quest cost, and recovery is offered only
        // while DP is below maxDp.
        SetButtonEnable(m_guerrillaEnterButtonObj, m_guerrillaEnterButtonSprite, m_guerrillaQuestDpEnterLabel, IsCostDpSatisfied());
        SetButtonEnable(m_guerrillaDpRecoverButtonObj, m_guerrillaDpRecoverButtonSprite, m_guerrillaQuestDpRecoverLabel, !IsDpFull());
    }

    private bool IsDpFull()
    {
        // Reads the DP kept by QuestOrderCategoryMenu, so it changes only when that menu's value
        // is updated.
        return (QuestOrderCategoryMenu.instance.DP >= maxDp);
    }

    private bool IsCostDpSatisfied()
    {
        return (QuestOrderCategoryMenu.instance.DP >= m_questElement.costDP);
    }

    public override void OnChildClick(GameObject component)
    {
        OnClickTask(component);
    }

    private void OnClickTask(GameObject component)
    {
        // While a yes/no choice is open, every click on this panel is dropped.
        if (isYesNoSelect)
        {
            return;
        }
        string name = component.name;
        if (name != null)
        {
            // The table is filled on the first click with a name. Adding the same name twice would
            // throw, so each key must be distinct.
            if (s_clickTaskTable == null)
            {
                Dictionary<string, int> table = new Dictionary<string, int>(14);
                table.Add(Module.gxo<string>(22597675u), 4);
                table.Add(Module.gxo<string>(2850082234u), 4);
                table.Add(Module.gxp<string>(2440874414u), 5);
                table.Add(Module.gxm<string>(746942331u), 6);
                table.Add(Module.gxp<string>(2614427909u), 7);
                table.Add(Module.gxl<string>(1412113777u), 8);
                table.Add(Module.gxm<string>(3838916709u), 9);
                table.Add(Module.gxo<string>(3289292817u), 1);
                table.Add(Module.gxo<string>(55578444u), 3);
                table.Add(Module.gxp<string>(62607469u), 2);
                table.Add(Module.gxp<string>(220890470u), 0);
                table.Add(Module.gxo<string>(807070512u), 11);
                table.Add(Module.gxo<string>(3043547881u), 12);
                table.Add(Module.gxp<string>(3679173484u), 10);
                s_clickTaskTable = table;
            }
            int task;
            // Names missing from the table are ignored, and so is any task number the switch does
            // not list.
            if (s_clickTaskTable.TryGetValue(name, out task))
            {
                switch (task)
                {
                    case 0:
                        OnClickCancel();
                        return;
                    case 1:
                        OnClickAccept();
                        return;
                    case 2:
                        OnClickFinish();
                        return;
                    case 3:
                        OnClickSuspend();
                        return;
                    case 4:
                        OnClickMapEnter();
                        return;
                    case 5:
                        OnClickJoin();
                        return;
                    case 6:
                        OnClickDeliver();
                        return;
                    case 7:
                        OnClickDpRecover();
                        return;
                    case 8:
                        OnClickOpenQuest();
                        return;
                    case 9:
                        // The progress handler is a coroutine, so it runs over frames and needs
                        // this component to stay active.
                        StartCoroutine(OnClickProgressQuest());
                        return;
                    case 10:
                        OnClickTransfer();
                        return;
                    case 11:
                        OnClickReturn();
                        return;
                    case 12:
                        OnClickReportTransferButton();
                        return;
                    default:
                        return;
                }
            }
        }
    }

    private void OnClickCancel()
    {
        // Cancel simply closes the window and returns to the category and list menus.
        WindowClose();
    }

    private void OnClickSuspend()
    {
        // Suspending is offered only for the NPC and PC accept and report categories. Other
        // categories ignore the click.
        if (m_category == QuestUtilInfo.OrderCategory.NPC_ACCEPT_ORDER || m_category == QuestUtilInfo.OrderCategory.NPC_REPORT_ORDER || m_category == QuestUtilInfo.OrderCategory.PC_REPORT_OREDR || m_category == QuestUtilInfo.OrderCategory.PC_ACCEPT_ORDER)
        {
            // The transfer and return flags are cleared only when the confirm dialog reports
            // success.
            Action<bool> suspendRes = delegate(bool success) {
                if (success) { DeleteTransferReturnUsedFlags();
                }
            };
            QuestConfirmMenu questConfirmMenu = OpenQuestConfirmDialog(QuestConfirmMenu.ConfirmType.STOP);
            questConfirmMenu.SuspendRes = suspendRes;
            // Both windows are hidden after the dialog is opened and its callback is attached.
            this.WindowOFF();
            QuestListMenu.instance.WindowOFF();
        }
    }

    /// <summary>
    /// Accepting is only possible from the not-yet-taken category, whose detail shows the accept
    /// button. When AcceptQuestNum has reached QUEST_ACCEPTMAX, an OK dialog is shown instead, and
    /// its callback shows both windows again, because they were already hidden.
    /// </summary>
    private void OnClickAccept()
    {
        if (m_category != QuestUtilInfo.OrderCategory.NO_ORDER)
        {
            return;
        }
        this.WindowOFF();
        QuestListMenu.instance.WindowOFF();
        if (QuestOrderCategoryMenu.instance.AcceptQuestNum >= QUEST_ACCEPTMAX)
        {
            string titleStr = StringTable.GetStringTable(StringTable.TableData.STR_QUEST_CATEGORY_ACCEPT_MAX);
            string messageStr = string.Format(StringTable.GetStringTable(StringTable.TableData.STR_QUEST_CATEGORY_ACCEPT_MAX_NUM), QUEST_ACCEPTMAX);
            OpenOkDialog(titleStr, messageStr, delegate()
            {
                WindowON();
                QuestListMenu.instance.WindowON();
            });
            return;
        }
        this.OpenQuestConfirmDialog(QuestConfirmMenu.ConfirmType.ACCEPT);
    }

    private void OnClickFinish()
    {
        // Finishing is handled only for NPC accept and report orders. The finish dialog gets the
        // quest, campaign, bag, equipment info and title before the windows are hidden.
        if (m_category == QuestUtilInfo.OrderCategory.NPC_ACCEPT_ORDER || m_category == QuestUtilInfo.OrderCategory.NPC_REPORT_ORDER)
        {
            QuestFinishMenu questFinishMenu = OpenQuestFinishDialog();
            questFinishMenu.InitStart(m_questElement, this.campaignElement, m_category, this.Bag, this.EqInfo, m_titleLabel.text, true);
            // The transfer and return flags are cleared when the dialog opens, not after a
            // confirmed result as in suspend.
            DeleteTransferReturnUsedFlags();
            this.WindowOFF();
            QuestListMenu.instance.WindowOFF();
        }
    }

    private void OnClickDeliver()
    {
        // Delivery uses the same NPC categories as finish and opens the item selection for the
        // quest target.
        if (m_category == QuestUtilInfo.OrderCategory.NPC_ACCEPT_ORDER || m_category == QuestUtilInfo.OrderCategory.NPC_REPORT_ORDER)
        {
            this.WindowOFF();
            QuestListMenu.instance.WindowOFF();
            OpenQuestTargetItemSelectDialog();
        }
    }
}
