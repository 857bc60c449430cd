/*
 * Drives a retry-or-repair window for the tech battle by handing every user action and refresh to
 * `TechBattleManager.Inst` when that manager exists. Each frame it asks the manager for the
 * try-count and repair-time text and shows it; with no manager, both labels are cleared.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TechBattleTryFailMenu : FailInDungeonPointWindow
{
    private void Update ()
    {
        // `TimeUpdate` fills these four locals by reference, but only the two strings reach the
        // labels.
        int tryValue = 0;
        TimeSpan ts = new TimeSpan();
        string repairTime = string.Empty;
        string tryString = string.Empty;
        if ( TechBattleManager.Inst != null)
        {
            TechBattleManager.Inst.TimeUpdate(ref tryString, ref repairTime, ref tryValue, ref ts);
        }
        m_TryNumLabel.text = tryString;
        m_RepairTimeLabel.text = repairTime;
    }
    
    protected override void ClickOKButton()
    {
        // Runs the inherited `UseItem` coroutine on this component.
        StartCoroutine(UseItem());
    }

    protected override void ClickBackButton()
    {
        if (TechBattleManager.Inst != null)
        {
            TechBattleManager.Inst.DeleteDPRepairWindow();
        }
    }

    protected override void ClickBar()
    {
        if (TechBattleManager.Inst != null)
        {
            TechBattleManager.Inst.ChangeDPItemSelectWindow(isFailInDp);
        }
    }
    
    protected override IEnumerator UpdateTryState()
    {
        if (TechBattleManager.Inst != null)
        {
            // The bag items are fetched only after the try state has finished; with no manager,
            // the coroutine ends at once.
            yield return TechBattleManager.Inst.GetNowTryState();
            yield return TechBattleManager.Inst.GetBagItem();
        }
    }
}
