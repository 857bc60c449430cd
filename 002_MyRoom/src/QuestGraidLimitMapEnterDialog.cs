/*
 * Shows a yes/no confirmation dialog that adds a second message line below the base dialog's text.
 * Create builds the dialog prefab under the UI root, fills every label through SetLabel and stores
 * the caller's callback, which gets the bool answer.
 */
using System;
using UnityEngine;

public class QuestGraidLimitMapEnterDialog : YesNoExec
{
    [SerializeField]
    private UILabel m_Message2Label;

    public static QuestGraidLimitMapEnterDialog Create(Action<bool> result, string title, string message, string message2)
    {
        // When no button captions are given, it uses the Dialog_Yes and Dialog_No strings from the
        // string table.
        return QuestGraidLimitMapEnterDialog.Create(result, title, message, message2, StringTable.GetStringTable(StringTable.TableData.Dialog_Yes), StringTable.GetStringTable(StringTable.TableData.Dialog_No));
    }

    public static QuestGraidLimitMapEnterDialog Create(Action<bool> result, string title, string message, string message2, string yesLabel, string noLabel)
    {
        GameObject obj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "Dialog/QuestGridLimitMapEnterDialog");
        var component = obj.GetComponent<QuestGraidLimitMapEnterDialog>();
        component.SetLabel(title, message, message2, yesLabel, noLabel);
        component.yes_noFlag = result;
        return component;
    }

    public void SetLabel(string title, string message, string message2, string yesLabel, string noLabel)
    {
        base.SetLabel(title, message, yesLabel, noLabel);
        this.m_Message2Label.text = message2;
    }
}
