/*
 * Runs a card-draw presentation as one MonoBehaviour. Create builds it on a new GameObject, and
 * Awake sets up the asset cache, sound configs, events and a hidden full-screen background image.
 * StartDirection or StartContinueDirection then launches the DirectionTask coroutine. That
 * coroutine picks a displayed rarity for each prize, registers and downloads the needed asset
 * paths into resourcesTable, and plays an optional movie before building the card grid, the cloud
 * effect, the sounds and the result BGM. The static path getters map rarity values to asset keys
 * and are shared by RegistResourcePath and GetPreLoadPathList, so both fill the same cache keys.
 * EndDirectionTask or SleepDirectionTask tears the screen down through DestroyResource, and
 * OnDestroy releases loaded assets and restores sound and render settings.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GachaDirection {

  /// <summary>
  /// ガチャ演出管理
  /// </summary>
  public class GachaDirection : MonoBehaviour {

    #region 演出データ

    /// <summary>
    /// 強制的にレア度替え
    /// </summary>
    public const int forceReversal = -1;
    /// <summary>
    /// 強制的にレア装備確定フラグ
    /// </summary>
    public const int forceRare = -1;
    /// <summary>
    /// ムービースキップ
    /// </summary>
    public const int movieSkip = 0;
    /// <summary>
    /// ガチャを引く回数
    /// </summary>
    public const int times = 1;

    /// <summary>
    /// N
    /// </summary>
    public const int RarityN = 0;
    /// <summary>
    /// R
    /// </summary>
    public const int RarityR = 1;
    /// <summary>
    /// SR
    /// </summary>
    public const int RaritySR = 2;

    /// <summary>
    /// カード出現時にかかる時間。死なない時
    /// </summary>
    public const float DefaultCloudWaitSec = 5.0f;
    /// <summary>
    /// カード表示時にかかる時間（カード出現から）。死なない時
    /// </summary>
    public const float DefaultOpenWaitSec = 3.5f;
    /// <summary>
    /// カード表示時にかかる時間(レア度まで表示後)、リバサ時。
    /// 通常は3.5、リバサ時は一旦レア度を表示してから4.6
    /// </summary>
    public const float DefaultReversalOpenWaitSec = 4.6f;

    /// <summary>
    /// ガチャ演出情報
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 1)]
    public struct DispData {
      /// <summary>
      /// 次へを押してよいか
      /// </summary>
      public bool continueOk { get; set; }
      /// <summary>
      /// ジェムを押してよいか
      /// </summary>
      public bool gemOk { get; set; }
      /// <summary>
      /// 補充券を押してよいか
      /// </summary>
      public bool ticketOk { get; set; }
      /// <summary>
      /// 動画をスキップする
      /// </summary>
      public bool skipMovie { get; set; }
      /// <summary>
      /// カード表示をスキップする
      /// </summary>
      public bool skipOpen { get; set; }
    };

    /// <summary>
    /// デバッグ用の演出設定
    /// </summary>
    [System.Diagnostics.Conditional("DEV_BUILD_ONLY")]
    private static void SetDebugValue(PaidShop.GachaPurchaseInfo info, ref DispData dispData) {
    }

    /// <summary>
    /// デバッグ用の景品設定
    /// </summary>
    [System.Diagnostics.Conditional("DEV_BUILD_ONLY")]
    private static void SetDebugValue(PaidShop.GachaProductObtain prize) {
    }
    #endregion

    /// <summary>
    /// ロードしたリソースのキャッシュ
    /// </summary>
    private CompactDictionary<string, GameObject> resourcesTable { get; set; }

    /// <summary>
    /// ガチャ爆死情報
    /// </summary>
    private PaidShop.GachaPurchaseInfo info { get; set; }

    /// <summary>
    /// 背景。黒画像
    /// </summary>    
    private Image backgroundImage { get; set; }
    /// <summary>
    /// ムービー時情報UI
    /// </summary>
    private DirectionSkipPanel movieWindow { get; set; }
    /// <summary>
    /// カード表示UI
    /// </summary>
    private GachaDirectionGrid openWindow { get; set; }

    /// <summary>
    /// 動画再生プレイヤー
    /// </summary>
    private MoviePlayerBase moviePlayer { get; set; }

    /// <summary>
    /// 画面遷移前のBGM
    /// </summary>
    private SoundConfig backupConfig { get; set; }
    /// <summary>
    /// カードオープン画面のBGM
    /// </summary>
    private SoundConfig resultBGMConfig { get; set; }

    /// <summary>
    /// 煙展開時のSE
    /// </summary>
    private AudioSource cloudSe { get; set; }
    /// <summary>
    /// レア度表示時のSE
    /// </summary>
    private AudioSource appearSe { get; set; }
    /// <summary>
    /// カード表示時のBFM
    /// </summary>
    private AudioSource resultBGM { get; set; }

    /// <summary>
    /// 演出ムービー再生時背景レンダリング方法
    /// </summary>
    private SceneRenderSettings backupRenderSetting { get; set; }

    /// <summary>
    /// 実行中か
    /// </summary>
    public bool isDirectioning { get; private set; }

    /// <summary>
    /// 戻るボタンのクリックイベント
    /// </summary>
    public UnityEvent onClickClose { get; private set; }
    /// <summary>
    /// もう一度押しましたイベント
    /// </summary>
    public UnityEvent onClickOneMore { get; private set; }
    /// <summary>
    /// ジェム購入イベント
    /// </summary>
    public UnityEvent onClickAddGem { get; private set; }
    /// <summary>
    /// つづけてイベント
    /// </summary>
    public UnityEvent onClickKill { get; private set; }

    /// <summary>
    /// 演出途中で邪魔になる画面
    /// </summary>
    private CanvasGroup[] backWindows { get; set; }

    /// <summary>
    /// ジェム
    /// </summary>
    private PaidShop.GemData gemData { get; set; }

    /// <summary>
    /// チュートリアルガチャ用
    /// </summary>
    private PaidShop.AvatarPreviewPack previewPack { get; set; }

    /// <summary>
    /// マネージャーが処理中か
    /// </summary>
    public System.Func<bool> isManagerBusy { private get; set; }

    /// <summary>
    /// 描画順レイヤー
    /// </summary>
    public enum OrderLayer {
      /// <summary>
      /// 背景
      /// </summary>
      BackgroundMap = -6,
      /// <summary>
      /// 煙
      /// </summary>
      CloudEffect = -5,
      /// <summary>
      /// UIの背面
      /// </summary>
      BackEffect = -4,
      /// <summary>
      /// UI
      /// </summary>
      Canvas = -3,
      /// <summary>
      /// UIの前面
      /// </summary>
      FrontEffect = -2,
      /// <summary>
      /// フラッシュ演出
      /// </summary>
      FlashEffect = -1,
    }

    /// <summary>
    /// ガチャ結果
    /// </summary>
    public enum Result {
      /// <summary>
      /// もう１回
      /// </summary>
      OneMore,
      /// <summary>
      /// 閉じる
      /// </summary>
      Close,
    }

    /// <summary>
    /// ガチャ演出を作る
    /// </summary>
    /// <returns>ガチャ演出</returns>
    /// <param name="gemData">ジェム</param>
    /// <param name="previewPack">チュートリアルガチャ用</param>
    /// <param name="backWindows">演出途中で邪魔になる画面</param>
    public static GachaDirection Create(PaidShop.GemData gemData, PaidShop.AvatarPreviewPack previewPack, CanvasGroup[] backWindows) {
      // The component is added to a new, active GameObject, so Unity runs Awake inside
      // AddComponent before the three fields below are assigned. Awake therefore cannot read
      // backWindows, gemData or previewPack.
      var gameObject = new GameObject("GachaDirection");
      var result = gameObject.AddComponent<GachaDirection>();
      result.backWindows = backWindows;
      result.gemData = gemData;
      result.previewPack = previewPack;
      return result;
    }

    /// <summary>
    /// Awake処理
    /// </summary>
    private void Awake() {

      // Maps asset path to loaded prefab. RegistResourcePath and StartPreloadResource add keys
      // with null values, and DownloadResourceTask replaces the nulls as loads complete.
      resourcesTable = new CompactDictionary<string, GameObject>();      
      moviePlayer = MoviePlayerBase.Create();
        
      // Both configs are loaded from the same settings. resultBGMConfig follows live changes for
      // the result BGM. backupConfig keeps the BGM values from before the presentation: it sets
      // the movie volume and is the target volume that EndDirectionTask fades back to.
      resultBGMConfig = new SoundConfig();
      resultBGMConfig.Load();
      backupConfig = new SoundConfig();
      backupConfig.Load();
      // While the result BGM source exists, a BGM setting change is pushed straight to its volume.
      // Before resultBGM is created, or after DestroyResource clears it, the handler does nothing.
      resultBGMConfig.bgmDataChanged += (mute, volume) => {
        if (resultBGM) {
          resultBGM.volume = volume;
        }
      };

      // The events exist from Awake on, so a caller can subscribe right after Create.
      // DirectionTask later forwards the card grid's buttons into them.
      onClickClose = new UnityEvent();
      onClickOneMore = new UnityEvent();
      onClickAddGem = new UnityEvent();
      onClickKill = new UnityEvent();

      // The scene's current render settings object is kept so OnDestroy can reapply it with
      // ToRenderSettings after the effects have run.
      backupRenderSetting = FindObjectOfType<SceneRenderSettings>();
      // With anchors 0..1 and zero sizeDelta, the image stretches to fill the background canvas
      // layer. It ignores raycasts and stays hidden until DirectionTask shows it behind the movie.
      backgroundImage = new GameObject("FullColorImage").AddComponent<Image>();
      backgroundImage.rectTransform.anchorMin = Vector2.zero;
      backgroundImage.rectTransform.anchorMax = Vector2.one;
      backgroundImage.rectTransform.sizeDelta = Vector2.zero;
      backgroundImage.rectTransform.SetParent(UGUI.CanvasManager.instance.GetLayer(UGUI.CanvasManager.Layer.BACKGROUND), false);
      backgroundImage.raycastTarget = false;
      backgroundImage.gameObject.SetActive(false);
    }

    /// <summary>
    /// 破棄時
    /// </summary>
    private void OnDestroy() {
      // Each cached path is released through AssetBundleManager only while that manager still
      // exists. If it is gone, the table is left untouched.
      if (resourcesTable != null) {
        if (AssetBundleManager.inst) {
          foreach (var path in resourcesTable.Keys) {
            AssetBundleManager.inst.removeResource(path, true);
          }
          resourcesTable.Clear();
          resourcesTable = null;
        }
      }

      // The background image and the movie player were created as separate GameObjects rather than
      // children of this one, so they are destroyed explicitly.
      if (backgroundImage) {
        Destroy(backgroundImage.gameObject);
      }
      if (moviePlayer) {
        Destroy(moviePlayer.gameObject);
      }
      // Runtime UI and audio objects go first. Then the global sound config, whose bgmVolume
      // FadeBGM rewrites during the presentation, is loaded again, and the saved render settings
      // are reapplied.
      DestroyResource();
      GameSystem.inst.soundConfig.Load();
      if (backupRenderSetting) {
        backupRenderSetting.ToRenderSettings();
      }
    }

    /// <summary>
    /// ジェム表示を更新
    /// </summary>
    public void UpdateGem() {
      // Does nothing while no card grid exists. gemData is the same object that was passed to
      // Create, so the caller changes its gem and ticket counts and then calls this to redraw
      // them.
      if (openWindow) {
        openWindow.frameArea.SetGem(gemData.gem, gemData.ticket);
      }
    }

    /// <summary>
    /// ガチャ演出開始
    /// </summary>
    /// <param name="info">ガチャ爆死情報。コールバックで変わるから</param>
    /// <param name="dispData">ガチャ演出結果</param>
    public void StartDirection(PaidShop.GachaPurchaseInfo info, DispData dispData) {
      // info is kept on the instance because DirectionTask and the grid read it after the
      // coroutine resumes. A later call replaces it for any task still running.
      this.info = info;
      StartCoroutine(DirectionTask(false, dispData));
    }

    /// <summary>
    /// ガチャ演出開始、次ガチャ
    /// </summary>
    /// <param name="info">ガチャ爆死情報。コールバックで変わるから</param>
    /// <param name="dispData">ガチャ演出結果</param>
    public void StartContinueDirection(PaidShop.GachaPurchaseInfo info, DispData dispData) {
      // Passes isContinue = true, so DirectionTask skips the opening fade-out, the hiding of
      // backWindows and the global BGM fade-out. Those steps stay done from the previous run,
      // which SleepDirectionTask leaves in place.
      this.info = info;
      StartCoroutine(DirectionTask(true, dispData));
    }

    /// <summary>
    /// ガチャ演出タスク
    /// </summary>
    /// <param name="isContinue">次ガチャか</param>
    /// <param name="dispData">ガチャ演出結果</param>
    /// <returns>コルーチン</returns>
    private IEnumerator DirectionTask(bool isContinue, DispData dispData) {
      // Set to true here and cleared only at the end of EndDirectionTask.
      isDirectioning = true;
      // The fade colour is white when the movie is skipped and black otherwise, matching the
      // background image colour set below. After the 0.4 s fade, the windows behind become
      // invisible and stop taking clicks.
      if (!isContinue) {
        UGUI.FadeView.instance.SetColor(dispData.skipMovie ? Color.white : Color.black, false);
        yield return UGUI.FadeView.instance.FadeOutTask(0.4f);
        System.Array.ForEach(backWindows, (window) => {
          window.alpha = 0;
          window.blocksRaycasts = false;
        });
      }

      // Because the image has the same colour as the fade, hiding the fade view one frame later
      // shows no visible change.
      backgroundImage.color = dispData.skipMovie ? Color.white : Color.black;
      backgroundImage.gameObject.SetActive(true);
      yield return null;
      UGUI.FadeView.instance.Hide();

      // Rolls dispRare for every prize and returns the highest. That maximum alone selects the
      // movie, cloud effect, cloud and appear sounds, and result BGM.
      var dispMaxRarity = SetReversalRarity(info);

      // Paths are registered before the download starts. The download then runs alongside movie
      // loading and playback, and is awaited only after the movie step.
      RegistResourcePath(info, dispMaxRarity);
      Coroutine preloadCoroutine = StartCoroutine(DownloadResourceTask());

      // videoReady stays false when the movie is skipped or Load reports failure. In that case the
      // WaitUntil below passes at once.
      var videoReady = false;
      if (!dispData.skipMovie) {
        yield return moviePlayer.Load((dest) => { videoReady = dest; }, GetMoviePath(dispMaxRarity));
      }
      // Only on a first run does the global BGM fade from its current volume to 0 over 0.4 s.
      if (!isContinue) {
        yield return FadeBGM(GameSystem.inst.soundConfig, GameSystem.inst.soundConfig.bgmVolume, 0, 0.4f);
      }

      // nextFlag is raised either by the skip panel callback or by the movie's end.
      var nextFlag = false;
      movieWindow = DirectionSkipPanel.Create(() => { nextFlag = true; });
      if (videoReady) {
        moviePlayer.OnPlayEnd = delegate () { nextFlag = true; };
        // The movie volume uses backupConfig, the values before the fade, because the global BGM
        // volume has just been faded to 0.
        moviePlayer.Play();
        moviePlayer.SetVolume(backupConfig.isMuteBgm, backupConfig.bgmVolume);
      }

      // ここから待つ
      yield return new WaitUntil(() => { return !videoReady || nextFlag; });

      // キャラロード終わるまで待つ
      yield return preloadCoroutine;
      // This point is reached only after the movie ended or was skipped and every download
      // coroutine finished, so resourcesTable is filled for the objects created next.
      moviePlayer.OnPlayEnd = null;
      moviePlayer.Stop();
      moviePlayer.Unload();

      // Background image hidden once the movie phase ends.
      backgroundImage.gameObject.SetActive(false);

      // カード用UI
      openWindow = GachaDirectionGrid.Create(resourcesTable, previewPack, gemData, dispData);
      // Grid buttons are forwarded to this component's events. The continue button is wired only
      // when continueOk is set, so otherwise the grid never raises onClickOneMore.
      openWindow.isManagerBusy = isManagerBusy;
      openWindow.frameArea.onClickAddGem.AddListener(onClickAddGem.Invoke);
      openWindow.frameArea.onClickKill.AddListener(onClickKill.Invoke);
      openWindow.onClickClose.AddListener(onClickClose.Invoke);
      if (dispData.continueOk) {
        openWindow.onClickContinue.AddListener(onClickOneMore.Invoke);
      }

      // 煙開始
      openWindow.cloudEffect = InstantiateFromResourceTable(GetCloudEffectPath(dispMaxRarity));
      // The wait length comes from the cloud effect's EventTime, or 5.0 s when there is none. If
      // the effect failed to load, InstantiateFromResourceTable returns null and the default is
      // used as well.
      float waitTime = GetEventTime(openWindow.cloudEffect, DefaultCloudWaitSec);
      // When UI sound is muted, GetCloudSE returns an empty key. DownloadResourceTask skips empty
      // keys, so their value stays null and PlayAudio returns null.
      cloudSe = PlayAudio(GetCloudSE(dispMaxRarity), GameSystem.inst.uiSoundConfig.isMuteUi, GameSystem.inst.uiSoundConfig.uiVolume);

      // Result background object instantiated from the cache.
      openWindow.backgroundObject = InstantiateFromResourceTable(GetResultBackMoviePath(dispMaxRarity));
      // When both skipOpen and skipMovie are set, nextFlag starts true and the cloud wait loop
      // below runs zero times.
      nextFlag = dispData.skipOpen && dispData.skipMovie;

      // ここから待つ
      while (!nextFlag && waitTime > 0) {
        // waitTime counts down by frame time and the loop stops early when the skip panel raises
        // nextFlag. For example, 5.0 s at 60 fps is about 300 frames.
        yield return null;
        // Frame time subtracted after each yielded frame.
        waitTime -= Time.deltaTime;
      }
      // A positive remainder means the wait was cut short. The cloud animations are then passed to
      // SeekToAnimations, the cloud sound stops, and one frame is yielded before the cards are
      // set.
      if (waitTime > 0) {
        if (openWindow.cloudEffect) {
          CommonUtil.SeekToAnimations(openWindow.cloudEffect.GetComponentsInChildren<Animation>(true), null);
        }
        if (cloudSe) {
          cloudSe.Stop();
        }
        yield return null;
      }
      // The skip panel is removed only after the cloud phase, so it keeps its callback through
      // both the movie and cloud waits.
      if (movieWindow) {
        Destroy(movieWindow.gameObject);
      }

      // The grid gets info, with the dispRare values rolled above, plus skipOpen. resultBGMConfig
      // is loaded again so the result BGM uses the current saved settings.
      openWindow.SetInfo(info, dispData.skipOpen);
      resultBGMConfig.Load();
      // Waits while the appear sound plays. A null source, as when muted, ends the WaitWhile at
      // once.
      appearSe = PlayAudio(GetAppearSE(dispMaxRarity), GameSystem.inst.uiSoundConfig.isMuteUi, GameSystem.inst.uiSoundConfig.uiVolume);
      yield return new WaitWhile(() => { return appearSe && appearSe.isPlaying; });

      // During that wait, EndDirectionTask or SleepDirectionTask may already have run
      // DestroyResource and set openWindow to null. In that case no result BGM starts.
      if (openWindow) {
        resultBGM = PlayAudio(GetResultBGM(dispMaxRarity), resultBGMConfig.isMuteBgm, resultBGMConfig.bgmVolume);
      }
    }

    /// <summary>
    /// リソース破棄
    /// </summary>
    private void DestroyResource() {
      // Each runtime object is destroyed only if it is still alive, and its field is set to null,
      // so a second call (Sleep or End, then OnDestroy) finds nothing left. backgroundImage and
      // moviePlayer are not touched here and live until OnDestroy.
      if (movieWindow) {
        Destroy(movieWindow.gameObject);
        movieWindow = null;
      }
      if (openWindow) {
        Destroy(openWindow.gameObject);
        openWindow = null;
      }
      if (cloudSe) {
        Destroy(cloudSe.gameObject);
        cloudSe = null;
      }
      if (appearSe) {
        Destroy(appearSe.gameObject);
        appearSe = null;
      }
      if (resultBGM) {
        Destroy(resultBGM.gameObject);
        resultBGM = null;
      }
    }

    /// <summary>
    /// リソースキャッシュから生成
    /// </summary>
    /// <returns>生成したもの</returns>
    /// <param name="resourceTableKey">リソースキャッシュのキー</param>
    private GameObject InstantiateFromResourceTable(string resourceTableKey) {
      // Empty paths and loads that failed or have not finished still hold null, so the result is
      // null rather than an instantiated object.
      var resource = resourcesTable[resourceTableKey];
      if (!resource) {
        return null;
      }
      return GameObject.Instantiate(resource);
    }

    /// <summary>
    /// ガチャ演出終了タスク。ボタンで戻ったときの演出待ち
    /// </summary>
    /// <returns>コルーチン</returns>
    public IEnumerator EndDirectionTask() {
      // Listeners are removed first so the buttons cannot raise events again during the fade-out.
      if (openWindow) {
        openWindow.frameArea.onClickAddGem.RemoveAllListeners();
        openWindow.onClickClose.RemoveAllListeners();
        openWindow.onClickContinue.RemoveAllListeners();
        openWindow.frameArea.onClickKill.RemoveAllListeners();
      }

      // The result BGM fades from its current volume to 0 while the screen fades out. Both take
      // 0.4 s and are awaited before the windows behind are restored.
      Coroutine coroutine = StartCoroutine(FadeBGM(resultBGMConfig, resultBGMConfig.bgmVolume, 0, 0.4f));
      yield return UGUI.FadeView.instance.FadeOutTask(0.4f);
      yield return coroutine;

      // Reverses the hiding done at the start of a first DirectionTask run.
      System.Array.ForEach(backWindows, (window) => {
        window.alpha = 1;
        window.blocksRaycasts = true;
      });
      // Runtime objects destroyed after the restore, before the screen fades back in.
      DestroyResource();

      // The global BGM fades from its current volume (0 after a first DirectionTask run) back to
      // the volume saved in backupConfig, in parallel with the screen fade-in.
      coroutine = StartCoroutine(FadeBGM(GameSystem.inst.soundConfig, GameSystem.inst.soundConfig.bgmVolume, backupConfig.bgmVolume, 0.4f));
      yield return UGUI.FadeView.instance.FadeInTask(0.4f);
      yield return coroutine;

      isDirectioning = false;
    }

    /// <summary>
    /// ガチャ演出終了タスク。カード等、はがした時のスリープ
    /// </summary>
    /// <returns>コルーチン</returns>
    public IEnumerator SleepDirectionTask() {
      // Removes the same four listeners as EndDirectionTask.
      if (openWindow) {
        openWindow.frameArea.onClickKill.RemoveAllListeners();
        openWindow.frameArea.onClickAddGem.RemoveAllListeners();
        openWindow.onClickContinue.RemoveAllListeners();
        openWindow.onClickClose.RemoveAllListeners();
      }
      // Fades out and destroys the runtime objects, but leaves backWindows hidden, the screen
      // faded and isDirectioning true. That matches StartContinueDirection, which skips those
      // opening steps.
      yield return UGUI.FadeView.instance.FadeOutTask(0.4f);
      DestroyResource();
    }

    /// <summary>
    /// SEを鳴らす
    /// </summary>
    /// <returns>鳴らすオーディオ</returns>
    /// <param name="name">名前。リソースキャッシュのキー</param>
    /// <param name="mute">ミュート</param>
    /// <param name="volume">音量</param>
    private AudioSource PlayAudio(string name, bool mute, float volume) {
      // The cached prefab must carry an AudioSource. Returns null for an empty or unloaded key.
      // The returned source's GameObject is kept in a field and destroyed by DestroyResource.
      var gameObject = InstantiateFromResourceTable(name);
      if (gameObject) {
        var audioSource = gameObject.GetComponent<AudioSource>();
        audioSource.mute = mute;
        audioSource.volume = volume;
        audioSource.Play();
        return audioSource;
      }
      return null;
    }

    /// <summary>
    /// BGM音量を変更
    /// </summary>
    /// <returns>コルーチン</returns>
    /// <param name="soundConfig">オブジェクト</param>
    /// <param name="start">開始値。リアルタイムなのでSoundConfigからは取れないため</param>
    /// <param name="end">終了値。リアルタイムなのでSoundConfigからは取れないため</param>
    /// <param name="duration">変更にかける時間</param>
    private IEnumerator FadeBGM(SoundConfig soundConfig, float start, float end, float duration = 0.4f) {
      // Elapsed time is added before the Lerp, so the first frame already moves the volume. With
      // 0.1 s frames and duration 0.4, t steps through 0.25, 0.5, 0.75 and 1.0, and Lerp clamps
      // any overshoot.
      var second = 0f;
      while (second <= duration) {
        second += Time.deltaTime;

        soundConfig.bgmVolume = Mathf.Lerp(start, end, second / duration);
        yield return null;
      }
      // After the loop the exact end value is written, so the last frame leaves no rounding gap.
      soundConfig.bgmVolume = end;
    }

    /// <summary>
    /// リバサ抽選
    /// </summary>
    /// <returns>レア度替え後、リバサ後結果</returns>
    /// <param name="info">ガチャ爆死情報</param>
    private int SetReversalRarity(PaidShop.GachaPurchaseInfo info) {
      // Starts at 0 (RarityN), so an empty prize list returns N. Each call rolls again and
      // overwrites dispRare. Example: rares [N, SR, R] where the SR roll gives R produce dispRare
      // [0, 1, 1] and return 1.
      var prevMaxRarity = 0;

      for (var i = 0; i < info.gacha_prize.Count; ++i) {
        var result = info.gacha_prize[i];
        result.dispRare = GetDispRare(result.rare);

        prevMaxRarity = Mathf.Max(prevMaxRarity, result.dispRare);

      }
      return prevMaxRarity;
    }

    /// <summary>
    /// 必要なリソースパスを登録
    /// </summary>
    /// <param name="info">ガチャ爆死情報</param>
    /// <param name="dispMaxRarity">表示する一番高いレア度</param>
    private void RegistResourcePath(PaidShop.GachaPurchaseInfo info, int dispMaxRarity) {
      // カード素材デカいので、必要最低限ロードする

      for (var i = 0; i < info.gacha_prize.Count; ++i) {
        // Per prize, the keys are the flash effect, the backside effect chosen by dispRare, the
        // reversal backside (only when dispRare differs), the open effect and the open sound.
        // After the loop come one set of keys chosen by the maximum rarity. Muted sounds register
        // an empty key, which DownloadResourceTask skips.
        var result = info.gacha_prize[i];
        DictionaryExtension.AddUnique(resourcesTable, GetFlashEffectPath(result.rare, result.dispRare), null);
        DictionaryExtension.AddUnique(resourcesTable, GetBacksideEffectPath(result.dispRare), null);

        if (result.dispRare != result.rare) {
          DictionaryExtension.AddUnique(resourcesTable, GetReversalBacksideEffectPath(result.dispRare), null);
        }
        DictionaryExtension.AddUnique(resourcesTable, GetOpenEffectPath(result.rare, result.dispRare), null);
        DictionaryExtension.AddUnique(resourcesTable, GetOpenSE(result.rare, result.dispRare), null);
      }
      DictionaryExtension.AddUnique(resourcesTable, GetResultBackMoviePath(dispMaxRarity), null);
      DictionaryExtension.AddUnique(resourcesTable, GetCloudEffectPath(dispMaxRarity), null);
      DictionaryExtension.AddUnique(resourcesTable, GetCloudSE(dispMaxRarity), null);
      DictionaryExtension.AddUnique(resourcesTable, GetAppearSE(dispMaxRarity), null);
      DictionaryExtension.AddUnique(resourcesTable, GetResultBGM(dispMaxRarity), null);
    }

    /// <summary>
    /// リソース先読みコルーチン
    /// </summary>
    /// <returns>コルーチン</returns>
    public IEnumerator StartPreloadResource() {
      // Can run before any presentation to fill the cache with a fixed set of common keys and
      // download them.
      var list = GetPreLoadPathList();
      
      for (var i = 0; i < list.Count; ++i) {
        DictionaryExtension.AddUnique(resourcesTable, list[i], null);
      }
      yield return DownloadResourceTask();
    }

    /// <summary>
    /// リソースをダウンロードしてくる
    /// </summary>
    /// <returns>コルーチン</returns>
    private IEnumerator DownloadResourceTask() {
      // A load is started for every non-empty key before any is awaited, so the loads run
      // concurrently, and the coroutine then waits for each in turn.
      var coroutineList = new List<Coroutine>();
      var enumerator = resourcesTable.GetEnumerator();
      while (enumerator.MoveNext()) {
        var path = enumerator.Current.Key;
        if (string.IsNullOrEmpty(path)) {
          continue;
        }
        coroutineList.Add(AssetBundleManager.LoadResourceStart(((error, obj) => {
          // The callback checks that this component still exists and that an object arrived.
          // Otherwise the key keeps null.
          if (this && obj) {
            resourcesTable[path] = (GameObject)obj;
          }
        }), path));
      }

      foreach (var coroutine in coroutineList) {
        yield return coroutine;
      }
    }

    #region 演出リソースパス
    /// <summary>
    /// ムービーパス
    /// </summary>
    /// <returns>ムービーパス</returns>
    /// <param name="rarity">今回結果のレア度を求める場合はreverseensyutu.dispRare</param>
    public static string GetMoviePath(int rarity) {
      // Any rarity other than SR or R, including unknown values, falls back to the N movie.
      switch (rarity) {
        case RaritySR:
          return "GachaDirection/GachaManifest/Movie/u_gacha_movie_sr";
        case RarityR:
          return "GachaDirection/GachaManifest/Movie/u_gacha_movie_r";
        case RarityN:
        default:
          return "GachaDirection/GachaManifest/Movie/u_gacha_movie_n";
      }
    }

    /// <summary>
    /// ドロップ前演出
    /// </summary>
    /// <returns>演出</returns>
    /// <param name="rarity">くじをひいたカード</param>
    public static string GetBacksideEffectPath(int rarity) {
      // Unknown rarities fall back to the N backside effect.
      switch (rarity) {
        case RaritySR:
          return "GachaDirection/GachaManifest/Effect/u_gacha_sr_backside";
        case RarityR:
          return "GachaDirection/GachaManifest/Effect/u_gacha_r_backside";
        case RarityN:
        default:
          return "GachaDirection/GachaManifest/Effect/u_gacha_n_backside";
      }
    }

    /// <summary>
    /// リバサドロップ前演出
    /// </summary>
    /// <returns>演出</returns>
    /// <param name="dispRarity">リバサ後カードレア度。SRよりRの方が必要などのパターンがあるため、dispRare基準</param>
    public static string GetReversalBacksideEffectPath(int dispRarity) {
      // The same key is returned whatever dispRarity is.
      return "GachaDirection/GachaManifest/Effect/u_gacha_reversal_backside";
    }

    /// <summary>
    /// ドロップ後演出
    /// </summary>
    /// <returns>演出</returns>
    /// <param name="rarity">演出利用時初めに引いたカード</param>
    /// <param name="dispRarity">最終的に表示されるカードレア度。SRよりRの方が必要などのパターンがあるため、dispRare基準</param>
    public static string GetOpenEffectPath(int rarity, int dispRarity) {
      // リバサ時
      if (rarity != dispRarity) {
        // When rarity and dispRarity differ, a dispRarity of N or R selects a reversal effect.
        // Since GetDispRare only lowers SR, the rarity here is SR; for example SR shown as R gives
        // the sr-to-r reversal path.
        switch (dispRarity) {
          case RarityN:
            return "GachaDirection/GachaManifest/Effect/u_gacha_reversal_backside_to_n";
          case RarityR:
            return "GachaDirection/GachaManifest/Effect/u_gacha_reversal_sr_backside_to_r";
        }
      }

      // Unchanged rarity, or a differing dispRarity of SR, is chosen by the drawn rarity.
      switch (rarity) {
        case RaritySR:
          return "GachaDirection/GachaManifest/Effect/u_gacha_sr_backside_to_sr";
        case RarityR:
          return "GachaDirection/GachaManifest/Effect/u_gacha_r_backside_to_r";
        case RarityN:
        default:
          return "GachaDirection/GachaManifest/Effect/u_gacha_n_backside_to_n";
      }
    }

    /// <summary>
    /// 枠画面フラッシュ用
    /// </summary>
    /// <returns>演出</returns>
    /// <param name="rarity">演出利用時初めに引いたカード</param>
    /// <param name="dispRarity">最終的に表示されるカードレア度。SRよりRの方が必要などのパターンがあるため、dispRare基準</param>
    public static string GetFlashEffectPath(int rarity, int dispRarity) {
      // The path depends only on whether the displayed rarity equals the drawn one.
      if (rarity == dispRarity) {
        return "GachaDirection/GachaManifest/Effect/u_gacha_frame_flash_to_sr";
      }
      return "GachaDirection/GachaManifest/Effect/u_gacha_frame_reversal_flash";
    }

    /// <summary>
    /// 煙演出
    /// </summary>
    /// <returns>演出</returns>
    /// <param name="rarity">引いたカードのうち、一番高いレア度</param>
    public static string GetCloudEffectPath(int rarity) {
      // The same key is returned for every rarity.
      return "GachaDirection/GachaManifest/Effect/u_gacha_result_backside_e_1";
    }

    /// <summary>
    /// 演出終了後背面
    /// </summary>
    /// <returns>演出</returns>
    /// <param name="rarity">引いたカードのうち、一番高いレア度</param>
    public static string GetResultBackMoviePath(int rarity) {
      // The same key is returned for every rarity.
      return "GachaDirection/GachaManifest/Effect/u_gacha_result_backside_e_2";
    }
    #endregion

    #region 演出SEパス
    /// <summary>
    /// ドロップ前
    /// </summary>
    /// <returns>SE</returns>
    /// <param name="rarity">引いたカードのうち、一番高いレア度</param>
    public static string GetCloudSE(int rarity) {
      // Muted UI sound gives an empty key. That key is never downloaded, so PlayAudio returns
      // null.
      if (GameSystem.inst.uiSoundConfig.isMuteUi) {
        return string.Empty;
      }
      return "GachaDirection/GachaManifest/Sound/u_gacha_se_cloud_1";
    }

    /// <summary>
    /// ドロップ後
    /// </summary>
    /// <returns>SE</returns>
    /// <param name="rarity">引いたカードのうち、一番高いレア度</param>
    public static string GetAppearSE(int rarity) {
      // Same mute rule as GetCloudSE.
      if (GameSystem.inst.uiSoundConfig.isMuteUi) {
        return string.Empty;
      }
      return "GachaDirection/GachaManifest/Sound/u_gacha_se_card";
    }

    /// <summary>
    /// 演出結果
    /// </summary>
    /// <returns>SE</returns>
    /// <param name="rarity">dispRare。rareではなくdispRareにしないと、ピックアップくじのR出現対応できない</param>
    /// <param name="dispRarity">退避版dispRareか？</param>
    public static string GetOpenSE(int rarity, int dispRarity) {
      // Mute is checked first. The result then depends only on whether the two rarities are equal.
      if (GameSystem.inst.uiSoundConfig.isMuteUi) {
        return string.Empty;
      }
      if (rarity == dispRarity) {
        return "GachaDirection/GachaManifest/Sound/u_gacha_se_singlecard_result";
      }
      return "GachaDirection/GachaManifest/Sound/u_gacha_se_singlereverse_card_result";
    }

    /// <summary>
    /// 演出結果BGM
    /// </summary>
    /// <returns>BGM</returns>
    /// <param name="rarity">引いたカードのうち、一番高いレア度</param>
    public static string GetResultBGM(int rarity) {
      // Uses the global BGM mute as it is when called, not resultBGMConfig.
      if (GameSystem.inst.soundConfig.isMuteBgm) {
        return string.Empty;
      }
      return "GachaDirection/GachaManifest/Sound/u_gacha_bgm_result";

    }

    /// <summary>
    /// 演出終結果SE一覧
    /// </summary>
    /// <returns>SEとBGM</returns>
    public static List<string> GetPreLoadPathList() {
      // AddUnique on the list keeps one copy of each key, so an empty string from a muted sound
      // appears at most once.
      var result = new List<string>();
      var uiMute = GameSystem.inst.uiSoundConfig.isMuteUi;
      var soundMute = GameSystem.inst.soundConfig.isMuteBgm;

      // Flash keys for both an unchanged and a reversal case.
      result.AddUnique(GetFlashEffectPath(RarityN, RarityN));
      result.AddUnique(GetFlashEffectPath(RaritySR, RarityN));

      result.AddUnique(GetCloudEffectPath(RarityN));
      result.AddUnique(GetResultBackMoviePath(RarityN));

      result.AddUnique(GetBacksideEffectPath(RaritySR));
      result.AddUnique(GetReversalBacksideEffectPath(RarityN));
      result.AddUnique(GetOpenEffectPath(RarityN, RarityN));
      result.AddUnique(GetOpenEffectPath(RarityR, RarityR));
      result.AddUnique(GetOpenEffectPath(RaritySR, RaritySR));

      result.AddUnique(GetBacksideEffectPath(RarityN));
      result.AddUnique(GetBacksideEffectPath(RarityR));

      // SR shown as N, the reversal open effect.
      result.AddUnique(GetOpenEffectPath(RaritySR, RarityN));

      result.AddUnique(GetCloudSE(RarityN));

      result.AddUnique(GetOpenSE(RarityN, RarityN));
      result.AddUnique(GetOpenSE(RaritySR, RarityN));

      result.AddUnique(GetResultBGM(RarityN));

      return result;
    }
    #endregion

    /// <summary>
    /// 名前を表示するまでの時間
    /// </summary>
    /// <returns>時間</returns>
    /// <param name="rarity">引いたカードのレア度</param>
    /// <param name="dispRarity">表示するカードのレア度</param>
    public static float GetNameDispWait(int rarity, int dispRarity) {
      // A 1 s delay applies only when the displayed rarity differs from the drawn one.
      if (rarity == dispRarity) {
        return 0.0f;
      }
      return 1.0f;
    }

    /// <summary>
    /// 表示レア度を更新
    /// </summary>
    /// <returns>表示レア度</returns>
    /// <param name="rarity">引いたカードのレア度</param>
    public static int GetDispRare(int rarity) {
      // Only SR is rolled. For example, rate 0.05 is below 0.08 and gives N, rate 0.10 falls in
      // 0.08 to 0.23 and gives R, and rate 0.5 keeps SR. That makes about 8% N, 15% R and 77% SR.
      if (rarity == RaritySR) {
        var rate = Random.value;
        var limit = 0.08f;
        if (rate < limit) {
          return RarityN;
        }
        limit += 0.15f;
        if (rate < limit) {
          return RarityR;
        }
        return rarity;
      }
      return rarity;
    }

    /// <summary>
    /// レアリティに応じたSortingOrderを適応
    /// </summary>
    public static void SetCanvasSortingOrder(GameObject obj, OrderLayer layer) {
      // When obj is non-null it must have a Canvas. The enum values from -6 to -1 become its
      // sorting order.
      if (obj) {
        var canvas = obj.GetComponent<Canvas>();
        canvas.overrideSorting = true;
        canvas.sortingOrder = (int)layer;
      }
    }

    /// <summary>
    /// レアリティに応じたSortingOrderを適応
    /// </summary>
    public static void SetSortingOrder(GameObject obj, OrderLayer layer) {
      SetSortingOrder(obj, (int)layer);
    }

    /// <summary>
    /// レアリティに応じたSortingOrderを適応
    /// </summary>
    public static void SetSortingOrder(GameObject obj, int layer) {
      // Includes inactive children, so renderers enabled later already carry the order.
      if (obj) {
        var renderers = obj.GetComponentsInChildren<Renderer>(true);
        for (var index = 0; index < renderers.Length; ++index) {
          renderers[index].sortingOrder = layer;
        }
      }
    }

    /// <summary>
    /// 時間設定取得
    /// </summary>
    /// <returns>時間</returns>
    /// <param name="gameObject">時間設定があるオブジェクト</param>
    /// <param name="defaultTime">取得失敗時の時間</param>
    /// <param name="key">どのキー</param>
    public static float GetEventTime(GameObject gameObject, float defaultTime, string key = null) {
      // Reads the first EventTime found on the object or its children. A null or empty key takes
      // the first element, and a named key takes the first match. With no object, component or
      // match, defaultTime is returned, as with 5.0 s for the cloud effect.
      var time = defaultTime;
      if (gameObject) {
        var eventTime = gameObject.GetComponentInChildren<EventTime>();
        if (eventTime) {
          var elements = eventTime.eventElements;
          for (var index = 0; index < elements.Length; ++index) {
            if (string.IsNullOrEmpty(key) || elements[index].name == key) {
              time = elements[index].time;
              break;
            }
          }
        }
      }
      return time;
    }
  }
}
