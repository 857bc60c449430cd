/*
 * Runs the tutorial's explanation sequence as one coroutine. A select window repeats, showing a
 * paged message for move, attack or shortcut, until the player picks next, which saves
 * battle-tutorial progress. The coroutine then retries a server item grant until it stops failing
 * and adds each granted potion in the bag to the shortcut bar. A yes/no window follows; on true it
 * shows the battle text and retries a monster spawn, otherwise it shows the skip text. Start must
 * fill the text list before the coroutine reads it, and the object destroys itself at the end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TutorialReControlManager : MonoBehaviour
{
    /// <summary>
    /// Read by fixed index 0 to 5, so positions must match the order GetTextList adds them in.
    /// </summary>
    List<string> m_TextList;

    /// <summary>
    /// The same number is used for the grant call and to pick matching bag entries for the shortcut
    /// bar.
    /// </summary>
    readonly int POTION_NO = 1010001;
    readonly int POTION_NUM = 5;

    void Awake()
    {
        m_TextList = new List<string>();
    }

    // Start is called before the first frame update
    void Start()
    {
        GetTextList();

        StartCoroutine(StartTask());
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// The order sets the indexes: 0 move, 1 attack, 2 use message, 3 table, 4 battle, 5 skip.
    /// </summary>
    void GetTextList()
    {
        m_TextList.Add(GlobalResources.GLOBAL_RESOURCES.tutorialTextData.find(Consts.tut_move).text);
        m_TextList.Add(GlobalResources.GLOBAL_RESOURCES.tutorialTextData.find(Consts.tut_attack).text);
        m_TextList.Add(GlobalResources.GLOBAL_RESOURCES.tutorialTextData.find(Consts.tut_use_mes).text);
        m_TextList.Add(GlobalResources.GLOBAL_RESOURCES.tutorialTextData.find(Consts.tut_table).text);
        m_TextList.Add(GlobalResources.GLOBAL_RESOURCES.tutorialTextData.find(Consts.tut_battle).text);
        m_TextList.Add(GlobalResources.GLOBAL_RESOURCES.tutorialTextData.find(Consts.tut_skip).text);
    }

    IEnumerator StartTask()
    {
        bool isLoop;
        bool m_Result;
        ServerApiResult apiResult;

        GameObject yesNoWindow;
        GameObject buttonWindow;

        TutorialSelectWindow.ButtonKind selectButton;
        TutorialPagedMessageWindow message;
        TutorialPagedMessageWindow resultMessage;
        YesNoWindow m_YesNo;

        isLoop = true;

        while (isLoop)
        {
            buttonWindow = CommonApiBase.CreateUi($"{Consts.UI}/{Consts.MessageWindow}", Consts.PrefabTutorialSelectWindow);

            // The window deactivates itself in OnChildClick, so this wait ends on the first click.
            while (buttonWindow.activeSelf)
            {
                yield return null;
            }

            selectButton = buttonWindow.GetComponent<TutorialSelectWindow>().m_ButtoKind;
            Destroy(buttonWindow);
            // Cleared so the wait below is skipped when no case creates a message.
            message = null;

            switch (selectButton)
            {
                case TutorialSelectWindow.ButtonKind.MOVE:
                    message = TutorialPagedMessageWindow.Create();
                    message.SetMessage(m_TextList[0]);
                    break;
                case TutorialSelectWindow.ButtonKind.ATTACK:
                    message = TutorialPagedMessageWindow.Create();
                    message.SetMessage(m_TextList[1]);
                    break;
                case TutorialSelectWindow.ButtonKind.SHORTCUT:
                    message = TutorialPagedMessageWindow.Create();
                    message.SetMessage(m_TextList[2]);
                    break;
                case TutorialSelectWindow.ButtonKind.NEXT:
                    // The loop ends only after this pass's message has closed.
                    isLoop = false;
                    message = TutorialPagedMessageWindow.Create();
                    message.SetMessage(m_TextList[3]);

                    // Progress is saved before the item grant, so it is already stored if the
                    // later steps do not finish.
                    TutorialManager.inst.m_Progress = TutorialManager.TutorialProgress.BATTLE_TUTORIAL;
                    TutorialManager.inst.SaveProgress();
                    break;
            }

            // A destroyed Unity object compares as false, so this waits until the paged window is
            // gone.
            while (message)
            {
                yield return null;
            }
        }

        // アイテム取得
        apiResult = ServerApiResult.GAMEAPIRESULT_FAIL;
        // Only a FAIL result repeats the call, and there is no pause between attempts.
        while (apiResult == ServerApiResult.GAMEAPIRESULT_FAIL)
        {
            yield return CommonApi.CallTutorialSpecialGetItemStart((result) => { apiResult = result; }, POTION_NO, POTION_NUM);
        }

        // アイテム一覧取得
        yield return CommonApi.GetInventoryItemListStart((InventoryListResponsePacket obj) =>
        {
            // Each bag entry with the potion number gets shortcut data keyed by its unique number;
            // the buttons are refreshed once after the loop.
            for (var i = 0; i < obj.inBag.Length; i++)
            {
                if (obj.inBag[i].itemNo != POTION_NO) continue;

                // ショートカットバー追加
                ItemShortcutData itemShortcutData = new ItemShortcutData(obj.inBag[i].itemUniqueNo);
                ShortCutManager.m_inst.ShortcutSave<ItemShortcutData>(itemShortcutData, ShortcutKind.Item, 0, obj.inBag[i].itemUniqueNo.ToString());
                ShortCutManager.m_inst.ItemInfoCreate(obj, obj.inBag[i].itemUniqueNo, ref itemShortcutData);
            }

            ShortCutManager.m_inst.ShortCutButtonUpdate();
        });

        // 説明開始

        yesNoWindow = CommonApiBase.CreateUi($"{Consts.UI}/{Consts.MessageWindow}", Consts.PrefabWindowYesNo);
        // The prefab gets its YesNoWindow component at runtime, before its text is set.
        m_YesNo = yesNoWindow.AddComponent<YesNoWindow>();
        m_YesNo.SetText(Consts.tut_SkipConfirmTitle, Consts.tut_SkipConfirmMsg);

        while (yesNoWindow.activeSelf)
        {
            yield return null;
        }

        // The result is copied before the window is destroyed.
        m_Result = m_YesNo.m_result;
        DestroyImmediate(yesNoWindow);

        // Created before the branch, so in the true case the battle text is on screen while the
        // spawn retries run.
        resultMessage = TutorialPagedMessageWindow.Create();

        if(m_Result == false)
        {
            resultMessage.SetMessage(m_TextList[5]);
        }
        else
        {
            resultMessage.SetMessage(m_TextList[4]);

            apiResult = ServerApiResult.GAMEAPIRESULT_FAIL;
            while (apiResult == ServerApiResult.GAMEAPIRESULT_FAIL)
            {
                // The monster is placed at the configured distance along z.
                yield return CommonApi.CallTutorialSpecialPopMobStart((result) => { apiResult = result; },
                                                                      TutorialManager.inst.TUTORIAL_NORMAL_MONSTER,
                                                                      TutorialManager.inst.TUTORIAL_MONSTER_LEVEL,
                                                                      new Vector3(0f, 0f, TutorialManager.inst.TUTORIAL_MONSTER_DISTANCE));
            }

            TutorialManager.inst.m_Progress = TutorialManager.TutorialProgress.BATTLE;
        }

        // The object is destroyed only after the final message closes.
        while (resultMessage)
        {
            yield return null;
        }

        //自殺
        Destroy(this.gameObject);
    }
}
