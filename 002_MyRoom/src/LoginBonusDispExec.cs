/*
 * Shows the login bonus results held by the shared LoginBonusReceive as a chain of dialogs, then
 * tidies up after them. Create spawns a GameObject carrying this component, and Unity runs the
 * Start coroutine. Start polls until the comeback check has finished. It then shows each comeback
 * message, the extra login message and the daily and total bonus windows, one at a time. Finally
 * it clears the stored results, removes the menu icon, destroys its own object and invokes the
 * optional callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LoginBonusDispExec : MonoBehaviour
{
    /// <summary>
    /// All data properties below read through this one, so they see whatever the receive object
    /// holds at that moment.
    /// </summary>
    private LoginBonusReceive receive
    {
        get
        {
            return GameSystem.inst.loginBonusReceive;
        }
    }

    private bool isComeBackChecked
    {
        get
        {
            return receive.isComeBackChecked;
        }
    }

    public ComeBackCheckResponsePacket[] comebacks
    {
        get
        {
            return receive.comebacks;
        }
    }

    public ExtraLoginBonusResponsePacket extraLoginResponse
    {
        get
        {
            return receive.extraLoginResponse;
        }
    }

    public LoginBonusGetResponsePacket loginBonusResponse
    {
        get
        {
            return receive.loginBonusResponse;
        }
    }

    private System.Action resultAction { get; set; }

    /// <summary>
    /// 生成.
    /// </summary>
    /// <returns>The create.</returns>
    public static LoginBonusDispExec Create(System.Action resultAction = null)
    {
        LoginBonusDispExec instance = null;
        var go = new GameObject("LoginBonusDispExec");

        {
            instance = go.AddComponent<LoginBonusDispExec>();

            // Stored now, read only after every dialog has closed.
            instance.resultAction = resultAction;
        }

        return instance;
    }

    // Use this for initialization
    IEnumerator Start()
    {
        // ログインボーナスの情報取得(貰える系演出)
        while (isComeBackChecked == false)
        {
            yield return null;
        }

        if (comebacks != null)
        {
            // The index advances only after the current dialog is gone, so the messages appear
            // strictly one after another in array order.
            for (var i = 0; i < comebacks.Length;)
            {
                var dialog = UGUI.OkDialog.Create(null, string.Empty, comebacks[i].message, UGUI.DialogBase.BackgroundType.NoClear);

                // ダイアログ表示終了まで待機.
                while (dialog != null)
                {
                    yield return null;
                }

                ++i;
            }
        }

        // 復帰ボーナスある場合
        if (extraLoginResponse != null && extraLoginResponse.result == ServerApiResult.GAMEAPIRESULT_OK)
        {
            // 出力が空の場合は飛ばす
            if (!string.IsNullOrEmpty(extraLoginResponse.message))
            {
                var okDialog = UGUI.OkDialog.Create(null, string.Empty, extraLoginResponse.message, UGUI.DialogBase.BackgroundType.NoClear);

                // ダイアログ表示終了まで待機.
                while (okDialog != null)
                {
                    yield return null;
                }
            }
        }


        // 通知詳細ダイアログ
        if (loginBonusResponse != null)
        {
            if (loginBonusResponse.dailyLoginBonusInfo.isGetBonus || loginBonusResponse.totalLoginBonusInfo.isGetBonus)
            {
                // 継続ログインへのログボを貰えるなら
                if (loginBonusResponse.dailyLoginBonusInfo.isGetBonus)
                {
                    // When both bonuses apply, the daily window is shown and closed before the
                    // total window opens.
                    var window = NotifyLoginContinueWindow.Create(loginBonusResponse);

                    // ダイアログ表示終了まで待機.
                    while (window != null)
                    {
                        yield return null;
                    }
                }

                // 累計ログボを貰えるなら
                if (loginBonusResponse.totalLoginBonusInfo.isGetBonus)
                {

                    var window = NotifyLoginTotalWindow.Create(loginBonusResponse);

                    // ダイアログ表示終了まで待機.
                    while (window != null)
                    {
                        yield return null;
                    }
                }
            }
        }

        // Only the three results are reset, while isComeBackChecked stays true. A later request
        // therefore skips the comeback check, and a later display does not wait for it.
        receive.ClearLoginBonusInfo();

        // ログインボーナスアイコンを消す
        MenuIconExec.DeleteIcon(MenuIconDatas.IconKind.LoginBonus);

        // Unity defers Destroy until the end of the frame, so the callback below still runs.
        Component.Destroy(gameObject);

        if (resultAction != null)
        {
            resultAction();
        }

        yield break;
    }
}
