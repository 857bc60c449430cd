/*
 * Shows a result dialog for a bulk challenge-dungeon run and reports the player's choice through a
 * callback. Create builds the window from a UI prefab and calls Init, which stores the callback
 * and success flag and fills the labels. The main button and the back key each pass one
 * WindowResult to the callback and then destroy the window. Awake sets fixed labels and keyboard
 * or pad focus.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ChallengeDungeonRewardAllAcceptWindow : UiPanelControl
{
    [SerializeField]
    private UILabel m_TitleLabel;
    [SerializeField]
    private UILabel m_TextLabel;
    [SerializeField]
    private UILabel m_AcceptTextLabel;
    [SerializeField]
    private UILabel m_OKButtonLabel;
    private bool m_IsSuccess;
    /// <summary>
    /// Callback invoked by both the main button and the back key, so it must be set through Create
    /// before either can fire.
    /// </summary>
    private Action<GameConstants.WindowResult> m_Result;

    public static ChallengeDungeonRewardAllAcceptWindow Create(Action<GameConstants.WindowResult> in_result, string text, bool success, bool pet_get)
    {
        var dungeon_window = CommonApiBase.CreateUi("ChallengeDungeonRewardAllAcceptWindow", "ChallengeDungeonRewardAllAcceptWindow") .GetComponent<ChallengeDungeonRewardAllAcceptWindow>();
        dungeon_window.Init(in_result, text, success, pet_get);
        return dungeon_window;
    }

    /// <summary>
    /// With success and pet_get both true, the text label gets the bulk-end message and the pet
    /// message on a second line; with success false, pet_get is ignored.
    /// </summary>
    private void Init(Action<GameConstants.WindowResult> in_result, string text, bool success, bool pet_get)
    {
        m_Result = in_result;
        m_IsSuccess = success;

        m_AcceptTextLabel.text = text;

        if (m_IsSuccess)
        {
            m_TextLabel.text = StringTable.GetStringTable(StringTable.TableData.kChallengeDungeonBulkEndMessage);
            if (pet_get)
                m_TextLabel.text = m_TextLabel.text + "\n" + StringTable.GetStringTable(StringTable.TableData.kButtonGachaAllAcceptPetMessage);
        }
        else
            m_TextLabel.text = StringTable.GetStringTable(StringTable.TableData.kButtonGachaAllAcceptMessage);
    }

    protected override void Awake()
    {
        base.Awake();
        m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.kChallengeDungeonBulkEnd);
        m_TextLabel.text = StringTable.GetStringTable(StringTable.TableData.kChallengeDungeonBulkEndMessage);
        m_OKButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.kCommonButton1);
        SetFocus();
    }
    public override void OnChildClick(GameObject component)
    {
        string name = component.name;

        if (name != null)
        {
            if (name == "MainButton")
            {
                // A successful run reports NO and a failed one YES.
                if (m_IsSuccess)
                    m_Result(GameConstants.WindowResult.NO);
                else
                    m_Result(GameConstants.WindowResult.YES);
                Destroy(gameObject);
            }
        }
    }
    public override void OnBackKey()
    {
        // The back key does nothing while an overlay panel is present; otherwise it reports NO.
        if (OverlayUiPanelControl.isExist)
        {
            return;
        }
        m_Result(GameConstants.WindowResult.NO);
        Destroy(gameObject);
    }
    void SetFocus()
    {
        List<GameObject> gameObjects = GetFocusObjList();
        UIFocusableComponent.CreateAndSetFocus(gameObjects.ToArray(), UIFocusableComponent.OperationMode.NORMAL, gameObject);
    }
    List<GameObject> GetFocusObjList()
    {
        List<GameObject> gameObjects = new List<GameObject>();
        // Focus order is the cancel button under Bottom, then the OK button that owns the OK
        // label.
        gameObjects.Add(transform.Find("Bottom/CancelButton").gameObject);
        gameObjects.Add(m_OKButtonLabel.transform.parent.gameObject);
        return gameObjects;
    }
}
