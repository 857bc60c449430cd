using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class DownloadAssetBundle : MonoBehaviour
{
    private LoadingLabel loadingLabel;
    private string pathDownloadFailed;
    private bool isFirstLoginLoad;
    private int currentProgressForLogin;
    private bool isDoneForLogin;
    private bool isDoneForAll;

    public string PathDownloadFailed { get { return pathDownloadFailed; } }
    public bool IsDoneLoadSysmotion { get; private set; }
    public bool IsFirstLoginLoad { get { return isFirstLoginLoad; } }
    public int CurrentProgressForLogin { get { return currentProgressForLogin; } }
    public bool IsDoneForLogin { get { return isDoneForLogin; } }
    public bool IsDoneForAll { get { return isDoneForAll; } }

    private void Awake()
    {
        // A missing key reads as 0, which means this is the first login on this device.
        isFirstLoginLoad = (PlayerPrefs.GetInt(ConstValue.FIRST_LOGIN_PREFS_KEY, 0) == 0);
    }

	IEnumerator Start ()
    {
        // Run the whole load inside Start so callers can poll the IsDone flags while it proceeds.
        yield return StartDownloadAssetBundle();
	}

    IEnumerator StartDownloadAssetBundle()
    {
        CompactDictionary<string, AnimationClip> cacheMotionAnimeClip = null;
        CompactDictionary<string, Animation> loadMotionCache = null;
        SysmotionElement[] motionElements;
        var GR = GlobalResources.GLOBAL_RESOURCES;

        // assetbunble用意ができていない場合は実行コンポーネントを削除して戻る
        if(GameSystem.inst == null || EffectManager.inst == null)
        { 
            // Without these singletons nothing can load, so the component removes itself and the
            // done flags stay false.
            Destroy(gameObject);
            yield break;
        }

        // ローディングプレハブがなければ自分で生成
        if (loadingLabel == null)
        {
            string loadPrefab = "UI/UIPrefab/LoadingLabel";

            // This is created only when no label was assigned, and the instance is kept for Show
            // and drawRegion below.
            var loadObj = Instantiate(Resources.Load<GameObject>(loadPrefab)) as GameObject;
            loadingLabel = loadObj.GetComponent<LoadingLabel>();
        }

        loadingLabel.Show();

        // This sets the starting display region of the label's image widget before any progress is
        // shown.
        loadingLabel.ImageWidget.drawRegion = new Vector4(0.0f, 0.0f, 0.0f, 1.0f);

        // 進行度の数値を設定する
        // 演出 - 1～20%無限ループ、21～40%モーション、41～60%アビリティ＆攻撃判定、61～75%スキル、76～100%エフェクト
        int target_progress = 0;
        int prev_progress = 0;

        // 一回しかDLしない
        loadMotionCache = null;

        var assetBundleManager = AssetBundleManager.inst;

        Debug.Log("SysmotionDataTable.GetAll");
        motionElements = SysmotionDataTable.GetAll();

        // ロード数
        int element_count = (GR.MotionData != null ? GR.MotionData.Length : 0) + (GR.AttackCollisionData != null ? GR.AttackCollisionData.Length : 0) + motionElements.Length + (GR.TenseDataArray!=null? GR.TenseDataArray.Length : 0) + (GR.SkillMotionData.Count > 0 ? GR.SkillMotionData.Count : 0);
        int doneDownloadCount = 0;
        Debug.Log("Start:doneDownloadCount(" + doneDownloadCount + ") element_count(" + element_count + ")");

        // 表示数を表して進行度を計算するメソッド
        System.Action<int, int> progressFunc = (max, num) =>
        {
            int progress = (target_progress - prev_progress);
            // Linear interpolation from prev_progress toward target_progress by num/max, with
            // integer division. For example, prev 0, target 20, max 50 and num 10 give 0 +
            // (10*20)/50 = 4.
            currentProgressForLogin = prev_progress + (num * progress) / max;
        };

        target_progress = 20;
        // Show the starting point of the 0 to 20 band before any download begins.
        progressFunc.Invoke(element_count, doneDownloadCount);
        yield return new WaitWhile(() => GameSystem.inst == null);
        yield return new WaitWhile(() => EffectManager.inst == null);

        Debug.Log("GR.MotionData");
        //モーションデータのダウンロード
        foreach (var element in GR.MotionData)
        {
            if (element == null)
                continue;

            var motionPath = element.GetAssetPath();

            string err = null;
            GameObject loadPrefab = null;
            assetBundleManager.downloadResource(motionPath, AssetBundleManager.ResourceType.Prefabs, (arg1, prefabObj) =>
            {
                err = arg1;
                // This is counted in the callback even on failure or a missing Animation, but
                // progress is only pushed on success. A failed element moves the bar on the next
                // successful one.
                doneDownloadCount++;

                if (err != null)
                    return;

                loadPrefab = prefabObj as GameObject;

                if (loadPrefab == null)
                    return;

                // モーションファイルを追加する
                Animation a = loadPrefab.GetComponent<Animation>();

                if (a == null)
                    return;

                foreach (AnimationState state in a)
                {
                    GR.motionAnimClip.Add(state.name, state.clip);
                }

                progressFunc.Invoke(element_count, doneDownloadCount);
            }, false);
            // Wait until the manager has no pending loads so each bundle finishes before the next
            // request. This lets the next iteration start from a settled state.
            yield return new WaitWhile(() => assetBundleManager.countOfLoading() > 0);
            Debug.Log("Done:MotionData(" + doneDownloadCount + ") element_count(" + element_count + ")");
        }

        Debug.Log("GR.AttackCollisionData");
        // アタッチくんのデータのダウンロード
        foreach (var pair in GR.AttackCollisionData)
        {
            string err = null;
            GameObject prefabObj = null;

            var element = pair.Value;
            var motionPath = element.attackBundleName;

            if (!string.IsNullOrEmpty(element.attackBundleName))
            {
                assetBundleManager.downloadResource(motionPath, AssetBundleManager.ResourceType.Prefabs, (arg1, obj) => {
                    err = arg1;
                    prefabObj = obj as GameObject;
                }, false);
                // The callback fills err and prefabObj. Waiting here guarantees they are set
                // before the code below reads them.
                yield return new WaitWhile(() => assetBundleManager.countOfLoading() > 0);
            }

            if (prefabObj != null)
            {
                // モーションファイルを追加する
                Animation a = prefabObj.GetComponent<Animation>();

                CommonUtilBase.SetAnimSpeedLimit(a, CommonUtilBase.MINIMUM_SPEED);

                if (a != null)
                {
                    foreach (AnimationState state in a)
                    {
                        GR.motionAnimClip.Add(state.name, state.clip);
                    }
                }
            }

            if (err != null)
            {
                pathDownloadFailed = element.attackBundleName;
                Debug.Log("downloadResource:err:" + err);
            }

            // This is counted once per entry whether the bundle name was empty, the download
            // failed or it succeeded, so the total stays aligned with element_count.
            doneDownloadCount++;
            progressFunc.Invoke(element_count, doneDownloadCount);
            Debug.Log("GR.AttackCollisionData:(" + doneDownloadCount + ") element_count(" + element_count + ")");
        }

        Debug.Log("SysmotionElement");
        // システムモーションのダウンロード
        foreach(SysmotionElement selement in motionElements)
        {
            if (selement == null)
                continue;

            if (loadMotionCache == null)
                loadMotionCache = GenericDictionaryPool<string, Animation>.Get();

            // The same motionBundlename is downloaded only once. Repeats are skipped without
            // bumping doneDownloadCount, so the bar can end below the band's target.
            if (loadMotionCache.ContainsKey(selement.motionBundlename))
                continue;

            string err = null;
            GameObject loadPrefab = null;

            var motionPath = CommonUtilBase.GetMotionAssetBundlePath(selement.motionBundlename);

            if (!string.IsNullOrEmpty(motionPath))
            {
                assetBundleManager.downloadResource(motionPath, AssetBundleManager.ResourceType.Prefabs, (arg1, obj) => {
                    err = arg1;
                    loadPrefab = obj as GameObject;
                }, false);
                yield return new WaitWhile(() => assetBundleManager.countOfLoading() > 0);
            }

            if (loadPrefab != null)
            {
                // モーションファイルを追加する
                Animation a = loadPrefab.GetComponent<Animation>();

                CommonUtilBase.SetAnimSpeedLimit(a, CommonUtilBase.MINIMUM_SPEED);

                if (a != null)
                {
                    foreach (AnimationState state in a)
                    {
                        GR.motionAnimClip.Add(state.name, state.clip);
                    }
                }
            }

            // Only successful loads enter the cache. A null prefab with no error is neither cached
            // nor recorded as failed.
            if (err == null && loadPrefab != null)
            {
                loadMotionCache.Add(selement.motionBundlename, loadPrefab.GetComponent<Animation>());
            }
            else if (err != null)
            {
                // pathDownloadFailed holds only the most recent failure, and every stage
                // overwrites it.
                pathDownloadFailed = selement.motionBundlename;
                Debug.Log("downloadResource:err:" + err);
            }

            doneDownloadCount++;
            progressFunc.Invoke(element_count, doneDownloadCount);
            Debug.Log("SysmotionElement:(" + doneDownloadCount +") element_count("+ element_count+")");
        }

        // メモリ節約のためにキャッシュ
        if (GR.animationCache == null)
            GR.animationCache = (loadMotionCache ?? GenericDictionaryPool<string, Animation>.Get());
        else
            GenericDictionaryPool<string, Animation>.Release(loadMotionCache);
        // Drop the local reference so the handed-off or released dictionary is not touched again.
        loadMotionCache = null;


        target_progress = 40;
        // Rebase the band so later counts climb from the value already shown toward 40, rather
        // than jumping back to 0. The count is not reset, so the bar keeps rising.
        prev_progress = currentProgressForLogin;
        progressFunc.Invoke(element_count, doneDownloadCount);

        if (GR.TenseDataArray != null)
        {
            Debug.Log("GR.TenseDataArray");
            foreach (var element in GR.TenseDataArray)
            {
                var motionPath = element.motionBundle;
                assetBundleManager.downloadResource(motionPath, AssetBundleManager.ResourceType.Prefabs, (arg1, obj) => {
                    // A captured motionPath belongs to its own iteration, so the failure records
                    // the bundle this callback was for.
                    doneDownloadCount++;

                    if (arg1 != null)
                    {
                        pathDownloadFailed = motionPath;
                        return;
                    }

                    var tensePrefab = obj as GameObject;

                    if (tensePrefab == null)
                        return;

                    Animation a = tensePrefab.GetComponent<Animation>();

                    if (a == null)
                        return;

                    foreach (AnimationState state in a)
                    {
                        GR.motionAnimClip.Add(state.name, state.clip);
                    }

                    progressFunc.Invoke(element_count, doneDownloadCount);
                }, false);
                yield return new WaitWhile(() => assetBundleManager.countOfLoading() > 0);
            }
        }

        //スキルモーションのダウンロード
        if (GR.SkillMotionData.Count > 0)
        {
            foreach (var pair in GR.SkillMotionData)
            {
                var element = pair.Value;
                var motionPath = element.PrefabAssetPath;

                string err = null;
                GameObject loadPrefab = null;

                if (motionPath != null)
                {
                    assetBundleManager.downloadResource(motionPath, AssetBundleManager.ResourceType.Prefabs, (arg1, obj) => {
                        err = arg1;
                        loadPrefab = obj as GameObject;
                    }, false);
                    // Wait so err and loadPrefab are populated before the success and failure
                    // checks below.
                    yield return new WaitWhile(() => assetBundleManager.countOfLoading() > 0);
                }

                // ダウンロードデータがあったら・・・
                if (loadPrefab != null)
                {
                    Debug.Log("downloadResource:ok:" + motionPath);
                    // モーションファイルを追加する
                    Animation a = loadPrefab.GetComponent<Animation>();

                    CommonUtilBase.SetAnimSpeedLimit(a, CommonUtilBase.MINIMUM_SPEED);


                    if (a != null)
                    {
                        foreach (AnimationState state in a)
                        {
                            GR.motionAnimClip.Add(state.name, state.clip);

                        }
                    }
                    // リソースをアンロードする
                    AssetBundleManager.inst.removeResource(motionPath, false);
                }

                if (err != null)
                {
                    pathDownloadFailed = motionPath;
                    Debug.Log("downloadResource:err:" + err);
                }

                doneDownloadCount++;
                progressFunc.Invoke(element_count, doneDownloadCount);
                Debug.Log("GR.SkillMotionData:(" + doneDownloadCount + ") element_count(" + element_count + ")");
            }
        }

        // ファーストログインフラグを降ろす
        if (isFirstLoginLoad)
        {
            PlayerPrefs.SetInt(ConstValue.FIRST_LOGIN_PREFS_KEY, 1);
            PlayerPrefs.Save();
        }

        // Both flags are raised together at the very end. Nothing signals partial completion, so
        // failures are visible only through PathDownloadFailed.
        isDoneForLogin = true;
        isDoneForAll = true;
    }
}
