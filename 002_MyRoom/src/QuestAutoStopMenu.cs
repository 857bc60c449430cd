using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

/// <summary>
/// 自動討伐メニュー
/// </summary>
public class QuestAutoStopMenu : UiPanelControl
{
    [SerializeField]
    private UILabel m_titleLabel;

    [SerializeField]
    private UILabel m_infoLabel;

    [SerializeField]
    private UIDraggablePanel m_autoStopPanel;

    [SerializeField]
    private UILabel m_autoStopLabel;

    private bool m_backEventSkip;
    
    protected override void Awake()
    {
        base.Awake();

        m_titleLabel.text = StringTable.GetStringTable((StringTable.TableData)2888);
        m_infoLabel.text = StringTable.GetStringTable((StringTable.TableData)2889);

        SetFocus();
    }

    /// <summary>
    /// Builds one line from the quest ids. The label is seeded with entry 2891 and each found quest
    /// appends its name formatted by 2890, then 2891 again if it is the final list entry; quests
    /// after the first are prefixed with a separator. Ids with no quest data are skipped.
    /// </summary>
    public void InitInfo(List<int> _stopSuccsessList)
    {
        // Back key is ignored while the text is rebuilt, and children are hidden so a half-built
        // label never shows.
        m_backEventSkip = true;
        CommonUtilBase.SetChildActiveRecursively(gameObject, false);
        m_autoStopLabel.text = StringTable.GetStringTable((StringTable.TableData)2891);

        bool isDisp = true;
        for(int i = 0 ;i < _stopSuccsessList.Count; ++i)
        {
            // Last means last in the id list, so if the final id has no quest data the closing
            // string 2891 is never appended.
            var isLast = ((i + 1) == _stopSuccsessList.Count);
            
            var questData = GlobalResources.GLOBAL_RESOURCES.questData.find(_stopSuccsessList[i]);
            if (questData == null)
                continue;
            
            m_autoStopLabel.text = m_autoStopLabel.text +
                (isDisp ? "" : "、") +
                string.Format(StringTable.GetStringTable((StringTable.TableData)2890), questData.quest_name) +
                (isLast ? StringTable.GetStringTable((StringTable.TableData)2891) : "");

            // After the first shown quest, every later one is prefixed with a separator.
            isDisp = false;
        }
        CommonUtilBase.SetChildActiveRecursively(gameObject, true);

        // The draggable panel is reset after the text changes so scrolling starts from the top of
        // the new content.
        m_autoStopPanel.ResetPosition();
        m_backEventSkip = false;
    }

    public void WindowOFF()
    {
        CommonUtilBase.SetChildActiveRecursively(gameObject, false);
    }

    private void WindowClose()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// クリックイベントハンドラ
    /// </summary>
    /// <param name="component"></param>
    public override void OnChildClick(GameObject component)
    {
        StartCoroutine(OnClickTask(component));
    }

    /// <summary>
    /// クリック時処理演出（同期処理）
    /// </summary>
    /// <param name="component"></param>
    private IEnumerator OnClickTask(GameObject component)
    {
        var name = component.name;
        switch (name)
        {
            case "Closebutton":
                WindowClose();
                break;
        }
        yield break;
    }
    /// <summary>
    /// バックボタン処理
    /// </summary>
    public override void OnBackKey()
    {
        if (m_backEventSkip)
            return;

        WindowClose();
    }

    /// <summary>
    /// Only the close button is registered for focus navigation.
    /// </summary>
    private void SetFocus()
    {
        List<GameObject> components = new List<GameObject>();
        components.Add(this.transform.Find(UIFocusableComponent.CLOSE_GO_NAME).gameObject);
        UIFocusableComponent.CreateAndSetFocus(components.ToArray(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject);
    }
}
