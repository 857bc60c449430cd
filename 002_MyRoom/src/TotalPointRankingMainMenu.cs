/*
 * Drives the main menu panel of a total-point ranking event. Create builds the panel under the UI
 * root and stores the caller's result callback. Awake fills the status labels from the ranking
 * manager's event data and status, wires each button to an action command and sets the focus
 * order. Start then compares the clock with the event period to grey out unusable buttons. Each
 * sub-window button hides this panel and opens the child window: an OK result closes this menu
 * too, while a Close result shows it again. OnChildClick ignores clicks on buttons whose collider
 * is disabled.
 */
using static GameConstants;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TotalPointRankingMainMenu : UiPanelControl
{
    // ========== Serialize ========== //

    [SerializeField]
    UILabel m_titleLabel;           // イベントタイトルラベル
    [SerializeField]
    UILabel m_dateLabel;            // イベント開催期間ラベル
    [SerializeField]
    UILabel m_rankLabel;            // 順位表示ラベル
    [SerializeField]
    UILabel m_totaPointLabel;       // トータルポイント表示ラベル
    [SerializeField]
    UILabel m_nextRewardLabel;      // ボーナスポイントタイトルラベル
    [SerializeField]
    UILabel m_nextRewardPointLabel; // ボーナスポイント
    [SerializeField]
    UILabel m_nextRewardDifferenceLabel; // ボーナスポイントまでのポイント
    [SerializeField]
    UISprite m_makeRoomButtonSprite;
    [SerializeField]
    UITextButton m_closeButton;
    [SerializeField]
    UITextButton m_makeRoomButton;
    [SerializeField]
    UITextButton m_rankingButton;
    [SerializeField]
    UITextButton m_rankingRewardButton;
    [SerializeField]
    UITextButton m_totalPointRewardButton;
    [SerializeField]
    private GameObject m_helpBookButton;

    // ========== Field ========== //

    // Focus処理用
    private UIFocusableComponent m_focus;
    // ヘルプ本
    private HelpBookElement m_helpBookElement;

    // ========== delegate ========== //

    private Action<WindowResult> m_result;

    // ========== property ========== //

    private bool m_isInSession = false;                        // 現在イベント開催中のフラグ


    /// <summary>
    /// Kept empty: serialized fields are filled by Unity, and setup runs in Awake and Start.
    /// </summary>
    public TotalPointRankingMainMenu()
    {
        //            ↑    ここでパラメータ部分の初期化を行うな！絶対に！  ↑          //
    }

    public static TotalPointRankingMainMenu Create(Action<WindowResult> in_result)
    {
        // The result callback is stored only after the prefab is instantiated; Close calls
        // m_result directly, so it must be set before any button can close the menu.
        var window = CommonApiBase.CreateUi(GameSystemBase.UIRoot.gameObject, GameConstants.UI_ROOT_PATH, "Dialog/TotalPointRankings/TotalPointRankingMainMenu", true).GetComponent<TotalPointRankingMainMenu>();
        window.m_result = in_result;
        return window;
    }

    /// <summary>
    /// The help book element is resolved first because SetHelpBookElement hides the help button
    /// when none is found; the focus list is built last, after the buttons have their commands.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        SetHelpBookElement();
        SetText();
        SetButtomCommand();
        SetFocus();
    }

    IEnumerator Start()
    {
        // Init finishes within its first step, so the button state is settled as soon as this
        // nested coroutine starts.
        StartCoroutine(Init());
        yield break;
    }
    IEnumerator Init()
    {
        // Reset before the check so that missing event data leaves the session flag false.
        m_isInSession = false;
        if (TotalPointRankingManager.Inst.EVENTDATA != null)
        {
            // The start is inclusive and the end exclusive, so a local clock exactly at endDate
            // counts as outside the period.
            if ((DateTime.Now >= TotalPointRankingManager.Inst.EVENTDATA.startDate) && (DateTime.Now < TotalPointRankingManager.Inst.EVENTDATA.endDate))
            {
                m_isInSession = true;
            }
        }
        // Runs in Start rather than Awake, after the labels and commands are already in place.
        ChangeButtonActive(m_isInSession);
        yield break;
    }

    /// <summary>
    /// テキスト設定
    /// </summary>
    void SetText()
    {
        // Status, title and period are only filled when event data exists; the button captions
        // below are set in every case.
        if(TotalPointRankingManager.Inst.EVENTDATA != null)
        {
            // ステータスパネル
            SetStatusPanelText();

            // タイトル
            m_titleLabel.text = TotalPointRankingManager.Inst.EVENTDATA.eventName;
            // 開催期間
            SetDateText();
        }

        m_closeButton.label_text = StringTable.GetStringTable(StringTable.TableData.TABLE_DETAIL_TRIAL_CLOSE);
        m_makeRoomButton.label_text = StringTable.GetStringTable(StringTable.TableData.TABLE_DETAIL_TOTAL_POINT_RANKING_MAKE_ROOM);

        m_rankingButton.label_text = StringTable.GetStringTable(StringTable.TableData.TABLE_DETAIL_TOTAL_POINT_RANKING_RANKING_BUTTON);

        m_rankingRewardButton.label_text = StringTable.GetStringTable(StringTable.TableData.TABLE_DETAIL_TOTAL_POINT_RANKING_RANKING_REWARD_BUTTON);

        m_totalPointRewardButton.label_text = StringTable.GetStringTable(StringTable.TableData.TABLE_DETAIL_TOTAL_POINT_RANKING_POINT_REWARD_BUTTON);
    }

    /// <summary>
    /// ステータスパネルのテキストを設定
    /// </summary>
    void SetStatusPanelText()
    {
        // Relies on the status response already held by the manager; its ranking point drives both
        // the total display and the next-reward lookup.
        TotalPointRankingEventStatusGetResponse data = TotalPointRankingManager.Inst.EVENTSTATUS;
        // 現在のトータルポイント
        int nowPoint = data.ranking_point;
        // 次のボーナスポイントの情報
        TotalPointRankingEventPointRewardElement nextReward = GlobalResources.GLOBAL_RESOURCES.totalPointRankingEventPointRewardData.findNext(nowPoint, data.event_id);
        // ボーナスポイントまでの残りポイント計算結果。
        int calcResult = 0;
        // ランキング順位のボーダー(デフォルト値が0なので、定数データに値があれば設定)
        int RankingBorder = 0;
        // The border is the first value of the constant entry, parsed as an integer; int.Parse
        // throws if that value is not a number, and without the entry the border stays 0.
        if (GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.TOTAL_POINT_RANKING_EVENT_RANKING_BORDER) != null)
            RankingBorder = int.Parse(GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.TOTAL_POINT_RANKING_EVENT_RANKING_BORDER).value[0]);

        // 順位表示
        if (data.ranking_rank <= 0)
        {
            // A rank of 0 or less means the player is unranked. With border 100, rank 250 shows
            // the border text with 100 and rank 40 shows 40; with border 0 the exact rank is
            // always shown.
            m_rankLabel.text = StringTable.GetStringTable(StringTable.TableData.TABLE_DETAIL_OUT_OF_RANKING);
        }
        // 順位がボーダーより下だったら、ボーダーを表示する
        else if (data.ranking_rank > RankingBorder && RankingBorder > 0)
            m_rankLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.TABLE_DETAIL_RANKING_BORDER_OVER), RankingBorder.ToString());
        else 
            m_rankLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.TABLE_DETAIL_RANKING_RANK), data.ranking_rank.ToString());

        // トータルポイント表示
        m_totaPointLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.TABLE_DETAIL_TOTAL_POINT), nowPoint.ToString());

        // 次のボーナスポイントがない場合
        if(nextReward == null)
        {
            // ボーナスポイントタイトルを非表示
            m_nextRewardLabel.enabled = false;
            // イベントポイント(整数)を非表示
            m_nextRewardPointLabel.enabled = false;

            // 同じく残りポイントも表示をOFFに
            m_nextRewardDifferenceLabel.enabled = false;
            // Returning here leaves all three next-reward labels disabled, so no stale reward text
            // is shown.
            return;
        }

        // 次のボーナスポイント表示
        m_nextRewardLabel.text = StringTable.GetStringTable(StringTable.TableData.TABLE_DETAIL_NEXT_REWARD_CONDITION);
        // findNext is given the current points and the event id; the remaining amount is the
        // reward threshold minus current points, e.g. 5000 - 3200 = 1800.
        m_nextRewardPointLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.TABLE_DETAIL_NEXT_REWARD_POINT), nextReward.rewardPoint.ToString());

        // 次のボーナスポイントまで残りポイント計算
        calcResult = nextReward.rewardPoint - nowPoint;
        // 残りポイント表示
        m_nextRewardDifferenceLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.TABLE_DETAIL_NEXT_REWARD_POINT_DIFFERENCE), calcResult.ToString());
    }

    /// <summary>
    /// 開催期間をセットする
    /// </summary>
    void SetDateText()
    {
        TotalPointRankingEventElement data = TotalPointRankingManager.Inst.EVENTDATA;

        // Both dates use the same year-month-day pattern with Japanese unit characters; the time
        // of day is dropped.
        m_dateLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.TABLE_DETAIL_EVENT_PERIOD), data.startDate.ToString("yyyy年MM月dd日"), data.endDate.ToString("yyyy年MM月dd日"));
    }

    void Close()
    {
        // The caller is notified before the object is destroyed; DestroyImmediate removes it at
        // once rather than at the end of the frame.
        m_result(WindowResult.Close);
        DestroyImmediate(this.gameObject);
    }

    void CreateMakeRoomWhindow()
    {
        // 非アクティブ状態にする
        this.gameObject.SetActive(false);

        // OK from the dungeon selection closes this menu as well; Close brings it back. Any other
        // result leaves it hidden.
        var window = TotalPointRankingSelectDungeon.Create(res =>
        {
            if (res == WindowResult.OK) Close();
            else if (res == WindowResult.Close) this.gameObject.SetActive(true);
        });

        // ダンジョンセレクト画面にトータルポイントランキングウィンドウが開いていたイベントのIDを引き渡す。
        window.EVENTID = TotalPointRankingManager.Inst.EVENTSTATUS.event_id;

    }

    void CreateRankingWindow()
    {
        // 非アクティブ状態にする
        this.gameObject.SetActive(false);

        // Same hide and restore contract as the room-creation window.
        TotalPointRankingWindow.Create(res =>
        {
            if (res == WindowResult.OK) Close();
            else if (res == WindowResult.Close) this.gameObject.SetActive(true);
        });
    }

    void CreateRankingRewardWindow()
    {
        // 非アクティブ状態にする
        this.gameObject.SetActive(false);

        TotalPointRankingRewardWindow rewardWindow = TotalPointRankingRewardWindow.Create(res =>
        {
            if (res == WindowResult.OK) Close();
            else if (res == WindowResult.Close) this.gameObject.SetActive(true);
        });
        // One reward window class serves both tabs; Init, called right after Create, selects the
        // ranking-reward list.
        rewardWindow.Init(TotalPointRankingRewardWindow.RewardType.RankingReward);
    }

    void CreatePointRewardWindow()
    {
        // 非アクティブ状態にする
        this.gameObject.SetActive(false);

        TotalPointRankingRewardWindow rewardWindow = TotalPointRankingRewardWindow.Create(res =>
        {
            if (res == WindowResult.OK) Close();
            else if (res == WindowResult.Close) this.gameObject.SetActive(true);
        });
        // Same window as the ranking reward, initialised for point rewards instead.
        rewardWindow.Init(TotalPointRankingRewardWindow.RewardType.PointReward);
    }

    private void SetButtomCommand()
    {
        // Awake runs once per instance, so each button receives exactly one action command here.
        SetHelpBookButtonCommand(() => OnClickHelpBook());

        // 閉じるボタンにActionCommandComponentを追加
        SetCloseButtonCommand(() => { Close(); });

        // 部屋作成ボタンにActionCommandComponentを追加
        SetMakeRoomButtonCommand(() => { CreateMakeRoomWhindow(); });

        // ランキングボタンにActionCommandComponentを追加
        SetRankingButtonCommand(() => { CreateRankingWindow(); });

        // ランキング報酬ボタンにActionCommandComponentを追加
        SetRankingRewardButtonCommand(() => { CreateRankingRewardWindow(); });

        // ポイント報酬ボタンにActionCommandComponentを追加
        SetPointRewardButtonCommand(() => { CreatePointRewardWindow(); });
    }

    private void SetCloseButtonCommand(Action command)
    {
        // The stored action runs when OnChildClick finds the button's command component and the
        // collider is enabled.
        m_closeButton.gameObject.AddComponent<ActionCommandComponent>().action = command;
    }

    private void SetMakeRoomButtonCommand(Action command)
    {
        m_makeRoomButton.gameObject.AddComponent<ActionCommandComponent>().action = command;
    }

    private void SetRankingButtonCommand(Action command)
    {
        m_rankingButton.gameObject.AddComponent<ActionCommandComponent>().action = command;
    }

    private void SetRankingRewardButtonCommand(Action command)
    {
        m_rankingRewardButton.gameObject.AddComponent<ActionCommandComponent>().action = command;
    }

    private void SetPointRewardButtonCommand(Action command)
    {
        m_totalPointRewardButton.gameObject.AddComponent<ActionCommandComponent>().action = command;
    }
    private void ChangeButtonActive(bool isActive)
    {
        // イベントデータがない場合はボタンを押せない画面に変更
        if (TotalPointRankingManager.Inst.EVENTDATA == null)
        {
            // With no event data, all four event buttons lose their colliders and turn grey; only
            // close and help stay usable.
            m_rankingRewardButton.GetComponent<BoxCollider>().enabled = false;
            m_totalPointRewardButton.GetComponent<BoxCollider>().enabled = false;
            m_makeRoomButton.GetComponent<BoxCollider>().enabled = false;
            m_rankingButton.GetComponent<BoxCollider>().enabled = false;
            m_rankingButton.label_color = Color.gray;
            m_rankingRewardButton.label_color = Color.gray;
            m_totalPointRewardButton.label_color = Color.gray;
            m_makeRoomButton.label_color = Color.gray;
            m_makeRoomButtonSprite.color = Color.gray;
            return;
        }

        // During the session only the room button is explicitly enabled and whitened; the other
        // three keep their prefab state.
        if (isActive)
        {
            m_makeRoomButton.GetComponent<BoxCollider>().enabled = true;
            m_makeRoomButton.label_color = Color.white;
            m_makeRoomButtonSprite.color = Color.white;
            return;
        }
        // 開催期間外は部屋作成ボタンのみ押せないようにする
        m_makeRoomButton.GetComponent<BoxCollider>().enabled = false;
        // Outside the period the ranking and reward buttons stay usable for viewing results; only
        // room creation is greyed.
        m_makeRoomButton.label_color = Color.gray;
        m_makeRoomButtonSprite.color = Color.gray;
    }

    public override void OnBackKey()
    {
        // The back key goes through the same path as a tap, so it runs the close command under the
        // collider check.
        OnChildClick(m_closeButton.gameObject);
    }

    private void SetHelpBookButtonCommand(Action command)
    {
        m_helpBookButton.AddComponent<ActionCommandComponent>().action = command;
    }

    /// <summary>
    /// ヘルプ本を開く
    /// </summary>
    private void OnClickHelpBook()
    {
        // ヘルプ本が未設定の場合
        if (m_helpBookElement == null)
        {
            return;
        }
        // The menu stays hidden while the help content is shown and reactivates when its callback
        // fires, whatever isEnd is.
        this.gameObject.SetActive(false);

        HelpContentExec exec = HelpContentExec.Create((isEnd) => { this.gameObject.SetActive(true); }, m_helpBookElement);
    }

    public override void OnChildClick(GameObject component)
    {
        ButtonCommandComponent command = component.GetComponent<ButtonCommandComponent>();

        Collider collider = component.GetComponent<Collider>();
        // A disabled collider is how ChangeButtonActive makes a greyed button inert; its command
        // is skipped even if the event reaches here.
        if (collider != null && collider.enabled == false)
        {
            return;
        }
        if (command != null)
        {
            command.Execute();
        }
    }
    /// <summary>
    /// ヘルプ本の内容をセットする
    /// </summary>
    private void SetHelpBookElement()
    {
        // ヘルプ本データからディレクトリの画面IDを指定しヘルプ本データを取得する
        System.Nullable<ContentInviteElement> elem = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(UiWindowNameEnum.TotalPointRankingEvent);
        ContentInviteElement contentInviteElem;

        // Find returns a nullable struct; a help book is looked up only when an entry exists and
        // is enabled.
        if (elem.HasValue)
        {
            contentInviteElem = elem.Value;
            if (contentInviteElem.isEnable)
            {
                m_helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(contentInviteElem.help_book_id);
            }
        }

        // ヘルプ本が取得できなかった場合はボタンを非表示
        if (m_helpBookElement == null)
        {
            // Hiding the button means OnClickHelpBook's null check is only a second guard.
            m_helpBookButton.SetActive(false);
        }
    }

    /// <summary>
    /// あるUi上のGameObjectのFocusを管理するメソッド。
    /// </summary>
    /// <returns></returns>
    private void SetFocus()
    {
        // Vertical mode moves focus through the buttons in the list's order.
        m_focus = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.VERTICAL, this.gameObject);
    }

    /// <summary>
    /// focusableなボタンのリストを返すfunction
    /// </summary>
    /// <returns></returns>
    private List<GameObject> GetFocusObjList()
    {
        // Order is close, ranking, ranking reward, point reward, room creation; greyed buttons
        // remain in the list.
        List<GameObject> focusObjList = new List<GameObject>();

        // 戻る
        focusObjList.Add( m_closeButton.gameObject    );

        // ランキング
        focusObjList.Add( m_rankingButton.gameObject  );

        // ランキング報酬
        focusObjList.Add( m_rankingRewardButton.gameObject );

        // ポイント報酬
        focusObjList.Add( m_totalPointRewardButton.gameObject );

        // ダンジョン選択
        focusObjList.Add( m_makeRoomButton.gameObject );

        return focusObjList;
    }
}
