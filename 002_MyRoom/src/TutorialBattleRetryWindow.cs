/*
 * Records which button the player pressed in a tutorial battle retry window, then hides the
 * window. Both retry buttons send tutorial progress back to BATTLE, while the wait button only
 * records WAIT.
 */
using UnityEngine;

public class TutorialBattleRetryWindow : UiPanelControl {

    public enum ButtonKind {
        TRY,
        EASY_TRY,
        WAIT
    }
    /// <summary>
    /// Keeps its previous value when the click comes from a child whose name matches none of the
    /// three buttons.
    /// </summary>
    public ButtonKind m_Button;

    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }

    public override void OnChildClick( GameObject component ) {
        ClickTask( component );
    }

    void ClickTask( GameObject component ) {
        string button_name = component.name;

        if ( button_name != null ) {
            if ( button_name == "ButtonRetry" ) {
                TutorialManager.inst.m_Progress = TutorialManager.TutorialProgress.BATTLE;
                m_Button = ButtonKind.TRY;
            } else if ( button_name == "EasyRetryButton" ) {
                TutorialManager.inst.m_Progress = TutorialManager.TutorialProgress.BATTLE;
                m_Button = ButtonKind.EASY_TRY;
            } else if ( button_name == "WaitButton" ) {
                m_Button = ButtonKind.WAIT;
            }
        }

        // Runs for every click, including unmatched names, so any child click deactivates the
        // whole window tree.
        CommonUtilBase.SetActiveRecursively( this.gameObject , false );
    }
}
