/*
 * Acts as the persistent hub of the game scene: Awake adds or obtains the field, mob, player,
 * effect, network and other managers and publishes them through static fields, restores the
 * player's graphics and display options from PlayerPrefs, and keeps this object alive across scene
 * loads. The display options feed query methods that decide, per model category or per player,
 * whether a low-quality suffix is used and whether effects, damage numbers, pets and summons are
 * shown. Static helpers handle the bag-full notice and an optional shop guide coroutine guarded by
 * a shared flag. The rest decides channel-number display, time-syncs map animations to server time
 * (including across application pauses) and clears per-field state in Reset.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;


//public static変数を多く持つ
public class SceneManager : MonoBehaviour
{
    // MonoBehaviour インスタンスのstatic変数
    public static SceneManager inst = null;

    /// <summary>
    /// Shared handles, static so any code reaches them without a reference to this object; the ones
    /// set in Awake are null until it runs.
    /// </summary>
    public static NetManager netManager;
    public static FieldPlayerManager fieldPlayerManager;
    public static MobManager mobManager;
    public static OPCManager opcManager;
    public static NPCManager npcManager;
    public static EffectManager effectManager;
    public static PortalManager portalManager;
    public static SoundManager soundManager;
    public static ObjectManager objectManager;
    public static VoiceSoundManager voiceSoundMnaager;
    public static DebugSwitchConditionManager switchConditionManager;
    public static FieldObjectManager fieldObjectManager;
    public static WvWForceObjectManager wvwForceObjectManager;
    public static ServerTimeManager serverTimeManager;
    public static DownloadAssetBundle dlAssetBundle;
    public static NoticeSaleExec noticeSaleExec;
    public static QuestProgressManager questProgressManager;
    public static UISoundManager uiSoundManager;


    // フィールド**************************************************
    public bool IsChannelDisp { get { return m_isChannelDisp; } }

    // マップアニメーションの時刻同期
    public SyncTimeAnimation syncTimeAnimation { get; set; }


    /// <summary>
    /// Field of the current map; read by CheckChannelDisp, isDualFloorField and
    /// isFixedShortcutField, and set back to null by Reset.
    /// </summary>
    public static FieldElement currentField;
    public static bool hasWater;
    public static bool hasMoveFloor;
    /// <summary>
    /// Nullable room details, cleared to null by Reset.
    /// </summary>
    public static PvpRoomDetailInfo? roomDetailInfo;
    public bool isRoomEdit { get; set; }

    // 所持アイテムフルの通知を一度出したか
    private static bool finishingInventoryNotifyFull;
    // ACショップ案内を表示中か
    private static bool IsOpenGuideInventoryACShop;
    public static bool invalidGamePlay;

    /// <summary>
    /// Real-time clock value and server emulation time captured when the app pauses;
    /// SyncAnimationPause uses both on resume to work out where the map animation should be.
    /// </summary>
    private float sleepStartTime { get; set; }
    private DateTime sleepStartDateTime { get; set; }
    /// <summary>
    /// Starts true and stays so until CheckChannelDisp runs; ReserveMapNamePlateShow reads it to
    /// decide whether to append the channel number.
    /// </summary>
    private bool m_isChannelDisp = true;
    /// <summary>
    /// Cached guild base field number; 0 means not loaded yet, so CheckChannelDisp retries the
    /// lookup on every call until it parses a non-zero value.
    /// </summary>
    private int m_GuildRoomConst = 0;


    // グラフィックをコントロールする際のカスタムデータへのアクセス
    private GraphicsQualityDetailAccess gqDetailAccess = new GraphicsQualityDetailAccess();
    public OptionGraphicSettingWindow.GraphicsQuality GraphicsQuality {
        get { return gqDetailAccess.SelectQuality; }
        // Writes through only when the quality actually changes.
        set { if (gqDetailAccess.SelectQuality != value) { gqDetailAccess.SelectQuality = value; } }
    }
    public GraphicsQualityDetailAccess.DetailElements GQAccess_Custom {
        get { return gqDetailAccess.CustomElements; }
        set { gqDetailAccess.CustomElements = value; } }
    public GraphicsQualityDetailAccess.DetailElements GQAccess_Current { get{ return gqDetailAccess.CurrentElements; } }
    public GraphicsQualityDetailAccess.DetailElements GQAccess_Default { get { return gqDetailAccess.DefaultElements; } }

    public GraphicsQualityDetailAccess.DetailElements GetGraphicQualityDetailElements(OptionGraphicSettingWindow.GraphicsQuality quality) { return gqDetailAccess.GetDetailElements(quality); }


    /// <summary>
    /// Each suffix getter returns an empty string when its category in the current detail set is
    /// HIGHEST and a fixed suffix otherwise; for example a map category below HIGHEST gives "_lma".
    /// LowSuffix_NPC and UseNpcLowQuality read the opc category.
    /// </summary>
    public string LowSuffix_Player { get { GraphicsQualityDetailAccess.DetailElements t_detail = this.GQAccess_Current; return (t_detail.player == GraphicsQualityDetailAccess.DETAIL_CATEGORY.HIGHEST) ? string.Empty : "_lp"; } }     // メインプレイヤーモデル 味方プレイヤーモデル ペットモデル パーティ契約モンスターモデル
    public string LowSuffix_OPC { get { return (this.GQAccess_Current.opc == GraphicsQualityDetailAccess.DETAIL_CATEGORY.HIGHEST) ? string.Empty : "_lo"; } }      // OPCモデル
    public string LowSuffix_NPC { get { GraphicsQualityDetailAccess.DetailElements t_detail = this.GQAccess_Current; return (t_detail.opc == GraphicsQualityDetailAccess.DETAIL_CATEGORY.HIGHEST) ? string.Empty : "_ln"; } }      // NPCモデル
    public string LowSuffix_Mob { get { return (this.GQAccess_Current.monster == GraphicsQualityDetailAccess.DETAIL_CATEGORY.HIGHEST) ? string.Empty : "_lm"; } }     // モンスターモデル
    public string LowSuffix_Map { get { GraphicsQualityDetailAccess.DetailElements t_detail = this.GQAccess_Current; return (t_detail.map == GraphicsQualityDetailAccess.DETAIL_CATEGORY.HIGHEST) ? string.Empty : "_lma"; } }      // マップモデル

    public bool UseNpcLowQuality { get { return (this.GQAccess_Current.opc != GraphicsQualityDetailAccess.DETAIL_CATEGORY.HIGHEST); } }    // NPCのみ特殊でデフォルト表示をLowとする
    public bool UseImageLowQuality { get { return (this.GQAccess_Current.image != GraphicsQualityDetailAccess.DETAIL_CATEGORY.HIGHEST); } } // 画像を低品質で使うフラグ


    // 開発専用	装備効果を非表示にするか
    private bool _dbg_own_eff_low = false;
    public bool dbg_own_eff_low
    {
        get { return _dbg_own_eff_low; }
        set { _dbg_own_eff_low = value; }
    }


    // 装備効果オプション
    private OptionGraphicSettingWindow.EffectDraw effDrawSetting;
    public OptionGraphicSettingWindow.EffectDraw EffectDrawSetting
    {
        get { return effDrawSetting; }
        set { effDrawSetting = value; }
    }


    /** エフェクトパスの末尾のサフィックス. */
    public string LowEffectSuffix { get { return (this.GQAccess_Current.effect == GraphicsQualityDetailAccess.DETAIL_CATEGORY.HIGHEST) ? string.Empty : "_ln"; } }

	/// <summary>
	/// Read-only view of the static guard that ACShopOpenInventoryFullOnTask sets while its guide
	/// flow is running.
	/// </summary>
	public bool IsOpenACShop { get { return IsOpenGuideInventoryACShop; } }

    /// <summary>
    /// エフェクトのクオリティを取得
    /// </summary>
    public AvatarUtilBase.GraphicsQualityType GetEffectQualityType()
    {
        // Only two outcomes: HIGHEST effect detail maps to middle, every other level to low.
        GraphicsQualityDetailAccess.DetailElements t_eff = this.GQAccess_Current;

        return (t_eff.effect == GraphicsQualityDetailAccess.DETAIL_CATEGORY.HIGHEST) ? 
            AvatarUtilBase.GraphicsQualityType.middle : AvatarUtilBase.GraphicsQualityType.low;
    }

    /// <summary>
    /// エフェクトのクオリティを取得
    /// </summary>
    /// <param name="player_no">プレイヤー番号</param>
    /// <returns></returns>
    public AvatarUtilBase.GraphicsQualityType GetEffectQualityType(int player_no)
    {
        /* 開発確認用の表示ロジック */
        if (GameSystemBase.DevelopFlag)
        {
            // 装備効果非表示 
            if (_dbg_own_eff_low)
            {
                // INVALID is the value the checks below return when effects should not be drawn at
                // all for that player.
                return AvatarUtilBase.GraphicsQualityType.INVALID;
            }
        }

        // Order matters: the local player always gets the quality, then ALL shows everyone, any
        // setting other than PARTY hides others, and PARTY shows only party members.
        AvatarUtilBase.GraphicsQualityType quality = this.GetEffectQualityType();

        // 自分は常に表示
        if (player_no == PlayerController.inst.fieldPlayer.playerNo)
        {
            return quality;
        }

        if (effDrawSetting == OptionGraphicSettingWindow.EffectDraw.ALL)
        {
            return quality;
        }

        /* パーティ表示以外の設定なら他人は表示しない. */
        if (effDrawSetting != OptionGraphicSettingWindow.EffectDraw.PARTY)
        {
            return AvatarUtilBase.GraphicsQualityType.INVALID;
        }

        /* パーティメンバーでないなら表示しない. */
        if (PartyManager.inst.IsPartyMember(player_no))
        {
            return quality;
        }
        return AvatarUtilBase.GraphicsQualityType.INVALID;
    }


    /// <summary>
    /// システムエフェクトの表示パスを取得
    /// </summary>
    public string GetSystemEffectQualityPath(EffectElement effectEle)
    {
        // Appends the effect suffix to the element's path; with effect detail below HIGHEST, a
        // path such as "fx/hit" becomes "fx/hit_ln".
        return effectEle.effect_path + LowEffectSuffix;
    }



    // ダメージエフェクトを表示
    private bool  dmgEffDrawFlag = false;

    public bool IsDmgEffDraw {
        get { return dmgEffDrawFlag; }
        set { dmgEffDrawFlag = value; }
    }
    // ダメージ表示オプション
    private OptionGraphicSettingWindow.DamageDraw    dmgDrawSetting;
    public OptionGraphicSettingWindow.DamageDraw  DamageDrawSetting {
        get { return dmgDrawSetting; }
        set { dmgDrawSetting = value; }
    }
    // PvAttackダメージ表示オプション
    private OptionGraphicSettingWindow.PvAttackDamageDisp PvDmgDispSetting;
    public OptionGraphicSettingWindow.PvAttackDamageDisp  PvDamageDispSetting {
        get { return PvDmgDispSetting; }
        set { PvDmgDispSetting = value; }
    }

    /// <summary>
    /// PvAttackダメージ表示オプションがONか
    /// </summary>
    public bool IsDispPvAtkDamage { get { return PvDamageDispSetting == OptionGraphicSettingWindow.PvAttackDamageDisp.ON; } }


    // ペット表示オプション
    private OptionGraphicSettingWindow.PetDisp   petDispSetting;
    public OptionGraphicSettingWindow.PetDisp PetDispSetting {
        get { return petDispSetting; }
        set
        {
            if (petDispSetting != value)
            {
                // ログイン前は表示の切り替えをしない
                if (NetManager.inst.isLogin)
                {
                    // ALL （全部表示）
                    if (value == OptionGraphicSettingWindow.PetDisp.ALL)
                    {
                        // Re-creates the pet for each other player that has one (TakePetNo
                        // non-zero); players without a pet are skipped.
                        foreach (FieldPlayerController plCtrl in opcManager)
                        {
                            // ペット持っていなければスキップ
                            if (plCtrl.TakePetNo == 0) { continue; }
                            // で、ペットだそう。
                            plCtrl.SetPetInfo(plCtrl.TakePetNo);
                        }
                    }
                    // パーティのみ表示
                    else if (value == OptionGraphicSettingWindow.PetDisp.PARTY)
                    {
                        // Removes pets of non-party players that currently have one; party members
                        // keep theirs.
                        foreach (FieldPlayerController fpCtrl in opcManager)
                        {
                            // パーティメンバーはそのまま
                            if (fpCtrl.IsPartyMember) { continue; }
                            if (fpCtrl.PetCtrl != null)
                            {
                                fpCtrl.PetCtrl.Delete();
                            }
                        }
                    }
                }
            }

            // The new value is stored in every case, so before login or for other values only the
            // setting changes and nothing on screen is rebuilt here.
            petDispSetting = value;
        }
    }


    // 契約モンスター表示オプション
    private OptionGraphicSettingWindow.SummonDisp summonDispSetting;
    public OptionGraphicSettingWindow.SummonDisp  SummonDispSetting {
        get { return summonDispSetting; }
        set
        {
            if (summonDispSetting != value)
            {
                // ログイン前は表示の切り替えをしない
                if (NetManager.inst.isLogin)
                {
                    // Applied immediately only when the value changed and the player is logged in;
                    // otherwise just the stored setting changes.
                    mobManager.UpdateSummonDispSetting(value);
                }
            }
            summonDispSetting = value;
        }
    }


    /// <summary>ダメージを表示するか</summary>
    public bool GetDamageDraw(int hit_pl_no, int atk_pl_no) {
        // Check order: ALL shows everything; without a player controller nothing else is shown;
        // hits involving the local player are always shown; otherwise only the PARTY setting shows
        // hits where either side is a party member.
        if (dmgDrawSetting == OptionGraphicSettingWindow.DamageDraw.ALL)  
        {
            return true;
        }

        if (PlayerController.inst == null)
        {
            return false;
        }

        // 自分が攻撃を受けた
        if (hit_pl_no == PlayerController.inst.fieldPlayer.playerNo) { return true; }
        // 自分が攻撃した
        if (atk_pl_no == PlayerController.inst.fieldPlayer.playerNo) { return true; }

        /* パーティ表示でなければ表示しない. */
        if (inst.DamageDrawSetting != OptionGraphicSettingWindow.DamageDraw.PARTY)
        {
            return false;
        }

        if (PartyManager.inst.IsPartyMember(hit_pl_no)) { return true; }
        if (PartyManager.inst.IsPartyMember(atk_pl_no)) { return true; }
        return false;
    }



    private void Awake()
    {
        // 追加，初期化
        inst = this; // MonoBehaviourのstatic変数
        // The managers below are added to this same GameObject, so they also survive scene loads.
        DontDestroyOnLoad(gameObject);

        fieldPlayerManager = gameObject.AddComponent<FieldPlayerManager>();
        mobManager = gameObject.AddComponent<MobManager>();
        opcManager = gameObject.AddComponent<OPCManager>();
        npcManager = gameObject.AddComponent<NPCManager>();
        effectManager = gameObject.AddComponent<EffectManager>();
        portalManager = gameObject.AddComponent<PortalManager>();
        soundManager = SoundManager.inst;
        netManager = this.gameObject.AddComponent<NetManager>();
        objectManager = gameObject.AddComponent<ObjectManager>();
        serverTimeManager = gameObject.AddComponent<ServerTimeManager>();
        noticeSaleExec = gameObject.AddComponent<NoticeSaleExec>();
        questProgressManager = gameObject.AddComponent<QuestProgressManager>();
        uiSoundManager = gameObject.AddComponent<UISoundManager>();
        switchConditionManager = new DebugSwitchConditionManager();
        fieldObjectManager = new FieldObjectManager();
        wvwForceObjectManager = new WvWForceObjectManager();
        voiceSoundMnaager = VoiceSoundManager.GetInstance();

        // シーンに置かれているオブジェクトを子にする
        GameObject childObject = GameObject.Find("ManagerRoot");
        if (childObject != null)
        {
            // Parenting the scene's ManagerRoot under this object makes it persist across loads as
            // well.
            childObject.transform.parent = transform;
        }

        // PlayerPrefs.GetInt returns 0 for a missing key, and 0 equals the enum default, so an
        // unset (or stored-zero) quality falls back to HIGH; effect and damage draw settings use
        // the same rule with ALL.
        GraphicsQuality = (OptionGraphicSettingWindow.GraphicsQuality)PlayerPrefs.GetInt(GameConstants.GRA_LEVEL_PREFS_KEY);
        if (GraphicsQuality == default(OptionGraphicSettingWindow.GraphicsQuality))
        {
            GraphicsQuality = OptionGraphicSettingWindow.GraphicsQuality.HIGH;
        }
        effDrawSetting = (OptionGraphicSettingWindow.EffectDraw)PlayerPrefs.GetInt(GameConstants.GRA_EFFECT_DRAW_PREFS_KEY);
        if (effDrawSetting == default(OptionGraphicSettingWindow.EffectDraw))
        {
            effDrawSetting = OptionGraphicSettingWindow.EffectDraw.ALL;
        }
        // Default of 1 means damage effects are on when the key has never been saved.
        dmgEffDrawFlag = PlayerPrefs.GetInt(GameConstants.IS_DRAW_DAMAGEEFFECT_PREFS_KEY, 1) == 1;
        dmgDrawSetting = (OptionGraphicSettingWindow.DamageDraw)PlayerPrefs.GetInt(GameConstants.GRA_DAMAGE_DRAW_PREFS_KEY);
        if (dmgDrawSetting == default(OptionGraphicSettingWindow.DamageDraw))
        {
            dmgDrawSetting = OptionGraphicSettingWindow.DamageDraw.ALL;
        }
        // Stored directly with no fallback, so a missing key yields the enum's zero value.
        PvDamageDispSetting = (OptionGraphicSettingWindow.PvAttackDamageDisp)PlayerPrefs.GetInt(OptionGraphicSettingWindow.GRA_PVATK_DAMAGE_DISP_PREFS_KEY, 0);

        // Missing key gives -1; both that and 0 fall back to PARTY. Assigning through the property
        // also runs its change logic.
        int petdisp	= PlayerPrefs.GetInt(OptionGraphicSettingWindow.GRA_PET_DISP_PREFS_KEY, -1);
        if (petdisp <= 0)
        {
            PetDispSetting = OptionGraphicSettingWindow.PetDisp.PARTY;
        }
        else
        {
            PetDispSetting = (OptionGraphicSettingWindow.PetDisp)petdisp;
        }
        
        // Assigned through the property, so a change from the current value triggers the summon
        // update if logged in.
        SummonDispSetting = (OptionGraphicSettingWindow.SummonDisp)PlayerPrefs.GetInt(OptionGraphicSettingWindow.GRA_SUMMON_DISP_PREFS_KEY, 0);
    }


    private void Update()
    {
        // Both steps run only while logged in; FieldObjectManager is a plain object, so this
        // Update is what drives it each frame.
        if (netManager.isLogin)
        {
            // デバッグコマンドを発行
            switchConditionManager.CheckCondition(
                  (int switch_id) =>
                  {
                      // Called by the condition check with a switch id, which is sent as a "debug"
                      // game command.
                      GameCommandApi.RequestCommand("debug", switch_id);
                  }
             );

            // オブジェクト処理
            fieldObjectManager.Update();
        }
    }

    private void OnApplicationPause(bool isPause)
    {
        // Pausing and resuming keep map animations aligned with server time.
        this.SyncAnimationPause(isPause);
    }


    /// <summary>
    /// 所持枠・重量がいっぱいの時にACショップへの案内を出す
    /// </summary>
    public static IEnumerator ACShopOpenInventoryFullOnTask() {

        // Coroutine that guides the player to a shop item when the bag is out of slots or over
        // weight. The static guard is set first so a second call during the flow exits at once,
        // and it is cleared on every path that ends the flow.
        int bagFrameMax = 0;
        int bagFrameUse = 0;
        int bagWeight   = 0;
        int bagWeightMax= 0;
        bool isYes      = false;
        int itemId      = 0;
        string text     = string.Empty;

        // 既に案内中なら何もしない
        if (SceneManager.IsOpenGuideInventoryACShop) {
            yield break;
        }
        SceneManager.IsOpenGuideInventoryACShop = true;

        // Sums weight as item weight times count for each bag entry; for example entries of weight
        // 5 × 3 and 10 × 1 give 25. Used slots equal the entry count.
        yield return CommonApi.GetInventoryItemListStart((InventoryListResponsePacket obj) => {
            bagFrameMax   = obj.inBagFrameCount;
            for (int i=0; i<obj.inBagItemCount; i++) {
                var v     = GlobalResources.GLOBAL_RESOURCES.itemData.find(obj.inBag[i].itemNo);
                bagWeight = bagWeight + (v.weight * obj.inBag[i].itemCount);
            }
            bagFrameUse   = obj.inBagItemCount;
        });

        // Fetches the character's maximum carry weight.
        yield return NetManager.inst.ExchangePacket((ChrStatResponsePacket obj) => {
            bagWeightMax = obj.inMaxWeight;
        }, new ChrStatRequestPacket());

        // Slot exhaustion is checked first and wins over weight. Weight only counts as over when
        // it reaches or exceeds the maximum: equal values still show the weight guide.
        if (bagFrameMax <= bagFrameUse) {
            // アイテムフレームを使い切っている
            itemId = TorrelixSetting.Instance.GetDataOnPlatform().ACShopItemIdBagFrame;
            text = StringTable.GetStringTable(StringTable.TableData.SE1_3603);
        } else if (bagWeightMax > bagWeight) {
            // 重量に余裕がある場合は何もしない
            SceneManager.IsOpenGuideInventoryACShop = false;
            yield break;
        } else {
            // 重量オーバー
            itemId = TorrelixSetting.Instance.GetDataOnPlatform().ACShopItemIdBagWeight;
            text = StringTable.GetStringTable(StringTable.TableData.SE1_3604);
        }

        // Without a matching item entry there is nothing to offer, so the guard is released and
        // the flow stops.
        ItemElement itemEle = GlobalResources.GLOBAL_RESOURCES.itemData.find(itemId);
        if (itemEle == null) {
            SceneManager.IsOpenGuideInventoryACShop = false;
            yield break;
        }

        // Waits for the yes/no dialog; the item's name is formatted into the slot or weight
        // message chosen above.
        yield return CommonUtilBase.StartCoroutine(CommonApiBase.YesNoDialogTask((bool obj) => {
                isYes = obj;
            }, StringTable.GetStringTable(StringTable.TableData.SE1_3601),
            StringTable.GetStringTable(StringTable.TableData.SE1_3602) + "\n<color=#FFD700FF>" + String.Format(text, itemEle.jpName),
            StringTable.GetStringTable(StringTable.TableData.SE1_3599),
            StringTable.GetStringTable(StringTable.TableData.SE1_3600),
            true, null));

        if (isYes) {
            // The shop window needs a result callback; nothing is done with the result.
            System.Action<GameConstants.WindowResult> resultDummy = (GameConstants.WindowResult result) => {

            };
            // Opens the shop on the recommended category focused on the chosen item.
            AcShopManager.Create(resultDummy, AcShopTopWindow.AcShopCategory.RECOMMEND_ID, itemId);
            SceneManager.IsOpenGuideInventoryACShop = false;
        } else {
            SceneManager.IsOpenGuideInventoryACShop = false;
        }
    }

    /// <summary>
    /// シーンを初期化
    /// </summary>
    public static void Reset()
    {
        // 配置したマネージャが増えたら、ここに自動初期化を仕込む
        fieldPlayerManager.Reset();
        // Clears per-field state before a new field; the bag-full flag is also reset so the
        // first-time message can appear again.
        npcManager.Reset();
        effectManager.Reset();
        portalManager.Reset();
        objectManager.Reset();
        currentField = null;
        roomDetailInfo = null;
        AssetBundleManager.inst.Reset();
        avatargen.shaders.Reset();
        noticeSaleExec.ResetIcon();
        ResetInventoryNotifyFullMessage();
        GameSystem.inst.guideLineManager.Reset();
        serverTimeManager.Reset();
    }


    /// <summary>
    /// マップ名を表示予約する
    /// </summary>
    /// <param name="in_mapName">マップ名.</param>
    public void ReserveMapNamePlateShow(string in_mapName, float startTime)
    {
        if (this.m_isChannelDisp)   // チャンネル番号を表示するか
        {
            in_mapName = in_mapName + StringTable.GetStringTable(StringTable.TableData.CONVERT_0066) + NetManager.inst.channelNo; // 現在のチャンネル番号をつける。
        }

        var go = UGUI.UIUtil.CreateUI(GUIPath.MAPNAME_PLATE, UGUI.CanvasManager.Layer.LAYER_1_SHIELD);
        go.GetComponentInChildren<UnityEngine.UI.Text>().text = UGUI.UIUtil.GetModifiedMessage(in_mapName);
        var tween = go.GetComponent<uTools.Tweener>();
        tween.PlayForward();
        GameObject.Destroy(go, tween.delay + tween.duration);
    }



    //*******************************************************************
    public static void ShowInventoryNotifyFullMessage()
    {
        // The first call after a reset only shows the bag-full message and sets flags; later calls
        // may go on to the shop guide.
        if (!finishingInventoryNotifyFull) {
            UGUI.InformTextWindow.ShowText(StringTable.SystemUI13 + StringTable.SystemUI14, false);
            // 最初の一度だけ
            finishingInventoryNotifyFull = true;
            GameSystem.inst.isBagFull = true;// 次ログインでアイテムが消えるのでメッセージを出すフラグ
            AppMovieSystem.GetInstance().HandleRequest(MovieSystem.Phenomenon.BagFull, 0);
            return;
        }

        // ACショップ案内の間隔日数
        int burden_days = TorrelixSetting.Instance.GetDataOnPlatform().ACShopGuideDaysInventory;

        // No new guide while one is already running.
        if (IsOpenGuideInventoryACShop) {
            return;
        }

        // 日数が設定されていなければ案内しない
        if (burden_days <= 0)
            return;

        bool isExceeded = false;
        // Last guide date, saved as DateTime.Today.ToString() below; a missing or unparseable
        // value counts as first time.
        string ACTodayDate = PlayerPrefs.GetString(GameConstants.IS_AC_ACCESS_ONE_DAY_CUR_DATE);

        DateTime ddd;
        if (!DateTime.TryParse(ACTodayDate, out ddd))
        {
            // 初回
            isExceeded = true;
        }
        else
        {
            // diff.Days counts whole days; with an interval of 3, a date saved three days ago at
            // midnight and a check at 10:00 gives 3 days 10 hours, so Days is 3 and the guide is
            // due.
            var diff = DateTime.Now - ddd;
            // 前回から日数が経過していればTrue
            if (diff.Days >= burden_days)
                isExceeded = true;
        }

        // The date is saved as soon as the interval has passed, before the ignore flags are
        // checked, so the interval restarts even when no guide opens.
        if (isExceeded)
        {
            //今日
            PlayerPrefs.SetString(GameConstants.IS_AC_ACCESS_ONE_DAY_CUR_DATE, DateTime.Today.ToString());
        }

        // ServerSettingから
        bool isSpecialFlag = TorrelixSetting.Instance.GetDataOnPlatform().IgnoreACShop;

        if (isSpecialFlag == false && !AcShopManager.ignore_ac_shop && isExceeded)
        {
            // Runs the guide coroutine only when neither server nor shop manager says to ignore
            // the shop.
            CommonUtilBase.StartCoroutine(ACShopOpenInventoryFullOnTask());
        }
    }

    /// <summary>
    /// 所持アイテムフル表示フラグを解除
    /// </summary>
    public static void ResetInventoryNotifyFullMessage()
    {
        SceneManager.finishingInventoryNotifyFull = false;
    }

    // チャンネル番号を表示するか判定する
    public void CheckChannelDisp()
    {
        // The guild base field number is looked up once and cached; an empty or non-numeric value
        // leaves it 0.
        if (this.m_GuildRoomConst == 0)
        {
            // ギルド拠点のフィールドNoを取得
            ConstElement constEle = GlobalResources.GLOBAL_RESOURCES.constData.Find("GUILD_ROOM_FIELD_NO");
            if (string.IsNullOrEmpty(constEle.value[0]) || !int.TryParse(constEle.value[0], out this.m_GuildRoomConst))
            {
                this.m_GuildRoomConst = 0;
            }
        }

        // 3万以上のフィールドはチャンネル共通なので表示しない
        if (netManager.channelFieldNo >= 30000)
        {
            // Each rule below turns the channel display off and returns; only a field passing all
            // of them shows its channel. currentField must be set before this runs.
            m_isChannelDisp = false;
            return;
        }

        if (currentField.field_rule != FieldVsRule.NORMAL)
        {
            m_isChannelDisp = false;
            return;
        }

        // 攻城戦フィールド
        if (TowerAttackController.CheckSiegeField(netManager.channelFieldNo) ||
            TowerAttackController.CheckAfterSiegeField(netManager.channelFieldNo))
        {
            m_isChannelDisp = false;
            return;
        }

        if (GameConstants.IsWvWServer(ServerInfo.currentServerInfo.serverGroupNo))
        {
            m_isChannelDisp = false;
            return;
        }

        // マイルーム
        if (MyRoomEdit.MyRoomEditManager.GetInstance().IsMyRoom(netManager.channelFieldNo))
        {
            m_isChannelDisp = false;
            return;
        }

        // ギルド拠点
        if (GuildRoomFarmController.instance != null || m_GuildRoomConst == netManager.channelFieldNo)
        {
            m_isChannelDisp = false;
            return;
        }

        m_isChannelDisp = true;
    }

    // マップのアニメーションと時刻を合わせる
    public void SyncMapAnimation(GameObject mapObject)
    {
        // The found component (or null) is kept, and SyncAnimationPause does nothing while it is
        // null.
        this.syncTimeAnimation = mapObject.GetComponentInChildren<SyncTimeAnimation>();
        if (!this.syncTimeAnimation) { return; }

        //合わせる時間やアニメーションがないのなら同期しない
        if (syncTimeAnimation.timeSec <= 0.0f || syncTimeAnimation.animations.Length <= 0)
        {
            // Cleared so pause handling also skips maps with no usable sync data.
            this.syncTimeAnimation = null;
            return;
        }

        // Uses server emulation time so clients that load the same map see the same animation
        // phase.
        DateTime baseDateTime = serverTimeManager.EmulationTime;
        float syncTime = this.GetSyncTime(baseDateTime, syncTimeAnimation.timeSec);

        this.SyncMapAnimation(syncTimeAnimation, syncTime);
    }

    //マップアニメーションと時刻を合わせる
    private void SyncMapAnimation(SyncTimeAnimation component, float time)
    {
        // Seeks all listed animations to the given time.
        CommonUtil.SeekToAnimations(component.animations, time);
    }

    private float GetSyncTime(DateTime baseDateTime, float length)
    {
        // Hours are ignored, so the phase repeats every hour. Example: 12:34:56.500 gives 34 × 60
        // + 56 + 0.5 = 2096.5; with a 600-second length the result is 296.5.
        float time = baseDateTime.Minute * 60f + baseDateTime.Second + (baseDateTime.Millisecond * .001f);
        return time % length;
    }

    private void SyncAnimationPause(bool isPause)
    {
        // Does nothing unless SyncMapAnimation stored a usable component.
        if (!this.syncTimeAnimation)return;

        if (isPause)
        {
            // Records both clocks at pause; the real-time value measures how long the pause
            // lasted.
            this.sleepStartTime = Time.realtimeSinceStartup;
            this.sleepStartDateTime = serverTimeManager.EmulationTime;

        }
        else
        {
            //ポーズ中に経過した時間を足す
            float elapsed = Time.realtimeSinceStartup - this.sleepStartTime;
            // Adds the paused duration to the server time captured at pause, then reseeks, so
            // animations resume where server time now is.
            DateTime resumeDateTime = this.sleepStartDateTime.AddSeconds(elapsed);
            this.SyncMapAnimation(syncTimeAnimation, GetSyncTime(resumeDateTime, syncTimeAnimation.timeSec));
        }
    }

    /// <summary>
    /// 二層フィールドかどうか.
    /// </summary>
    /// <returns>二層フィールドならtrue</returns>
    public static bool isDualFloorField
    {
        get
        {
            // False when no field is loaded.
            return currentField != null && currentField.is_dual_floor;
        }
    }

    /// <summary>
    /// ショートカット固定フィールドかどうか.
    /// </summary>
    /// <returns>ショートカット固定フィールドならtrue</returns>
    public static bool isFixedShortcutField
    {
        get
        {
            // True when the field has an entry in the fixed-shortcut table or a non-zero fixed
            // shortcut number; false with no field loaded.
            return currentField != null &&
                (GlobalResources.GLOBAL_RESOURCES.fixedShortcutSettingsData.GetData(currentField.field_no) != null ||
                currentField.fixedShortcutNo != 0);
        }
    }
}
