/*******************************
 公式PV観戦メニューウィンドウクラス
********************************/
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/*================================
　　公式PV観戦メニューウィンドウクラス
================================*/
public partial class OfficialPvWatchingMenuWindow : UiPanelControl
{
  /*-------------------
　　　シリアライズ変数
  -------------------*/
  [SerializeField]
  UILabel LeftTitleLabel;
  /// <summary>
  /// Shows a paged list of rooms that can be watched in one official PvP event, and opens the
  /// schedule, ranking and room-participation windows from it. Create instantiates the prefab and
  /// calls Init, which stores the event element, its rules and the optional team data, decides
  /// whether tournament mode applies and starts the InfoUpdate coroutine. InfoUpdate gets the
  /// server time, sets the status text, loads and filters the rooms, works out the page count and
  /// has BarCreateExec rebuild at most ten bars for the current page. Each child window hides this
  /// one, and on return shows it again and reruns InfoUpdate. Every path that destroys the window
  /// on purpose reports through the result callback and sets resFlag first, so that OnDestroy can
  /// tell whether to tear down OfficialPvMenuManager.
  /// </summary>
  [SerializeField]
  UILabel RightTitleLabel;
  [SerializeField]
  UILabel RuleButtonLabel;
  [SerializeField]
  UILabel RankingButtonLabel;
  [SerializeField]
  UILabel UpdateButtonLabel;
  [SerializeField]
  UILabel CloseButtonLabel;
  [SerializeField]
  UILabel TextLabel;
  [SerializeField]
  UIGrid Grid;
  
  [SerializeField]
  UIDraggablePanel ParentDraggablePanel;

  [SerializeField]
  GameObject RankingButton02;
  [SerializeField] UILabel RankingButton02Label;
  //ページ
  [SerializeField]UILabel m_PageLabel;
  [SerializeField]InputCheck m_PageInput;
  [SerializeField]GameObject m_LeftPageButtonObj;
  [SerializeField]GameObject m_RightPageButtonObj;

  /*-------------------
　　　プライベート変数
  -------------------*/
  //パネルサイズ
  readonly Vector3 DEFAULT_PANEL_POS = new Vector3(445,-25,-1);
  /// <summary>
  /// Restored by DraggablePanelReset whenever the page changes, so each page starts from the same
  /// scroll offset and clip area.
  /// </summary>
  readonly Vector4 DEFAULT_PANEL_CLIPRANGE = new Vector4(0,0,480,350);

  OfficialPvElement PvInSessionEle;
  OfficialPvRulesElement PvInSessionRule;
  
  /// <summary>
  /// Null when the player has no team; TeamNo then yields 0, and that value is passed to the
  /// ranking windows.
  /// </summary>
  System.Nullable<OfficialPvpTeamdata> teamData;

  List<OfficialPvWatchingBar> barList;
  GameObject barPrefab;

  /// <summary>
  /// Set just before every deliberate Destroy; while it stays false, OnDestroy calls
  /// OfficialPvMenuManager.Delete.
  /// </summary>
  bool resFlag=false;
  /// <summary>
  /// True only in the FinalSelection state for TPvP or TGvG events; it enables the second ranking
  /// button and selects the tournament ranking view.
  /// </summary>
  bool isTournament = false;

  /// <summary>
  /// Passed to every bar together with this GameObject as the callback target when a bar is chosen.
  /// </summary>
  readonly string SELECT_METHOD_NAME = "Select";
  /// <summary>
  /// Page size: rooms 0 to 9 go on page 1, rooms 10 to 19 on page 2, and so on.
  /// </summary>
  readonly int MAX_BAR_COUNT = 10;

  //ボタン
  enum CompType { HELP, RANKING01, RANKING02, UPDATE, CLOSE, LEFT, RIGHT }
  /// <summary>
  /// Maps a clicked child's GameObject name to a button action; clicks on objects with any other
  /// name are ignored by OnClickTask.
  /// </summary>
  static readonly Dictionary<string, int> ComponentCallDictionary = new Dictionary<string, int>
  {
    { "RuleButton", (int)CompType.HELP },
    { "RankingButton", (int)CompType.RANKING01 },
    { "RankingButton02", (int)CompType.RANKING02 },
    { "UpdateButton", (int)CompType.UPDATE },
    { "CloseButton", (int)CompType.CLOSE },
    { "LeftPageButton", (int)CompType.LEFT },
    { "RightPageButton", (int)CompType.RIGHT },
  };

