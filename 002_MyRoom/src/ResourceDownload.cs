/*
 * Runs a one-shot flow that asks the player to confirm an extra download. It then gathers asset
 * bundle paths for every map and monster entry, drops those already cached, and downloads the rest
 * one at a time. Create adds the component to a new GameObject, and Awake starts Execute, which
 * chains NeedResourceCheck, BundleCachedCheck and DownloadTask over one shared path array; cached
 * entries are set to null so the download step skips them. The counters and the state raise
 * UnityEvents only when their value changes, and CreateWindow hooks the progress window to them.
 * The object destroys itself when the flow ends or Cancel is called.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// アセットバンドルをダウンロードする。
/// </summary>
public class ResourceDownload : MonoBehaviour
{
#region クラス定義
    public class ProgressChangeEvent : UnityEvent<float>
    {
    }

    public class StateChangeEvent : UnityEvent<State>
    {
    }
#endregion

#region 定数
    /// <summary>
    /// Read only by BundleCachedCheck, which yields a frame once more than this many milliseconds
    /// have passed; path collection instead yields once per element.
    /// </summary>
    protected const float CheckTimeMaxPerFrameMs = 10f;  // パス確認チェック処理の最大時間（ms）
    /// <summary>
    /// DownloadTask compares this with PluginUtil.AvailableStorageMB and fails with "StorageFull"
    /// when less is free.
    /// </summary>
    protected const int NeedFreeSpaceMb = 30;  // 必要な空き容量（MB）
#endregion

#region インスタンス変数
    private int _checkCountCurrent = 0;  // パス確認チェックの現在数値
    private int _downloadCountCurrent = 0;  // ダウンロードの現在数値
    private State _state = State.Init;

	/// <summary>
	/// Suffix for bundle paths built here; monster materials use ".asset" instead.
	/// </summary>
	protected readonly string assetExtension = "assetbundle";

    // パス確認チェックの進捗遷移
    private ProgressChangeEvent _onCheckProgressChanged = new ProgressChangeEvent();

    // ダウンロードの進捗遷移
    private ProgressChangeEvent _onDownloadProgressChanged = new ProgressChangeEvent();

    // 処理状態の遷移
    private StateChangeEvent _onStateChanged = new StateChangeEvent();
#endregion

#region Property
    /// <summary>
    /// Every cache check and download goes through this overridable accessor, which by default
    /// returns the shared AssetBundleManager.inst.
    /// </summary>
    protected virtual AssetBundleManager assetBundleManager
    {
        get { return AssetBundleManager.inst; }
    }

    // ダウンロード進捗表示ウインドウ
    protected virtual ResourceDownloadWindow window
    {
        get; set;
    }

    // パス確認チェックの進捗遷移
    public virtual ProgressChangeEvent onCheckProgressChanged
    {
        get { return _onCheckProgressChanged; }
    }

    // ダウンロードの進捗遷移
    public virtual ProgressChangeEvent onDownloadProgressChanged
    {
        get { return _onDownloadProgressChanged; }
    }

    // 処理状態の遷移
    public virtual StateChangeEvent onStateChanged
    {
        get { return _onStateChanged; }
    }

    // パス確認チェックの現在数値
    public virtual int checkCountCurrent
    {
        get { return _checkCountCurrent; }

        // Listeners get the ratio value / checkCountMax, and only when the value actually changes;
        // e.g. with checkCountMax 40, moving from 9 to 10 sends 0.25.
        set
        {
            if (value != _checkCountCurrent)
            {
                _checkCountCurrent = value;
                // 進捗状態が更新された通知
                onCheckProgressChanged.Invoke((float)value / checkCountMax);
            }
            else
            {
                _checkCountCurrent = value;
            }
        }
    }

    // パス確認チェックの最大数値
    public virtual int checkCountMax { get; protected set; }

    // ダウンロードの現在数値
    public virtual int downloadCountCurrent
    {
        get { return _downloadCountCurrent; }

        // Both BundleCachedCheck (cached paths) and DownloadTask (finished downloads) increment
        // this, so it reaches downloadCountMax once every path is either cached or downloaded;
        // e.g. 10 paths with 3 cached report 0.3 before any download starts.
        protected set
        {
            if (value != _downloadCountCurrent)
            {
                _downloadCountCurrent = value;
                // 進捗状態が更新された通知
                onDownloadProgressChanged.Invoke((float)value / downloadCountMax);
            }
            else
            {
                _downloadCountCurrent = value;
            }
        }
    }
    
    // ダウンロードの最大数値
    public virtual int downloadCountMax { get; protected set; }

    // 処理状態
    public virtual State state
    {
        get { return _state; }

        // Assigning the same state again raises no event, so DownloadTask setting Download before
        // every path notifies the window only once.
        protected set
        {
            if (_state != value)
            {
                _state = value;
                // 処理状態が変わった通知
                onStateChanged.Invoke(value);
            }
            else
            {
                _state = value;
            }

        }
    }
#endregion

#region メソッド
    /// <summary>
    /// AddComponent runs Awake at once, so this call alone starts the whole confirm-and-download
    /// flow.
    /// </summary>
    public static ResourceDownload Create()
    {
        GameObject go = new GameObject("ResourceDownload");
        return go.AddComponent<ResourceDownload>();
    }

    // Unity コールバック関数
    protected virtual void Awake()
    {
        StartCoroutine(Execute());
    }

    // コールバック関数
    protected virtual void OnDestroy()
    {
        // Also runs after Cancel destroys the object, so the window is removed on every exit path;
        // DestroyWindow returns early if it is already gone.
        DestroyWindow();

        onCheckProgressChanged.RemoveAllListeners();
        onDownloadProgressChanged.RemoveAllListeners();
    }


    /// <summary>
    /// ウインドウを作成する。
    /// </summary>
    protected virtual void CreateWindow()
    {
        GameObject go = null;
        // The prefab is parented under the UI root with worldPositionStays false, so it keeps its
        // own local layout.
        var prefab = Resources.Load<GameObject>("UI_LoadingWindow");

        go = GameObject.Instantiate(prefab);
        go.transform.SetParent(GameSystemBase.UIRoot.transform, false);
        window = go.GetComponent<ResourceDownloadWindow>();

        // The window's close button calls Cancel, which destroys this object and stops Execute and
        // the coroutines nested in it.
        window.onCloseClicked.AddListener(Cancel);

        onCheckProgressChanged.AddListener(window.UpdateCheckProgress);
        onDownloadProgressChanged.AddListener(window.UpdateDownloadProgress);
        onStateChanged.AddListener(window.UpdateState);

        // 初期ステート個設定
        window.UpdateState(state);
    }

    /// <summary>
    /// ウインドウを削除する。
    /// </summary>
    protected virtual void DestroyWindow()
    {
        if (!window) return;

        Destroy(window.gameObject);
        window.onCloseClicked.RemoveListener(Cancel);
    }

    /// <summary>
    /// 確認ダイアログを生成する。
    /// </summary>
    /// <param name="dest">結果は「はい」が true, 「いいえ」が false</param>
    protected virtual GameObject CreateComfirmDialog(Action<bool> dest)
    {
        GameObject go = null;
        var prefab = Resources.Load<GameObject>("UI_TutorialDialogSet");

        go = GameObject.Instantiate(prefab);
        go.transform.SetParent(GameSystemBase.UIRoot.transform, false);

        // YesNoWindow is added onto the instantiated prefab; ResFunc passes the player's answer to
        // dest, and Execute polls the returned GameObject until it is inactive.
        var window = go.AddComponent<YesNoWindow>();
        window.ResFunc = dest;
        window.SetText(
            StringTable.GetStringTable(StringTable.TableData.NeedAdditionalDL),
            StringTable.GetStringTable(StringTable.TableData.AskYouReally)
            );

        window.SetButtonText(
            StringTable.GetStringTable(StringTable.TableData.Yes),
            StringTable.GetStringTable(StringTable.TableData.No)
            );

        return window.gameObject;
    }

    /// <summary>
    /// 成功ダイアログを生成する。
    /// </summary>
    protected virtual GameObject CreateSuccessDialog()
    {
        // The success and failure dialogs are both modal OKWindows with one OK button; Execute
        // waits until each one's GameObject is no longer active.
        var win = OKWindow.Create();

        win.SetText(
            StringTable.GetStringTable(StringTable.TableData.DownloadCompleted),
            StringTable.GetStringTable(StringTable.TableData.Completed)
            );

        win.SetModal();

        win.SetButtonText(StringTable.GetStringTable(StringTable.TableData.OK));

        return win.gameObject;
    }

    /// <summary>
    /// 失敗ダイアログを生成する。
    /// </summary>
    protected virtual GameObject CreateFailureDialog()
    {
        var win = OKWindow.Create();

        win.SetText(
            StringTable.GetStringTable(StringTable.TableData.DownloadAbort),
            StringTable.GetStringTable(StringTable.TableData.DownloadInterruption)
            );
        win.SetModal();
        win.SetButtonText(StringTable.GetStringTable(StringTable.TableData.OK));

        return win.gameObject;
    }

    /// <summary>
    /// 対象になりるファイルパスを取得
    /// </summary>
    protected virtual IEnumerator NeedResourceCheck(Action<string[]> pathListDest)
    {
        var list = new List<string>();

        // マップデータとモンスターデータ
        FieldData fieldData = GlobalResources.GLOBAL_RESOURCES.fieldData;
        MonsterData monsterData = GlobalResources.GLOBAL_RESOURCES.monsterData;
        // The counters are reset and the maximum is set before any element is checked, so the
        // first progress event already divides by the full total.
        checkCountCurrent = 0;
        checkCountMax = 0;
        // The maximum is the sum of element counts; each map and monster checked adds one.
        checkCountMax += fieldData.elementCount;
        checkCountMax += monsterData.elementCount;
        state = State.PathCheck;
        // Both checks append to the same list, so a path already added by the map check is skipped
        // by the monster check where Contains is used.
        yield return TargetMapCheck(list, fieldData);  // マップ関係
        yield return TargetMonsterCheck(list, monsterData);  // モンスター関係

        // The result is returned through the callback because a coroutine cannot return a value;
        // Execute stores it in dlList.
        pathListDest(list.ToArray());
        yield break;
    }

    /// <summary>
    /// マップデータを確認
    /// </summary>
    protected virtual IEnumerator TargetMapCheck(List<string> list, FieldData fieldData)
    {
        string header = "[TargetMapCheck]";

        // The stopwatch times the whole scan including the frames it yields, and the finally block
        // stops it even if the coroutine is stopped early.
        Stopwatch sw = new Stopwatch();
        try
        {
            sw.Start();

            foreach (var kv in fieldData)
            {
                // Yields one frame per map element, so N elements take at least N frames and the
                // progress bar moves once per frame.
                yield return null;
                checkCountCurrent++;

                FieldElement tmp = kv.Value;
                // Image and enemy image paths are added whenever they are non-empty, without the
                // Contains check used for the collider and background paths below.
                string loadPath = tmp.ImagePath;
                // マップ本体
                if (!string.IsNullOrEmpty(loadPath))
                {
                    list.Add(loadPath);
                }

                // 敵配置
                loadPath = tmp.EnemyImagePath;
                if (!string.IsNullOrEmpty(loadPath))
                {
                    list.Add(loadPath);
                }

                string fileName;

                // map collider
                fileName = $"MapCollider/{tmp.mapName}";
                loadPath = $"{Def.BundleRootPath}/{fileName}.{assetExtension}";
                if (!string.IsNullOrEmpty(loadPath))
                {
                    if (!list.Contains(loadPath))
                    {
                        list.Add(loadPath);
                    }
                }

                // 背景色
                fileName = $"Background/{Def.TextureSphereStandard}";
                loadPath = $"{Def.BundleRootPath}/{fileName}.{assetExtension}";
                if (!string.IsNullOrEmpty(loadPath))
                {
                    if (!list.Contains(loadPath))
                    {
                        list.Add(loadPath);
                    }
                }
            }
            sw.Stop();
            D.debug($"{header}ファイルパス確認処理完了! 経過時間:{sw.ElapsedMilliseconds}");
        }
        finally
        {
            sw.Stop();
            sw.Reset();
        }
        yield break;
    }

    /// <summary>
    /// モンスターデータを確認
    /// </summary>
    protected virtual IEnumerator TargetMonsterCheck(List<string> list, MonsterData monsterData)
    {
        string header = "[TargetMonsterCheck]";

        Stopwatch sw = new Stopwatch();
        try
        {
            sw.Start();

            foreach (var kv in monsterData)
            {
                yield return null;
                checkCountCurrent++;

                Monster tmp = kv.Value;
                string loadPath = "";

                // 本体
                string fileName = $"{Def.BundleRootPath}/Monster/{tmp.Id}/{tmp.Id}{tmp.Rank}";
                string modelAssetName = $"{fileName}.{assetExtension}";
                string materialAssetName = $"{fileName}.asset";

                // モデル
                loadPath = modelAssetName;
                if (string.IsNullOrEmpty(loadPath))
                {
                    D.error($"{header}{tmp.Id}{tmp.Rank}のパスが不正です");
                }
                else
                {
                    if (!list.Contains(loadPath))
                    {
                        list.Add(loadPath);
                    }
                }

                // マテリアル
                loadPath = materialAssetName;
                if (string.IsNullOrEmpty(loadPath))
                {
                    D.error($"{header}{tmp.Id}{tmp.Rank}のパスが不正です");
                }
                else
                {
                    if (!list.Contains(loadPath))
                    {
                        list.Add(loadPath);
                    }
                }
            }
            sw.Stop();
            D.debug($"{header}ファイルパス確認処理完了! 経過時間:{sw.ElapsedMilliseconds}");
        }
        finally
        {
            sw.Stop();
            sw.Reset();
        }

        yield break;
    }

    /// <summary>
    /// キャッシュ済みのバンドルを確認し、ダウンロード対象から外す。
    /// </summary>
    protected virtual IEnumerator BundleCachedCheck(string[] pathList)
    {
        Stopwatch sw = new Stopwatch();
        sw.Start();

        // The maximum counts every collected path, cached or not, so progress starts from the
        // share that is already cached.
        this.downloadCountMax = pathList.Length;
        state = State.PrevLoad;

        for (int i = 0; i < pathList.Length; i++)
        {
            // The check runs before each path, so at least one path is checked per frame and a
            // frame is yielded only after 10 ms have been used.
            if (sw.ElapsedMilliseconds > CheckTimeMaxPerFrameMs)
            {
                sw.Stop();
                sw.Reset();
                yield return null;
                sw.Start();
            }

            if (assetBundleManager.isCachedFromPath(pathList[i]))
            {
                // キャッシュ済みなのでダウンロード対象から外す
                downloadCountCurrent++;
                // The entry is set to null in place; Execute passes the same array to
                // DownloadTask, which skips empty entries.
                pathList[i] = null;
            }
        }

        sw.Stop();
    }

    /// <summary>
    /// ダウンロードを行う。
    /// </summary>
    protected virtual IEnumerator DownloadTask(string[] pathList, Action<string> isErrorDest)
    {
        string errorText = null;
        // If storage is short, nothing is downloaded and the method ends without yielding, going
        // straight to Failure.
        if(PluginUtil.AvailableStorageMB < NeedFreeSpaceMb)
        {
            // 空き容量が足りないエラー
            // エラーを表示して戻る
            isErrorDest("StorageFull");
            state = State.Failure;
        }
        else
        {
            foreach (var path in pathList)
            {
                if (string.IsNullOrEmpty(path))
                {
                    // nullの場合はキャッシュ済みなのでスキップ
                    continue;
                }

                state = State.Download;
                // The download coroutine runs on the manager's own MonoBehaviour; yielding the
                // returned Coroutine waits for it to finish, and its callback stores any error
                // text in errorText.
                Coroutine c = assetBundleManager.StartCoroutine(assetBundleManager.downloadResourceTask(
                    (res) => errorText = res, path, true));
                yield return c;

                // The counter moves forward even for a failed path, before the error is checked.
                downloadCountCurrent++;

                if (!string.IsNullOrEmpty(errorText))
                {
                    isErrorDest(errorText);
                    state = State.Failure;
                    yield break;
                }
            }

            // Also reached when every path was cached, in which case the state goes from PrevLoad
            // to Success without passing through Download.
            state = State.Success;
        }
    }

    /// <summary>
    /// ダウンロード処理を中止する。
    /// </summary>
    public virtual void Cancel()
    {
        // Set before Destroy so the window hears Cancelled through onStateChanged while it is
        // still subscribed.
        state = State.Cancelled;
        Destroy(gameObject);
    }

    /// <summary>
    /// ダウンロード処理を開始する。
    /// </summary>
    protected virtual IEnumerator Execute()
    {
        // 確認ダイアログ表示
        bool isOkay = false;
        GameObject go = CreateComfirmDialog((res) => isOkay = res);
        // isOkay stays false unless the dialog reports "yes", so closing it any other way counts
        // as declining.
        while (go.activeInHierarchy)
        {
            yield return null;
        }
        Destroy(go);

        if (isOkay)
        {
            CreateWindow();

            // ダウンロードするバンドルを確認する。
            string[] dlList = null;
            yield return NeedResourceCheck((dest) => dlList = dest);
            // The two steps must run in this order: BundleCachedCheck needs the array that
            // NeedResourceCheck fills, and each yield return waits for the nested coroutine to
            // finish.
            yield return BundleCachedCheck(dlList);

            string errorText = null;
            yield return DownloadTask(dlList, (dest) => errorText = dest);
            dlList = null;

            // windowを削除
            DestroyWindow();

            // A non-empty errorText, from either the storage check or a failed download, selects
            // the failure dialog.
            if (string.IsNullOrEmpty(errorText))
            {
                go = CreateSuccessDialog();
            }
            else
            {
                go = CreateFailureDialog();
            }

            while (go.activeInHierarchy)
            {
                yield return null;
            }
            Destroy(go);

            // The component's own GameObject is destroyed only after the result dialog has closed,
            // which ends the flow and runs OnDestroy.
            Destroy(gameObject);
        }
        else
        {
            // ダウンロードしない場合はそのまま終了
            Destroy(gameObject);
        }
    }
#endregion

#region enum
    // ダウンロードの状態
    public enum State
    {
        /// <summary>
        /// Execute moves through Init, PathCheck and PrevLoad, then Download when anything is left
        /// to fetch, and ends in Success or Failure; only Cancel sets Cancelled.
        /// </summary>
        Init,  // 初期状態
        PathCheck,  // 必要パスを計算している
        PrevLoad,  // キャッシュ済み確認など
        Download,  // ダウンロード中
        Success,  // 完了
        Failure,  // 失敗
        Cancelled,  // 中断
    }

#endregion

}
