/*
 * Static bridge between the menu icons and the game. It decides whether an icon kind may be shown,
 * passes add, delete and exists calls to the MenuIconDatas held by GameSystem, and turns an icon
 * click into the window or command it opens. Clicks are dropped while executeGameObj still refers
 * to a live window, unless forceExec is set. Window results come back through private static
 * handlers, and their delegates are cached in static fields on first use. Returning home runs a
 * yes/no dialog, then ReturnHomeCountDown, then ReturnHomeExec; the main UI is hidden first and
 * shown again by the callbacks.
 */
using System;
using UnityEngine;

public static class MenuIconExec
{
    /// <summary>
    /// Callback delegates for window results. Each is assigned from its private handler the first
    /// time it is needed and then reused, so every Create call gets the same delegate instance.
    /// </summary>
    private static Action<GameConstants.WindowResult> notifyAcShopEnded;
    private static Action<GameConstants.WindowResult> notifyACShopFreeGachaEnded;
    private static Action<bool> notifyOkDialogClicked;
    private static Action<bool> notifyQuestMapMoveResult;
    private static Action<bool> notifyReturnHomeYesNoResult;
    private static Action loginBonusEndAction;
    private static Action returnHomeEndAction;

    /// <summary>
    /// Recomputed on each access from the current server group, so the value is never cached.
    /// </summary>
    private static bool isWvW => GameConstants.IsWvWServer(ServerInfo.currentServerInfo.serverGroupNo);

    private static MenuIconDatas menuIconDatas => GameSystem.inst.menuIconDatas;
    /// <summary>
    /// Last click-opened window that blocks further clicks. It is set for mail, the first
    /// emotion-shortcut hint, portrait chat and login bonus. Unity's overloaded null check treats a
    /// destroyed GameObject as null, so the block lifts once that window's object is destroyed.
    /// </summary>
    private static GameObject executeGameObj { get; set; }

    /// <summary>
    /// アイコンを表示させる
    /// </summary>
    /// <param name="kind">表示させるアイコン種別</param>
    public static void AddIcon(MenuIconDatas.IconKind kind)
    {
        // Kinds that fail the display rules, such as quest accept on a WvW server, are not added
        // and no error is reported.
        if(!CheckIconDispEnable(kind))
        {
            return;
        }
        menuIconDatas.AddIcon(kind);
    }

    /// <summary>
    /// アイコンを非表示にする
    /// </summary>
    /// <param name="kind">非表示にするアイコン種別</param>
    public static void DeleteIcon(MenuIconDatas.IconKind kind)
    {
        // All is a pseudo-kind that clears every icon rather than naming an icon of its own.
        if (kind == MenuIconDatas.IconKind.All)
        {
            menuIconDatas.DeleteAllIcon();
            return;
        }

        menuIconDatas.DeleteIcon(kind);
    }

    /// <summary>
    /// アイコンが存在するかどうかを返す
    /// </summary>
    /// <returns><c>true</c> アイコンが存在する<c>false</c> アイコンが存在しない</returns>
    /// <param name="kind">存在チェックするアイコン種別</param>
    public static bool IsExistsIcon(MenuIconDatas.IconKind kind)
    {
        return menuIconDatas.IsExistIcon(kind);
    }

