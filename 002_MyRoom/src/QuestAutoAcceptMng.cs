/*
 * Runs one automatic quest acceptance as a coroutine on a UI object built by Create. It loads bag,
 * equipment and achievement data, asks the server to accept the quest, and shows a completion
 * dialog. Defeat-type quests then offer to build and enter an instance map. Non-event collect
 * quests check progress and may hand off to the collect finish menu. Other quests read the
 * server's accept list to set the progress manager. Failure and decline paths go through
 * CloseWindow, which reactivates the quest menus and destroys this object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class QuestAutoAcceptMng : MonoBehaviour
{
    /********************************************************************************/
    /// メンバー
    private QuestElement m_AcceptQuest = null;
    /// <summary>
    /// Filled by GetInfo and passed unchanged into progress calculations, the progress manager and
    /// the finish menu.
    /// </summary>
    private InventoryListResponsePacket.Bag[] m_Bag = null;
    private EquipListResponsePacket m_EqInfo = null;
    /// <summary>
    /// Achievement clear list from GetInfo; it is read only by the progress check in
    /// CheckCollectQuestClear.
    /// </summary>
    private int[] m_Achieve = null;
    /********************************************************************************/
    private RoutineCampaignElement campaignElement { get; set; }

    /********************************************************************************/
    /// QuestAutoAcceptMng作成
    public static GameObject Create(QuestElement acceptQuest, RoutineCampaignElement _campaignElement )
    {
        // Fields are set right after instantiation and before Unity calls Start, so the coroutine
        // already sees the quest and campaign.
        QuestAutoAcceptMng obj = CommonApi.CreateUi(GameConstants.UI_ROOT_PATH, "QuestAutoAccept").GetComponent<QuestAutoAcceptMng>();
        obj.m_AcceptQuest = acceptQuest;
        obj.campaignElement = _campaignElement;
        return obj.gameObject;
    }

    /********************************************************************************/
    /// 開始
    IEnumerator Start()
    {
        // クエストデータ取得
        CommonUtil.CreateConnectDialog();
        // GetInfo must finish before any later step, because the progress checks and the finish
        // menu read m_Bag, m_EqInfo and m_Achieve.
        yield return GetInfo();

        // クエスト受注
        ServerApiResult _result = ServerApiResult.None;
        // The callback's value is cast to ServerApiResult; if it never fires, _result stays None
        // and the flow below closes the window as a failure.
        yield return CommonApi.QuestAcceptStart((_res) => { _result = (ServerApiResult)_res; }, m_AcceptQuest.quest_id, true);
        CommonUtil.DeleteConnectDialog();
        // Waits about one frame's duration after the connect dialog is removed.
        yield return new WaitForSeconds(Time.deltaTime);

        // 失敗してたら閉じる
        if (_result != ServerApiResult.GAMEAPIRESULT_OK)
        {
            CloseWindow();
            yield break;
        }

        // 対象クエスト選択
        QuestElement ele = GlobalResources.GLOBAL_RESOURCES.questData.find(m_AcceptQuest.quest_id);

        // クエストを受けるグローバルクールタイムへの処理
        QuestUtil.AddNewAcceptQuest( ele.quest_id );

        // 受注完了ダイアログ
        OkWindowExec ok = OkWindowExec.Create((_res) => { }, StringTable.GetStringTable(StringTable.TableData.MENU_QUEST_276), string.Format(StringTable.GetStringTable(StringTable.TableData.MENU_QUEST_277), ele.quest_name));
        while (ok) yield return null;

        // Defeat-type quests take the instance-map path; all other quests take the collect and
        // deliver path.
        if (m_AcceptQuest.isSpecialDefeatKind)
        { /// 討伐系
            // 確認ダイアログ
            bool result = false;
            YesNoExec yesNo = YesNoExec.Create((_res) => { result = _res; }, StringTable.GetStringTable(StringTable.TableData.MENU_QUEST_272), StringTable.GetStringTable(StringTable.TableData.MENU_QUEST_275));
            yesNo.SetButtonText(StringTable.GetStringTable(StringTable.TableData.CMN_YES), StringTable.GetStringTable(StringTable.TableData.CMN_NO));
            while (yesNo != null) yield return null;

            // Declining only closes the window; the server accept above has already succeeded.
            if (!result)
            {
                CloseWindow();
                yield break;
            }

            // シーン遷移よる所要
            yield return MakeEnterInstanceMap(ele);
        }
        else
        { /// 納品・採集系
            // Event collect quests skip the completion check and use the accept-list path in the
            // else branch.
            if (m_AcceptQuest.isCollectKind && !m_AcceptQuest.isEventColQuest)
            { /// 採取系
                // クエストの条件確認
                bool isClear = false;
                bool isCondition = false;
                // The callback reports whether the player confirmed finishing, then whether
                // progress reached completion.
                yield return CheckCollectQuestClear((_ok, _condition) =>
                {
                    isClear = _ok;
                    isCondition = _condition;
                });

                // True only when progress is at least 100 and the player chose to finish now.
                if (isClear)
                { /// 条件通り
                    QuestFinishMenu script;
                    GameObject dataObj;

                    dataObj = CommonApi.CreateUi( GameConstants.UI_ROOT_PATH, "CollectFinishMenu" );
                    script  = dataObj.GetComponent<QuestFinishMenu>();
                    script.InitStart( m_AcceptQuest, campaignElement, QuestUtilInfo.OrderCategory.NO_ORDER, m_Bag, m_EqInfo, m_AcceptQuest.quest_name, false );
                    // The object is destroyed without CloseWindow, so the quest menus are not
                    // reactivated here; the finish menu takes over the screen.
                    GameObject.Destroy( this.gameObject );
                    yield break;
                }

                // Complete but declined: the window closes and the transfer offer is skipped.
                // Incomplete quests fall through to the transfer check.
                if (isCondition)
                { /// 完了を見送った
                    CloseWindow();
                    yield break;
                }
            }
            else
            {
                /// サーバーから受注状態を取得して進捗を設定する
                List<QuestAcceptInfo> questAcceptInfo = new List<QuestAcceptInfo>();
                CommonUtil.CreateConnectDialog();
                // Only the first accept entry whose quest_id matches is applied. If none matches,
                // the progress manager is left unchanged.
                yield return CommonApi.QuestAcceptListStart((_obj) =>
                {
                    questAcceptInfo.AddRange(_obj.infoS);
                    if (questAcceptInfo.Count != 0)
                    {
                        for (int i = 0; i < questAcceptInfo.Count; i++)
                        {
                            if (m_AcceptQuest.quest_id != questAcceptInfo[i].quest_id) continue;

                            SceneManager.questProgressManager.SetQuestData(m_AcceptQuest, questAcceptInfo[i], m_Bag, m_EqInfo);
                            break;
                        }
                    }
                });
                CommonUtil.DeleteConnectDialog();
            }

            // 遷移先定義クエストの場合は自動遷移へ
            if (m_AcceptQuest.HasTransferMap && (NetManager.inst.channelFieldNo != m_AcceptQuest.transferMap))
            {
                yield return CheckTransferExec();
            }

            // Closes even after a move command was requested, because the dialog returns as soon
            // as it is dismissed.
            CloseWindow();
        }
    }

    IEnumerator GetInfo()
    {
        // Depends on QuestOrderCategoryMenu.instance existing, as CloseWindow does.
        yield return QuestOrderCategoryMenu.instance.GetBagInfo( ( _arg )=>{ m_Bag = _arg; } );

        EquipListRequestPacket req = new EquipListRequestPacket();
        yield return NetManager.inst.ExchangePacket<EquipListResponsePacket>( ( EquipListResponsePacket obj ) => { m_EqInfo = obj; }, req );

        yield return CommonApi.AchieveGetClearListStart( ( dst ) => { m_Achieve = dst; } );
    }


    /********************************************************************************/
    /// ウィンドウを閉じる
    void CloseWindow()
    {
        // Both menus are activated before MoveOrderCategoryPos and InitStartAfterFinish run on
        // them. The object is destroyed last.
        QuestOrderCategoryMenu.instance.gameObject.SetActive(true);
        QuestListMenu.instance.gameObject.SetActive(true);
        QuestListMenu.instance.MoveOrderCategoryPos();
        QuestOrderCategoryMenu.instance.InitStartAfterFinish();
        GameObject.Destroy(this.gameObject);
    }

    /********************************************************************************/
    /// 遷移先フィールドへの移動を確認する
    IEnumerator CheckTransferExec()
    {
        //フィールドデータ取得
        FieldElement feled = GlobalResources.GLOBAL_RESOURCES.fieldData.find(m_AcceptQuest.transferMap);
        // Unknown field data skips the dialog entirely, so no move is offered.
        if (feled == null) yield break;

        //フィールドデータから遷移UIを開く
        YesNoExec yesNoFieldMove;
        yesNoFieldMove = YesNoExec.Create((bool res) =>
        {
            if (res)
            {
                // Looks up entrance 0 of the target map. If it is found, the player moves to its
                // position and angle; otherwise the command falls back to changing field by map
                // number alone.
                FieldEntranceElement Felement = GlobalResources.GLOBAL_RESOURCES.fieldEntranceData.find(m_AcceptQuest.transferMap, 0/*入口番号*/);

                if (Felement != null)
                {
                    /* Command:command_move_field */ /*フィールド移動*/
                    GameCommandApi.RequestCommand("command_move_field", new object[] { Felement.field_no, Felement.position_x, Felement.position_y, Felement.position_z, Felement.angle });
                }
                else
                {
                    GameCommandApi.RequestCommand("command_change_field", new object[] { m_AcceptQuest.transferMap });
                }
            }
        }, StringTable.GetStringTable(StringTable.TableData.MENU_QUEST_017), string.Format(StringTable.GetStringTable(StringTable.TableData.MENU_QUEST_018), feled.field_jname), false);
        // The confirm button uses MENU_008 and the other button uses the common cancel label.
        yesNoFieldMove.SetButtonText(StringTable.GetStringTable(StringTable.TableData.MENU_008), StringTable.GetStringTable(StringTable.TableData.CMN_CANCEL));

        while (yesNoFieldMove) yield return null;
    }


    /********************************************************************************/
    /// インスタンスを立てて移動する
    IEnumerator MakeEnterInstanceMap(QuestElement ele)
    {
        bool result = false;
        // Any server result other than GAMEAPIRESULT_OK counts as failure and closes the window.
        yield return QuestUtil.MakeInstanceMap((_result) => { result = (_result == ServerApiResult.GAMEAPIRESULT_OK); }, ele);
        if (!result) CloseWindow();
    }

    
    /********************************************************************************/
    /// 収集クエストの完遂条件を調べる
    IEnumerator CheckCollectQuestClear(System.Action<bool, bool> res)
    {
        List<QuestAcceptInfo> questAcceptInfo = new List<QuestAcceptInfo>();
        // Stays -1 when the accepted quest is absent from the server list. It is used below to
        // look up the entry for the progress manager.
        int qaiIndex = -1;
        bool result = false;
        bool isOK = false;

        CommonUtil.CreateConnectDialog();
        yield return CommonApi.QuestAcceptListStart((_obj) =>
        {
            questAcceptInfo.AddRange(_obj.infoS);
            if (questAcceptInfo.Count != 0)
            {
                for (int i = 0; i < questAcceptInfo.Count; i++)
                {
                    if (m_AcceptQuest.quest_id != questAcceptInfo[i].quest_id) continue;

                    // Progress of 100 or more marks the quest as completable. For example, 100
                    // sets result to true, while 99 leaves it false.
                    qaiIndex = i;

                    //いけてたらクエストのクリアしてそう判定です。
                    if (QuestUtil.GetQuestProgress(m_AcceptQuest, questAcceptInfo[i], m_Bag, m_EqInfo, m_Achieve) >= 100)
                        result = true;

                    break;
                }
            }
        });
        CommonUtil.DeleteConnectDialog();

        if (!result)
        { /// 未達成
            // The quest is not yet complete, so its current progress, when found, is registered
            // with the progress manager before returning.
            if (qaiIndex >= 0)
                SceneManager.questProgressManager.SetQuestData(m_AcceptQuest, questAcceptInfo[qaiIndex], m_Bag, m_EqInfo);
            // Always reports (false, false) here, so Start treats it as neither cleared nor
            // declined.
            res(false, result);
            yield break;
        }

        isOK = false;
        // result being true implies a matching entry was found, so qaiIndex is valid inside this
        // callback. Choosing no records current progress instead of finishing.
        YesNoWindowWithFrame yesNo = YesNoWindowWithFrame.CreateWihtScroll((ok)=> 
        {
            isOK = ok;
            if (!isOK)
                SceneManager.questProgressManager.SetQuestData(m_AcceptQuest, questAcceptInfo[qaiIndex], m_Bag, m_EqInfo);
        } );
        // Centers the message label before the text is set.
        yesNo.Msg.pivot = UIWidget.Pivot.Center;
        yesNo.SetMsgLabel(StringTable.GetStringTable(StringTable.TableData.MENU_QUEST_266), StringTable.GetStringTable(StringTable.TableData.MENU_QUEST_280), GetTargetItemText(m_AcceptQuest), string.Empty);
        yesNo.SetButtonLabel(StringTable.GetStringTable(StringTable.TableData.MENU_QUEST_282), StringTable.GetStringTable(StringTable.TableData.MENU_QUEST_283));

        while (yesNo) yield return null;

        // Reports the player's choice together with result, which is true at this point; Start
        // uses that to tell declined from incomplete.
        res(isOK, result);
    }

    /********************************************************************************/
    /// 必要アイテム情報を文章で取得する
    string GetTargetItemText( QuestElement quest )
    {
        // The heading string and the collect item text are joined with a newline; the item text is
        // built from m_AcceptQuest, m_Bag and m_EqInfo.
        return StringTable.GetStringTable( StringTable.TableData.MENU_QUEST_281 ) + "\n" + QuestUtil.GetCollectItemText(m_AcceptQuest, m_Bag, m_EqInfo);
    }
}
