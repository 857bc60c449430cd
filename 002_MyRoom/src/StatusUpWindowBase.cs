/*
 * Base for status-up panels: holds the bar list, a per-stat cap and the current status points. A
 * subclass fills m_BarList and implements UpdateStatusPt, and the two helpers switch plus buttons
 * across every bar.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public abstract class StatusUpWindowBase : UiPanelControl
{
    protected List<StatusUpBar> m_BarList;     // 画面に表示するステータスバーリスト
    public int STATUS_CAP = 150;               // ステータスの上限値
    public short currentStatusPt = 0;          // 現在のステPt値

    /// <summary>
    /// ステPt値を更新
    /// </summary>
    public abstract void UpdateStatusPt();

    protected override void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// プラスボタンをすべてOFFにする
    /// </summary>
    protected void AllOffPlusButton()
    {
        for (int i = 0; i < m_BarList.Count; i++)
        {
            m_BarList[i].PlusOff();
        }
    }

    /// <summary>
    /// プラスボタンをすべてONにする
    /// </summary>
    protected void AllOnPlusButton()
    {
        for (int i = 0; i < m_BarList.Count; i++)
        {
            // Bars already at the cap keep their plus button off (e.g. 150 with STATUS_CAP 150).
            if (m_BarList[i].m_NowValue < STATUS_CAP)
            {
                m_BarList[i].PlusOn();
            }
        }
    }
}
