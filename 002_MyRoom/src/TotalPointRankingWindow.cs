/*
 * A ranking window that shows one of two lists fetched from the server: the top entries, or the
 * entries around the player's own rank. Create builds the panel and stores the result callback,
 * and Awake reads the counts from constant data, sets the labels, wires the buttons and loads the
 * top list at once. Each tab click recolors both tab backgrounds, clears the current bars,
 * refetches in a coroutine and rebuilds the scroll bars and the focus list. Clicking another
 * player's bar hides the window behind a profile screen. The back key and the return button both
 * fire the Close result and destroy the window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// TotalPointRankingWindow 統一ポイントランキング画面.
/// </summary>
public class TotalPointRankingWindow : UiPanelControl
{
    /// <summary>ランキングタイプ.</summary>
    private enum RankingType : int
    {
        /// <summary>上位ランキング.</summary>
        TopRanking = 0,
        /// <summary>自分のランキング.</summary>
        MyRanking = 1,
        /// <summary>指定なし.</summary>
        None = 2,
    };

    #region アタッチ変数

    /// <summary>タイトルラベル.</summary>
    [SerializeField] private UILabel m_titleLabel = default;
    /// <summary>上位ランキングボタンラベル.</summary>
    [SerializeField] private UILabel m_topRankingButtonLabel = default;
    /// <summary>私のランキングボタンラベル.</summary>
    [SerializeField] private UILabel m_myRankingButtonLabel = default;

    /// <summary>戻るボタン.</summary>
    [SerializeField] private UITextButton m_returnButton = default;
    /// <summary>上位ランキングボタン.</summary>
    [SerializeField] private GameObject m_topRankingButton = default;
    /// <summary>自分のランキングボタン.</summary>
    [SerializeField] private GameObject m_myRankingButton = default;
    /// <summary>上位ランキングボタンの背景.</summary>
    [SerializeField] private UISprite m_topRankingButtonBack = default;
    /// <summary>自分のランキングボタンの背景.</summary>
    [SerializeField] private UISprite m_myRankingButtonBack = default;

    #endregion

    /// <summary>生成するバークラス情報.</summary>
    private readonly string BAR_PATH = Module.gxn<string>(856699147u);

    /// <summary>選択していない時のスプライト名.</summary>
    private readonly string NON_SELECT_SPRITE = Module.gxp<string>(3556310394u);
    /// <summary>選択した時のスプライト名.</summary>
    private readonly string SELECT_SPRITE = Module.gxp<string>(1661250639u);

    /// <summary>ボタンを選んだ時のボタンの色.</summary>
    private readonly Color32 SELECT_COLOR = new Color32(153, 255, 51, 255);
    /// <summary>ボタンを選んだ時の背景の色.</summary>
    private readonly Color32 BUTTONSELECT_COLOR = new Color32(84, 255, 0, 80);

    /// <summary>ランキングバーのリスト.</summary>
    private List<TotalPointRankingBar> m_barList;
    /// <summary>スクロールバー管理クラス.</summary>
    [SerializeField] private ScrollBarPanel_lambda m_ScrollBarPanel = default;
    /// <summary>フォーカスコントローラ.</summary>
    private UIFocusableComponent m_focus;
    /// <summary>結果を返すデリゲートメソッド.</summary>
    private Action<GameConstants.WindowResult> m_result;

    /// <summary>表示するランキングの数.</summary>
    private int m_dataCount;
    /// <summary>自分のランキングの前後何人表示するか.</summary>
    private int m_dataRange;
    /// <summary>現在のランキングのタイプ.</summary>
    private RankingType m_nowType;
    /// <summary>自分のアカウントNo.</summary>
    private int m_accountNo;
    /// <summary>自分のバーのID.</summary>
    private int m_myBarID;

    /// <summary>生成メソッド.</summary>
    /// <param name="in_result">結果を受け取るためのデリゲートメソッド.</param>
    /// <returns>生成クラス.</returns>
    public static TotalPointRankingWindow Create(Action<GameConstants.WindowResult> in_result)
    {
        // Return calls m_result directly, so the callback given here is the only one that receives
        // the Close result.
        var ins = CommonApiBase.CreateUi(GameSystemBase.UIRoot.gameObject, GameConstants.UI_ROOT_PATH, Module.gxm<string>(3289858939u), true).GetComponent<TotalPointRankingWindow>();
        ins.m_result = in_result;
        return ins;
    }

    /// <summary>初期化.</summary>
    protected override void Awake()
    {
        base.Awake();

        //定数の初期化.
        m_dataCount = 0;
        m_dataRange = 0;
        m_accountNo = 0;
        m_myBarID = 0;

        // When the border constant is missing, border stays 0, and the check near the end of Awake
        // then keeps the my-ranking button visible whatever the player's rank is.
        int border = 0;
        if (GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.TOTAL_POINT_RANKING_EVENT_RANKING_BORDER) != null)
        {
            // Only the first value of the constant entry is used, and int.Parse throws if it is
            // not a whole number.
            border = int.Parse(GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.TOTAL_POINT_RANKING_EVENT_RANKING_BORDER).value[0]);
        }

        // Unlike the border, the top count and the range constants are read without a null check
        // on Find.
        string rankingStr = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.TOTAL_POINT_RANKING_EVENT_RANKING_TOP).value[0];

        string rankingMinStr = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.TOTAL_POINT_RANKING_EVENT_MY_RANKING_RANGE).value[0];

        // m_dataCount is how many entries the top request asks for from position 0, and
        // m_dataRange is what the my-ranking request receives.
        m_dataCount = int.Parse(rankingStr);
        m_dataRange = int.Parse(rankingMinStr);

        //ラベルの設定.
        m_titleLabel.text = StringTable.GetStringTable(StringTable.TableData.TotalPointRankingTitle);
        // The raw constant text goes into the label format, so a stored value of "100" is shown
        // exactly as written.
        m_topRankingButtonLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.TotalPointRankingTopRanking), rankingStr);
        m_myRankingButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.TotalPointRankingMyRanking);

        //ボタンのアクションを設定.
        m_returnButton.label_text = StringTable.GetStringTable(StringTable.TableData.TotalPointRankingCallEffectReturnBattleSelect);
        // Each command is held by an ActionCommandComponent on its button and runs when
        // OnChildClick executes that button's command.
        SetReturnButtonCommand(() =>
        {
            Return();
        });
        SetTopRankingButtonCommand(() =>
        {
            ClickTopRankingButton();
        });
        SetMyRankingButtonCommand(() =>
        {
            ClickMyRankingButton();
        });

        //ボタンの背景をどちらか一方だけを指定にする.
        m_nowType = RankingType.None;
        // m_nowType was set to None first because the enum's default value is TopRanking (0);
        // without it the guard in ClickTopRankingButton would return at once and nothing would
        // load.
        ClickTopRankingButton();

        //ボーダー外の場合は自分のランキングボタンを非表示にする.
        if (TotalPointRankingManager.Inst.EVENTSTATUS.ranking_rank > border)
        {
            // The button is hidden only when a positive border exists and the rank is past it:
            // with border 1000, rank 1500 hides it, while rank 1000 keeps it.
            if (border > 0)
            {
                m_myRankingButton.SetActive(false);
            }
        }
    }

    #region TotalPointRanking

    /// <summary>上位ランキングデータを取得する.</summary>
    /// <returns>コルーチンで返したいものを返す.</returns>
    private IEnumerator GetTotalPointRanking()
    {
        //表示中のランキングバーを削除する.
        if (m_barList != null)
        {
            // Old bars are cleared and destroyed before the request, and m_barList is replaced by
            // the list callback when new bars are built.
            m_barList.Clear();
            m_ScrollBarPanel.AllBarDestroy();
        }

        TotalPointRankingEventRankingResponse data = null;
        // The entries are boxed into a list so the bar callback can pick one by its index.
        List<object> obj = new List<object>();

        void Get_TotalPointRanking_Finished(TotalPointRankingEventRankingResponse response)
        {
            data = response;
        }

        // The local function stores the response, so data stays null if the request gives none;
        // the bars then stay cleared and focus is not rebuilt.
        yield return CommonApi.TotalPointRankingEventRankingGetStart(Get_TotalPointRanking_Finished, 0, m_dataCount);

        if (data != null)
        {
            for (int i = 0; i < data.dataS.Length; ++i)
            {
                obj.Add(data.dataS[i]);
            }

            if (obj != null)
            {
                int no = 0;
                m_ScrollBarPanel.CreateAndSetBar<TotalPointRankingBar>(
                    (TotalPointRankingBar bar, int idx) =>
                    {
                        // A positive return from Init is stored as the player's account number,
                        // and its index as the player's bar; m_accountNo keeps the last positive
                        // value across fetches and is what ClickRankingBar compares against.
                        no = bar.Init((TotalPointRankingEventRanking)obj[idx], m_accountNo);
                        if (no > 0)
                        {
                            m_accountNo = no;
                            m_myBarID = idx;
                        }
                    },
                    (List<TotalPointRankingBar> list) =>
                    {
                        m_barList = list;
                    }, obj.Count, BAR_PATH, this);
            }

            // Focus is rebuilt only after the bars exist, so the new bars can be reached.
            SetFocus();
        }
    }
    #endregion

    #region MyRanking

    /// <summary>自分のランキングデータを取得する.</summary>
    private IEnumerator GetMyRanking()
    {
        //表示中のランキングバーを削除する.
        if (m_barList != null)
        {
            m_barList.Clear();
            m_ScrollBarPanel.AllBarDestroy();
        }

        List<object> obj = new List<object>();
        TotalPointRankingEventMyRankingDataResponse data = null;

        void Get_MyRanking_Finished(TotalPointRankingEventMyRankingDataResponse response)
        {
            data = response;
        }

        // Only m_dataRange is sent, so the server's reply sets where the list starts.
        yield return CommonApi.TotalPointRankingEventMyRankingDataGetStart(Get_MyRanking_Finished, m_dataRange);

        if (data != null)
        {
            for (int i = 0; i < data.dataS.Length; ++i)
            {
                obj.Add(data.dataS[i]);
            }

            // An empty reply skips building bars, because the selection step below indexes
            // m_barList.
            if (obj != null && data.dataS.Length > 0)
            {
                int no = 0;
                m_ScrollBarPanel.CreateAndSetBar<TotalPointRankingBar>(
                    (TotalPointRankingBar bar, int idx) =>
                    {
                        no = bar.Init((TotalPointRankingEventRanking)obj[idx], m_accountNo);
                        if (no > 0)
                        {
                            m_accountNo = no;
                            m_myBarID = idx;
                        }
                    },
                    (List<TotalPointRankingBar> list) =>
                    {
                        m_barList = list;
                    }, obj.Count, BAR_PATH, this);

                // The selection moves two bars past the player's own bar, which keeps some rows
                // below the player in view. With 11 entries and the player at index 5, index 7 is
                // selected; with the player at index 9, 11 is not below 11, so index 9 itself is
                // selected.
                if (m_myBarID + 2 < data.dataS.Length)
                {
                    // This reads m_barList, which the list callback passed above must have set by
                    // this point.
                    m_ScrollBarPanel.MoveSelectBar(m_barList[m_myBarID + 2].gameObject);
                }
                else
                {
                    m_ScrollBarPanel.MoveSelectBar(m_barList[m_myBarID].gameObject);
                }
            }

            SetFocus();
        }
    }
    #endregion

    #region 子要素クリック受取

    /// <summary>対象の親クラスが子要素をクリックしたことをコールする.</summary>
    /// <param name="component">Colliderのついたクリックオブジェクト.</param>
    public override void OnChildClick(GameObject component)
    {
        // Ranking bars are recognised by their GameObject name and handled before the command
        // check, so they need no command component.
        if (component.name.Equals(Module.gxp<string>(3047848369u)))
        {
            ClickRankingBar(component);
            return;
        }

        ButtonCommandComponent cmp = component.GetComponent<ButtonCommandComponent>();
        Collider col = component.GetComponent<Collider>();
        if (cmp == null)
        {
            return;
        }

        // A disabled collider blocks the command even when the component is present.
        if (col == null || !col.enabled)
        {
            return;
        }

        cmp.Execute();
    }
    #endregion

    #region ReturnButton

    /// <summary>戻るボタンのアクションを設定.</summary>
    /// <param name="command">アクションのデリゲートメソッド.</param>
    private void SetReturnButtonCommand(Action command)
    {
        // AddComponent adds a new command component on each call, and Awake calls this once.
        m_returnButton.gameObject.AddComponent<ActionCommandComponent>().action = command;
    }

    /// <summary>戻るキーが押された時のイベント.</summary>
    public override void OnBackKey()
    {
        // The back key goes through the same path as clicking return, so it is ignored while that
        // button's collider is disabled.
        OnChildClick(m_returnButton.gameObject);
    }

    /// <summary>戻る処理を行う.</summary>
    private void Return()
    {
        // The callback runs before the window is destroyed, and DestroyImmediate removes the
        // window right away instead of at the end of the frame.
        m_result(GameConstants.WindowResult.Close);

        DestroyImmediate(gameObject);
    }

    #endregion

    #region TopRankingButton

    /// <summary>上位ランキングボタンのアクションを設定.</summary>
    /// <param name="command">アクションのデリゲートメソッド.</param>
    private void SetTopRankingButtonCommand(Action command)
    {
        m_topRankingButton.AddComponent<ActionCommandComponent>().action = command;
    }

    /// <summary>上位ランキングボタンをクリックした.</summary>
    private void ClickTopRankingButton()
    {
        //既に上位ランキングを表示している.
        if (m_nowType == RankingType.TopRanking)
        {
            // Clicking the tab already shown does not refetch.
            return;
        }

        m_nowType = RankingType.TopRanking;

        //ボタンの背景の色を変える.
        m_topRankingButtonBack.color = BUTTONSELECT_COLOR;

        //スプライトの名前を変更して、ボタンを光らせる.
        m_topRankingButtonBack.spriteName = SELECT_SPRITE;

        //前回のボタンの背景の色を通常に戻して、スプライトを元に戻す.
        m_myRankingButtonBack.color = Color.white;
        // The selected tab gets BUTTONSELECT_COLOR and SELECT_SPRITE, and the other is reset to
        // white and NON_SELECT_SPRITE, so only one tab looks active.
        m_myRankingButtonBack.spriteName = NON_SELECT_SPRITE;

        //ランキングの表示.
        StartCoroutine(GetTotalPointRanking());
    }
    #endregion

    #region MyRankingButton

    /// <summary>自分のランキングボタンのアクションを設定.</summary>
    /// <param name="command">アクションのデリゲートメソッド.</param>
    private void SetMyRankingButtonCommand(Action command)
    {
        m_myRankingButton.AddComponent<ActionCommandComponent>().action = command;
    }

    /// <summary>自分のランキングボタンをクリックした.</summary>
    private void ClickMyRankingButton()
    {
        if (m_nowType == RankingType.MyRanking)
        {
            return;
        }

        m_nowType = RankingType.MyRanking;

        m_topRankingButtonBack.color = Color.white;
        m_topRankingButtonBack.spriteName = NON_SELECT_SPRITE;

        m_myRankingButtonBack.color = BUTTONSELECT_COLOR;
        m_myRankingButtonBack.spriteName = SELECT_SPRITE;

        // The tab look changes at once, and the bars are replaced only when the coroutine's
        // request finishes.
        StartCoroutine(GetMyRanking());
    }
    #endregion

    #region RankingBarButton

    /// <summary>ランキングバーをクリックした.</summary>
    /// <param name="component">Colliderがアタッチされたクリックしたオブジェクト.</param>
    private void ClickRankingBar(GameObject component)
    {
        int no = 0;
        // MetaData is cast to the same entry type each bar was given in Init.
        TotalPointRankingEventRanking data = (TotalPointRankingEventRanking)component.GetComponent<TotalPointRankingBar>().MetaData;

        // Clicking the player's own bar does nothing.
        if (data.accountNo == m_accountNo)
        {
            return;
        }
        // The profile screen is opened by character number, not account number.
        no = data.characterNo;

        // The window is hidden while the profile is shown, and the close callback makes it active
        // again.
        FriendProfileExec.Create((FriendManager.Result result) =>
        {
            //プロフィール確認画面を閉じた時にUIを表示する.
            gameObject.SetActive(true);
        }
        , no);

        //プロフィール確認画面を表示した時にUIを消す.
        gameObject.SetActive(false);
    }
    #endregion

    #region FocusController

    /// <summary>フォーカスコントローラの設定.</summary>
    private void SetFocus()
    {
        if (m_focus != null)
        {
            // The old focus controller's GameObject is destroyed first, so there is only one
            // controller after each fetch.
            DestroyImmediate(m_focus.gameObject);
        }

        // Focus order follows the list: the return button first, then the bars in display order.
        m_focus = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, gameObject);
    }

    /// <summary>フォーカス対象のゲームオブジェクトのリストを取得.</summary>
    /// <returns>ゲームオブジェクトのリスト情報を返す.</returns>
    private List<GameObject> GetFocusObjList()
    {
        List<GameObject> obj = new List<GameObject>();

        obj.Add(m_returnButton.gameObject);

        // Before the first fetch finishes m_barList is null, so only the return button can take
        // focus.
        for (int i = 0; m_barList != null && i < m_barList.Count; ++i)
        {
            obj.Add(m_barList[i].gameObject);
        }

        return obj;
    }
    #endregion
}
