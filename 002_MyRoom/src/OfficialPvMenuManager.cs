/*
 * Keeps one manager object alive and caches server time in a static field that both files read.
 * Create builds the GameObject and starts init. Awake stores the instance first, so Delete can
 * find and destroy it. GetOfficialPvState maps the cached time onto a tournament's date windows.
 * Delete clears the cached time so the next session fetches it again.
 */
using System;
using UGUI;
using UnityEngine;
using UnityEngine.UI;
using WindowT = UGUI.PagedMessageWindow;

public partial class OfficialPvMenuManager : MonoBehaviour
{
    #region Static Function

    public static OfficialPvMenuManager inst;

    /// <summary>null : エラーor未取得 int : 現在サーバー時間</summary>
    static DateTime? nowTime;
    /// <summary>
    /// A null value means the time is not fetched yet or the fetch failed.
    /// </summary>
    public static DateTime? NowTime { get { return nowTime; } set { nowTime = value; } }

    /// <summary>現在サーバー時間を取得 nullが返却されたらエラー</summary>
    /// <param name="time">τ：引数なしの通信終了ごとの更新用デリゲート / true：差分更新の有無</param>
    /// <returns></returns>
    public static Coroutine GetNowTime(System.Action<DateTime?> time, bool update)
    {
        // When a cached time exists and no update is asked for, the callback runs at once and null
        // is returned. Yielding that null waits a single frame.
        if (nowTime.HasValue && !update)
        {
            time(nowTime);
            return null;
        }

        // The fetched time goes through the locale conversion and is then cached for later calls.
        return CommonApi.GetServerTime((t) =>
        {
            nowTime = GetServerTime(t);
            time(nowTime.Value);
        });
    }

    /// <summary>サーバー時間を返す</summary>
    /// <param name="localTIme"></param>
    /// <returns></returns>
    [System.Obsolete("<廃止>CommonUtilBase.GetTimeOnLocaleに切り替えて下さい。")]
    public static DateTime GetServerTime(DateTime localTIme)
    {
        return CommonUtilBase.GetTimeOnLocale(localTIme);
    }

    /// <summary>
    /// PVPの状態を時間で判別
    /// </summary>
    /// <returns></returns>
    public enum OfficialPvState
    {
        Non = 1,
        Entry = 2,
        Qualifying = 3,
        FinalSelection = 4,
        End = 5
    }

    public static OfficialPvState GetOfficialPvState(OfficialPvElement ele, bool isEntry)
    {
        if (!nowTime.HasValue) return OfficialPvState.Non;
        if (ele == null) return OfficialPvState.Non;
        var t = nowTime.Value;
        var ret = OfficialPvState.Non;
        // Checks run in order and the first match wins. Each end date is widened by one day, so
        // the last calendar day counts when the date is at midnight. Qualifying is only possible
        // for entered teams; anyone else falls through to the later checks. A time outside every
        // window stays Non.
        if (isEntry && t >= ele.qualifying_start_date && t < ele.qualifying_end_date.AddDays(1))
            ret = OfficialPvState.Qualifying;
        else if (t >= ele.finalselection_start_date && t < ele.finalselection_end_date.AddDays(1))
            ret = OfficialPvState.FinalSelection;
        else if (t >= ele.tournament_start_date && t < ele.qualifying_end_date.AddDays(1))
            ret = OfficialPvState.Entry;
        else if (t >= ele.tournament_start_date && t < ele.tournament_end_date.AddDays(1))
            ret = OfficialPvState.End;

        return ret;
    }

    #endregion Static Function

    #region Main

    /// <summary>インスタンスを作成</summary>
    /// <returns></returns>
    public static OfficialPvMenuManager Create(int npc_no, int[] shopNos)
    {
        // Only one manager exists at a time, and a second call returns the existing one without
        // running init again.
        if (inst != null) return inst;

        GameObject obj = new GameObject("MultiPlayLobbyMenuManager");
        // AddComponent runs Awake, which sets inst before Init starts the coroutine.
        var manager = obj.AddComponent<OfficialPvMenuManager>();
        manager.Init(npc_no, shopNos);
        return manager;
    }

    public static void Delete()
    {
        if (inst != null)
        {
            // Clearing the cached time makes the next Create fetch fresh server time.
            NowTime = null;

            Destroy(
                inst.gameObject
            );
        }
    }

    Coroutine Init(int npc_no, int[] shopNos) { return StartCoroutine(init(npc_no, shopNos)); }

    #endregion Main

    #region MonoBehaviour

    /// <summary>
    /// The most recently created manager becomes the shared instance.
    /// </summary>
    void Awake() { inst = this; }

    #endregion MonoBehaviour
}
