/*
 * Runs a tutorial battle retry choice as a one-shot coroutine. Start opens a retry window and
 * waits each frame until the window deactivates. It then reads which button was pressed and
 * destroys the window. The easy and normal choices ask the server to spawn the matching tutorial
 * monster at the tutorial level, placed at the tutorial distance along z. The wait choice shows a
 * paged tutorial message and waits until that window is gone. After any choice, including an
 * unlisted button, the manager destroys its own GameObject.
 */
using System.Collections;
using UnityEngine;

public class TutorialBattleRetryManager : MonoBehaviour
{
    private GameObject m_BattleRetryWindow;

    // Use this for initialization
    private IEnumerator Start()
    {
        m_BattleRetryWindow = CommonApi.CreateUi(Module.gxo<string>(3310789000u), Module.gxl<string>(2928875564u));
        while (m_BattleRetryWindow.activeSelf) yield return null;

        // The pressed button is read before the window is destroyed, because the component is
        // destroyed with it.
        TutorialBattleRetryWindow.ButtonKind nextTry = m_BattleRetryWindow
                                                      .GetComponent<TutorialBattleRetryWindow>().m_Button;
        Destroy(m_BattleRetryWindow.gameObject);
        if (nextTry == TutorialBattleRetryWindow.ButtonKind.EASY_TRY)
        {
            var result = ServerApiResult.None;
            // The callback sets result. The call repeats only while result is still None, so any
            // other result, success or error, ends the loop.
            while (result == ServerApiResult.None)
                yield return CommonApi.CallTutorialSpecialPopMobStart(
                                                                      (obj => { result = obj; }),
                                                                      TutorialManager.inst.TUTORIAL_EASY_MONSTER,
                                                                      TutorialManager.inst.TUTORIAL_MONSTER_LEVEL,
                                                                      new Vector3(
                                                                                  0.0f, 0.0f,
                                                                                  TutorialManager.inst
                                                                                                 .TUTORIAL_MONSTER_DISTANCE
                                                                                 ));
        }
        else if (nextTry == TutorialBattleRetryWindow.ButtonKind.TRY)
        {
            var result = ServerApiResult.None;
            while (result == ServerApiResult.None)
                yield return CommonApi.CallTutorialSpecialPopMobStart(
                                                                      (obj => { result = obj; }),
                                                                      TutorialManager.inst.TUTORIAL_NORMAL_MONSTER,
                                                                      TutorialManager.inst.TUTORIAL_MONSTER_LEVEL,
                                                                      new Vector3(
                                                                                  0.0f, 0.0f,
                                                                                  TutorialManager.inst
                                                                                                 .TUTORIAL_MONSTER_DISTANCE
                                                                                 ));
        }
        else if (nextTry == TutorialBattleRetryWindow.ButtonKind.WAIT)
        {
            // The loop below ends once the message window's Unity object is destroyed, because a
            // destroyed object makes the while (select) check false.
            var select = TutorialPagedMessageWindow.Create();
            var text = GlobalResources.GLOBAL_RESOURCES.tutorialTextData
                                      .find(Module.gxp<string>(639379487u)).text;
            select.SetMessage(text);
            while (select) yield return null;
        }

        Destroy(gameObject);
    }

    // Update is called once per frame
    private void Update()
    {
    }
}