    /// <summary>
    /// アイコンクリック時の処理を行う
    /// </summary>
    /// <param name="kind">実行する処理のアイコン種別</param>
    public static void IconClickAction(MenuIconDatas.IconKind kind, bool forceExec = false)
    {
        // forceExec skips the open-window gate. This is what lets a second Mail click reach the
        // toggle while the mail window is the blocking object.
        if (!forceExec)
        {
            // 実行中のウィンドウがある間は受け付けない
            if (executeGameObj != null)
            {
                return;
            }
        }

        switch (kind)
        {
        //お知らせ
        case MenuIconDatas.IconKind.Mail:
            // Mail acts as a toggle: an existing window is deleted; otherwise a new one is created
            // and recorded as the blocking window.
            if (MailNotifyWindow.inst != null)
            {
                MailNotifyWindow.inst.Delete();
            }
            else
            {
                executeGameObj = MailNotifyWindow.Create();
            }
            break;

        //商談
        case MenuIconDatas.IconKind.Apply:
            CommonApiBase.CreateUi(Module.gxo<string>(3310789000u), Module.gxo<string>(1026151983u));
            break;

        //アチーブメント
        case MenuIconDatas.IconKind.Achieve:
            AchievementCategoryMenu.Create();
            break;

        //フリーガチャ
        case MenuIconDatas.IconKind.FreeGacha:
            if (notifyACShopFreeGachaEnded == null)
            {
                notifyACShopFreeGachaEnded = AcShopFreeGachaEnded;
            }
            // Opens the shop on the free-gacha category with the gacha number held by GameSystem;
            // the icon is left in place.
            AcShopManager.Create(notifyACShopFreeGachaEnded, AcShopTopWindow.AcShopCategory.FREE_GACHA_ID, GameSystem.inst.freeGachaNo);
            break;

        //セール
        case MenuIconDatas.IconKind.Sale:
            if(notifyAcShopEnded == null)
            {
                notifyAcShopEnded = AcShopEnded;
            }
            // Unlike free gacha, the sale icon is removed on the first click and the new sale is
            // confirmed through CommonApi.
            AcShopManager.Create(notifyAcShopEnded, AcShopTopWindow.AcShopCategory.SALE_ID);
            DeleteIcon(MenuIconDatas.IconKind.Sale);
            CommonApi.ConfirmNewSale();
            break;

        //WvW_復帰時クエスト
        case MenuIconDatas.IconKind.WvWReturn:
            WvWReturnLobbyWindow.Create();
            break;

        //WvW_戦況
        case MenuIconDatas.IconKind.WvWCircumstances:
            // The main UI is hidden while the circumstances client runs and is made visible again
            // by its completion callback.
            UIManager.MainUIVisible = false;
            new WvWMenu.UIClient().Start(() =>
            {
                UIManager.MainUIVisible = true;
            });
            break;

        //WvW_固定チャット
        case MenuIconDatas.IconKind.WvWFixedChat:
            WvWFixedChatSelectWindow.Create();
            break;

        //トレーニングメニュー
        case MenuIconDatas.IconKind.LevelUp:
            // The key is a fixed string plus the main player's number, so the stored value is per
            // player. It is removed before the training menu prefab is instantiated.
            string levelUpKey = Module.gxm<string>(1840080280u) + NetManager.inst.mainPlayer.playerNo.ToString();
            if (PlayerPrefs.HasKey(levelUpKey))
            {
                PlayerPrefs.DeleteKey(levelUpKey);
            }
            UnityEngine.Object.Instantiate((GameObject)Resources.Load(Module.gxl<string>(2996639792u)));
            HelpBookManager.m_inst.HelpUpdateMessage(4);
            break;

        //クエスト
        case MenuIconDatas.IconKind.Quest:
            // The target field comes from menuIconDatas.fieldNo; if no field record matches, the
            // click does nothing.
            FieldElement fieldData = GlobalResources.GLOBAL_RESOURCES.fieldData.find(menuIconDatas.fieldNo);
            if (fieldData != null)
            {
                if (notifyQuestMapMoveResult == null)
                {
                    notifyQuestMapMoveResult = QuestMapMoveYesNoResult;
                }

                // The field's name fills the message format, and the answer goes to
                // QuestMapMoveYesNoResult.
                YesNoExec window = YesNoExec.Create(notifyQuestMapMoveResult,
                    StringTable.GetStringTable(StringTable.TableData.YESNO_EXEC_QUEST_MOVE),
                    string.Format(StringTable.GetStringTable(StringTable.TableData.YESNO_EXEC_QUEST_MOVE_TEXT), fieldData.field_jname), false);
                window.SetButtonText(StringTable.GetStringTable(StringTable.TableData.YESNOEXEC_BUTTON_MOVE_QUEST),
                    StringTable.GetStringTable(StringTable.TableData.NOT_YET));
            }
            break;

        //ギルドホール設定
        case MenuIconDatas.IconKind.GuildRoomEdit:
            // Both room-edit cases idle the player, hide the main UI and set invalidGamePlay;
            // nothing in this class resets those flags.
            CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, GuildRoomEdit.UIClient.kResourcePath, false).GetComponent<GuildRoomEdit.UIClient>();
            PlayerController.inst.DoIdling();
            UIManager.MainUIVisible = false;
            SceneManager.invalidGamePlay = true;
            break;

        //表情ショートカット切り替え
        case MenuIconDatas.IconKind.EmotionShortCutOn:
        case MenuIconDatas.IconKind.EmotionShortCutOff:
            // Either emotion icon toggles the shortcut mode between Emotion and Normal, calling
            // ShortCutChange(0) first in both directions.
            if (ShortCutManager.m_inst.Mode == ShortcutMode.Emotion)
            {
                ShortCutManager.m_inst.ShortCutChange(0);
                ShortCutManager.m_inst.Mode = ShortcutMode.Normal;
            }
            else
            {
                ShortCutManager.m_inst.ShortCutChange(0);
                ShortCutManager.m_inst.Mode = ShortcutMode.Emotion;

                //初回のみ説明を表示する
                if (menuIconDatas.isShowEmotionShortcutDesc)
                {
                    menuIconDatas.isShowEmotionShortcutDesc = !menuIconDatas.isShowEmotionShortcutDesc;
                    PlayerPrefs.SetInt(Module.gxn<string>(709448003u), 1);

                    if (notifyOkDialogClicked == null)
                    {
                        notifyOkDialogClicked = EmotionShortcutDescClosed;
                    }

                    var hintWindw = UGUI.OkDialog.Create(
                        notifyOkDialogClicked,
                        StringTable.GetStringTable(StringTable.TableData.TUTORIALMOVIE_OK),
                        StringTable.GetStringTable(StringTable.TableData.TUTORIALMOVIE_CAPTION),
                        UGUI.DialogBase.BackgroundType.Message);
                    executeGameObj = hintWindw.gameObject;
                }
            }
            break;

        //チュートリアルビデオ
        case MenuIconDatas.IconKind.TutorialVideo:
            TutorialMovieMenu.Create();
            break;

        //画面横の説明アイコン
        case MenuIconDatas.IconKind.Description:
            // The side description icon has no click action.
            break;

        //ホームに戻る
        case MenuIconDatas.IconKind.HomeReturn:
            FieldElement homeFieldData = GlobalResources.GLOBAL_RESOURCES.fieldData.find(NetManager.inst.homeFieldNo);
            // If the player's home field has no record, the target falls back to the field in the
            // TUTORIAL_AFTER_HOME constant, or to a built-in number when that constant is missing.
            // If that lookup also fails, nothing opens.
            if (homeFieldData == null)
            {
                ConstElement afterHomeEle = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.TUTORIAL_AFTER_HOME);
                // int.Parse throws if the constant's first value is not numeric.
                int afterHomeFieldNo = (afterHomeEle != null) ? int.Parse(afterHomeEle.value[0]) : 10002;
                homeFieldData = GlobalResources.GLOBAL_RESOURCES.fieldData.find(afterHomeFieldNo);
            }

