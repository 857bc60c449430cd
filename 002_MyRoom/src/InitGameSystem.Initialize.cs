/*
 * Initialize is a coroutine that runs the game's whole startup in one fixed order. It downloads
 * the two setting XMLs until both succeed, may stop the app on an emergency or maintenance notice,
 * then logs in, checks versions and loads system data, language, asset bundles, sprites, effects
 * and avatar models. Finally it authenticates with the game server, reads the character list and
 * sets IsDoneInit. Most steps are yielded so the next starts only after the previous ends; the
 * sprite-atlas and loading-image coroutines run alongside, and only the sprite task is awaited
 * later. Progress is reported between steps through SubtaskCountUp and updateProgress.
 */
using UnityEngine;
using System;
using System.Collections;

using Torrelix;

public partial class InitGameSystem : MonoBehaviour
{
    //=== Method =====================================================================
    //! 初期化処理
    private IEnumerator Initialize()
    {
        yield return Torrelix.Services.firebaseDynamicLinkService.Initialize();

        // Keeping this GameObject across scene loads also keeps this coroutine running when scenes
        // change.
        DontDestroyOnLoad(this.gameObject);
        // High priority lasts only for the loading phase; it is set back to Low once the main
        // loading is done.
        MainThreadDispatcher.priority = ThreadPriority.High;

        // The receiver is kept because its GameObject later gets PermissionControl and
        // CheckNavigationBar.
        var pluginReceiver = PluginReceiver.Create();

        GameLogoScene.Instance.LoadingWindow.SetNetIndicatorView(true);

        // 設定ファイルのダウンロード(失敗時は再試行)
        while (true)
        {
            // Reset on every retry so a failure from the previous attempt does not carry over.
            bool isSuccess = false;
            string wwwError = null;
            string xmlLoadErr = null;

            yield return CommonUtil.DownloadTorrelixSettingXml(
                (bool success, string error, string loadErr) =>
                {
                    isSuccess = success;
                    wwwError = error;
                    xmlLoadErr = loadErr;
                }, this);

            yield return CommonUtil.DownloadPlannerSettingXml(
                (bool success, string error, string loadErr) =>
                {
                    // Combining with AND makes the loop exit only when both downloads succeed. The
                    // planner's errors replace the first file's only when the planner download
                    // failed, so if both fail the planner's errors are the ones shown.
                    isSuccess = isSuccess && success;
                    if (!success)
                    {
                        wwwError = error;
                        xmlLoadErr = loadErr;
                    }
                }, this);

            if (isSuccess)
            {
                break;
            }

            // wwwError takes priority: a non-empty wwwError gives code "30", otherwise a non-empty
            // xmlLoadErr gives "60". If both are empty, code and text stay empty. After the
            // dialog, the loop downloads both files again.
            string errorCode = string.Empty;
            string errorText = string.Empty;
            if (!string.IsNullOrEmpty(wwwError))
            {
                errorCode = "30";
                errorText = wwwError;
            }
            else if (!string.IsNullOrEmpty(xmlLoadErr))
            {
                errorCode = "60";
                errorText = xmlLoadErr;
            }

            yield return this.ShowOfficialSiteDialog(StringTable.SystemUI12, errorCode, errorText, true);
        }

        GameLogoScene.Instance.LoadingWindow.SetNetIndicatorView(false);

        this.SubtaskCountUp();
        this.updateProgress();

        // 非常時表示チェック
        if (TorrelixSetting.Instance.EmergencyExist)
        {
            // The app quits after the notice, and yield break keeps every later step, including
            // IsDoneInit, from running.
            yield return this.ShowDialog(TorrelixSetting.Instance.EmergencyText);
            Application.Quit();
            yield break;
        }

        // 不要になったPlayerPrefsのキーを削除
        var delKeys = TorrelixSetting.Instance.PlayerPrefsDelKey;
        // A null key list is skipped, and HasKey keeps keys that are already absent from being
        // deleted.
        if (delKeys != null)
        {
            foreach (var key in delKeys)
            {
                if (PlayerPrefs.HasKey(key))
                {
                    PlayerPrefs.DeleteKey(key);
                }
            }
        }

        if (Application.platform == RuntimePlatform.Android)
        {
            GooglePlayGameServicesUtil.CreateGooglePlayGameServices();
        }

        // The asset-bundle downloader lives on its own GameObject, also kept across scene loads,
        // and is reached through SceneManager.dlAssetBundle.
        GameObject downloadObject = new GameObject();
        SceneManager.dlAssetBundle = downloadObject.AddComponent<DownloadAssetBundle>();
        DontDestroyOnLoad(downloadObject);

        // フリーメモリ容量計測、ログとして強制送信
        CommonApi.SendClientLog(string.Format("FreeMemAtStart:{0},UsedMemAtStart:{1}"
              , InitGameSystem.freeMemAtAppStart, InitGameSystem.usedMemAtAppStart));

        this.SubtaskCountUp();
        this.updateProgress();

        yield return CommonApi.KpiCallTaskNoAuth(KpiEventRequest.KpiType.GameSetup);

        this.SubtaskCountUp();
        this.updateProgress();

        yield return CommonApi.UpdateServerMappingTask();

        this.SubtaskCountUp();

        // 継承要求
        if (!Torrelix.Core.Environment.isInheriting)
        {
            // The three states matter here: null means no answer, while true and false come from
            // the server's response.
            bool? isExistGarnorexId = null;
            yield return Torrelix.ServerAPI.UniqIdExists(
                (UniqIdExistsResponse response) => { if (response != null) { isExistGarnorexId = response.isExist; } },
                Torrelix.Context.AlvotoAuthService.garnorexID);

            // A null here means no answer came (the one-off request calls back with null when it
            // cannot connect or times out); the locally stored inheritance flag is used instead.
            if (!isExistGarnorexId.HasValue)
            {
                isExistGarnorexId = Torrelix.Context.PlayerPrefsService.ApplicationConfig.isInherited;
            }

            // When the ID is not known to exist, inheritance runs and the local flag is set true.
            // After that, a startup with no server answer falls back to true and skips this step.
            if (!isExistGarnorexId.Value)
            {
                bool isInherit = false;
                yield return InheritingManager.Execute(save => isInherit = save);
                Torrelix.Context.PlayerPrefsService.ApplicationConfig.isInherited = true;
            }
        }

        // The server group is recorded before login, from the current server info.
        NetManager.originServerGroupNo = ServerInfo.currentServerInfo.serverGroupNo;

        // ログイン要求
        yield return Torrelix.Context.AlvotoAuthService.Login(
            (com.garnorex.auth.AuthResultCode code, bool change) =>
            {
                // The IDs are copied only on a successful code; on failure AccountInfo keeps
                // whatever values it already held.
                if (Torrelix.Context.AlvotoAuthService.isSuccess(code))
                {
                    AccountInfo.inst.unique_id = AccountInfo.default_garnorex_id = Torrelix.Context.AlvotoAuthService.garnorexID;
                    AccountInfo.inst.token = AccountInfo.default_garnorex_token = Torrelix.Context.AlvotoAuthService.garnorexToken;
                }
            },
            TorrelixSetting.Instance.MarketUrl,
            TorrelixSetting.Instance.ContactusUrl);

        //スマートビート
        if (!TorrelixSetting.Instance.IgnoreSmartBeat)
        {
            // default_garnorex_id changes only on a successful login, so after a failure the
            // previous value is sent.
            SmartBeat.SmartBeat.setUserId(AccountInfo.default_garnorex_id);
        }

        this.SubtaskCountUp();

        yield return VersionCheck(this);

        this.SubtaskCountUp();

        yield return this.LoadSystemData();

        this.SubtaskCountUp();
        this.updateProgress();

        // SDKを起動する
        Torrelix.Services.appsFlyerService.Start();

        // One parameter set is built here and shared by the maintenance, review, browser and
        // display-name checks.
        var parameters = WWWUtil.GetWebAPIRequestParamBase();

        // The start's web checks below run for a public player (not on a development server).
        this.isPubPlayer = CommonUtilBase.IsPubPlayer;

        // メンテナンス状態チェック
        bool isGameMaintenance = false;
        yield return this.CheckMaintenanceState(isMaintenance => isGameMaintenance = isMaintenance, parameters);

        // The game is treated as under maintenance if either the server check or MentenansExist in
        // the setting says so; the app then quits the same way as for an emergency.
        isGameMaintenance = isGameMaintenance | TorrelixSetting.Instance.MentenansExist;
        if (isGameMaintenance)
        {
            yield return this.ShowDialog(TorrelixSetting.Instance.MentenansText);
            Application.Quit();
            yield break;
        }

        this.updateProgress();

        yield return SceneManager.serverTimeManager.UpdateSeverTimeChace();

        this.SubtaskCountUp();

        var sprite_corrector = UnityEngine.Object.FindObjectOfType<AtlasResourcesLoader>();
        // Sprite-atlas loading runs as its own coroutine alongside the next steps, updating
        // progress on each loaded path. It is awaited only after asset-bundle initialization.
        var sprite_correct_task = this.StartCoroutine(sprite_corrector.LoadSpriteAtlasTask( load_path =>
                {
                    this.updateProgress();
                } ));

        yield return this.DownloadSystemDatRevisionInfo();

        this.SubtaskCountUp();

        // The loading image is started but never awaited.
        this.StartCoroutine(GameLogoScene.Instance.LoadingImageLoadTask());

        this.SubtaskCountUp();
        this.updateProgress();

        // The language has to be loaded first, because the fixed chat defaults and the weapon-type
        // names reloaded below take their wording from it.
        yield return this.LoadMultiLanguage();
        // The fixed chat lines' defaults are the language's wording, which the game system woke without.
        GameSystem.inst.fixedChatMessageList.LoadAllSettings();
        // The weapon types' names are the language's wording too, which the master tables were read without.
        GlobalResourceLoader.LoadWeaponTypeData(null);

        this.SubtaskCountUp();

        // AssetBundle初期化
        GameLogoScene.Instance.LoadingWindow.SetSubProgressView(true);
        // The sub-progress view is shown only while the asset-bundle manager initializes.
        yield return CommonApi.InitAssetBundleManagerStart(
            apiResult =>
            {
                SmartBeat.SmartBeat.setPlayTimeAtAppStart(apiResult);
                SmartBeat.SmartBeat.setStopStepAtAppStart(apiResult);
            }, ServerInfo.currentServerInfo.ResourceServerUrl);
        GameLogoScene.Instance.LoadingWindow.SetSubProgressView(false);

        yield return sprite_correct_task;

        this.SubtaskCountUp();
        this.updateProgress();

        yield return GlobalResourceLoader.LoadSysmotions(
                new string[]{ "SE/titlebgm2"},
                 (float progress) => { this.updateProgress(); }
                 , true
                 );

        // A non-null failure path shows a dialog with code "34" and the failed path as its text.
        if (GlobalResourceLoader.pathDownloadFailure != null)
        {
            yield return this.ShowOfficialSiteDialog(StringTable.SystemUI12, "34", GlobalResourceLoader.pathDownloadFailure, false);
        }

        this.SubtaskCountUp();
        this.updateProgress();

        // The party, guild, friend, help-book and achievement managers share one GameObject named
        // "Managers".
        GameObject obj = new GameObject("Managers", typeof(PartyManager));
        obj.AddComponent<GuildManager>();
        obj.AddComponent<FriendManager>();
        obj.AddComponent<HelpBookManager>();
        obj.AddComponent<AchievementManager>();

        // NetManager is added to this object, and its inst is used from StartAuth onward.
        this.gameObject.AddComponent<NetManager>();
        // The host and port are computed here and used later for the TitleSetup KPI post.
        var serverHostAndPort = ServerInfo.currentServerInfo.CreateHostAndPort();

        pluginReceiver.gameObject.AddComponent<PermissionControl>();

        // OSの空き容量チェック
        this.CheckFreeMemorySpace();

        yield return this.wait_for_init_scene();

        // err_text is read after wait_for_init_scene returns; a non-empty value shows code "40".
        if (!string.IsNullOrEmpty(this.err_text))
        {
            yield return this.ShowOfficialSiteDialog(StringTable.SystemUI1, "40", this.err_text, false);
        }

        this.SubtaskCountUp();
        this.updateProgress();

        yield return EffectManager.LoadSystemEffectStart(ret_url => SmartBeatParameterSetting.SystemEffectDownloadWebUrl.Value = ret_url);

        // The avatars' base models (LOD and the unequipped male and female bodies) that every
        // avatar is built from.
        yield return avatargen.PrepareLODObjectTask();

        this.SubtaskCountUp();
        this.updateProgress();

        yield return this.wait_for_init_playerctrl();

        // After the player controller wait, a non-null err_text shows code "36".
        if (this.err_text != null)
        {
            yield return this.ShowOfficialSiteDialog(StringTable.SystemUI12, "36", this.err_text, false);
        }

        this.SubtaskCountUp();
        this.updateProgress();

        // StartAuth and EndAuth bracket the review, browser, display-name, bonus, course and
        // character-list requests below.
        yield return NetManager.inst.StartAuth();

        if (PlayerController.inst != null)
        {
            PlayerController.inst.Init();
        }

        this.updateProgress();

        yield return this.CheckReviewInfo(parameters);

        this.updateProgress();

        yield return this.CheckOpenBrowser(parameters);

        this.updateProgress();

        // 表示名の登録状況をチェック
        yield return this.CheckDispTitle(parameters);

        var uniqueId = Torrelix.Context.AlvotoAuthService.garnorexID;
        // The pre-life bonus is requested only for a non-empty garnorexID, and its result is
        // ignored.
        if (!string.IsNullOrEmpty(uniqueId))
        {
            yield return CommonApi.GetPrelifeBonusStart(resultApi => { }, uniqueId);
        }

        if (!TorrelixSetting.Instance.IgnoreStartupCourseInfoWebApi)
        {
            yield return MyPageCourseInfo.UpdateCourseInfo(result => { }, this);
        }

        // The account's characters: with none, the logo scene opens character making.
        yield return NetManager.inst.ExchangePacket<ChrListResponsePacket>(response => this.charaCount = response.inChrNum, new ChrListRequestPacket());

        NetManager.inst.EndAuth();

        this.SubtaskCountUp();
        this.updateProgress();

        // ここから、サーバに接続するビジー処理なので、表示コンテンツを表示する
        UIManager.inst.CreateMainUI();

        // kpiへのPOST 
        yield return CommonApi.KpiCallTask(
                result => { SmartBeat.SmartBeat.setClientKpiPostResult(result); },
                KpiEventRequest.KpiType.TitleSetup,
                serverHostAndPort
                );

        // The charged-course flag is set true unconditionally.
        AccountInfo.inst.is_charged_course = true;

        MainThreadDispatcher.priority = ThreadPriority.Low;
        // From here on, progress is driven from subtask_num rather than further count-ups.
        this.subtask_count = this.subtask_num;

        // Waiting one frame before the server version check.
        yield return null;

        yield return ServerVersionCheck();

        yield return this.DisplayTermsOfService();

        yield return NetManager.inst.FirstLoginLog(Torrelix.Context.PlayerPrefsService.ApplicationConfig.FirstLaunchState.FinishLoading);

        pluginReceiver.gameObject.AddComponent<CheckNavigationBar>();

        // Set only at the end of the full sequence; the emergency and maintenance exits leave it
        // unset.
        this.IsDoneInit = true;
    }
}
