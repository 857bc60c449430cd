/*
 * Failure window driven by the quest detail menu: each frame it copies the try count and repair
 * time texts from it, and it sends back and bar clicks to it. These steps and the bag refresh in
 * UpdateTryState are skipped when no quest detail menu instance exists.
 */
using System.Collections;
using UnityEngine;

public class QuestTryFailMenu : FailInDungeonPointWindow {
    private void Update() {
        string tryNumText = string.Empty;
        string repairTimeText = string.Empty;
        if (QuestDetailMenu.instance != null) {
            QuestDetailMenu.instance.DpTimeUpdate(out tryNumText, out repairTimeText);
            m_TryNumLabel.text = tryNumText;
            m_RepairTimeLabel.text = repairTimeText;
        }
    }

    /// <summary>
    /// Unlike the other handlers, this one does not check the quest detail menu; it only starts the
    /// inherited UseItem coroutine.
    /// </summary>
    protected override void ClickOKButton() {
        base.StartCoroutine(UseItem());
    }

    protected override void ClickBackButton() {
        if (QuestDetailMenu.instance != null) {
            QuestDetailMenu.instance.ReturnRecoverWindow();
        }
    }

    protected override void ClickBar() {
        if (QuestDetailMenu.instance != null) {
            QuestDetailMenu.instance.ChangeDpRecoverItemSelectWindow();
        }
    }

    protected override IEnumerator UpdateTryState() {
        if (QuestDetailMenu.instance != null) {
            yield return QuestUtil.UpdateBagItem();
        }
        yield break;
    }
}