  //ページ
  int m_PageMax = 1;
  int m_NumPage = 1;

  //検索で取得したルーム情報
  List<PvpRoomInfo> m_Rooms = new List<PvpRoomInfo>();

  //公式PV状態
  OfficialPvMenuManager.OfficialPvState m_OfficialPvState= OfficialPvMenuManager.OfficialPvState.Non;

  //コンポーネント
  UIFocusableComponent m_FocusCom;

  //結果通知
  System.Action<GameConstants.WindowResult> result;

  //チームNo
  int TeamNo
  {
    get
    {
      return teamData.HasValue ? teamData.Value.team_no : 0;
    }
  }

  //ウィンドウ作成
  public static OfficialPvWatchingMenuWindow Create( System.Action<GameConstants.WindowResult> res
                                                    ,OfficialPvElement ele,OfficialPvRulesElement rule,System.Nullable<OfficialPvpTeamdata> in_teamData)
{
    var window = CommonApiBase.CreateUi("UIPrefab/UI","AnotherUI/OfficialPvWatchingMenu").GetComponent<OfficialPvWatchingMenuWindow>();
    window.Init(res,ele,rule,in_teamData);
    return window;
  }

  /// <summary>
  /// Labels set in Awake are already in place here, so the ranking label chosen below replaces the
  /// default text that Awake wrote.
  /// </summary>
  void Init(System.Action<GameConstants.WindowResult> res,OfficialPvElement ele,OfficialPvRulesElement rule,System.Nullable<OfficialPvpTeamdata> in_teamData)
  {
    result = res;
    PvInSessionEle = ele;

    //公式PV状態取得
    m_OfficialPvState  = OfficialPvMenuManager.GetOfficialPvState(PvInSessionEle,true);

    PvInSessionRule = rule;
    //トーナメントかのチェック
    isTournament = (m_OfficialPvState  == OfficialPvMenuManager.OfficialPvState.FinalSelection &&
                  (PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.TPvP || PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.TGvG));

    teamData = in_teamData;

    //ランキングボタン設定
    if(isTournament)
    {
      RankingButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.STR_PVP_RIRCUIT_1036);
      RankingButton02.SetActive(true);
      RankingButton02Label.text = StringTable.GetStringTable(StringTable.TableData.STR_PVP_RIRCUIT_1063);
    }
    else
    {
      RankingButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.STR_PVP_RIRCUIT_1001);
      RankingButton02.SetActive(false);
    }

    //バングル情報取得
    StartCoroutine(InfoUpdate());
  }

  protected override void Awake()
  {
    base.Awake();

    barList = new List<OfficialPvWatchingBar>();
    barPrefab = Resources.Load("UIPrefab/OfficialPvWatchingMenuBar") as GameObject;

    //各種ボタンテキスト設定
    LeftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.STR_PVP_RIRCUIT_1033);//副題
    
    RightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.STR_PVP_RIRCUIT_1030);

    RuleButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.STR_PVP_COMMON_0001);

    RankingButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.STR_PVP_RIRCUIT_1001);

    UpdateButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.STR_COMMON_01_0058);
    CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.STR_COMMON_0028);

    TextLabel.text = string.Empty;

    SetFocus();
  }

  /// <summary>
  /// 各種情報取得・更新(バングル情報取得含む)
  /// </summary>
  IEnumerator InfoUpdate()
  {
    // The three locals below stay unassigned until the server time has arrived and the rule times
    // are parsed.
    System.TimeSpan startTime;
    System.TimeSpan endTime;
    bool IsPlayTime;
    // This is only set inside the play-time branch, so outside play hours the first-final notice
    // is never shown.
    bool isFirstFinalFlag = false;
    //現在時刻取得
    System.DateTime dateTime = System.DateTime.Now;

    // A connect dialog covers the whole refresh and is removed after the bars are rebuilt.
    CommonUtilBase.CreateConnectDialog();

    //サーバーから現在時刻取得
    yield return OfficialPvMenuManager.GetNowTime((System.DateTime? t) => {dateTime = t.Value;},true);

    //ゲームプレイ時間かどうかのチェック
    startTime = System.TimeSpan.Parse(PvInSessionRule.game_start_time);
    endTime = System.TimeSpan.Parse(PvInSessionRule.game_end_time);
    // The window is inclusive at both ends and only checks time of day. When start equals end,
    // every time counts as play time. Example: start 10:00, end 22:00, current time 23:00 gives
    // false, and the text shows the closed message followed by both times.
    IsPlayTime = (dateTime.TimeOfDay >= startTime && dateTime.TimeOfDay <= endTime) || startTime == endTime;

    if(IsPlayTime)
    {
      if(m_OfficialPvState == OfficialPvMenuManager.OfficialPvState.FinalSelection)
      {
        yield return CommonApi.OTPvPGetNextBattleInfoOutSide((OTPvPGetBattleInfoListResponse.BattleInfo[] arg1)=>
        {
          System.DateTime[] convDate = new System.DateTime[arg1.Length]; 
          // start_date is divided by 1000 before conversion, so it is treated as milliseconds
          // since the epoch.
          for(int i = 0;i < arg1.Length;i++)convDate[i] = CommonUtilBase.UnixTimeStampToDateTime(arg1[i].start_date /1000);//日付のunixtimeをDateTimeに変換
          //ルーム作成済みの中で一番遅い日付を探す
          var max = -1;
          for (var b = 0; b < arg1.Length; b++)
          {
            if (!arg1[b].room_create_flg) continue;
            // Picks the latest start date among rooms with room_create_flg set. If none are set,
            // max stays -1 and nothing is shown.
            if (max < 0 || convDate[max].CompareTo(convDate[b]) == -1) max = b;
          }
          //値が入っていた場合、表示処理を行う
          if (max >= 0) 
          {
            // A latest room with round_no above 0 shows its start date and time. Otherwise the
            // same message as outside the final stage is shown.
            if(arg1[max].round_no > 0)
            {
              TextLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.STR_PVP_RIRCUIT_1035),convDate[max].Year,convDate[max].Month,convDate[max].Day,convDate[max].ToString("HH：mm"),convDate[max].ToString("mm"));   
            }
            else
            {
              TextLabel.text = StringTable.GetStringTable(StringTable.TableData.STR_PVP_RIRCUIT_1074);
            }
          }
        },PvInSessionEle.tournament_no);
      }
      else
      {
        TextLabel.text = StringTable.GetStringTable(StringTable.TableData.STR_PVP_RIRCUIT_1074);
      }

      if(PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.TGvG || PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.TPvP)
      {
        // A final_flg of 0 marks the first final, and that later triggers the notice dialog.
        // Tournament-type events read the OPvP table and all others read the OGvG table.
        yield return CommonApi.OPvPGetAffTable((OPvPGetAffTableData dst)=>{ isFirstFinalFlag = dst.final_flg==0?true:false;},PvInSessionEle.tournament_no);
      }
      else
      {
        yield return CommonApi.OGvGGetAffTable((OGvGGetAffTableData dst)=>{isFirstFinalFlag = dst.final_flg == 0;},PvInSessionEle.tournament_no);
      }
    }
    else
    {
      TextLabel.text = StringTable.GetStringTable(StringTable.TableData.STR_PVP_RIRCUIT_1028) + "\n" 
                      + string.Format(StringTable.GetStringTable(StringTable.TableData.STR_PVP_RIRCUIT_1029),PvInSessionRule.game_start_time,PvInSessionRule.game_end_time);
    }

    //バングル情報を取得
    m_Rooms.Clear();
    // The list is cleared before the request, and the callback appends every batch it receives, so
    // the list holds only this refresh's rooms.
    yield return CommonApi.OfficialPvpListRoomStart((long _uid, PvpRoomInfo[] _rooms) => {m_Rooms.AddRange(_rooms);},true,0,PvInSessionEle.tournament_no);

    //観戦対象外のルームを除外
    for(int num = 0;num < m_Rooms.Count;num++)
    {
      PvpRoomInfo info = m_Rooms[num];
      // A room is kept only if duration plus wait time is at least 10 seconds, team_amount is at
      // least 3, and it belongs to this tournament. Any other room is removed.
      if(info.duration_sec + info.waitTime_sec >= 10 && (info.team_amount-1) >= 2 && info.mission_no == PvInSessionEle.tournament_no) continue;
      m_Rooms.Remove(m_Rooms[num]);
      // Removing shifts the later rooms down one slot, so the index steps back to examine the room
      // that moved into this position.
      num--;
    }

    //ページ情報設定
    m_NumPage = 1;
    // Pages are rounded up: 25 rooms give 25/10 = 2 plus 1 for the remainder, so 3 pages. 0 rooms
    // still give 1 page so that the label never reads 1/0.
    m_PageMax = m_Rooms.Count / MAX_BAR_COUNT;
    if(m_Rooms.Count % MAX_BAR_COUNT > 0) m_PageMax++;
    if(m_PageMax == 0) m_PageMax++;
    if(m_NumPage > m_PageMax) m_NumPage = m_PageMax;

    PageLabelUpdate();

    //ルーム更新
    BarCreateExec();

    CommonUtilBase.DeleteConnectDialog();

    //初回決勝の案内
    if(m_OfficialPvState == OfficialPvMenuManager.OfficialPvState.FinalSelection && isFirstFinalFlag)
    {
      string message = StringTable.GetStringTable(StringTable.TableData.STR_PVP_RIRCUIT_1075);
      string title = StringTable.GetStringTable(StringTable.TableData.STR_PVP_RIRCUIT_1071);
      // Whatever the dialog returns, closing it sends OPvPFinalFirst for this tournament. The
      // empty handler ignores the server's reply.
      OkWindowExec.Create((bool o_res) =>
      {
        CommonApi.OPvPFinalFirst((ServerApiResult s_res) => {}, PvInSessionEle.tournament_no);
      },message,title);
    }
  }

  /**** バングル操作 ****/
  void BarCreateExec()
  {
    //バー削除
    DeleteBar();

    //ページごとに開始位置変更
    int searchStartIndex = (m_NumPage-1)*MAX_BAR_COUNT;
    // Example: page 3 of 25 rooms starts at index 20, leaving 5 rooms, so 5 bars at most. On
    // earlier pages the count is capped at 10 below.
    int searchCount = m_Rooms.Count-(searchStartIndex);

    //バー数が１ページに表示する数より多い場合１ページの最大数とする
    if(searchCount > MAX_BAR_COUNT)
      searchCount = MAX_BAR_COUNT;

    bool isEmpty = true;
    GameObject instanceBar;
    OfficialPvWatchingBar temp;
    for(int i = searchStartIndex;i < (searchStartIndex + searchCount);++i)
    {
      // The filter from InfoUpdate is checked again here, so rooms added without it are still
      // skipped.
      if(m_Rooms[i].duration_sec + m_Rooms[i].waitTime_sec < 10) continue;
      if((m_Rooms[i].team_amount-1) < 2) continue;

      instanceBar = CommonApi.CreatePreUI(barPrefab,Grid.transform);
      if(instanceBar == null) continue;
      // Attaching the drag component lets a drag that starts on a bar scroll the parent panel.
      var drag = instanceBar.AddComponent<UIDragPanelContents>();
      drag.draggablePanel = ParentDraggablePanel;
      temp = instanceBar.GetComponent<OfficialPvWatchingBar>();
      // The last argument is the room's 1-based position in the whole list, not its position on
      // the page, and SelectExec reads it back as RoomIndex.
      temp.SetInfo(gameObject,SELECT_METHOD_NAME,m_Rooms[i],1+i);
      barList.Add(temp);
      isEmpty = false;
    }

    //表示するルームが無い場合
    if(isEmpty)
    {
      // When no room on this page produced a bar, a single placeholder bar marked as empty is
      // shown. It also joins barList, so the next rebuild removes it.
      instanceBar = CommonApi.CreatePreUI(barPrefab,Grid.transform);
      var drag1 = instanceBar.AddComponent<UIDragPanelContents>();
      drag1.draggablePanel = ParentDraggablePanel;
      temp = instanceBar.GetComponent<OfficialPvWatchingBar>();
      temp.NotExsit();
      barList.Add(temp);
    }

    // Grid.Reposition lays out only the bars that exist now, which is why DeleteBar removes the
    // old ones immediately rather than at the end of the frame.
    Grid.Reposition();

    // The bars have changed, so the focus order is rebuilt to include the new ones.
    ResetFocud();
  }
  
  void DeleteBar()
  {
    // barList is created in Awake. This guard only matters if DeleteBar is called before that.
    if(barList == null)return;

    for(int i = 0;i < barList.Count;++i)
      DestroyImmediate(barList[i].gameObject);

    barList.Clear();
  }

  //選択されたら呼ばれる
  void SelectExec(OfficialPvWatchingBar select_bar)
  {
    // RoomIndex is the global 1-based number given in BarCreateExec; each bar compares it with its
    // own to set its background colour.
    int selectNo = select_bar.RoomIndex;

    foreach(OfficialPvWatchingBar bar in barList)bar.BackColorCheck(selectNo);

    gameObject.SetActive(false);

    // A RETRY result is passed up to this window's own caller and this window is then destroyed.
    // Any other result shows the list again and reloads it.
    OfficialPvParticipationMenuWindow.Create((GameConstants.WindowResult res) =>
    {
      if(res == GameConstants.WindowResult.RETRY)
      {
        result(GameConstants.WindowResult.RETRY);
        resFlag = true;
        Destroy(gameObject);
        return;
      }
      gameObject.SetActive(true);
      StartCoroutine(InfoUpdate());
    },
    PvInSessionEle,PvInSessionRule,select_bar.RoomInfo,true);
  }

  //ページラベル更新
  void PageLabelUpdate()
  {
    m_PageLabel.text = StringTable.GetStringTable(StringTable.TableData.STR_PVP_COMMON_0006) + m_NumPage + "/" + m_PageMax;
    m_PageInput.text = m_NumPage.ToString();
  }

  //初期位置に戻す
  public void DraggablePanelReset()
  {
    ParentDraggablePanel.transform.localPosition = DEFAULT_PANEL_POS;
    ParentDraggablePanel.panel.clipRange = DEFAULT_PANEL_CLIPRANGE;
  }

  //ページ情報更新
  void PageUpdate(int in_page)
  {
    // Page numbers wrap around: with 3 pages, 0 becomes 3 and 4 becomes 1. With a single page
    // nothing is redrawn and the label stays unchanged.
    int _page = in_page;
    if(m_PageMax > 1)
    {
      _page = _page < 1 ? m_PageMax:_page;
      _page = _page > m_PageMax ? 1:_page;
    }
    else
    {
      return;
    }

    m_NumPage = _page;

    PageLabelUpdate();

    //バングル再描画
    DraggablePanelReset();
    BarCreateExec();
  }

  //自分が選択したらEventSystemから呼ばれる
  public override void OnChildClick(GameObject component)
  {
    // The click is handled in a coroutine so that the update button can wait for InfoUpdate to
    // finish.
    StartCoroutine(OnClickTask(component));
  }
  
  protected virtual IEnumerator OnClickTask(GameObject component)
  {
    string _compName = component.name;
    if (_compName != null && OfficialPvWatchingMenuWindow.ComponentCallDictionary.TryGetValue(_compName, out int _type))
    {
      switch(_type)
      {
        //スケジュール表示
        case (int)CompType.HELP:
          gameObject.SetActive(false);
          OfficialPvScheduleWindow.Create((GameConstants.WindowResult res) =>
          {
            gameObject.SetActive(true);
            StartCoroutine(InfoUpdate());
          },
          PvInSessionEle,OfficialPvMenuManager.GetOfficialPvState(PvInSessionEle,true));
          break;
        // 「ランキング観戦」ボタン
        case (int)CompType.RANKING01:
          OnClickRankingButton01();
          break;
        // 「ランキング」ボタン
        case (int)CompType.RANKING02:
          OnClickRankingButton02();
          break;
        // 「更新」ボタン
        case (int)CompType.UPDATE:
          // Waits for the whole refresh to finish, including the server calls, before this click
          // task ends.
          yield return InfoUpdate();
          break;
        // 「閉じる」ボタン
        case (int)CompType.CLOSE:
          // The result is reported and resFlag is set before destruction, so OnDestroy leaves
          // OfficialPvMenuManager alone.
          result(GameConstants.WindowResult.Close);
          resFlag = true;
          Destroy(gameObject);
          break;
        // 「前へ」ボタン
        case (int)CompType.LEFT:
          PageUpdate(m_NumPage-1);
          break;
        // 「次へ」ボタン
        case (int)CompType.RIGHT:
          PageUpdate(m_NumPage+1);
          break;
        default:
          break;
      }
    }
    yield return null;
  }

  void OnClickRankingButton01()
  {
    gameObject.SetActive(false);
    
    //トーナメントの場合
    if(isTournament)
    {
      // In tournament mode the ranking window opens with its first flag set; in qualifying it
      // opens with the flag cleared; any other state opens the ranking menu instead.
      OfficialPvRankingWindow.Create((bool res) => 
      {
        gameObject.SetActive(true);
        StartCoroutine(InfoUpdate());
      },PvInSessionEle,true,true,TeamNo);
      return;
    }

    if(m_OfficialPvState == OfficialPvMenuManager.OfficialPvState.Qualifying)
    {
      OfficialPvRankingWindow.Create((bool res) => 
      {
        gameObject.SetActive(true);
        StartCoroutine(InfoUpdate());
      },PvInSessionEle,false,true,TeamNo);
    }
    else
    {
      OfficialPvRankingMenu.Create((GameConstants.WindowResult res) => 
      {
        gameObject.SetActive(true);
        StartCoroutine(InfoUpdate());
      },
      PvInSessionEle,TeamNo);
    }
  }

  void OnClickRankingButton02()
  {
    gameObject.SetActive(false);
    // Opens the same ranking view as the qualifying path of the first ranking button. The button
    // itself is active only in tournament mode.
    OfficialPvRankingWindow.Create((bool res) => 
    {
      gameObject.SetActive(true);
      StartCoroutine(InfoUpdate());
    },PvInSessionEle,false,true,TeamNo);
  }

  //入力が確定したら呼ばれる
  public override void OnChildSubmit (GameObject component)
  {
    if(component.name == "PageInput")
    {
      // The typed text becomes a page number between 1 and m_PageMax, and PageUpdate then redraws
      // that page.
      m_NumPage = CommonUtilBase.StringToInt(1, m_PageMax, m_PageInput.text);
      PageUpdate(m_NumPage);
      m_PageInput.text = m_NumPage.ToString();
    }
  }

  public override void OnBackKey()
  {
    // The back key does nothing while an overlay panel is open, so the overlay is not closed
    // together with this window.
    if(OverlayUiPanelControl.isExist)
    {
      return;
    }
    result(GameConstants.WindowResult.Close);
    resFlag = true;
    Destroy(gameObject);
  }

  //ウィンドウ破棄の確認
  void OnDestroy()
  {
    // This covers destruction without a reported result; in that case the menu manager is deleted
    // along with the window.
    if(!resFlag)
    {
      OfficialPvMenuManager.Delete();
    }
  }

  //フォーカスのセットを行う
  void SetFocus()
  {
    // SetFocus is called from Awake, before any bars exist; later rebuilds update the parts
    // through ResetFocud.
    m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(),UIFocusableComponent.OperationMode.NORMAL,gameObject);
  }

  //フォーカスのセットを再度行う
  void ResetFocud()
  {
    m_FocusCom.SetParts(GetFocusObjList(), false);
  }

  //フォーカスオブジェクトをリストにして返す
  public List<GameObject> GetFocusObjList()
  {
    // The focus order is the five buttons first, then the current page's bars in display order,
    // then the left arrow, the page input and the right arrow. The second ranking button is listed
    // even while it is hidden.
    List<GameObject> objList = new List<GameObject>();

    //ボタン追加
    objList.Add(CloseButtonLabel.transform.parent.gameObject);
    objList.Add(RuleButtonLabel.transform.parent.gameObject);
    objList.Add(RankingButtonLabel.transform.parent.gameObject);
    objList.Add(RankingButton02);
    objList.Add(UpdateButtonLabel.transform.parent.gameObject);

    //BarListをリストに追加
    foreach(OfficialPvWatchingBar bar in barList)
    {
      objList.Add(bar.gameObject);
    }

    //ページコントローラー追加
    objList.Add(m_LeftPageButtonObj);
    objList.Add(m_PageInput.gameObject);
    objList.Add(m_RightPageButtonObj);

    return objList;
  }
}
