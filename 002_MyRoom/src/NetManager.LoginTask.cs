/*
 * Runs a login or field re-entry as one coroutine, from fade-out to a playable field. It stops
 * auto-guide, can check app settings, waits for asset bundles, then loops over authentication and
 * a field-entry request. The loop retries on timeouts, server or channel moves and busy replies,
 * and exits early on notice, kick or ban replies. After a successful entry it sets up the avatar,
 * fetches character data, changes field, waits for parallel loads and builds the room controller.
 * An error message leads to an alert and logout, except for a GM login that did not fail;
 * otherwise UI, quests, portals and any field change reserved during login are set up.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Torrelix.AutoGuide;
using UnityEngine;
using UGUI;

/// <summary>
/// Net管理者クラス
/// </summary>
public partial class NetManager : MonoBehaviour
{
    /// <summary> 使用中のキャラ特別ボーナス番号 (ログイン時に取得) </summary>
    public int myUseSpecialBonusNo;

    #region Method

    /// <summary>
    /// ログイン処理
    /// 認証、フィールド入場、キャラクター情報の取得、UIの初期化を行う
    /// </summary>
    /// <returns>The task.</returns>
    IEnumerator LoginTask(bool isLogin, PlayerInfo? info, int mapNo, bool isCheckAppVersion, bool isAvaUpdate, int requestChannel, int account_room_no)
    {
        // Set by ChangeWorld when the target map is a siege field; when true,
        // ReturnOriginServerMsg is shown near the end.
        bool isChangeOrgServer = false;
        bool isLoginOk = false;
        // Set true once setup is complete, then replaced by the SiegeFortRoomCheck result; a field
        // change reserved during login waits until it is true.
        bool isReviewDisp = false;

        Torrelix.Context.AlvotoPushService.LastLogin();
        AcShopManager.ignore_ac_shop = false;

        //自動移動中ならば停止する
        AutoGuidePlayerController autoGuide = PlayerController.inst ? PlayerController.inst.autoGuideController : null;
        // Auto-guide in Hunt mode keeps running; any other running auto type is stopped with an
        // error message because the field is about to be re-entered.
        if (autoGuide != null && autoGuide.IsRunning && autoGuide.CurrentAutoType != AutoGuidePlayerController.AutoType.Hunt)
        {
            autoGuide.StopNodeOnError(StringTable.GetStringTable(StringTable.TableData.SystemUI5905));
        }

        //アプリ設定の更新チェック
        if (isCheckAppVersion)
        {
            bool isUpdated = false;
            // Gameplay stays blocked from here on; it is set back to false only near the end of a
            // completed login.
            SceneManager.invalidGamePlay = true;
            BeginAppSettingCheck();
            yield return CommonUtil.CheckTorrelixSettingTask(updated => isUpdated = updated, true);
            EndAppSettingCheck();

            // When the settings check reports an update, the coroutine waits one fade and ends
            // without logging in.
            if (isUpdated)
            {
                yield return new WaitForSeconds(fadeTime);
                yield break;
            }
        }

        // FirstLoginLog is called with BeginLogin here and with Finish near the end, bracketing
        // the login.
        yield return FirstLoginLog(Torrelix.Context.PlayerPrefsService.ApplicationConfig.FirstLaunchState.BeginLogin);
        // Cleared only by the last statement of the coroutine.
        isLoginWorking = true;

        // EndPortrait is requested, then the loop yields one frame at a time until portraitMode
        // evaluates false before login continues.
        if (GameSystem.inst.portraitMode)
        {
            GameSystem.inst.portraitMode.EndPortrait();
            do
            {
                yield return null;
            } while (GameSystem.inst.portraitMode);
        }

        // Loading priority is raised for the login and set back to Low near the end.
        Application.backgroundLoadingPriority = ThreadPriority.High;
        isLogined = false;
        isLoginProgress = true;
        // Clearing both packets means the checks near the end only react to packets stored after
        // this point: fieldChangePacket reserves a field change, pvpNotifyResponsePacket is
        // forwarded to the dungeon controller.
        fieldChangePacket = null;
        pvpNotifyResponsePacket = null;

        if (isLogin)
        {
            // Notifications are enabled unless a PlayerPrefs key made of LOGIN_NOTIFY_DISABLE plus
            // the player number exists; with no PlayerInfo they are always enabled.
            GameSystemBase.NotifyEnable = !info.HasValue || !UnityEngine.PlayerPrefs.HasKey(GameConstants.LOGIN_NOTIFY_DISABLE + info.Value.PlayerNo);
        }

        SceneManager.invalidGamePlay = true;
        UIManager.MainUIVisible = false;
        SoundManager.inst.BgmFadeOut(1.5f);

        // Start of the fade, used by the Kicked branch to measure how much of the fade has already
        // passed.
        DateTime fadeStartTime = DateTime.Now;
        UGUI.FadeView.instance.FadeOut(fadeTime);
        // Blocks until the fade-out has finished before any loading work starts.
        yield return new WaitUntil(() => UGUI.FadeView.instance.isFadeOut);

        //アセットバンドルの読み込み待ち
        DownloadAssetBundle dlAssetBundle = SceneManager.dlAssetBundle;
        // The loading window appears only when the bundle download is not yet done for login.
        if (dlAssetBundle != null && !dlAssetBundle.IsDoneForLogin)
        {
            CreateLoadingWindow(true);
            float startProgress = dlAssetBundle.CurrentProgressForLogin;
            // The bar is rescaled so it starts at 0 when waiting begins: with startProgress 0.4
            // and a threshold of 0.9 the range is 0.5, so a progress of 0.65 is shown as (0.65 -
            // 0.4) / 0.5 = 0.5.
            float progressRange = displayPriorityOverThreshold - startProgress;
            do
            {
                // Leaves the wait as soon as a download path failure is recorded, so login goes on
                // instead of waiting for completion.
                if (dlAssetBundle.PathDownloadFailed != null)
                {
                    break;
                }

                //アセットバンドルの読み込み進捗を表示
                var progress = dlAssetBundle.CurrentProgressForLogin;
                loadingComponent.SetMainProgress((progress - startProgress) / progressRange);
                yield return null;
            } while (dlAssetBundle.IsDoneForLogin == false);
        }

        // The server mapping list is refreshed only on development or semi-development servers or
        // when the platform setting forces it; an empty reply keeps the existing list.
        if (ServerInfo.currentServerInfo.semiDevelopServer
            || ServerInfo.currentServerInfo.isDevelopServer
            || TorrelixSetting.Instance.GetDataOnPlatform().ForceGetProccessMapping)
        {
            yield return ExchangePacket<GetProcessMappingResponse>(obj =>
            {
                if (obj.infoS.Length > 0)
                {
                    ServerInfo.currentServerInfo.serverMappingInfoList = ToServerMappingInfoList(obj.infoS);
                }
            }, new GetProcessMappingRequest());
        }

        // A null port means no earlier connection, so the first pass tries the whole title host
        // array; last_connect_port is updated after a successful entry.
        int? port = last_connect_port != 0 ? last_connect_port : (int?)null;
        // Retry counters: mobfieldRetryCount counts Busy replies, channelRetryCount counts
        // ChannelMove replies, authRetryCount lets an auth result of 4097 repeat once, and
        // loginTryCount counts entry timeouts.
        int mobfieldRetryCount = 0;
        int channelRetryCount = 0;
        Coroutine avatarTask = null;
        // A non-null errorMessage at the end shows an alert; together with loginFailed, or without
        // a GM login, it ends in logout.
        string errorMessage = null;
        bool isGmLogin = false;
        int authRetryCount = 0;
        int loginTryCount = 1;
        int loginPlayerNo = 0;
        bool isFieldChangeReserved = false;
        bool loginFailed = false;
        MobfieldInResponse mobfieldin = null;

        // Each pass authenticates and requests field entry; continue starts a new pass, break
        // leaves with either a Success reply or loginFailed set.
        while (true)
        {
            int authResult = 0;
            bool authIsGM = false;

            //リトライ回数を超えた
            if (loginTryCount > 3)
            {
                CloseSocket();
                GameObject retryOverWindowObj = CommonApiBase.CreateUi("RetryOverWindowPath", "RetryOverWindow");
                OKWindow retryOverWindow = retryOverWindowObj.AddComponent<OKWindow>();
                retryOverWindowObj.transform.localPosition = new Vector3(0f, 0f, -650f);
                retryOverWindow.SetText(StringTable.SystemUI2, StringTable.SystemUI1);

                // Yields each frame while the window's object is still active.
                while (retryOverWindowObj.activeSelf)
                {
                    yield return null;
                }

                DestroyImmediate(retryOverWindowObj);
                yield return LogoutStart();
                yield break;
            }

            var serverMappingInfoList = ServerInfo.currentServerInfo.serverMappingInfoList;
            // Picks up last_connect_port if the port is still unset and a port has been recorded
            // since the start.
            if (port.HasValue == false && last_connect_port != 0)
            {
                port = last_connect_port;
            }

            HostAndPort[] hosts;
            // With a known port a single host is looked up for it, passing a random title host as
            // the second argument; without one, every title host is offered.
            if (port.HasValue)
            {
                hosts = new HostAndPort[] { serverMappingInfoList.GetHost(port.Value, serverMappingInfoList.GetTitleServerHostRandom()) };
            }
            else
            {
                hosts = serverMappingInfoList.GetTitleServerHostArray(true);
            }

            yield return StartAuthInternalNoDialog((result, isGM) =>
            {
                authResult = result;
                authIsGM = isGM;
            }, hosts);

            // Any auth result other than 16 is handled as an error; a result of 3 with the GM flag
            // sets isGmLogin, which records the message but does not break, so login goes on.
            if (authResult != 16)
            {
                isGmLogin = authResult == 3 && authIsGM;

                // The first 4097 result repeats the pass with no message and without raising
                // loginTryCount; the second one sets the error.
                if (authResult == 4097)
                {
                    authRetryCount++;
                    if (authRetryCount == 1)
                    {
                        continue;
                    }
                    errorMessage = StringTable.GetStringTable(StringTable.TableData.SystemUI3783);
                }
                else if (authResult == 3)
                {
                    errorMessage = TorrelixSetting.Instance.MentenansText;
                }
                else
                {
                    errorMessage = StringTable.SystemUI3;
                }

                if (isGmLogin == false)
                {
                    loginFailed = true;
                    break;
                }
            }

            // Only a character login sends CharaChangeRequest and resets the player controller's
            // status, buffs and map state; a plain re-entry keeps them.
            if (isLogin)
            {
                if (info.HasValue)
                {
                    SendPacket(new CharaChangeRequest(info.Value.PlayerNo), true);
                    isBalloonOpen = false;
                    mainPlayer.playerNo = info.Value.PlayerNo;
                    mainPlayer.playerName = info.Value.CharaName;
                    loginPlayerNo = info.Value.PlayerNo;
                }
                else
                {
                    loginPlayerNo = 0;
                }

                isDamageAnnul = false;
                playerCtrl.InitPC();
                GameSystem.inst.statusEffectData.Clear();
                playerCtrl.InitPassibInfo();
                playerCtrl.InitBufInfo();
                playerCtrl.InitServerStatus();
                playerCtrl.InitFinalStatus();
                mapSpcState = default(MapSpecialState);
            }

            reloginState = ReloginState.Observe;
            channelLoginState = ChannelLoginState.OK;

            // A title login always asks for channel 0; otherwise the current channelNo replaces
            // the requestChannel argument.
            if (isTitleLogin)
            {
                requestChannel = 0;
            }
            else
            {
                requestChannel = channelNo;
            }

            // A siege field reached outside title login first switches world; the callback records
            // whether the server changed.
            if (isTitleLogin == false && TowerAttackController.CheckSiegeField(mapNo))
            {
                yield return ChangeWorld(changed => isChangeOrgServer = changed, mapNo);
            }

            //フィールド入場要求
            mobfieldin = null;
            // The response callback fills mobfieldin; it is cleared first so a reply from an
            // earlier pass is not mistaken for this one.
            ExchangePacket<MobfieldInResponse>(response => mobfieldin = response, new MobfieldInRequest(true, isLogin, requestChannel, loginPlayerNo, account_room_no));
            float requestTime = Time.time;

            while (mobfieldin == null)
            {
                // Polls once per frame; the limit comes from CalcLoginTimeOutWait for the current
                // try count.
                if (Time.time - requestTime > CalcLoginTimeOutWait(loginTryCount))
                {
                    break;
                }
                yield return null;
            }

            //タイムアウト
            if (mobfieldin == null)
            {
                // On timeout the socket is closed and the try count raised, so the next pass
                // authenticates again.
                CloseSocket();
                loginTryCount++;
                continue;
            }

            // ServerMove retries with the field and port from the reply; no counter is changed on
            // this path.
            if (mobfieldin.inResult == MapApiResult.ServerMove)
            {
                mapNo = mobfieldin.inFieldNumber;
                port = mobfieldin.inPort;
                continue;
            }

            // Notice fades the screen, shows the notice window and ends the coroutine once the
            // window closes, skipping the error and setup steps below.
            if (mobfieldin.inResult == MapApiResult.Notice)
            {
                DestroyLoadingWindow();
                FadeOutTask();
                yield return new WaitForSeconds(fadeTime);

                GameObject noticeWindowObj = CommonApiBase.CreateUi("NoticeWindowPath", "NoticeWindow");
                OKWindow noticeWindow = noticeWindowObj.AddComponent<OKWindow>();
                noticeWindowObj.transform.localPosition = new Vector3(0f, 0f, -10f);
                noticeWindow.SetText("NoticeTitle", "NoticeMessage");

                while (noticeWindowObj.activeSelf)
                {
                    yield return null;
                }

                DestroyImmediate(noticeWindowObj);
                yield break;
            }

            if (mobfieldin.inResult == MapApiResult.Kicked)
            {
                // If less than 0.7 s has passed since the fade started, the rest of fadeTime is
                // waited first: with fadeTime 1 and 0.3 s elapsed it waits 0.7 s before the alert
                // and relogin.
                double elapsed = (DateTime.Now - fadeStartTime).TotalSeconds;
                if (elapsed > 0 && elapsed < 0.7)
                {
                    yield return new WaitForSeconds(fadeTime - (float)elapsed);
                }

                yield return CommonApiBase.AlertBoxStart(StringTable.GetStringTable(StringTable.TableData.SystemUI3782));
                yield return ReloginStart();
                yield break;
            }

            if (mobfieldin.inResult == MapApiResult.Banned)
            {
                // errorTime is taken just before FadeIn starts, so elapsed is near zero; a value
                // below 0.7 becomes 0 in the subtraction and a full fadeTime is waited before the
                // alert and relogin.
                DateTime errorTime = DateTime.Now;
                DestroyLoadingWindowNow();
                UGUI.FadeView.instance.FadeIn(fadeTime);
                double elapsed = (DateTime.Now - errorTime).TotalSeconds;
                if (elapsed > 0 && elapsed < 0.7)
                {
                    yield return new WaitForSeconds(fadeTime - (int)elapsed);
                }

                yield return CommonApiBase.AlertBoxStart(StringTable.GetStringTable(StringTable.TableData.SystemUI5188));
                yield return ReloginStart();
                yield break;
            }

            // ChannelMove adopts the channel from the reply and retries; the fourth move in one
            // login fails with SystemUI3782.
            if (mobfieldin.inResult == MapApiResult.ChannelMove)
            {
                if (mobfieldin.in_world_channel.HasValue)
                {
                    channelNo = mobfieldin.in_world_channel.Value;
                }

                channelRetryCount++;
                if (channelRetryCount > 3)
                {
                    errorMessage = StringTable.GetStringTable(StringTable.TableData.SystemUI3782);
                    loginFailed = true;
                    break;
                }

                // A move resets the Busy counter, and a port of 0 keeps the current port.
                int movePort = mobfieldin.inPort;
                mobfieldRetryCount = 0;
                if (movePort != 0)
                {
                    port = movePort;
                }
                continue;
            }

            // Busy waits 1 s and retries up to five times; the sixth Busy reply fails with
            // SystemUI1.
            if (mobfieldin.inResult == MapApiResult.Busy)
            {
                mobfieldRetryCount++;
                if (mobfieldRetryCount <= 5)
                {
                    yield return new WaitForSeconds(1f);
                    continue;
                }

                errorMessage = StringTable.SystemUI1;
                loginFailed = true;
                break;
            }

            // Success leaves the loop, taking the channel from the reply when one is given.
            if (mobfieldin.inResult == MapApiResult.Success)
            {
                if (mobfieldin.in_world_channel.HasValue)
                {
                    channelNo = mobfieldin.in_world_channel.Value;
                }
                break;
            }

            // Any result not handled above ends the loop as a failure with a message.
            errorMessage = mobfieldin.inResult == MapApiResult.Success ? StringTable.SystemUI6 : StringTable.SystemUI7;
            loginFailed = true;
            break;
        }

        // Runs only after a Success reply: it clears my-room edit data unless the new field is a
        // my room, and resets portals and field UI so the steps below rebuild them.
        if (loginFailed == false)
        {
            if (MyRoomEdit.MyRoomEditManager.GetInstance().IsMyRoom(mobfieldin.inFieldNumber) == false)
            {
                MyRoomEdit.MyRoomEditManager.GetInstance().Clear();
            }

            if (SceneManager.portalManager != null)
            {
                SceneManager.portalManager.Reset();
            }

            NicoEventMenuManager.Delete();
            UIManager.inst.mainUI.DestroyPvpPanel();
            UIManager.inst.mainUI.DestroyEventIcon();
            UIManager.inst.mainUI.DestroyExitButton();

            // Subbag items are dumped at most once per set flag; the flag is cleared after the
            // dump.
            if (isDumpSubbag)
            {
                yield return CommonApi.AllDumpInSubbagItem();
                isDumpSubbag = false;
            }

            GameCommandApi.RequestCommand("login_page");

            CommonApi.SetupPushNotificatinos(OnPushNotificationSetup, Torrelix.Context.AlvotoPushService.firebaseDeviceToken, (short)CommonApi.LoadUserPushNotifyReceiveType());
            CommonApi.SetObjRecieveRadius(fieldPlayerManager.GetDrawDist());

            // The loading window is removed and FadeOutTask started; the wait lasts while FadeView
            // still reports isFadeOut.
            DestroyLoadingWindowNow();
            FadeOutTask();
            yield return new WaitWhile(() => UGUI.FadeView.instance.isFadeOut);

            //アバターの設定
            try
            {
                PlayerCamera.inst.enabled = true;
                m_seatNo = mobfieldin.inSeatNumber;
                playerCtrl.seatId = m_seatNo;

                var graphicsQuality = SceneManager.inst.GQAccess_Current;
                // Avatar source in order: PlayerInfo with default skills from the equipped
                // weapons, a fixed avatar type, an explicit update request, or a pending temporary
                // avatar; with none of these no avatar task is started.
                if (info.HasValue)
                {
                    var qualityType = playerCtrl.GetGraphicsQualityByOptionSetting(graphicsQuality);
                    // The coroutine is kept in avatarTask and awaited later, before the other load
                    // tasks.
                    avatarTask = StartCoroutine(AvatarUtil.SetAvatarTask(playerCtrl, info.Value, qualityType));

                    int weaponCategory = ItemUtil.GetWeaponCategory(info.Value.EquipWeapon1);
                    int dualType = ItemUtil.GetDualType(info.Value.EquipWeapon1, info.Value.EquipWeapon2);
                    int leftWeaponCategory = ItemUtil.GetLeftWeaponCategory(info.Value.EquipWeapon2);
                    playerCtrl.SetDefaultSkill(weaponCategory, dualType, leftWeaponCategory);
                }
                else if (playerCtrl.fixedAvatarType != 0)
                {
                    avatarTask = StartCoroutine(AvatarUtil.SetVariousTask(playerCtrl, 1, 0));
                }
                else if (isAvaUpdate)
                {
                    avatarTask = AvatarUpdate(playerCtrl);
                }
                else if (playerCtrl.GetAvatar != null && playerCtrl.tempAvatarDisplay != null)
                {
                    // The temporary display is applied and cleared so it is used only once.
                    playerCtrl.GetAvatar.set(playerCtrl.tempAvatarDisplay);
                    playerCtrl.tempAvatarDisplay = null;
                    avatarTask = AvatarUpdate(playerCtrl);
                }

                playerCtrl.UpdateGraphicsQualityByOptionSetting(graphicsQuality);
                playerCtrl.RemoveAllMasterAnimClip();
                SendPacket(new SkillAdjustStatusRequest(), true);
            }
            catch (Exception)
            {
                errorMessage = StringTable.SystemUI7;
                loginFailed = true;
            }
        }

        FieldElement fldEle = null;
        ChrInfoResponsePacket playerInfo = null;
        PvpRoomDetailInfo? roomDetailInfo = null;

        // Character data is fetched only after a successful entry and avatar setup.
        if (loginFailed == false)
        {
            yield return ExchangePacket<ChrStatResponsePacket>(playerCtrl.playerStatus.SetStatus, new ChrStatRequestPacket());

            // The reply fills playerInfo, whose values then replace the main player's number,
            // name, alliance, guild and team.
            yield return ExchangePacketWithTrap<ChrInfoResponsePacket>(response => playerInfo = response, new ChrInfoRequestPacket(mobfieldin.inSeatNumber), packet => packet != null);

            mainPlayer.playerNo = playerInfo.inPlayerNo;
            mainPlayer.playerName = playerInfo.inCharaName;
            mainPlayer.alliNo = playerInfo.alli_no;
            // A missing guild number is stored as 0; a missing team type keeps the previous value.
            mainPlayer.guildNo = playerInfo.guild_no.HasValue? playerInfo.guild_no.Value : 0;
            if (playerInfo.teamType.HasValue)
            {
                mainPlayer.teamType = playerInfo.teamType.Value;
            }
            mainPlayer.FieldPlayerCtrl.EventstaffType = playerInfo.eventstaff_type;
            playerCtrl.guildName = playerInfo.guild_name;

            if (info.HasValue)
            {
                playerCtrl.playerStatus.charaNo = info.Value.PlayerNo;
            }

            // fldEle is the field entered; its rule decides both the room detail request and WvW
            // setup.
            fldEle = GlobalResources.GLOBAL_RESOURCES.fieldData.find(mobfieldin.inFieldNumber);
            asyncProcessOrderQueue.Enqueue(SceneManager.fieldObjectManager.ResetFieldObjects(channelFieldNo));
            // Remembering the port makes the next login's first pass target the same server.
            last_connect_port = hostAndPort.port;

            // Room details are requested for every rule except WvW; for WvW roomDetailInfo stays
            // null, so no room controller is built.
            if (fldEle.field_rule != FieldVsRule.WvW)
            {
                yield return CommonApi.PvpGetRoomDetailStart(detail => roomDetailInfo = detail);
            }

            // ChangeField gets the entry reply and room details before the load tasks below start.
            yield return ChangeField("LoginTask", mobfieldin, roomDetailInfo);

            //読み込み完了を待つタスク
            var waitCoroutines = new List<Coroutine>();
            // These coroutines are started together so they run in parallel; they are awaited one
            // by one after the avatar task.
            waitCoroutines.Add(StartCoroutine(SettingShortCut(playerInfo.inPlayerNo)));
            // The character's shortcut bar and skill boost, which the bar is told of.
            waitCoroutines.Add(StartCoroutine(LoadShortCutAndSkillBoost(playerInfo.inPlayerNo)));

            // Blacklisted seats are cleared on every login, while the list itself is fetched only
            // once.
            BlackListManager.BlackListSeatNos.Clear();
            if (BlackListManager.IsAlreadyGet == false)
            {
                waitCoroutines.Add(StartCoroutine(BlackListManager.GetBlackListInfo()));
            }

            if (OverheadPanel.OverheadIconCtrl.isPvPDataLoaded == false)
            {
                waitCoroutines.Add(StartCoroutine(OverheadPanel.OverheadIconCtrl.UpdatePvPData()));
            }

            if (OverheadPanel.OverheadIconCtrl.isSiegeFortInfoLoaded == false)
            {
                waitCoroutines.Add(OverheadPanel.OverheadIconCtrl.UpdateSiegeFortInfo());
            }

            // If the voice list was fetched before, its release is awaited; otherwise a resource
            // pack download starts and is not awaited.
            VoiceSoundManager.AllUnLoad();
            mainPlayer.FieldPlayerCtrl.VoiceID = VoiceSoundManager.GetInstance().VoiceIdSetting(mainPlayer);
            if (VoiceSoundManager.GetInstance().isAlreadyGet)
            {
                waitCoroutines.Add(VoiceSoundManager.GetInstance().SettingReleaseVoiceList());
            }
            else
            {
                StartCoroutine(VoiceSoundManager.DownloadResourcePackCoroutine(mainPlayer.FieldPlayerCtrl.VoiceID));
            }

            // Waiting on the avatar first, then each load task, guarantees everything has finished
            // before room controllers are built.
            if (avatarTask != null)
            {
                yield return avatarTask;
            }

            for (int i = 0; i < waitCoroutines.Count; i++)
            {
                yield return waitCoroutines[i];
            }

            // The room's panels are hidden before the room's controller, made next, shows them.
            UIManager.pvpPanelActive = false;

            //ルーム毎のコントローラー生成
            if (roomDetailInfo.HasValue)
            {
                // Pvp, Sport and League share PvController; Defense and TotalPointRanking are
                // created without waiting; other modes create no controller.
                switch (roomDetailInfo.Value.roomMode)
                {
                    case PvpRoomMode.Pvp:
                        yield return PvController.CreatePvController(roomDetailInfo.Value);
                        break;
                    case PvpRoomMode.EvolutionDungeon:
                        yield return EvolutionDungeonController.Create(roomDetailInfo.Value);
                        break;
                    case PvpRoomMode.MapQuest:
                        yield return QuestMapController.Create(roomDetailInfo.Value);
                        break;
                    case PvpRoomMode.Officialpvp:
                        yield return OfficialPvController.Create(roomDetailInfo.Value);
                        break;
                    case PvpRoomMode.WorldBossQuest:
                        yield return QuestWorldBossMapController.Create(roomDetailInfo.Value);
                        break;
                    case PvpRoomMode.Challenge:
                        yield return CDgnController.Create(roomDetailInfo.Value);
                        break;
                    case PvpRoomMode.TechnicalBattle:
                        yield return TechBattleRoomController.Create(roomDetailInfo.Value);
                        break;
                    case PvpRoomMode.UserRaid:
                        yield return UserRaidMapController.Create(roomDetailInfo.Value);
                        break;
                    case PvpRoomMode.Sport:
                        yield return PvController.CreatePvController(roomDetailInfo.Value);
                        break;
                    case PvpRoomMode.League:
                        yield return PvController.CreatePvController(roomDetailInfo.Value);
                        break;
                    case PvpRoomMode.Defense:
                        DefenseController.Create(roomDetailInfo.Value);
                        break;
                    case PvpRoomMode.TotalPointRanking:
                        TotalPointRankingController.Create(roomDetailInfo.Value);
                        break;
                }
            }

            // An existing guild farm controller is kept and re-entered only when the room uid
            // matches; otherwise its object is destroyed.
            if (GuildRoomFarmController.instance != null)
            {
                if (roomDetailInfo.HasValue && roomDetailInfo.Value.room_uid == GuildRoomFarmController.instance.room_uid)
                {
                    StartCoroutine(GuildRoomFarmController.instance.MapInTask());
                }
                else
                {
                    Destroy(GuildRoomFarmController.instance.gameObject);
                }
            }

            // Creating an event controller switches the shortcut bar to page 0.
            if (mobfieldin.ExistAsfGuildBattle)
            {
                AsfGuildBattle.EventController.Create();
                ShortCutManager.m_inst.ShortCutChange(0);
            }

            // WE2期イベント
            if (mobfieldin.ExistEvent201509)
            {
                Event201509.EventController.Create();
                ShortCutManager.m_inst.ShortCutChange(0);
                ShortCutManager.m_inst.SetNormalMode();
            }

            if (fldEle.field_rule == FieldVsRule.WvW)
            {
                yield return SettingWvW();
            }

            //退出ボタンの表示
            bool isNonRuleMap = fldEle.is_non_rule_map;
            bool needExitButton = false;
            if (isNonRuleMap)
            {
                needExitButton = true;
            }
            else if (fldEle.is_random_dungeon || fldEle.field_no >= instanceDungeonNo)
            {
                needExitButton = true;
            }

            if (needExitButton)
            {
                if (UIManager.existExitButton == false)
                {
                    UIManager.CreateExitButton();
                }
            }
            else
            {
                UIManager.DestroyExitButton();
            }

            // A siege field without a tower attack controller gets one; any existing controller
            // then starts invincibility.
            if (TowerAttackController.CheckSiegeField(fldEle.field_no) && TowerAttackController.m_inst == null)
            {
                yield return TowerAttackController.Create(controller => { });
            }

            playerCtrl.LifeBarUpdate(true, true);

            if (TowerAttackController.m_inst != null)
            {
                TowerAttackController.m_inst.StartInvincible();
            }
        }

        //エラー表示
        if (errorMessage != null)
        {
            // Fades in and shows the alert; a GM login that did not fail continues after the
            // alert, every other case logs out.
            NetManager.inst.DestroyLoadingWindowNow();
            UGUI.FadeView.instance.FadeIn(fadeTime);
            yield return new WaitForSeconds(fadeTime);

            yield return CommonApiBase.AlertBoxStart(errorMessage);

            if (isGmLogin == false || loginFailed)
            {
                yield return LogoutStart();
                yield break;
            }
        }

        // From here on the entry reply is used further, for team menus, portals and home settings.
        if (mobfieldin.ExistNicoTeam)
        {
            yield return NicoEventMenuManager.CreateNicoEventMenu();
        }

        if (GuideArrow.inst != null)
        {
            GuideArrow.inst.DestroyObject();
        }

        if (isChangeOrgServer)
        {
            yield return ChannelSelectWindow.ReturnOriginServerMsg();
        }

        // The review prompt is checked only when no notice sale is running; a field change
        // received meanwhile reserves that change instead of showing the review.
        SceneManager.noticeSaleExec.CheckNoticeSale(fldEle);
        GameSystem.inst.loginBonusReceive.StartLoginBonusRequest(isTitleLogin);

        if (SceneManager.noticeSaleExec.isExecNow == false)
        {
            isReviewDisp = false;
            yield return ReviewReminder.CheckReviewTask(disp => isReviewDisp = disp, channelFieldNo);

            if (fieldChangePacket != null)
            {
                isFieldChangeReserved = true;
            }
            else if (isReviewDisp)
            {
                UIManager.MainUIVisible = false;
                yield return new WaitForSeconds(1.7f);
                yield return ReviewReminder.ShowReviewPage();
                UIManager.MainUIVisible = true;
            }
        }

        // isLoginProgress is cleared before the remaining setup, while isLoginWorking stays set.
        isLoginProgress = false;

        //実績の同期
        if (GooglePlayGameServicesUtil.IsSignedInGooglePlus() && GooglePlayGameServicesUtil.IsinitializedSyncGoogleAchievements())
        {
            // The callback fills syncResult; the loop polls it with the field-entry timeout, and
            // the result is not used afterward.
            bool? syncResult = null;
            GooglePlayGameServicesUtil.SyncGoogleAchievement(result => syncResult = result);
            float syncStartTime = Time.time;
            while (syncResult.HasValue == false)
            {
                if (Time.time - syncStartTime > CalcLoginTimeOutWait(loginTryCount))
                {
                    break;
                }
                yield return null;
            }
        }

        // Blocks until any notice sale has finished.
        yield return new WaitWhile(() => SceneManager.noticeSaleExec.isExecNow);

        PortraitChat.PortraitMode.CheckCreatePortraitIcon(fldEle);

        FieldElement currentField = SceneManager.currentField;
        // The map name plate is shown with a 1.7 s delay, except in my rooms and fields without a
        // display name.
        if (currentField.field_type != FieldType.MyRoom && string.IsNullOrEmpty(currentField.field_jname) == false)
        {
            SceneManager.inst.ReserveMapNamePlateShow(currentField.field_jname, 1.7f);
        }

        UnityEngine.Application.backgroundLoadingPriority = ThreadPriority.Low;
        if (HelpBookManager.m_inst != null)
        {
            HelpBookManager.m_inst.HelpUpdateMessage(1);
        }

        // Course effects are applied only for charged-course accounts on platforms not ignoring
        // the shop.
        if (TorrelixSetting.Instance.GetDataOnPlatform().IgnoreACShop == false && AccountInfo.inst.is_charged_course)
        {
            CommonApi.ShopCourseAffectStart(OnShopCourseAffect);
        }

        GameSystem.inst.questManager.BeginFullUpdate();
        SceneManager.questProgressManager.LoadQuestID(mainPlayer.playerNo);
        isGuildRoomOpen = false;
        CommonApi.GuildRoomOpenCheck();

        if (GuildManager.m_inst != null)
        {
            GuildManager.m_inst.GetGuildPermmision();
            GuildManager.m_inst.GuildApplyCheck();
        }

        //マップの変更時に1度のみパーティーの初期化をおこなう
        if (PartyManager.inst != null)
        {
            PartyManager.inst.PartyReset();
            PartyManager.inst.GetPartyInfoExec();
        }

        CommonUtilBase.StartCoroutine(EmotionMenuExec.EmotionReleaseCheckTask());
        UIManager.inst.mainUI.UpdateSetting(GameSystem.inst.mainUISetting);
        UIManager.inst.mainUI.CheckMenuButtonEnable();
        CheckFreeGachaRemaining();

        //レヴェルアップ通知
        MenuIconExec.AddIcon(MenuIconDatas.IconKind.LevelUp);

        // The bonus number is stored when the reply arrives, not before the next line runs.
        CommonApi.CharSpecialBonusInfoStart(x => myUseSpecialBonusNo = x.myUseSpecialBonusNo);

        SceneManager.questProgressManager.ReservationQuestProgressCheck(1.5f);

        // The home-return dialog opens only if no SubbagDump_ key exists for this player; a
        // disabled home return removes the icon.
        if (mobfieldin.isEnableHomeReturnIcon)
        {
            if (UnityEngine.PlayerPrefs.HasKey("SubbagDump_" + mainPlayer.playerNo.ToString()) == false)
            {
                StartReturnHomePointDialog();
            }
        }
        else
        {
            MenuIconExec.DeleteIcon(MenuIconDatas.IconKind.HomeReturn);
        }

        // The quest icon is removed once the current quest number was confirmed for this player.
        if (MenuIconExec.IsExistsIcon(MenuIconDatas.IconKind.Quest)
            && UnityEngine.PlayerPrefs.HasKey("QuestConfirm_" + mainPlayer.playerNo + "_" + GameSystem.inst.menuIconDatas.questNo))
        {
            MenuIconExec.DeleteIcon(MenuIconDatas.IconKind.Quest);
        }

        if (PluginUtil.IsAirplaneModeOn())
        {
            UGUI.InformTextWindow.ShowText(StringTable.GetStringTable(StringTable.TableData.SystemUI5085), false, Color.yellow);
        }

        if (UGUI.PagedMessageWindow.IsCreated())
        {
            UGUI.PagedMessageWindow.DestroyWindow();
        }

        if (PvStartTimer.inst != null)
        {
            PvStartTimer.inst.Destroy();
        }

        // The tutorial movie icon is set up everywhere except the tutorial map while a tutorial
        // manager exists.
        if (channelFieldNo != tutorialMapNo || TutorialManager.inst == null)
        {
            SettingTutorialMovieIcon();
        }

        //ホームの設定
        ConstElement homeFieldConst = GlobalResources.GLOBAL_RESOURCES.constData.Find("home_field_no");
        // The first value of home_field_no is parsed with int.Parse, which throws if it is not
        // numeric.
        if (homeFieldConst != null && int.Parse(homeFieldConst.value[0]) == mobfieldin.inFieldNumber)
        {
            LoadHomeFieldNo(() => { });
        }

        var myRoomEditManager = MyRoomEdit.MyRoomEditManager.GetInstance();
        // Shortcuts switch to normal mode in one's own room when not in layout mode, and in
        // challenge dungeons; the page is then always set to 0.
        if (myRoomEditManager.IsMyRoom(mobfieldin.inFieldNumber) && myRoomEditManager.is_layout_room == false)
        {
            ShortCutManager.m_inst.SetNormalMode();
        }

        if (CDgnController.m_inst != null)
        {
            ShortCutManager.m_inst.SetNormalMode();
        }

        ShortCutManager.m_inst.ShortCutChange(0);

        // Fields with adjusted status grant a damage-immune period of GetInvincibleTime.
        if (GlobalResources.GLOBAL_RESOURCES.fieldStatusData.IsAdjustStatusField(channelFieldNo))
        {
            SpecifiedSecondDamageAnnul(GetInvincibleTime());
        }

        // A character with HP 0 or less is killed; a living one gets its standby animation and
        // sends its current position to the server.
        if (playerCtrl.playerStatus.hp <= 0)
        {
            playerCtrl.Kill(true);
        }
        else if (PlayerController.inst.isDead == false)
        {
            playerCtrl.SetStandbyAnimation();
            SendMove(PlayerController.inst.transform.position, PlayerController.inst.transform.rotation.eulerAngles);
        }

        RewardBoxIcon.IconDelete();
        SceneManager.wvwForceObjectManager.Clear();
        // The WvW icons and the field's force objects (on other servers the WvW icons go).
        yield return instanceInFieldReset();

        // Loading progress is reset and the window removed before gameplay is unblocked.
        NetManager.inst.InitProgressIndex();
        DestroyLoadingWindowNow();

        SceneManager.invalidGamePlay = false;
        UIManager.chatActive = true;

        if (ConnectingDialogBase.Inst != null)
        {
            ConnectingDialogBase.Inst.Destroy();
        }

        isLogined = true;
        isLoginOk = true;

        // reloginState was set to Observe on each pass; any non-zero value now waits for input.
        if (reloginState != 0)
        {
            reloginState = ReloginState.WaitInput;
        }

        CheckPvReserve();

        // isLoginOk now holds the siege room check result, which the reserved field change waits
        // on.
        yield return SiegeFortRoomCheck(result => isLoginOk = result);

        // If no job NPC jump is pending, a jump check starts; otherwise the after-jump step runs.
        if (JobNPCJampManager.IsJump == false)
        {
            StartCoroutine(JobNPCJampManager.CheckJumpNPC(channelFieldNo, playerCtrl.playerStatus));
        }
        else
        {
            StartCoroutine(JobNPCJampManager.JumpAfter());
        }

        //ポータルの設定
        if (currentField.field_type == FieldType.ChallengeDungeon)
        {
            foreach (var portal in mobfieldin.portalInfoS)
            {
                portalManager.AddNewChallengePortal(portal.field_no, 0, portal.pos);
            }
        }
        else
        {
            foreach (var portal in mobfieldin.portalInfoS)
            {
                portalManager.AddNewPortal(portal.portal_id, portal.field_no, 0, portal.pos, portal.player_pos);
            }
        }

        // Portals queued for deletion are removed after the new ones are added, and the queue is
        // emptied.
        foreach (int portalId in deletePortalId)
        {
            portalManager.RemoveFromPortalId(portalId);
        }
        deletePortalId.Clear();

        // Recent chat is fetched only when a history number was recorded; the reply is discarded
        // by the empty callback.
        if (lastChatHistoryNo != 0)
        {
            yield return CommonApi.GetRecentChatLog(obj => { }, lastChatHistoryNo);
        }

        // Re-read because the scene's bundle loader may have changed during login; without one, no
        // first-login load is assumed.
        dlAssetBundle = SceneManager.dlAssetBundle;
        bool isFirstLoginLoad = false;
        if (dlAssetBundle != null)
        {
            isFirstLoginLoad = dlAssetBundle.IsFirstLoginLoad;
        }

        if (isFirstLoginLoad)
        {
            // A first-login load adds the first-login message and starts background effect
            // loading.
            SceneManager.npcManager.CreateFirstLoginMessage();
            EffectManager.BackgroundLoadAfterLoadEffectStart(OnBackgroundLoadAfterLoadEffect, null);
        }

        if (PickupEventListExec.Instance == false && PickupEventListExec.IsCreateField())
        {
            PickupEventListExec.Create();
        }

        yield return FirstLoginLog(Torrelix.Context.PlayerPrefsService.ApplicationConfig.FirstLaunchState.Finish);

        //継続中のPVPチェック
        if (pvpNotifyResponsePacket != null)
        {
            if (GameSystem.inst.dungeonController)
            {
                GameSystem.inst.dungeonController.ResponseNotify(pvpNotifyResponsePacket.type);
            }
            pvpNotifyResponsePacket = null;
        }

        if (TutorialFlowManager.IsGeneratable(channelFieldNo))
        {
            TutorialFlowManager.Create();
        }

        instRoomAuthorityPlayerNo = 0;

        //ログイン中に予約されたフィールド移動
        if (isFieldChangeReserved && fieldChangePacket != null)
        {
            yield return new WaitWhile(() => isLoginOk == false);
            NetManager.inst.InitProgressIndex();
            NetManager.inst.DestroyLoadingWindowNow();
            StartChangeField(fieldChangePacket);
        }

        // Reached only by a login that ran through to the end.
        isLoginWorking = false;
    }

    #endregion

    /// <summary> 通知の登録は応答に本文がないので、受け取るだけ </summary>
    private void OnPushNotificationSetup(PushNotificationSetupResponsePacket response)
    {
    }

    /// <summary> コース効果の反映に失敗したときはログに残す </summary>
    private void OnShopCourseAffect(ServerApiResult result)
    {
        // Passed to CommonApi.ShopCourseAffectStart for charged-course accounts; an OK result does
        // nothing.
        if (result != ServerApiResult.GAMEAPIRESULT_OK)
        {
            Debug.LogWarning("ShopCourseAffect: " + result);
        }
    }

    /// <summary> エフェクト1件の読み込みごとに呼ばれ、null でない値は失敗を表す </summary>
    private void OnBackgroundLoadAfterLoadEffect(string result)
    {
        // Passed to EffectManager.BackgroundLoadAfterLoadEffectStart only when the login was a
        // first-login load.
        if (result != null)
        {
            Debug.LogWarning("AfterLoadEffect: " + result);
        }
    }
}