            if (homeFieldData != null)
            {
                if (notifyReturnHomeYesNoResult == null)
                {
                    notifyReturnHomeYesNoResult = ReturnHomeYesNoResult;
                }

                YesNoExec homeWindow = YesNoExec.Create(notifyReturnHomeYesNoResult,
                    StringTable.GetStringTable(StringTable.TableData.YESNO_EXEC_HOME_RETURN),
                    string.Format(StringTable.GetStringTable(StringTable.TableData.YESNO_EXEC_QUEST_MOVE_TEXT), homeFieldData.field_jname), false);
                homeWindow.SetButtonText(StringTable.GetStringTable(StringTable.TableData.YESNOEXEC_BUTTON_HOME_RETURN),
                    StringTable.GetStringTable(StringTable.TableData.NOT_YET));
                // The main UI is hidden while the dialog is open. On No, ReturnHomeYesNoResult
                // shows it again; on Yes, ReturnHomeEnd does after the countdown.
                UIManager.MainUIVisible = false;
                UIManager.stickActive = true;
            }
            break;

        //クエスト受注・受注先報告
        case MenuIconDatas.IconKind.QuestAccept:
        case MenuIconDatas.IconKind.QuestReport:
            CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, Module.gxp<string>(3414969340u));
            break;

        //ギルドの広場編集
        case MenuIconDatas.IconKind.MyRoomEdit:
            CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, MyRoomEdit.UIClient.kResourcePath, false).GetComponent<MyRoomEdit.UIClient>();
            PlayerController.inst.DoIdling();
            UIManager.MainUIVisible = false;
            SceneManager.invalidGamePlay = true;
            break;

        //ポートレートチャット
        case MenuIconDatas.IconKind.PortraitChat:
            // A new GameObject carrying a PortraitMode component is built, stored on GameSystem,
            // and also used as the blocking window.
            GameSystem.inst.portraitMode = (new GameObject(Module.gxo<string>(1864353457u), new Type[1] { typeof(PortraitChat.PortraitMode) })).GetComponent<PortraitChat.PortraitMode>();
            executeGameObj = GameSystem.inst.portraitMode.gameObject;
            break;

        //ログインボーナス
        case MenuIconDatas.IconKind.LoginBonus:
            // The main UI stays hidden until LoginBonusEnd runs as the display's end callback.
            UIManager.MainUIVisible = false;
            if (loginBonusEndAction == null)
            {
                loginBonusEndAction = LoginBonusEnd;
            }
            LoginBonusDispExec exec = LoginBonusDispExec.Create(loginBonusEndAction);
            executeGameObj = exec.gameObject;
            break;
        }
    }

    /// <summary>
    /// ホームへの帰還のカウントを行い帰還処理を実行する
    /// </summary>
    /// <param name="onFinish">カウントが終了した時のコールバック</param>
    public static void ReturnHomeCountDown(Action onFinish = null)
    {
        ConstElement ele = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.HOME_RETURN_WAIT_SEC);
        // The wait defaults to 5 when the HOME_RETURN_WAIT_SEC constant is absent. For example, a
        // value of 0 or less skips the countdown UI, returns home at once and still calls
        // onFinish.
        int sec = (ele != null) ? int.Parse(ele.value[0]) : 5;

        if (sec <= 0)
        {
            ReturnHomeExec();
            if (onFinish != null)
            {
                onFinish.Invoke();
            }
            return;
        }

        CountDownUI.Create(sec,
            StringTable.GetStringTable(StringTable.TableData.YESNO_EXEC_HOME_RETURN),
            StringTable.GetStringTable(StringTable.TableData.YESNO_EXEC_QUEST_BACK_TEXT),
            StringTable.GetStringTable(StringTable.TableData.YES),
            (isOK) => {
                // isOK true returns home; false cancels any running auto guide. onFinish runs in
                // both cases, and that is what restores the main UI when the countdown was started
                // from the home dialog.
                if(isOK)
                {
                    ReturnHomeExec();
                }
                else
                {
                    if (PlayerController.inst.autoGuideController.IsRunning)
                    {
                        PlayerController.inst.autoGuideController.StopNodeOnError(StringTable.GetStringTable(StringTable.TableData.AUTOGUIDE_PLAYERACTION_CENCELED));
                    }
                }

                if(onFinish != null)
                {
                    onFinish.Invoke();
                }
            });
    }

    /// <summary>
    /// ホームへの帰還の実処理
    /// </summary>
    static private void ReturnHomeExec()
    {
        // Entrance index 0 of the home field supplies the position and angle. Without it, the
        // first command is skipped and only the second one, carrying the home field number, is
        // sent.
        FieldEntranceElement ele = GlobalResources.GLOBAL_RESOURCES.fieldEntranceData.find(NetManager.inst.homeFieldNo,0);
        if (ele != null)
        {
            GameCommandApi.RequestCommand(Module.gxo<string>(3495566376u), new object[]
            {
                ele.field_no, ele.position_x, ele.position_y, ele.position_z, ele.angle
            });
        }

        GameCommandApi.RequestCommand(Module.gxn<string>(3697905512u), new object[] { NetManager.inst.homeFieldNo });
    }

    #region アイコンの表示可不可判定

    /// <summary>
    /// アイコンが表示できるかどうかを判定する
    /// </summary>
    /// <param name="kind">判定するアイコン種別</param>
    /// <returns><c>true</c> 表示可<c>fasle</c> 表示不可</returns>
    public static bool CheckIconDispEnable(MenuIconDatas.IconKind kind)
    {
        // Only the emotion-shortcut and quest accept/report kinds have rules; every other kind is
        // allowed.
        switch (kind)
        {
            case MenuIconDatas.IconKind.EmotionShortCutOn:      //短縮メニュー表示
            case MenuIconDatas.IconKind.EmotionShortCutOff:     //短縮メニュー閉じる

                // On a WvW server the emotion icons are hidden only in ASF mode; otherwise the
                // stored setting decides.
                if (isWvW)
                {
                    if (PlannerSetting.instance.isWvWASFMode)
                    {
                        return false;
                    }
                }
                return CommonApi.LoadEmotionShortcutIconEnable();

            case MenuIconDatas.IconKind.QuestAccept:         //クエスト受注
            case MenuIconDatas.IconKind.QuestReport:         //クエスト受注先報告
                // Quest accept and report icons are never shown on a WvW server.
                if(isWvW)
                {
                    return false;
                }
                return CommonApi.LoadQuestAcceptIconEnable();

            default:
                return true;
        }
    }
    #endregion

    #region ホームに帰るボタン
    /// <summary>
    /// ホームに帰るボタンを適切な状態にする
    /// </summary>
    public static void CheckCreateHomeReturnIcon()
    {
        // Without a NetManager instance, and likewise on WvW servers, the icon is left exactly as
        // it is rather than deleted.
        if (NetManager.inst == null)
        {
            return;
        }

        // WvWサーバでは何もしない
        if (GameConstants.IsWvWServer(ServerInfo.currentServerInfo.serverGroupNo))
        {
            return;
        }

        int channelFieldNo = NetManager.inst.channelFieldNo;
        int homeFieldNo = NetManager.inst.homeFieldNo;
        // Optional integer constant read under a key from Module. It is null when absent, which
        // disables the last check.
        int? campaignMapCommentFieldNo = GlobalResources.GLOBAL_RESOURCES.constData.GetIntValueTry(Module.gxp<string>(3907280076u));

        // Checks run in order, and the first match deletes the icon: setting disabled, already in
        // the home field, or home field equal to that constant. Example: channel 7, home 5 and
        // constant 5 deletes; channel 7, home 5 and no constant adds.
        if (!CommonApi.LoadHomeReturnIconEnable())
        {
            DeleteIcon(MenuIconDatas.IconKind.HomeReturn);
            return;
        }

        // ホームにいる時は表示しない
        if (channelFieldNo == homeFieldNo)
        {
            DeleteIcon(MenuIconDatas.IconKind.HomeReturn);
            return;
        }

        if (campaignMapCommentFieldNo.HasValue && homeFieldNo == campaignMapCommentFieldNo.Value)
        {
            DeleteIcon(MenuIconDatas.IconKind.HomeReturn);
            return;
        }

        AddIcon(MenuIconDatas.IconKind.HomeReturn);
    }
    #endregion

    #region クエスト受注ボタン
    /// <summary>
    /// クエスト受注ボタンを表示する
    /// </summary>
    /// <param name="ele">表示するボタンに応じたクエストNoが入ったField_Master要素</param>
    public static void CheckCreateQuestAcceptIcon(FieldElement ele)
    {
        // Delete then add refreshes the icon. Because AddIcon applies CheckIconDispEnable, on a
        // WvW server the icon ends up removed.
        DeleteIcon(MenuIconDatas.IconKind.QuestAccept);
        AddIcon(MenuIconDatas.IconKind.QuestAccept);
    }
    #endregion


    static private void AcShopEnded(GameConstants.WindowResult res)
    {

    }
    static private void AcShopFreeGachaEnded(GameConstants.WindowResult res)
    {

    }

    static private void LoginBonusEnd()
    {
        UIManager.MainUIVisible = true;
    }

    static private void ReturnHomeEnd()
    {
        UIManager.MainUIVisible = true;
    }

    /// <summary>
    /// Yes moves to the field recorded in menuIconDatas; No does nothing, leaving the icon and the
    /// stored numbers as they are.
    /// </summary>
    static private void QuestMapMoveYesNoResult(bool res)
    {
        if (res)
        {
            FieldEntranceElement ele = GlobalResources.GLOBAL_RESOURCES.fieldEntranceData.find(menuIconDatas.fieldNo, 0);
            // With no entrance record, only the field number is sent and the method returns early.
            // The icon, the PlayerPrefs flag, fieldNo and questNo are then left unchanged.
            if (ele == null)
            {
                GameCommandApi.RequestCommand(Module.gxo<string>(3495566376u), new object[] { menuIconDatas.fieldNo });
                return;
            }

            GameCommandApi.RequestCommand(Module.gxl<string>(1583885823u), new object[] { ele.field_no, ele.position_x, ele.position_y, ele.position_z, ele.angle });

            DeleteIcon(MenuIconDatas.IconKind.Quest);

            // Marks this quest for this player in PlayerPrefs through a formatted key, then zeroes
            // fieldNo and questNo to clear the pending target.
            string str = string.Format(Module.gxm<string>(4213514108u), NetManager.inst.mainPlayer.playerNo, menuIconDatas.questNo);
            PlayerPrefs.SetInt(str, 1);

            menuIconDatas.fieldNo = 0;
            menuIconDatas.questNo = 0;
        }
    }

    static private void EmotionShortcutDescClosed(bool isOK)
    {

    }

    /// <summary>
    /// ホームに戻るかどうかの選択結果
    /// </summary>
    /// <param name="res"></param>
    static private void ReturnHomeYesNoResult(bool res)
    {
        // Yes first stops any running auto guide, then starts the countdown with ReturnHomeEnd,
        // which shows the main UI when the countdown finishes on either answer.
        if (res)
        {
            // 自動移動中なら中断させる
            if (PlayerController.inst.autoGuideController.IsRunning)
            {
                PlayerController.inst.autoGuideController.StopNodeOnError(StringTable.GetStringTable(StringTable.TableData.AUTOGUIDE_PLAYERACTION_CENCELED));
            }

            if (returnHomeEndAction == null)
            {
                returnHomeEndAction = ReturnHomeEnd;
            }
            ReturnHomeCountDown(returnHomeEndAction);
        }
        else
        {
            // No restores the main UI that was hidden when the dialog opened.
            UIManager.MainUIVisible = true;
        }
    }
}
