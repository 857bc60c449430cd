/*
 * Runs the per-player tutorial sequence for the field the player is on. Create makes one
 * GameObject carrying this component. Its Awake reads the player and field number, loads tutorial
 * field numbers, quest IDs and the trainer area from the constant table, and resumes any tutorial
 * left half-finished. Other code asks QuestAcceptOrder, AfterQuestReport or
 * CheckQuestAchievementPopUp for a tutorial number and passes it to Call. Call plays the message
 * only once per player, using a PlayerPrefs flag, and holds gameplay and the main UI while it
 * shows. Tutorials 7 to 10 form a chain: an equip-set button guide, then a wait for the trainer
 * area, then a status-up button guide.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// チュートリアスの進行管理を担うスクリプト
/// </summary>
public class TutorialFlowManager : MonoBehaviour
{
    #region 定数/staticメンバ変数


    // PlayerPrefsのtutorialKey値
    readonly static string KEY_TUTORIAL_DONE;

    // fieldTableのフィールド番号
    readonly static string TutorialFieldNo_Grassland;       // ロイの村
    readonly static string TutorialFieldNo_Mine;            // ミント村
    readonly static string TutorialFieldNo_Revere;          // 再生の宿

    // questTableのクエストID
    readonly static string TutorialQuestID_LeafLiz;         // 進化の道をどうぞ！
    readonly static string TutorialQuestID_ClassChange;     // 集えプロウラーの卵よ！
    readonly static string TutorialQuestIDList_Celebration; // 祝福する戦士達
    readonly static string TutorialQuestID_Jabbawock;       // ジャバウォック
    readonly static string TutorialQuestID_Gift;            // ユユーロさんからの贈り物
    readonly static string TutorialQuestID_BeginnerRing;    // 行ってらっしゃい

    // areaTableの冒険者ベ・ナンエリア
    readonly static string TutorialArea_TrainerBenan;

    #endregion


    #region メンバ変数

    // ゲーム内からのアクセスで使えそうなもの

    /// <summary>
    /// TutorialFlowManager.Create()で生成されたインスタンス
    /// </summary>
    public static TutorialFlowManager instance { get; private set; }

    /// <summary>
    /// 装備セット推奨ボタンを表示するチュートリアルを見ているか
    /// </summary>
    public bool IsViewRecommendEquipSet { get; private set; }

    /// <summary>
    /// ステータスアップボタンを表示するチュートリアルを見ているか
    /// </summary>
    public bool IsViewStatusUp { get; private set; }


    // コンスタントテーブルから設定
    int FIELD_NO_GRASSLAND;             // ロイの村

    int FIELD_NO_MINE;                  // ミント村

    int FIELD_NO_REVERE;                // 再生の宿 

    int QUEST_ID_LEAF_LIZ;              // 進化の道をどうぞ！

    int QUEST_ID_CLASS_CHANGE;          // 集えプロウラーの卵よ！

    List<int> QUEST_ID_LIST_CELEBRATION;// 祝福する戦士達
    

    int QUEST_ID_JABBAWOCK;             // ジャバウォック

    int QUEST_ID_GIFT;                  // ユユーロさんからの贈り物

    int QUEST_ID_BEGINNER_RING;         // 行ってらっしゃい

    Vector3 TRAINER_BENAN_AREA_POS;     // エリア：冒険者ベ・ナン範囲の座標値

    float TRAINER_BENAN_AREA_DISTANCE;  // エリア：冒険者ベ・ナン範囲の半径

    FieldPlayer player;                 // プレイヤー

    /// <summary>
    /// Read once in Awake from NetManager. If NetManager.inst is null at that moment it stays 0,
    /// and the field checks compare 0 against the loaded field numbers.
    /// </summary>
    int currentFieldNo;                 // 使用中フィールドレベル
    #endregion



    /// <summary>
    /// Only assigns the table key strings. The numbers they look up are read per instance in
    /// ConstantSetting.
    /// </summary>
    static TutorialFlowManager()
    {
        // 静的コンストラクタでstaticメンバ変数初期化

        KEY_TUTORIAL_DONE = "tutorialDone{0}{1}";

        TutorialFieldNo_Grassland = "tutorial_FieldNo_Grassland";
        TutorialFieldNo_Mine = "tutorial_FieldNo_Mine";
        TutorialFieldNo_Revere = "tutorial_FieldNo_Revere";

        TutorialQuestID_LeafLiz = "tutorial_QuestID_LeafLiz";
        TutorialQuestID_ClassChange = "tutorial_QuestID_ClassChange";
        TutorialQuestIDList_Celebration = "tutorial_QuestIDList_Celebration";
        TutorialQuestID_Jabbawock = "tutorial_QuestID_Jabbawock";
        TutorialQuestID_Gift = "tutorial_QuestID_Gift";
        TutorialQuestID_BeginnerRing = "tutorial_QuestID_BeginnerRing";

        TutorialArea_TrainerBenan = "tutorial_Area_TrainerBenan";
    }

    #region メソッド

    /// <summary>
    /// このクラスを生成する
    /// </summary>
    public static TutorialFlowManager Create()
    {
        GameObject gameObject;

        // Reuses the existing instance, so repeated calls return the same component. Unity runs
        // Awake inside AddComponent, before instance is assigned, so instance is still null during
        // that first Awake.
        if (instance == null)
        {
            gameObject = new GameObject();
            gameObject.name = "TutorialFlowManager";
            instance = gameObject.AddComponent<TutorialFlowManager>();
        }

        return instance;
    }

    /// <summary>
    /// チュートリアスを生成できるフィールドレベルに来ているか確認
    /// </summary>
    public static bool IsGeneratable(int fieldNo)
    {
        // Static, so it reads the constant table directly instead of the instance fields. Unlike
        // ConstantSetting it has no default numbers: a missing or non-numeric entry simply never
        // matches. For example, fieldNo 20002 returns true only if one of the three entries parses
        // to 20002.
        ConstElement data;

        int level;

        // ロイの村と比較
        data = GlobalResources.GLOBAL_RESOURCES.constData.Find(TutorialFieldNo_Grassland);
        if (data != null)
        {
            level = 0;
            if (int.TryParse(data.value[0], out level) == true)
            {
                if (fieldNo == level)
                    return true;
            }
        }


        // ミント村と比較
        data = GlobalResources.GLOBAL_RESOURCES.constData.Find(TutorialFieldNo_Mine);
        if (data != null)
        {
            level = 0;
            if (int.TryParse(data.value[0], out level) == true)
            {
                if (fieldNo == level)
                    return true;
            }
        }


        // 再生の宿と比較
        data = GlobalResources.GLOBAL_RESOURCES.constData.Find(TutorialFieldNo_Revere);
        if (data != null)
        {
            level = 0;
            if (int.TryParse(data.value[0], out level) == true)
            {
                if (fieldNo == level)
                    return true;
            }
        }


        // None of the three tutorial fields matched, including the case where all three entries
        // are absent.
        return false;
    }

    /// <summary>
    /// The order matters. player and currentFieldNo must be set before ConfirmTutorialProcess, and
    /// ConstantSetting must fill the FIELD_NO and quest values before any Confirm method compares
    /// against them. If PlayerController.inst is null, player stays null, and any later code that
    /// builds a done key from player.playerNo would fail.
    /// </summary>
    private void Awake()
    {
        // インスタンス取得
        if (PlayerController.inst != null)
        {
            player = PlayerController.inst.fieldPlayer;
        }

        if (NetManager.inst != null)
        {
            currentFieldNo = NetManager.inst.channelFieldNo;
        }

        // 定数関数設定など
        ConstantSetting();
        ConfirmTutorialProcess();
    }

    /// <summary>
    /// チュートリアス用データテーブルから定数を用意
    /// </summary>
    private void ConstantSetting()
    {
        // Each entry found is parsed with int.Parse or float.Parse, so a present but non-numeric
        // value throws. Only an absent entry falls back to the literal default written after the
        // colon.
        ConstData data = GlobalResources.GLOBAL_RESOURCES.constData;
        ConstElement constElement;
        string[] list;
        string[] area;
        int levelNo;

        // フィールドレベル
        constElement = GlobalResources.GLOBAL_RESOURCES.constData.Find(TutorialFieldNo_Grassland);
        FIELD_NO_GRASSLAND = constElement != null ? int.Parse(constElement.value[0]) : 20100;

        constElement = GlobalResources.GLOBAL_RESOURCES.constData.Find(TutorialFieldNo_Mine);
        FIELD_NO_MINE = constElement != null ? int.Parse(constElement.value[0]) : 20002;
                
        constElement = GlobalResources.GLOBAL_RESOURCES.constData.Find(TutorialFieldNo_Revere);
        FIELD_NO_REVERE = constElement != null ? int.Parse(constElement.value[0]) : 10002;


        // クエストID
        constElement = GlobalResources.GLOBAL_RESOURCES.constData.Find(TutorialQuestID_LeafLiz);
        QUEST_ID_LEAF_LIZ = constElement != null ? int.Parse(constElement.value[0]) : 1000011;

        constElement = GlobalResources.GLOBAL_RESOURCES.constData.Find(TutorialQuestID_ClassChange);
        QUEST_ID_CLASS_CHANGE = constElement != null ? int.Parse(constElement.value[0]) : 1000013;

        constElement = GlobalResources.GLOBAL_RESOURCES.constData.Find(TutorialQuestIDList_Celebration);
        QUEST_ID_LIST_CELEBRATION = new List<int>();
        // value[0] is a comma-separated list. Empty pieces are dropped and TryParse skips
        // non-numbers, so "1000016,,x,1000017" yields [1000016, 1000017]. When there is no entry,
        // the nine literal IDs are used.
        list = constElement != null ? constElement.value[0].Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries) : new string[] { "1000016",
                                                                                                                                                      "1000017",
                                                                                                                                                      "1000018",
                                                                                                                                                      "1000019",
                                                                                                                                                      "1000020",
                                                                                                                                                      "1000021",
                                                                                                                                                      "1000022",
                                                                                                                                                      "1000023",
                                                                                                                                                      "1000024" };
        for (int i = 0; i < list.Length; i++)
        {
            levelNo = 0;
            if (int.TryParse(list[i], out levelNo) == true)
            {
                QUEST_ID_LIST_CELEBRATION.Add(levelNo);
            }
        }

        constElement = GlobalResources.GLOBAL_RESOURCES.constData.Find(TutorialQuestID_Jabbawock);
        QUEST_ID_JABBAWOCK = constElement != null ? int.Parse(constElement.value[0]) : 1000012;

        constElement = GlobalResources.GLOBAL_RESOURCES.constData.Find(TutorialQuestID_Gift);
        QUEST_ID_GIFT = constElement != null ? int.Parse(constElement.value[0]) : 1000025;
                
        constElement = GlobalResources.GLOBAL_RESOURCES.constData.Find(TutorialQuestID_BeginnerRing);
        QUEST_ID_BEGINNER_RING = constElement != null ? int.Parse(constElement.value[0]) : 5001353;


        // エリアデータ
        constElement = GlobalResources.GLOBAL_RESOURCES.constData.Find(TutorialArea_TrainerBenan);
        // Defaults apply first and are overwritten only when the table entry exists. value[0] must
        // hold "x,y,z" with at least three numbers, and value[1] holds the radius.
        TRAINER_BENAN_AREA_POS = new Vector3(10.5f, -2.65f, -14.98f);
       TRAINER_BENAN_AREA_DISTANCE = 5f;
        if (constElement != null)
        {
            area = constElement.value[0].Split(new char[] { ',' });
            TRAINER_BENAN_AREA_POS.x = float.Parse(area[0]);
            TRAINER_BENAN_AREA_POS.y = float.Parse(area[1]);
            TRAINER_BENAN_AREA_POS.z = float.Parse(area[2]);

            TRAINER_BENAN_AREA_DISTANCE = float.Parse(constElement.value[1]);
        }
    }

    /// <summary>
    /// チュートリアスの進行状況に合わせた処理を分岐
    /// </summary>
    private void ConfirmTutorialProcess()
    {
        // Only one of the three Grassland checks can act on a given load, because each needs a
        // different done/not-done pair: 7 done and 8 not, 9 done and 10 not, or 8 done and 9 not.
        // This resumes a chain step interrupted by leaving the scene.
        ConfirmRecommendEquipSetTask();

        ConfirmStatusUpTask();

        ConfirmAreaTask();

        ConfirmFieldInTask();

        ConfirmViewChatWindow();
    }

    /// <summary>
    /// 装備推奨セットボタンを表示するためのチュートリアス確認
    /// </summary>
    private void ConfirmRecommendEquipSetTask()
    {
        string key_done;

        // ロイの村以外では何もしない
        if (currentFieldNo != FIELD_NO_GRASSLAND)
        {
            return;
        }

        // Tutorial 7 itself shows the equip-set guide, so this path only matters when the player
        // left before finishing tutorial 8.
        key_done = string.Format(KEY_TUTORIAL_DONE, 7, player.playerNo);
        if (PlayerPrefs.GetInt(key_done, 0) == 0)
        {
            return;
        }

        key_done = string.Format(KEY_TUTORIAL_DONE, 8, player.playerNo);
        if (PlayerPrefs.GetInt(key_done, 0) == 0)
        {
            // テュート7済みかつテュート8未了ならボタンを表示
            RecommendEquipSetTask();
        }
    }    

    /// <summary>
    /// ステータスアップボタンを表示するためのチュートリアス確認
    /// </summary>
    private void ConfirmStatusUpTask()
    {
        string key_done;

        // ロイの村以外では何もしない
        if (currentFieldNo != FIELD_NO_GRASSLAND)
        {
            return;
        }

        // Mirrors the equip-set check one step later in the chain: tutorial 9 shows the status-up
        // guide, and tutorial 10 closes it.
        key_done = string.Format(KEY_TUTORIAL_DONE, 9, player.playerNo);
        if (PlayerPrefs.GetInt(key_done, 0) == 0)
        {
            return;
        }

        key_done = string.Format(KEY_TUTORIAL_DONE, 10, player.playerNo);
        if (PlayerPrefs.GetInt(key_done, 0) == 0)
        {
            // テュート9済みかつテュート10未了ならボタンを表示
            StatusUpTask();
        }
    }

    /// <summary>
    /// 冒険者ベ・ナンエリアに入れば発生するチュートリアスの為の確認
    /// </summary>
    private void ConfirmAreaTask()
    {
        string key_done;

        // ロイの村以外では何もしない
        if (currentFieldNo != FIELD_NO_GRASSLAND)
        {
            return;
        }

        // Tutorial 8 starts AreaTask itself. This reload path restarts the wait if the player left
        // after 8 but before reaching the trainer area.
        key_done = string.Format(KEY_TUTORIAL_DONE, 8, player.playerNo);
        if (PlayerPrefs.GetInt(key_done, 0) == 0)
        {
            return;
        }

        key_done = string.Format(KEY_TUTORIAL_DONE, 9, player.playerNo);
        if (PlayerPrefs.GetInt(key_done, 0) != 0)
        {
            return;
        }

        StartCoroutine(AreaTask());
    }

    /// <summary>
    /// ミントの村初回入場時に表示するチュートリアスの為の確認
    /// </summary>
    private void ConfirmFieldInTask()
    {
        // 条件が満たされたらチュートリアスのメッセージとクエスト情報出力させる
        if (currentFieldNo == FIELD_NO_MINE)
        {
            // Called on every load in Mint village. CallTask's done flag is what limits the
            // message to the first visit.
            Call(null, 11);
        }

    }

    /// <summary>
    /// チャットウィンドウの表示可否を設定
    /// </summary>
    private void ConfirmViewChatWindow()
    {
        // Chat is off in both Grassland and Mint village and on everywhere else. For example,
        // FIELD_NO_REVERE gives true.
        UIManager.chatActive = currentFieldNo != FIELD_NO_GRASSLAND ? currentFieldNo != FIELD_NO_MINE : false;
    }

    /// <summary>
    /// 画面から呼び直すチュートリアルの番号. 再生する処理のない番号は, Call でそのままコールバックへ進む.
    /// </summary>
    public enum TUTORIAL_REPRODUCED
    {
        TEAM_MARK = 2,
        VOICE_AND_E_MAIL = 3,
    }

    /// <summary>
    /// チュートリアスを再生する
    /// </summary>
    public void Call(System.Action callBack, int tutorialNo)
    {
        // Runs as a coroutine on this component, so the tutorial stops if this GameObject is
        // destroyed. callBack may be null.
        StartCoroutine(CallTask(callBack, tutorialNo));
    }

    /// <summary>
    /// 再生チュートリアルを再生する (終了の通知なし)
    /// </summary>
    public void Call(TUTORIAL_REPRODUCED tutorial)
    {
        Call(null, (int)tutorial);
    }

    /// <summary>
    /// The done flag is set before the message is shown. If the player leaves mid-message, the
    /// tutorial is still counted as seen. When the number has no tutorial function, or the flag is
    /// already set, the callback runs at once. For example, tutorial 11 on a second visit goes
    /// straight to callBack.
    /// </summary>
    public IEnumerator CallTask(System.Action callBack, int tutorialNo)
    {
        IEnumerator wait;
        string key_done;

        // Calling a Tutorial method only creates the iterator; none of its body runs until it is
        // yielded below.
        wait = GetTutorialFunction(tutorialNo);

        key_done = string.Format(KEY_TUTORIAL_DONE, tutorialNo, player.playerNo);

        if (wait != null && PlayerPrefs.GetInt(key_done, 0) == 0)
        {
            key_done = string.Format(KEY_TUTORIAL_DONE, tutorialNo, player.playerNo);
            if (PlayerPrefs.GetInt(key_done, 0) == 0)
            {
                PlayerPrefs.SetInt(key_done, 1);
                // Yielding the nested iterator makes this coroutine wait until the tutorial's
                // message window is gone, and only then run the callback.
                yield return wait;
            }
        }

        if(callBack != null)
        {
            callBack();
        }

        yield break;
    }

    /// <summary>
    /// チュートリアス番号に対応する処理を返す
    /// </summary>
    /// <returns></returns>
    private IEnumerator GetTutorialFunction(int tutorialNo)
    {
        // Numbers 2 and 3 have no case, so they return null and only the callback path runs.
        switch(tutorialNo)
        {
            case 1:
                return Tutorial1();

            case 4:
                return Tutorial4();

            case 5:
                return Tutorial5();

            case 6:
                return Tutorial6();

            case 7:
                return Tutorial7();

            case 8:
                return Tutorial8();

            case 9:
                return Tutorial9();

            case 10:
                return Tutorial10();

            case 11:
                return Tutorial11();

            case 12:
                return Tutorial12();

            case 13:
                return Tutorial13();

            case 14:
                return Tutorial14();
        }

        return null;
    }

    /// <summary>
    /// 受注したクエストに応じたチュートリアス番号を返す
    /// </summary>
    public int? QuestAcceptOrder(List<QuestElement> list)
    {
        // Returns on the first element that matches either ID, checking class change before Leaf
        // Liz within each element. An empty list, or no match, returns null.
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].quest_id == QUEST_ID_CLASS_CHANGE)
            {
                return 6;
            }

            if (list[i].quest_id == QUEST_ID_LEAF_LIZ)
            {
                return 4;
            }
        }

        return null;
    }

    /// <summary>
    /// 報告したクエストに応じたチュートリアス番号を返す
    /// </summary>
    public int? AfterQuestReport(List<QuestElement> list)
    {
        // For each element the priority is beginner ring (14), then gift (13), then any
        // celebration ID (7). The first matching element decides the result.
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].quest_id == QUEST_ID_BEGINNER_RING)
            {
                return 14;
            }

            if (list[i].quest_id == QUEST_ID_GIFT)
            {
                return 13;
            }

            if (QUEST_ID_LIST_CELEBRATION.Exists(id => id == list[i].quest_id))
            {
                return 7;
            }
        }

        return null;
    }

    /// <summary>
    /// クエスト達成ポップアップ時に再生するチュートリアス番号を返す
    /// </summary>
    public int? CheckQuestAchievementPopUp(int questID)
    {
        // Jabbawock (12) is tested before Leaf Liz (5). Any other quest ID returns null.
        if (questID == QUEST_ID_JABBAWOCK)
        {
            return 12;
        }

        if (questID == QUEST_ID_LEAF_LIZ)
        {
            return 5;
        }

        return null;
    }

    /// <summary>
    /// 冒険者ベ・ナンエリアに入るまで待ってからチュートリアス9を再生
    /// </summary>
    private IEnumerator AreaTask()
    {
        // Polls once per frame until the player's horizontal position falls inside the trainer
        // radius.
        while (InArea(player.transform.position) == false)
        {
            yield return null;
        }

        // Gameplay is blocked and the player idled as soon as the area is entered. The wait then
        // holds until the main UI is visible again, so tutorial 9 does not open while another
        // message window has the UI hidden.
        SceneManager.invalidGamePlay = true;

        if (PlayerController.inst != null)
        {
            PlayerController.inst.DoIdling();
        }

        yield return new WaitWhile(() => UIManager.MainUIVisible == false);

        // Goes through CallTask rather than calling Tutorial9 directly, so the done flag for 9 is
        // set and a reload will not run this again.
        yield return CallTask(null, 9);
    }

    /// <summary>
    /// 冒険者ベ・ナンエリア内にいるか
    /// </summary>
    private bool InArea(Vector3 position)
    {
        // Only X and Z are compared; height is ignored. With the default center (10.5, -14.98) and
        // radius 5, a player at X 13.5, Z -10.98 is 3 and 4 away, giving a squared distance of 25.
        // That is within 25, so the player counts as inside.
        float sqrDistance = Vector2.SqrMagnitude(new Vector2(position.x, position.z) - new Vector2(TRAINER_BENAN_AREA_POS.x, TRAINER_BENAN_AREA_POS.z));

        return sqrDistance <= TRAINER_BENAN_AREA_DISTANCE * TRAINER_BENAN_AREA_DISTANCE;
    }

    /// <summary>
    /// テュート1 初回ログイン時
    /// </summary>
    /// <returns></returns>
    private IEnumerator Tutorial1()
    {
        string key_done;

        yield return MessageTask(StringTable.GetStringTable((StringTable.TableData)5048), true);

        // The key is FIRST_LOGIN_PLEASE_TOUCH followed by the player number, written as a plain
        // string concatenation rather than through KEY_TUTORIAL_DONE.
        key_done = string.Concat(GameConstants.FIRST_LOGIN_PLEASE_TOUCH, PlayerController.inst.fieldPlayer.playerNo);
        PlayerPrefs.SetInt(key_done, 2);
    }

    /// <summary>
    /// チュートリアス4
    /// </summary>
    /// <returns></returns>
    private IEnumerator Tutorial4()
    {
        yield return MessageTask(StringTable.GetStringTable((StringTable.TableData)5051),false);
    }

    /// <summary>
    /// チュートリアス5
    /// </summary>
    /// <returns></returns>
    private IEnumerator Tutorial5()
    {
        // Passes a delay of 1 to the message window. The other tutorials here use the default of
        // 0, except tutorial 12.
        yield return MessageTask(StringTable.GetStringTable((StringTable.TableData)5052),true, 1);
    }

    /// <summary>
    /// テュート6
    /// </summary>
    private IEnumerator Tutorial6()
    {
        yield return MessageTask(StringTable.GetStringTable((StringTable.TableData)5053), false);
    }

    /// <summary>
    /// テュート7 装備セットを推奨
    /// </summary>
    private IEnumerator Tutorial7()
    {
        yield return MessageTask(StringTable.GetStringTable((StringTable.TableData)5054),false);
        // Runs only after the tutorial 7 message window closes. It then hides the main UI again
        // for the button guide, after the close callback had made it visible.
        RecommendEquipSetTask();
    }

    /// <summary>
    /// チュートリアス8
    /// 装備セット推奨ボタンのガイド終了後、冒険者ベ・ナンエリアの確認へ
    /// </summary>
    /// <returns></returns>
    private IEnumerator Tutorial8()
    {
        // クエスト準備ボタン表示終了
        IsViewRecommendEquipSet = false;

        UIManager.inst.mainUI.DestroyGuideFocus();

        yield return MessageTask(StringTable.GetStringTable((StringTable.TableData)5055), true);

        // 次回行動
        StartCoroutine(AreaTask());
    }

    /// <summary>
    /// チュートリアス9 冒険者ベ・ナン
    /// </summary>
    /// <returns></returns>
    private IEnumerator Tutorial9()
    {
        yield return MessageTask(StringTable.GetStringTable((StringTable.TableData)5056), true);

        // ステータスアップボタン表示
        StatusUpTask();
    }

    /// <summary>
    /// チュート10 ステータスアップボタンのガイド終了
    /// </summary>
    /// <returns></returns>
    private IEnumerator Tutorial10()
    {
        // Cleared before the guide is removed, for the same reason as IsViewRecommendEquipSet in
        // Tutorial8.
        IsViewStatusUp = false;

        UIManager.inst.mainUI.DestroyGuideFocus();

        yield return MessageTask(StringTable.GetStringTable((StringTable.TableData)5057), true);
    }

    /// <summary>
    /// チュートリアス11 ミントの村初回入場時
    /// </summary>
    /// <returns></returns>
    private IEnumerator Tutorial11()
    {
        yield return MessageTask(StringTable.GetStringTable((StringTable.TableData)5058), true);
    }

    /// <summary>
    /// チュートリアス12
    /// </summary>
    /// <returns></returns>
    private IEnumerator Tutorial12()
    {
        yield return MessageTask(StringTable.GetStringTable((StringTable.TableData)5059), true, 1f);
    }

    /// <summary>
    /// チュートリアス13
    /// </summary>
    /// <returns></returns>
    private IEnumerator Tutorial13()
    {
        yield return MessageTask(StringTable.GetStringTable((StringTable.TableData)5060), false);
    }

    /// <summary>
    /// チュートリアス14
    /// </summary>
    /// <returns></returns>
    private IEnumerator Tutorial14()
    {
        yield return MessageTask(StringTable.GetStringTable((StringTable.TableData)5061), false);
    }

    /// <summary>
    /// メッセージボードの表示待ち
    /// </summary>
    /// <returns></returns>
    IEnumerator MessageTask(string message, bool isStopGamePlay, float delay = 0f)
    {
        UGUI.PagedMessageWindow window = null;

        // In stopping mode, gameplay and the main UI are suspended here and restored only by the
        // window's close callback. Non-stopping messages leave both untouched.
        if (isStopGamePlay == true)
        {
            if (PlayerController.inst != null)
            {
                PlayerController.inst.DoIdling();
            }

            SceneManager.invalidGamePlay = true;
            UIManager.MainUIVisible = false;

            window = UGUI.PagedMessageWindow.Create(() => 
            {
                SceneManager.invalidGamePlay = false;
                UIManager.MainUIVisible = true;
            }, delay);
        }
        else
        {
            window = UGUI.PagedMessageWindow.Create(() => { }, delay);
        }

        window.SetMessageInfo(message);

        // Unity's object-to-bool conversion is false once the window object is destroyed, so this
        // waits until the window is gone.
        yield return new WaitWhile(() => window);
    }

    /// <summary>
    /// 装備セット推奨ボタンの表示
    /// </summary>
    private void RecommendEquipSetTask()
    {
        // Leaves gameplay blocked and the menu enabled with the guide focus active. Nothing here
        // restores them; Tutorial8 clears the flag when the guide ends.
        UIManager.MainUIVisible = false;
        SceneManager.invalidGamePlay = true;
        UIManager.menuActive = true;
        IsViewRecommendEquipSet = true;

        UIManager.inst.mainUI.SetGuideFocus(13);
    }

    /// <summary>
    /// ステータスアップボタンの表示
    /// </summary>
    private void StatusUpTask()
    {
        UIManager.MainUIVisible = false;
        IsViewStatusUp = true;
        UIManager.menuActive = true;
        SceneManager.invalidGamePlay = true;

        // Same hidden-UI state as the equip-set guide, but with a different guide focus number.
        UIManager.inst.mainUI.SetGuideFocus(11);
    }


    public void MainUIVisibleFunc(bool visible)
    {
        // While either button guide is active, a request to show the main UI is overridden:
        // gameplay stays blocked and the UI stays hidden with the menu active. A hide request, or
        // a request made when no guide is active, changes nothing here.
        if (visible == true)
        {
            // ボタンのガイド中にUIを表示しようとした場合は強制的に閉じる
            if (IsViewRecommendEquipSet == true || IsViewStatusUp == true)
            {
                SceneManager.invalidGamePlay = true;
                UIManager.MainUIVisible = false;
                UIManager.menuActive = true;
            }
        }
    }
    #endregion
}
