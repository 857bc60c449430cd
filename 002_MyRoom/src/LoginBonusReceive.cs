/*
 * Fetches login bonus data from the server and keeps the parts worth showing, for
 * LoginBonusDispExec to read. StartLoginBonusRequest runs a coroutine that awaits up to three
 * requests in a fixed order: the comeback check (once per object), the extra login check (title
 * login only), then the regular login bonus. Each callback stores its response only when it has
 * something to show. After the requests, the menu icon is added if any result is held. A notice
 * and effect play if anything was stored during this run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LoginBonusReceive
{
    public bool isComeBackChecked { get; private set; }

    public ComeBackCheckResponsePacket[] comebacks { get; private set; }

    public ExtraLoginBonusResponsePacket extraLoginResponse { get; private set; }

    public LoginBonusGetResponsePacket loginBonusResponse { get; private set; }

    public void StartLoginBonusRequest(bool isTitleLogin)
    {
        CommonUtilBase.StartCoroutine(StartLoginBonusRequestInternal(isTitleLogin));
    }

    private IEnumerator StartLoginBonusRequestInternal(bool isTitleLogin)
    {
        // ログインボーナスアイコンを消す
        MenuIconExec.DeleteIcon(MenuIconDatas.IconKind.LoginBonus);

        // Set by any callback that stores a result. Because isOk is always true, `|=` simply sets
        // it to true.
        var isReceived = false;

        // ログボの情報を取得する
        if (!isComeBackChecked)
        {
            var reqComeBackCheck = CommonApi.ComeBackChecks(dst =>
            {
                var isOk = true;

                if (dst != null)
                {
                    // A null or empty array leaves comebacks unchanged.
                    if (dst.Length > 0)
                    {
                        comebacks = dst;

                        // 受け取り
                        isReceived |= isOk;
                    }
                }
            });

            yield return reqComeBackCheck;

            // Set after the request completes whatever its outcome, which releases the display's
            // polling loop.
            isComeBackChecked = true;
        }

        // 復帰ボーナスの情報を取得する
        if (isTitleLogin)
        {
            var reqExtraLoginBonus = CommonApi.ExtraLoginBonusCheck(res =>
            {
                var isOk = true;

                if (res != null)
                {
                    // Only a successful result with a non-empty message is kept.
                    if (res.result != ServerApiResult.GAMEAPIRESULT_OK)
                    {
                        return;
                    }

                    if (string.IsNullOrEmpty(res.message))
                    {
                        return;
                    }

                    extraLoginResponse = res;

                    // 受け取り
                    isReceived |= isOk;
                }
            }, 2f);

            yield return reqExtraLoginBonus;
        }

        // ログインボーナス情報を取得する
        {
            var req = CommonApi.LoginBonusGetStart(response =>
            {
                var isOk = true;

                if (response != null)
                {
                    // The response is kept only if at least one of the daily or total bonuses can
                    // be received.
                    if (response.dailyLoginBonusInfo.isGetBonus || response.totalLoginBonusInfo.isGetBonus)
                    {
                        loginBonusResponse = response;

                        // 受け取り
                        isReceived |= isOk;
                    }
                }
            }, 3f);

            yield return req;
        }

        // Unlike isReceived, this also counts results left from an earlier run that
        // ClearLoginBonusInfo has not yet reset.
        if (comebacks != null || extraLoginResponse != null || loginBonusResponse != null)
        {
            // ログインボーナスアイコンを追加
            MenuIconExec.AddIcon(MenuIconDatas.IconKind.LoginBonus);
        }

        // 受け取ったものがある場合はここから演出開始
        if (isReceived)
        {
            UGUI.InformTextWindow.ShowText(StringTable.GetStringTable(StringTable.TableData.ExtraLoginBonusMessage), false);

            PlayerController.inst.AddEffectStock(PlayerController.EffectType.RareDrop);
        }

        yield break;
    }

    public void ClearLoginBonusInfo()
    {
        // isComeBackChecked is deliberately left as it is.
        comebacks = null;
        extraLoginResponse = null;
        loginBonusResponse = null;
    }
}
