/*
 * Drives a per-player tutorial from a saved progress stage. Start reads the stage from PlayerPrefs
 * using the player number, then a caller runs CreateWindow as a coroutine. CreateWindow opens the
 * window or message flow for that stage, waits until that window object is destroyed, and then
 * shows the main UI again. BattleTutorial can move m_Progress forward, but only SaveProgress
 * writes it back, so the caller decides when to save.
 */
using System.Collections;
using UnityEngine;

public class TutorialManager : MonoBehaviour
{
    /// <summary>
    /// PlayerPrefs stores these values as integers, so reordering or inserting members changes what
    /// already-saved progress means.
    /// </summary>
    public enum TutorialProgress
    {
        FIELD_IN,
        CONTROL_TUTORIAL_MOVE,
        CONTROL_TUTORIAL_ATTACK,
        CONTROL_TUTORIAL_SHORTCUT,
        CONTROL_RE_TUTORIAL,
        BATTLE_TUTORIAL,
        BATTLE,
        BATTLE_RETRY,
        TUTORIAL_END
    }

    public static TutorialManager inst;
    GameObject m_NowWindow;
    int m_PlayerNo;
    public TutorialProgress m_Progress;
    public readonly int TUTORIAL_NORMAL_MONSTER = 1001;
    public readonly int TUTORIAL_EASY_MONSTER = 1002;
    public readonly int TUTORIAL_MONSTER_LEVEL = 1;
    public readonly int TUTORIAL_MONSTER_DISTANCE = -35;

    void Awake()
    {
        inst = this;
        m_NowWindow = null;
    }

    void Start()
    {
        // PlayerController.inst must already be assigned when Start runs.
        m_PlayerNo = PlayerController.inst.fieldPlayer.playerNo;
        GetProgress();
    }

    // Update is called once per frame
    void Update()
    {

    }

    void GetProgress()
    {
        // For player 3 the key is "3__TUTORIAL_PROGRESS". If the key is absent, GetInt returns 0,
        // so a new player starts at FIELD_IN.
        m_Progress = (TutorialProgress)PlayerPrefs.GetInt(m_PlayerNo + "__TUTORIAL_PROGRESS");
    }

    public IEnumerator CreateWindow()
    {
        TutorialProgress progress = m_Progress;

        switch (progress)
        {
            case TutorialProgress.FIELD_IN:
                m_NowWindow = Instantiate(Resources.Load("Tutorial/CommonParts/TutorialCanvas")) as GameObject;
                m_NowWindow.AddComponent<TutorialFirstInMessage>();
                break;

            case TutorialProgress.CONTROL_TUTORIAL_MOVE:
            case TutorialProgress.CONTROL_TUTORIAL_ATTACK:
            case TutorialProgress.CONTROL_TUTORIAL_SHORTCUT:
                m_NowWindow = Instantiate(Resources.Load("Tutorial/CommonParts/TutorialCanvas")) as GameObject;
                m_NowWindow.AddComponent<TutorialControlManager>();
                break;

            case TutorialProgress.CONTROL_RE_TUTORIAL:
                m_NowWindow = Instantiate(Resources.Load("Tutorial/CommonParts/TutorialCanvas")) as GameObject;
                m_NowWindow.AddComponent<TutorialReControlManager>();
                break;

            case TutorialProgress.BATTLE_TUTORIAL:
                yield return BattleTutorial();
                break;

            case TutorialProgress.BATTLE:
                break;

            case TutorialProgress.BATTLE_RETRY:
                m_NowWindow = Instantiate(Resources.Load("Tutorial/CommonParts/TutorialCanvas")) as GameObject;
                m_NowWindow.AddComponent<TutorialBattleRetryManager>();
                break;

            case TutorialProgress.TUTORIAL_END:
                yield return TutorialEnd();
                break;

            default:
                break;
        }

        // Unity treats a destroyed object as false, so this waits until the tutorial component
        // destroys its canvas. Stages that create no canvas have a null m_NowWindow and pass
        // straight through.
        while (m_NowWindow)
        {
            yield return null;
        }

        // Clears the destroyed reference so a later run starts from null.
        m_NowWindow = null;

        UIManager.MainUIVisible = true;
    }

    //代入された値を動的に変数名にして値を保存
    public void SaveProgress()
    {
        PlayerPrefs.SetInt(m_PlayerNo + "__TUTORIAL_PROGRESS", (int)m_Progress);
    }

    IEnumerator BattleTutorial()
    {
        var windowObj = CommonApi.CreateUi("RestrictionWindow/CommonTutorialTextWindow", "CommonTutorialTextWindow");

        var yesNoWindow = windowObj.AddComponent<YesNoWindow>();
        yesNoWindow.SetText("Tutorial/BaseWindow/Tutorial_Window_Base_Field_In", "Tutorial/BaseWindow/Tutorial_Window_Base_Field_In_No_Position");

        // The yes/no window only deactivates itself, so its result can still be read before it is
        // destroyed.
        while (windowObj.activeSelf)
        {
            yield return null;
        }

        var result = yesNoWindow.m_result;

        DestroyImmediate(windowObj);

        var pagedMessageWindow = TutorialPagedMessageWindow.Create();

        if (result)
        {
            pagedMessageWindow.SetMessage(GlobalResources.GLOBAL_RESOURCES.tutorialTextData.find("SHORTCUT_2_001").text);

            var ret = 1;
            // The callback overwrites ret, and the spawn request repeats for as long as the
            // callback reports 1. The monster appears at (0, 0, -35).
            while (ret == 1)
            {
                yield return CommonApi.CallTutorialSpecialPopMobStart((_) => ret = (int)_, TUTORIAL_NORMAL_MONSTER, TUTORIAL_MONSTER_LEVEL, new Vector3(0, 0, TUTORIAL_MONSTER_DISTANCE));
            }

            // Only the yes branch reaches BATTLE. Answering no leaves BATTLE_TUTORIAL in place, so
            // the next CreateWindow asks the question again.
            m_Progress = TutorialProgress.BATTLE;
        }
        else
        {
            pagedMessageWindow.SetMessage(GlobalResources.GLOBAL_RESOURCES.tutorialTextData.find("FIELD_IN_2_002").text);
        }

        // Waits until the paged message window has been destroyed before the coroutine ends.
        while (pagedMessageWindow)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Repeats the remove-all-monsters request until its callback reports a value other than 1.
    /// </summary>
    public IEnumerator StopMonsterPop()
    {
        var ret = 1;
        while (ret == 1)
        {
            yield return CommonApi.CallTutorialSpecialRemMobAllStart((_) => ret = (int)_);
        }
    }

    IEnumerator TutorialEnd()
    {
        var pagedMessageWindow = TutorialPagedMessageWindow.Create();
        pagedMessageWindow.SetMessage(GlobalResources.GLOBAL_RESOURCES.tutorialTextData.find("FIELD_IN_3_001").text);

        while (pagedMessageWindow)
        {
            yield return null;
        }

        // Posts a system chat message that includes the lobby field id, after the closing message
        // window is gone.
        CommonApi.ChatSay(ChatType.SYSTEM, string.Format("ここは{0}の領域です。\n戦闘に勝利すると成長に必要なステータスポイントが手に入ります。", FieldSpecialInfo.SystemFieldLoby.fieldId));
    }
}
