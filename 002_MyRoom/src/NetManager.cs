/*
 * Holds the client's network connection state on a Unity component: the socket wrapper, login and
 * ban flags, timeouts, and the loading window. isAuthLogin and isLogin are derived from whether a
 * socket exists, so CloseSocket, which calls ClearResponsePacket and StopDisconnectableCoroutines
 * before disposing and dropping the socket, is what ends both. On a connection loss,
 * StartConnectionLost closes the socket and starts a coroutine that polls every 0.25 s, then opens
 * a fresh loading window and calls ReloginStart(true). Pings are throttled to one per 10 s, and
 * loading progress is shown as progress_current over progress_max.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

public partial class NetManager : MonoBehaviour
{
    public NetManager() { }

    /// <summary>
    /// These four properties read the managers from SceneManager's static members on every access,
    /// so nothing is cached here and a replaced manager is seen at once.
    /// </summary>
    private FieldPlayerManager fieldPlayerManager
    {
        get { return SceneManager.fieldPlayerManager; }
    }

    private MobManager mobManager
    {
        get { return SceneManager.mobManager; }
    }

    private OPCManager opcManager
    {
        get { return SceneManager.opcManager; }
    }

    private PortalManager portalManager
    {
        get { return SceneManager.portalManager; }
    }

    public static NetManager inst;
    private float? lastAuthTryTime = null;

    public MapSpecialState mapSpcState;

    // 무적 시간
    private float? invincibleTime = null;
    // 만료 시간이 지난 애들을 봤는지 최근 체킹 시간
    private float lastOpcRemoveTime;
    // 만료 시간이 지난 애들을 삭제하는지 검사하는 시간
    private const float OpcRemoveTimeInterbal = 60.0f;

    /// <summary>
    /// Reads always return false and writes are discarded, so no-damage mode cannot be switched on
    /// through this property.
    /// </summary>
    public bool debug_isNoDamageMode
    {
        get { return false; }
        set { }
    }

    private GameObject playerGameObject;
    private PlayerController playerCtrl;

    public int banLv;
    // アカウント機能を制限中
    public bool isBanAccountMove;
    public int banLostHour;
    public int banTradeLostHour;
    public DateTime banStartTime;
    public int dispBanLv;
    public bool isInspection;

    public AccountInfo accinfo { get; set; }

    private HostAndPort hostAndPort { get; set; }
    public int last_connect_port { get; set; }

    public GameObject loadingWindow;
    private UGUI.LoadingWindow loadingComponent;
    public int progress_max;
    public int progress_current;

    private const int maxReceivePacketBufferSize = 100;
    private const int packetQueueWarningThreshold = 30;

    private const float fadeTime = 0.7f;
    private const float sendPingInterval = 10.0f;
    private const float charaAvatarResponseWaitTime = 90f;

    public const float MOVE_SEND_INTERVAL_TIME = 0.5f;
    /// <summary>
    /// Idle sends share the 10 s ping interval.
    /// </summary>
    public const float IDOLING_SEND_INTERVAL_TIME = sendPingInterval;

    public int channelNo { get; set; }
    public int channelFieldNo { get; set; }

    public bool isTitleLogin { get; set; }

    private const float authTimeOutWaitTime = 10.0f;
    private const float packetExchangeWaitToDialog = 15.0f;
    private const float packetExchangeAddWaitTime = 15.0f;
    private const float authTryTimeIgnoreDuration = 60.0f;

    private const float LoginTaskBaseTimeOutTime = 5.0f;
    private const float LoginTaskMaxTimeOutTime = 60.0f;
    private const int LoginTaskMaxRetryCount = 3;

    private const string loginStateReporterKey = "LonginStatusReporter_State";
    public const int tutorialMapNo = 40000;

    private int cameraCullingMask;
    private bool b_login_task_working;
    private ReturnHomePointDialog _returnHomeDialog;
    private bool isDuringAsyncProcessing;

    private float[] _reloginLastTimes = new float[3];
    private Queue<IEnumerator> asyncProcessOrderQueue = new Queue<IEnumerator>();
    private Dictionary<PacketType, SystemPacketMeta> _systemPacketMetaDictionary =
        new Dictionary<PacketType, SystemPacketMeta>();
    private List<ReceivePacketInfo> _responsePacketBufferNext = new List<ReceivePacketInfo>();
    private List<ReceivePacketInfo> _responsePacketBufferCurrent = new List<ReceivePacketInfo>();
    private Stopwatch packetExecRunTimer = new Stopwatch();

    private ChannelLoginState channelLoginState { get; set; }

    private SocketWrapper socketWapper { get; set; }
    /// <summary>
    /// The as cast yields null when no socket is open or when the socket is not a TcpSocketWrapper.
    /// </summary>
    public TcpSocketWrapper tcpSocketWapper
    {
        get { return socketWapper as TcpSocketWrapper; }
    }

    /// <summary>
    /// Buffered responses and coroutines are handled before the socket is disposed. Setting
    /// socketWapper to null afterwards is what turns isAuthLogin and isLogin false. With no socket
    /// open, the method still runs both cleanup calls.
    /// </summary>
    private void CloseSocket()
    {
        ClearResponsePacket();
        StopDisconnectableCoroutines();

        if (socketWapper != null)
        {
            socketWapper.Dispose();
        }

        socketWapper = null;
    }

    /// <summary>
    /// True as soon as a socket exists, even before login completes; isLogin additionally requires
    /// isLogined.
    /// </summary>
    public bool isAuthLogin
    {
        get { return (socketWapper != null); }
    }

    private bool isLogined { get; set; }

    public bool isLogin
    {
        get { return (socketWapper != null) && (isLogined == true); }
    }

    private bool isLoginProgress { get; set; }

    private const float chrInfoReqWaitTime = 10.0f;
    private const float chrInfoReqRetryWaitTime = 10.0f;

    public const int instanceDungeonNo = 30000; // インスタンスフィールド(ダンジョン、レイド)所属番号　仮で +30,000 としてます

    [SerializeField]
    private List<CharaInfoRequest> _charaInfoRequestList = new List<CharaInfoRequest>();

    [SerializeField]
    private List<ChrInfoRetryWait> _opcInfoReqRetryWaitList =
        new List<ChrInfoRetryWait>();

    [SerializeField]
    private List<ChrInfoRetryWait> _mobInfoReqRetryWaitList =
        new List<ChrInfoRetryWait>();

    private MobfieldChangeResponsePacket fieldChangePacket { get; set; }
    private PvpNotifyResponsePacket pvpNotifyResponsePacket { get; set; }

    public bool titleFirstPassFlag
    {
        get { return _titleFirstPassFlag; }
        set { _titleFirstPassFlag = value; }
    }
    private bool _titleFirstPassFlag = true;

    public static int originServerGroupNo { get; set; }

    [SerializeField]
    private PingRequestPacket _pingRequestPacket = new PingRequestPacket();
    private const float displayPriorityThreshold = 20.0f;
    /// <summary>
    /// The thresholds are squared here: 20 * 20 = 400, and below, 100 * 100 = 10000.
    /// </summary>
    private const float sqrDisplayPriorityThreshold = displayPriorityThreshold * displayPriorityThreshold;
    private const float firstDisplayPriority = -1.0f;
    private const float displayPriorityOverThreshold = 100.0f;
    private const float sqrDisplayPriorityOverThreshold = displayPriorityOverThreshold * displayPriorityOverThreshold;
    private const float fieldPlayerExchangeWaitTime = 2.0f;

    private const int helpBookUnlockLevel = 5;

    /// <summary>
    /// A negative value means no loss has been recorded; otherwise it holds the seconds since local
    /// midnight when the loss was first seen.
    /// </summary>
    float _connectionLostTime = -1.0f;

    float connectionLostTime
    {
        get
        {
            return _connectionLostTime;
        }
        set
        {
            _connectionLostTime = value;
        }
    }

    /// <summary>
    /// The checks run in order. Not being logged in, or a relogin state other than Observe, gives
    /// false before anything else. No network reachability gives true even before the socket is
    /// examined. A null socket gives false, and an existing socket that reports not connected gives
    /// true.
    /// </summary>
    bool isLostConnectionInField
    {
        get
        {
            if (isLogin == false)
            {
                return false;
            }

            if (reloginState != ReloginState.Observe)
            {
                return false;
            }

            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                return true;
            }

            if (socketWapper == null)
            {
                return false;
            }

            // 通信できないケース　通信ボタンを押したのにつながらない / 途中で切断された
            if (SocketWrapper.IsConnect(socketWapper) == false)
            {
                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// This getter changes state: on the first read after a disconnect it stamps
    /// connectionLostTime, and it returns true only once more than LoginTaskBaseTimeOutTime (5 s)
    /// has passed. Example: lost at 36000 s since midnight and read at 36006 s gives 6 &gt; 5, so
    /// true. Across midnight, lost at 86399 s and read at 2 s gives a negative elapsed time, which
    /// resets the stamp and returns false, so the next read starts timing again.
    /// </summary>
    bool isLostConnectionInLoginWorking
    {
        get
        {
            if (isLoginWorking == false)
            {
                return false;
            }

            if (socketWapper == null)
            {
                return false;
            }

            // 通信できないケース　通信ボタンを押したのにつながらない / 途中で切断された
            if (SocketWrapper.IsConnect(socketWapper))
            {
                return false;
            }

            if (connectionLostTime < 0.0f)
            {
                var lostNow = DateTime.Now;
                var lostSinceMidnight = lostNow.TimeOfDay;
                connectionLostTime = (float)lostSinceMidnight.TotalSeconds;
            }

            var now = DateTime.Now;
            var sinceMidnight = now.TimeOfDay;

            float connectionElapsedTime = (float)sinceMidnight.TotalSeconds - connectionLostTime;

            if (connectionElapsedTime < 0.0f)
            {
                connectionLostTime = -1.0f;
            }

            return LoginTaskBaseTimeOutTime < connectionElapsedTime;
        }
    }

    /// <summary>
    /// The lost-time stamp is reset and the socket closed before the polling coroutine starts.
    /// Because CloseSocket nulls the socket, isLogin reads false on the coroutine's first check
    /// unless a new socket is set during its 0.25 s wait, so the loop ends there and the relogin
    /// follows.
    /// </summary>
    private void StartConnectionLost()
    {
        connectionLostTime = -1.0f;

        isLoginWorking = false;

        CheckStartLostConnection();
        
        StartCoroutine(StartConnectionLostInternal());
    }

    /// <summary> 切れたソケットと、その応答を待つ通信を片付けてから再接続へ進む </summary>
    private void CheckStartLostConnection()
    {
        CloseSocket();
    }

    /// <summary> 選択中のキャラクターが変わったかもしれないので、キャラクター一覧を取り直す </summary>
    public void AskClientMain()
    {
        // The callback stores the response in CharacterSelectWindow's static m_ChrListResPacket.
        ExchangePacket<ChrListResponsePacket>(obj => CharacterSelectWindow.m_ChrListResPacket = obj, new ChrListRequestPacket());
    }

    /// <summary>
    /// Polls every 0.25 s and stops when the player is no longer logged in, when
    /// isLostConnectionInField reports a loss, or when either check throws. The loadingWindow
    /// reference is then dropped without destroying that object, and a new window without tips
    /// replaces it before the relogin.
    /// </summary>
    IEnumerator StartConnectionLostInternal()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.25f);

            try
            {
                if (isLogin == false)
                {
                    break;
                }

                if (isLostConnectionInField)
                {
                    break;
                }
            }
            catch (Exception)
            {
                break;
            }
        }

        isLoginWorking = false;

        loadingWindow = null;

        CreateLoadingWindow(false);

        // Reconnects to the current channel and field, the same way as a confirmed relogin.
        ReloginStart(true);
    }

    public bool duringFieldChange { get; set; }
    public int? startMobSeatNo { get; private set; }

    public long lastChatHistoryNo { get; set; }

    public bool isDamageAnnul { get; set; }

    public int instRoomAuthorityPlayerNo { get; set; }
    public bool isBalloonOpen { get; set; }

    /// <summary>
    /// Each early return ends the method. iPhone builds and any language other than Japanese add no
    /// icons, and neither does a player whose level is at least the first value of
    /// IOS_TUTORIAL_VIDEO. int.Parse throws FormatException if that value is not an integer.
    /// Example: a value of "10" with level 12 returns at once, while level 8 continues.
    /// </summary>
    void SettingTutorialMovieIcon()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            return;
        }

        if (GlobalResourceLoader.GetLanguageType() != LanguageType.Japanese)
        {
            return;
        }

        ConstElement con = GlobalResources.GLOBAL_RESOURCES.constData.Find(
            SubBagBalloonDatas.IOS_TUTORIAL_VIDEO);

        if (con != null && playerCtrl.playerStatus.level >= int.Parse(con.value[0]))
        {
            return;
        }

        // The TutorialVideo icon is added only while it is absent and only if the
        // IOS_TUTORIAL_VIDEO_IOS10 constant exists.
        if (!MenuIconExec.IsExistsIcon(MenuIconDatas.IconKind.TutorialVideo))
        {
            ConstElement IosCon = GlobalResources.GLOBAL_RESOURCES.constData.Find(
                SubBagBalloonDatas.IOS_TUTORIAL_VIDEO_IOS10);

            if (IosCon != null)
            {
                MenuIconExec.AddIcon(MenuIconDatas.IconKind.TutorialVideo);
            }
        }

        // isBalloonOpen is set just before the Description icon is added, so later calls stop
        // here. The icon itself is added only when it is absent and when
        // IOS_TUTORIAL_BUTTON_VISIBLE_ON exists.
        if (isBalloonOpen)
        {
            return;
        }

        if (MenuIconExec.IsExistsIcon(MenuIconDatas.IconKind.Description))
        {
            return;
        }

        ConstElement IosButtonVisibleCon = GlobalResources.GLOBAL_RESOURCES.constData.Find(
            SubBagBalloonDatas.IOS_TUTORIAL_BUTTON_VISIBLE_ON);

        if (IosButtonVisibleCon == null)
        {
            return;
        }

        isBalloonOpen = true;
        MenuIconExec.AddIcon(MenuIconDatas.IconKind.Description);
    }

    public FieldPlayer mainPlayer
    {
        // Requires playerCtrl to be set; if it is null, this throws NullReferenceException, as do
        // LastEnteredFieldNo and SettingTutorialMovieIcon, which read through it.
        get { return playerCtrl.fieldPlayer; }
    }

    public int homeFieldNo { get; set; }

    // 最終滞在フィールドNo.
    Dictionary<int, int> _lastEnteredFieldNoList = new Dictionary<int, int>();
    /// <summary>
    /// Keyed by the main player's playerNo, so each character keeps its own last field. 0 means
    /// none: the getter returns 0 for an unknown player and the setter ignores 0, so a stored field
    /// cannot be cleared back to 0 through this property.
    /// </summary>
    public int LastEnteredFieldNo
    {
        get
        {
            int playerNo = mainPlayer.playerNo;
            return _lastEnteredFieldNoList.ContainsKey(playerNo) ? _lastEnteredFieldNoList[playerNo] : 0;
        }
        set
        {
            if (value == 0) { return; }

            int playerNo = mainPlayer.playerNo;
            if (!_lastEnteredFieldNoList.ContainsKey(playerNo))
            {
                _lastEnteredFieldNoList.Add(playerNo, value);
            }
            else
            {
                _lastEnteredFieldNoList[playerNo] = value;
            }
        }
    }

    public bool isEventing { get; set; }

    public bool isAcShopReading { get; set; }
    public bool isMypageReading { get; set; }

    public bool isFacebookGain { get; set; }
    public bool isGoogleReviewGain { get; set; }
    public bool isGuildRoomOpen { get; set; }

    private SeatNo m_seatNo { get; set; }

    private bool mailWaitCheck { get; set; }
    public bool MailWaitCheck
    {
        set { mailWaitCheck = value; }
    }

    public bool isDumpSubbag { get; set; }

    // 表示するオブジェクト生成数
    public int _opcDispMaxCount = mobDispMaxCount;
    public int opcDispMaxCount
    {
        get { return _opcDispMaxCount; }
        set { _opcDispMaxCount = value; }
    }

    Coroutine AvatarUpdate(FieldPlayerController fieldPlayerCtrl)
    {
        return StartCoroutine(AvatarUpdateInternal(fieldPlayerCtrl));
    }

    /// <summary>
    /// The avatar task is reserved only for a non-null controller that is not the own PC and has an
    /// avatar. The wait on WaitAndAvatarUpdate follows whether or not a task was reserved.
    /// </summary>
    IEnumerator AvatarUpdateInternal(FieldPlayerController fieldPlayerCtrl)
    {
        if (fieldPlayerCtrl != null &&fieldPlayerCtrl.isOwnPC == false && fieldPlayerCtrl.GetAvatar != null)
        {
            // アバター更新
            fieldPlayerCtrl.ReserveSetAvatarTask(fieldPlayerCtrl.GetAvatar, ItemUtil.GetWeaponCategory(fieldPlayerCtrl.GetAvatar.rightweapon_id_org), fieldPlayerCtrl.GetGraphicsQualityByOptionSetting(SceneManager.inst.GQAccess_Current));
        }

        yield return fieldPlayerCtrl.WaitAndAvatarUpdate();
    }

    public DateTime? firstBootDateTime { get; set; }
    public string termAgreeTime { get; set; }

    public bool isTermAgreeTime
    {
        get { return string.IsNullOrEmpty(termAgreeTime) != true; }
    }

    /// <summary>
    /// Sets isDamageAnnul for the given number of seconds. Overlapping calls share one flag, and
    /// the first to finish clears it: a 5 s call at 0 s and a 2 s call at 4 s clear it at 5 s, one
    /// second before the second call's time ends.
    /// </summary>
    public Coroutine SpecifiedSecondDamageAnnul(float time)
    {
        return StartCoroutine(SpecifiedSecondDamageAnnulInternal(time));
    }

    IEnumerator SpecifiedSecondDamageAnnulInternal(float time)
    {
        isDamageAnnul = true;
        yield return new WaitForSeconds(time);
        isDamageAnnul = false;
    }

    // キャラ情報追加予定リスト
    private List<CharaInfoRequest> charaInfoRequestList
    {
        get { return _charaInfoRequestList; }
    }

    // リクエスト待ちモブ・NPCの数を返す
    private int GetCharaInfoRequestCount(CharaInfoPlayerType type)
    {
        int result = 0;
        charaInfoRequestList.ForEach((charaInfo) =>
        {
            if (charaInfo.playerType == type)
            {
                result++;
            }
        });
        return result;
    }

    // リクエスト待ちNPCの数を返す
    private int opcInfoRequestCount
    {
        get { return GetCharaInfoRequestCount(CharaInfoPlayerType.Opc); }
    }

    // リクエスト待ちモブの数を返す
    private int mobInfoRequestCount
    {
        get { return GetCharaInfoRequestCount(CharaInfoPlayerType.Mob); }
    }

    // NPCの情報リクエストリトライ待ちリストを返す
    private List<ChrInfoRetryWait> opcInfoReqRetryWaitList
    {
        get { return _opcInfoReqRetryWaitList; }
    }

    // モブの情報リクエストリトライ待ちリストを返す
    private List<ChrInfoRetryWait> mobInfoReqRetryWaitList
    {
        get { return _mobInfoReqRetryWaitList; }
    }

    public UISprite fadeBgSprite { get; set; }

    const int mobDispMaxCount = 25;

    // ロード中ウィンドウの生成
    public void CreateLoadingWindow(bool isMsg)
    {
        loadingComponent = UGUI.LoadingWindow.Create();
        loadingWindow = loadingComponent.gameObject;

        if (isMsg)
        {
            loadingComponent.DisplayTips();
        }
    }

    // ロード中ウィンドウの削除（フェードアウトあり）
    public void DestroyLoadingWindow()
    {
        if (loadingWindow == null)
        {
            return;
        }

        loadingComponent.SetMainProgress(1.0f);

        // The window is removed 0.2 seconds later. DestroyLoadingWindowNow removes it at once.
        UnityEngine.Object.Destroy(loadingWindow, 0.2f);
    }

    public void DestroyLoadingWindowNow()
    {
        if (loadingWindow == null)
        {
            return;
        }

        UnityEngine.Object.Destroy(loadingWindow);
    }

    private float pingSentLastTime { get; set; }

    private bool isWaitSendPingInterval
    {
        // pingSentLastTime starts at 0, so no ping goes out until Time.time reaches 10 s; after
        // that, at most one goes out every 10 s.
        get { return (Time.time - pingSentLastTime) < sendPingInterval; }
    }

    private PingRequestPacket pingRequestPacket
    {
        get { return _pingRequestPacket; }
    }

    /// <summary>
    /// Send failures are swallowed, and the finally block stamps the time even then, so a failing
    /// connection is tried at most once per interval instead of on every call.
    /// </summary>
    private void SendPing()
    {
        if (isWaitSendPingInterval)
        {
            return;
        }

        try
        {
            SendPacket(pingRequestPacket, true);
        }
        catch (Exception)
        {
        }
        finally
        {
            pingSentLastTime = Time.time;
        }
    }

    /// <summary>
    /// The progress_max guard prevents division by zero and leaves the bar unchanged. The ratio is
    /// clamped to the range 0 to 1: 3 of 4 shows 0.75, and 5 of 4 shows 1.0.
    /// </summary>
    private void UpdateProgress()
    {
        if (progress_max <= 0)
        {
            return;
        }

        if (loadingWindow == null)
        {
            return;
        }

        loadingComponent.SetMainProgress(Mathf.Clamp((float)progress_current / (float)progress_max, 0.0F, 1.0F));
    }

    /// <summary>
    /// Zeroing progress_max makes UpdateProgress do nothing until a new maximum is set.
    /// </summary>
    private void InitProgressIndex()
    {
        progress_current = 0;
        progress_max = 0;
    }
}
