/*
 * Keeps an estimated server time made of a fetched server timestamp plus seconds counted locally
 * since then. Update advances the local counter every frame and, while logged in with no request
 * pending, starts a refetch after more than 50 scaled seconds. Reset clears the pending state.
 */
using System;
using System.Collections;
using UnityEngine;

public class ServerTimeManager : MonoBehaviour
{
    private float intervalTimer;
    private float emulationTimer;
    private bool isReqest;
    private Coroutine serverRquestCR;
    private DateTime serverTime = DateTime.Now;
    private readonly float GET_SEVERTIME_INTERVAL = 50;

    public DateTime SeverTime
    {
        get { return serverTime; }
    }

    public DateTime EmulationTime
    {
        get
        {
            // Adds the unscaled seconds counted since the last response to the base timestamp, so
            // a Time.timeScale of zero does not freeze it.
            return serverTime.AddSeconds(emulationTimer);
        }
    }

    void Update()
    {
        //　リアルタイム用の時間を加算
        emulationTimer += Time.unscaledDeltaTime;

        if (isReqest == true)
            return;

        //　ログイン時のみ一定時間間隔でリクエスト開始
        if (NetManager.inst.isLogin == false)
            return;

        intervalTimer += Time.deltaTime;
        if (GET_SEVERTIME_INTERVAL < intervalTimer)
            StartCoroutine(GetSeverTimeExec());
    }

    public Coroutine UpdateSeverTimeChace()
    {
        return StartCoroutine(GetSeverTimeExec());
    }

    IEnumerator GetSeverTimeExec()
    {
        isReqest = true;

        {
            var prevEmulationTime = emulationTimer;
            serverRquestCR = CommonApi.GetServerTimeOnLocale(t =>
            {
                serverTime = t;
                // Drops the seconds counted before the request was sent and keeps only the time
                // spent waiting, which is then halved. For example, a request sent at 10.0 and
                // answered at 10.4 leaves 0.2.
                emulationTimer -= prevEmulationTime;
                // 前回より有効性を低く
                emulationTimer *= 0.5f;
            });
            yield return serverRquestCR;
        }

        // This is false when Reset ran during the wait, and Reset has then already cleared the
        // state.
        if (isReqest == true)
        {
            yield return null;

            // 処理対象時間初期化
            serverRquestCR = null;
            intervalTimer = 0;
            isReqest = false;
        }
    }

    /// <summary>
    /// リセット
    /// </summary>
    public void Reset()
    {
        isReqest = false;
        intervalTimer = 0;

        if (serverRquestCR != null)
        {
            NetManager.inst.StopCoroutine(serverRquestCR);
            serverRquestCR = null;
        }
    }
}
