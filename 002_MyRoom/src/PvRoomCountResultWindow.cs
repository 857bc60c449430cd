/*
 * Fetches the player's match-count results from the server and shows them. Awake turns off the
 * back key and sets focus on the close button. Start fills the static titles. The caller runs Init
 * as a coroutine: it hides all children, shows a connect dialog, waits for the request and fills
 * in the player info. On failure, an OK dialog returns the player to the search window. On
 * success, Init formats the counts, the win rate and the kill percentage, then shows the children
 * again and re-enables the back key. The close button and the back key both open the search
 * window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PvRoomCountResultWindow : UiPanelControl
{
    [SerializeField]
    private UILabel m_TitleLabel = null;
    [SerializeField]
    private UILabel m_LevelLabel = null;
    [SerializeField]
    private UILabel m_JobLabel = null;
    [SerializeField]
    private UILabel m_GuildLabel = null;
    [SerializeField]
    private UILabel m_ResultTitleLabel = null;
    [SerializeField]
    private UILabel m_TotalPlayCountTitleLabel = null;
    [SerializeField]
    private UILabel m_TotalPlayCountLabel = null;
    [SerializeField]
    private UILabel m_DayPlayCountTitleLabel = null;
    [SerializeField]
    private UILabel m_DayPlayCountLabel = null;
    [SerializeField]
    private UILabel m_WinRateTitleLabel = null;
    [SerializeField]
    private UILabel m_WinRateLabel = null;
    [SerializeField]
    private UILabel m_KDTitleLabel = null;
    [SerializeField]
    private UILabel m_KDLabel = null;
    [SerializeField]
    private UILabel m_CloseButtonLabel = null;

    /// <summary>
    /// This field is assigned only inside Init's callback, and only when that callback receives a
    /// non-null response.
    /// </summary>
    PvpCountResultScore m_total_score;

    // 戻るキー判定
    bool m_isBackKey = true;

    // -------------
    // Unityメソッド
    // -------------
    protected override void Awake()
    {
        base.Awake();

        // This overrides the field's true initializer, so the back key does nothing until Init
        // succeeds. It stays false if the request fails.
        m_isBackKey = false;

        // フォーカスを設定する
        SetFocus();
    }

    void Start()
    {
        // Only the title texts are set here; the values are filled in by Init.
        SetText();
    }

    private void SetText()
    {
        var pvuiinst = PvRoomWindowManager.inst;

        this.m_ResultTitleLabel.text = pvuiinst.m_TextDict[91];
        this.m_TotalPlayCountTitleLabel.text = pvuiinst.m_TextDict[92];
        this.m_DayPlayCountTitleLabel.text = pvuiinst.m_TextDict[93];
        this.m_WinRateTitleLabel.text = pvuiinst.m_TextDict[94];
        this.m_KDTitleLabel.text = pvuiinst.m_TextDict[95];
        this.m_CloseButtonLabel.text = pvuiinst.m_TextDict[98];

    }

    // ----------------
    // 外部
    // ----------------
    // サーバーから戦績を受け取る
    public IEnumerator Init()
    {
        var pvuiinst = PvRoomWindowManager.inst;

        // 通信が終わるまで表示用オブジェクトを非アクティブにする
        CommonUtilBase.SetChildActiveRecursively(this.gameObject, false);

        // 通信ダイアログ表示
        CommonUtilBase.CreateConnectDialog();
        // 失敗で初期化
        ServerApiResult _result = ServerApiResult.GAMEAPIRESULT_HTTP_FAIL;
        // 通信開始
        object starter = CommonApi.PvpCountResultGetStart(
            _obj =>
            {
                // _result starts as HTTP_FAIL, so a null response is treated as a failure.
                if (_obj != null) _result = _obj.result;
                // The loop body clears _obj, so it runs at most once and copies the score a single
                // time.
                while (_obj != null)
                {
                    this.m_total_score = _obj.total_score;
                    _obj = null;
                }
            }
        );

        // 通信中待機
        yield return starter;
        // 通信ダイアログ非表示
        CommonUtilBase.DeleteConnectDialog();

        // プレイヤー情報をセットする
        m_TitleLabel.text = NetManager.inst.mainPlayer.playerName;
        // The player info is filled before the result check, so these labels are set on both the
        // failure and the success paths.
        m_LevelLabel.text = string.Format("{0}", pvuiinst.PlayerLevel);
        m_JobLabel.text = string.Format("{0} {1}", pvuiinst.m_TextDict[89], pvuiinst.JobName);
        m_GuildLabel.text = string.Format("{0} {1}", pvuiinst.m_TextDict[90], pvuiinst.GuildName);

        //リザルトが成功していなかったらお知らせを出して検索ウィンドウに戻る
        if (_result != ServerApiResult.GAMEAPIRESULT_OK)
        {
            // OKボタンで検索ウィンドウに戻る
            OkWindowExec.Create(
                (res) => {
                    // On failure the children stay hidden and m_isBackKey stays false, so this
                    // dialog is the only way out.
                    pvuiinst.OpenSearchWindow();
                },
                pvuiinst.m_TextDict[14],
                pvuiinst.m_TextDict[97]
                );
            yield break;
        }

        // 一時保存用
        float win_rate;
        // kd_rate is the kills' share of kills plus deaths as a percentage, not kills divided by
        // deaths. For example, 6 kills and 2 deaths gives 6 / 8 * 100 = 75.
        float kd_rate;

        // 試合数表示
        this.m_TotalPlayCountLabel.text = string.Format(pvuiinst.m_TextDict[96], this.m_total_score.total_play);
        this.m_DayPlayCountLabel.text = string.Format(pvuiinst.m_TextDict[96], this.m_total_score.day_play);

        // For example, 3 wins out of 4 games gives 75. A total of 0 gives 0, which avoids dividing
        // by zero. The "{0}" format is applied to a float with no precision, so 1 win in 3 games
        // prints the full float value instead of a rounded number.
        if (this.m_total_score.total_play > 0)
            win_rate = ((float)this.m_total_score.win / (float)this.m_total_score.total_play) * 100;
        else
            win_rate = 0;
        this.m_WinRateLabel.text = string.Format("{0}", win_rate);

        // K/D率を計算して表示 分母が0なら 0 %表示
        if (this.m_total_score.kill > 0 || this.m_total_score.death > 0)
            kd_rate = ((float)this.m_total_score.kill / (float)(this.m_total_score.kill + this.m_total_score.death)) * 100;
        else
            kd_rate = 0;

        // With 6 kills and 2 deaths this reads "6 / 2 (75)". If both are 0, kd_rate is 0.
        this.m_KDLabel.text = string.Format("{0} / {1} ({2})", m_total_score.kill, m_total_score.death, kd_rate);

        // 表示用オブジェクトをアクティブにする
        CommonUtilBase.SetChildActiveRecursively(this.gameObject, true);

        // 通信完了したら戻れるようにする
        m_isBackKey = true;
    }

    // ----------------
    // UiPanelControll
    // ----------------
    public override void OnChildClick(GameObject component)
    {
        if (component.name == null) return;

        // Only the child named "button" is handled; other names are ignored.
        switch (component.name)
        {
            case "button"://つぎへ
                {
                    var pvuiinst = PvRoomWindowManager.inst;
                    // 検索ウィンドウを生成する
                    pvuiinst.OpenSearchWindow();

                }
                break;
        }
    }

    // 戻るキー
    public override void OnBackKey()
    {
        // This is false while Init is loading and after a failed request, so the back key is
        // ignored in those states.
        if (m_isBackKey)
        {
            var pvuiinst = PvRoomWindowManager.inst;
            // 検索ウィンドウを生成する
            pvuiinst.OpenSearchWindow();
        };
    }

    // -------
    // private
    // -------
    private void SetFocus()
    {
        // The close button's parent object is the only focus target.
        List<GameObject> focusObjects = new List<GameObject>();

        // 項目を追加する
        focusObjects.Add(
            m_CloseButtonLabel.transform.parent.gameObject
        );

        // 上下移動でフォーカスを設定する
        UIFocusableComponent.CreateAndSetFocus(focusObjects.ToArray(), UIFocusableComponent.OperationMode.VERTICAL, this.gameObject);
    }



}
