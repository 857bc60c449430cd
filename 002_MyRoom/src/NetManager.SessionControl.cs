using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using PaidShop;
using Torrelix.Context;

public partial class NetManager : MonoBehaviour
{
    /// <summary>
    /// 通信が終わってから次の処理までにかかやう時間の上限
    /// </summary>
    private float systemPacketExecMaxTime
    {
        get { return allPacketExecMaxTime * fadeTime; }
    }

    /// <summary>
    /// 通信が終わってから次の処理までにかかやう時間の上限
    /// </summary>
    private float allPacketExecMaxTime
    { 
        get 
        {
            const float defaultFPS = 60;
            float totalFPS = Application.targetFrameRate > 0 ? Application.targetFrameRate : defaultFPS;
            return (1000f / UnityEngine.Mathf.Min(totalFPS, defaultFPS)) * 0.5f;
        } 
    }

	/// <summary>
	/// 外部状態チェック.
	/// </summary>
	private Coroutine CheckPvReserve() {
		return StartCoroutine( CheckPvReserveInternal());
	}
		
	private IEnumerator CheckPvReserveInternal() {
		if (AppGameSetting.inst.isSkipPvPolling) {
			yield break;
		}

		// PvStadium予約情報
		PvStadium.PvDataSaveController.AgainReserve();

	}

	/// <summary>
	/// 要塞戦部屋状況確認.
	/// </summary>
	private Coroutine SiegeFortRoomCheck(Action<bool> dest) {
		return StartCoroutine(SiegeFortRoomCheckInternal(dest));
	}

	private IEnumerator SiegeFortRoomCheckInternal(Action<bool> dest) {
		//要塞戦イベント参加状態勘違い時にクライアントだけ参加扱いにし
		//RE側入場せずVSを継続するのを防ぐため
		if (GameSystem.inst.asfGuildBattleEventController != null) { //要塞戦中
			var packet = new SiegeFortRoomStatePacket();
			SendPacket(packet);

			while (!packet.IsReceived) {
				yield return null;
			}

			var responsePacket = packet.releasedData as SiegeFortRoomStateResponsePacket;

			if (responsePacket != null) {
				dest(responsePacket.state != 0);
			} else if(dest != null) {
				dest(false);
			}
		} else if (dest != null) {
			dest(false);
		}
	}

	/// <summary>
	/// 無料ガチャのチェック
	/// </summary>
	/// <remarks>
	/// ゲーム起動時にAPIを叩いて無料ガチャを引けるかどうかを判定する
	/// APIを叩くのは1回のみ。
	/// </remarks>
	private void CheckFreeGachaRemaining()
	{
		// 過去に取得済みならそもそもAPIを叩く必要が無い
		if (GameSystem.inst.freeGachaChecked)
			return;

		if (!PaidShopUtil.IsEnableGacha())
			return;

		// 無料ガチャの数を取得
		this.StartCoroutine(PaidShopUtil.GetGachaList(OnGachaListReceived, null, string.Empty, 1, this));
	}

	/// <summary>
	/// 無料ガチャの数を受け取る
	/// </summary>
	/// <remarks>
	/// 無料ガチャの数がきているかどうかをチェックし、1枚以上あれば、メインメニューにアイコン表示させる。
	/// CheckFreeGachaRemaining()の処理の続き。
	/// </remarks>
	/// <param name="infos">ガチャ情報</param>
	/// <param name="isSuccess">ガチャ情報の受け取りに成功したかどうか</param>
	private void OnGachaListReceived(PaidShop.GachaInfo[] infos, bool isSuccess)
	{
		if (!isSuccess || infos == null)
			return;

		if (infos.Length > 0)
		{
			if (infos[0].free_remaining > 0)
			{
				GameSystem.inst.freeGachaNo = infos[0].gacha_id;
				MenuIconExec.AddIcon(MenuIconDatas.IconKind.FreeGacha);
			}
			else
			{
				GameSystem.inst.freeGachaNo = 0;
			}
		}
		else
		{
			GameSystem.inst.freeGachaNo = 0;
		}
	}

	private IEnumerator SettingShortCut(int playerNo)
	{
#if UNITY_STANDALONE && !UNITY_EDITOR
		UnityEngine.Debug.Log("Application.platform == "+ Application.platform + " | Has::" + GuideUtility.HasShortCut());
		if(Application.platform == RuntimePlatform.WindowsPlayer && GuideUtility.HasShortCut() == false)
		{
			var sqlitePlayerNoPacket = new Packet.SqliteDataGetPacket ();
			sqlitePlayerNoPacket.AddReadKey ("PlayerNo");
			sqlitePlayerNoPacket.SendRecv ();

			while (sqlitePlayerNoPacket.isDone == false)
			yield return 0;

			if (sqlitePlayerNoPacket.table_datas.Count > 0) {
				double playerNoData = (double)sqlitePlayerNoPacket.table_datas[0]["PlayerNo"];
				int oldPlayerNo = (int) playerNoData;

				if (oldPlayerNo != playerNo)
					GuideUtility.DeletePrevShortCut ();
			}

			GuideUtility.CreateShortCut ();

			var sqliteSaveSetPacket = new Packet.SqliteDataSaveSetPacket ();
			sqliteSaveSetPacket.table_data = new Hashtable ();
			sqliteSaveSetPacket.SetUpdateKey ("PlayerNo");
			sqliteSaveSetPacket.table_data.Add("PlayerNo", playerNo);
			sqliteSaveSetPacket.SendRecv ();

			while (sqliteSaveSetPacket.isDone == false)
			yield return 0;
		}
		UnityEngine.Debug.Log("Application.platform == " + Application.platform + " | Has::" + GuideUtility.HasShortCut());
#else
		yield break;
#endif
    }

    /// <summary>
    /// 画面フェードアウト開始.
    /// </summary>
    private void FadeOutTask()
    {
        // 画面を黒くする
        UGUI.FadeView.instance.SetColor(Color.black, false);

        // フェードアウト開始
        UGUI.FadeView.instance.FadeOut(fadeTime);
    }

    public IEnumerator FirstLoginLog(Torrelix.Context.PlayerPrefsService.ApplicationConfig.FirstLaunchState state)
    {
        return StartAuthForFirstLaunch(state);
    }

    public Coroutine StartAuth()
    {
        return StartAuth (null, null, false);
    }

	public Coroutine StartAuth(Action<int,bool> dest)
	{
		return StartAuth (dest, null, false);
	}

	public Coroutine StartAuth(Action<int,bool> dest , HostAndPort candidacyHost)
	{
		return StartAuth (dest, new HostAndPort[1]{candidacyHost}, false);
	}

    public Coroutine StartAuth(Action<int, bool> dest, HostAndPort[] candidacyHosts, bool isNoDialog)
    {
        if (candidacyHosts == null)
        {
            candidacyHosts = ServerInfo.currentServerInfo.serverMappingInfoList.GetAppServerHostAndPorts(true);
        }
        if (isNoDialog)
        {
            return StartCoroutine(StartAuthInternalNoDialog(dest, candidacyHosts));
        }
        else
        {
            return StartCoroutine(StartAuthInternal(dest, candidacyHosts));
        }
    }

    public void EndAuth()
    {
        CloseSocket();
    }

	/// <summary>
	/// The channel becomes the session's own, which the login asks the field entry for (the title's
	/// channel chosen; 0 lets the server choose).
	/// </summary>
    public Coroutine StartLogin(PlayerInfo? info, bool isLogin, int channel, int mapNo)
    {
		channelNo = channel;
		return StartCoroutine( StartLoginInternal(info, isLogin, channel, mapNo, false));
	}

	/// <summary>
	/// 指定チャンネルへ入り直す.
	/// </summary>
	public Coroutine StartLogin(PlayerInfo? info, bool in_RetryLogin, int channel)
	{
		return StartLogin(info, in_RetryLogin, channel, 0);
	}

	private IEnumerator StartLoginInternal(PlayerInfo? info, bool isLogin, int requestChannel, int mapNo, bool isAvaUpdate, int character_room_no = 0)
	{
		return StartLoginInternal(info, isLogin, requestChannel, mapNo, isAvaUpdate, false, character_room_no);
	}

	private IEnumerator StartLoginInternal(PlayerInfo? info, bool isLogin, int requestChannel, int mapNo, bool isAvaUpdate, bool isCheckAppVersion, int account_room_no = 0)
	{
		return LoginTask(isLogin, info, mapNo, isCheckAppVersion, isAvaUpdate, requestChannel, account_room_no);
	}

	float GetInvincibleTime()
	{
		if ( !invincibleTime.HasValue )
		{
			invincibleTime = GlobalResources.GLOBAL_RESOURCES.constData.GetValueTry<float>(GameConstants.CHANGE_FIELD_INVINCIBLE_TIME) ;

			// 値が存在してない場合は規定値で上書き
			if( ! invincibleTime.HasValue )
			{
				invincibleTime = 5.0f ;
			}
		}

		return invincibleTime.Value;
	}
		
    public bool isLoginWorking
    {
        get { return b_login_task_working; }
        private set { 
            b_login_task_working = value;
        }
    }

    // 再ログイン関連
    NetManager.ReloginState reloginState { get; set; }
    float[] reloginLastTimes { get { return _reloginLastTimes; } }

    float CalcLoginTimeOutWait(int tryCount)
    {
        return Mathf.Min(tryCount * 5, 60);
    }

    bool isNeedStartReloginInField
    {
        get 
        {
            if (!isLogin || AppEvents.isPausedControll || reloginState != NetManager.ReloginState.Observe || socketWapper == null)
                return false;

            return !socketWapper.isConnected;
        }
    }

    public Coroutine ReloginStart()
    {
        return ReloginStart(true);
    }

    Coroutine ReloginStart(bool in_isLogin)
    {
        return ReloginStart(in_isLogin, false);
    }

	public Coroutine ReloginStart(bool in_isLogin, bool isAvaUpdate)
    {
        Array.Copy(reloginLastTimes, 1, reloginLastTimes, 0, reloginLastTimes.Length - 1);
        reloginLastTimes[reloginLastTimes.Length - 1] = Time.time;

        // マップimドリが開いているので、AuthorityPlayerを引き継ぐ
		instRoomAuthorityPlayerNo = 0;
		isTitleLogin = false;
		if( GameSystem.inst.dungeonController != null )
		{
		    instRoomAuthorityPlayerNo = GameSystem.inst.dungeonController.AuthorityPlayer;
		}

		CloseSocket();
		return StartCoroutine( StartLoginInternal( null , in_isLogin , channelNo , 0 , isAvaUpdate, true));
    }

    void StartReloginWithConfirmation()
    {
        SceneManager.invalidGamePlay = false;
        PlayerController.inst.autoGuideController.StopNode();
        VoiceChatManager.Kill();
        reloginState = NetManager.ReloginState.WaitInput;

        LoadingQueue.Clear();

        System.Action reloginInput = () =>
        {
	        reloginState = NetManager.ReloginState.Relogining;

			//前々回の再ログインから30秒以内の場合はタイトルへ
	        if (reloginLastTimes[0] > 0 && Time.time - reloginLastTimes[0] < 30)
	        {
				LogoutStart();
	        }
	        else
	        {
				FieldElement fieldElem = GlobalResources.GLOBAL_RESOURCES.fieldData.find(channelFieldNo);
				if (fieldElem != null && fieldElem.field_rule == FieldVsRule.Duplication)
				{
					ReloginStart(false);
				}
				else
				{
					ReloginStart(true, true);
				}
	        }
        };

        DestroyLoadingWindowNow();
        Misc.Confirm(reloginInput, StringTable.SystemUI8);
    }

	public Coroutine LogoutStart()
    {
		//The voice chat is alive after relogin, suppose that still belong to field and not going to other field
		VoiceChatManager.Kill();
        PlayerController.inst.autoGuideController.StopNode();
		return StartCoroutine( LogoutInternal());
    }

	private IEnumerator LogoutInternal()
	{
		yield return ExchangePacket<ChannelCloseResponsePacket>(obj => { }, new ChannelCloseRequestPacket());
        
		// マップimドリが開いているので、AuthorityPlayerを引き継ぐ
        instRoomAuthorityPlayerNo = 0;
		isTitleLogin = false;
		if( GameSystem.inst.dungeonController != null )
		{
		    instRoomAuthorityPlayerNo = GameSystem.inst.dungeonController.AuthorityPlayer;
		}
        CloseSocket();
		yield break;
	}

	/// <summary>
	/// 帰還ポイントダイアログ
	/// </summary>
	/// <value>The return home dialog.</value>
	public ReturnHomePointDialog returnHomeDialog { 
		get { return this._returnHomeDialog; } 
		protected set { this._returnHomeDialog = value; }}

	private Coroutine ShowReturnHomeOrRevivalDialog( Action<ReturnType?>dest , InventoryListResponsePacket.Bag[] revivalItems , InventoryListResponsePacket.Bag? defaultSelectBag )
	{

		return StartCoroutine( ShowReturnHomeOrRevivalDialogInternal( dest , revivalItems , defaultSelectBag ));
	}

	/// <summary>
	/// With revival items the dialog offers them, otherwise it is the plain death dialog. Waits
	/// until the dialog is gone and hands its choice to dest (null when it closed without one).
	/// </summary>
	private IEnumerator ShowReturnHomeOrRevivalDialogInternal( Action<ReturnType?>dest , InventoryListResponsePacket.Bag[] revivalItems , InventoryListResponsePacket.Bag? defaultSelectBag )
	{
		ReturnType? result = null;
		FieldElement field = GlobalResources.GLOBAL_RESOURCES.fieldData.find(channelFieldNo);
		if (revivalItems != null && revivalItems.Length > 0)
		{
			returnHomeDialog = RevivalItemUseDialog.Create(type => result = type, revivalItems, defaultSelectBag ?? revivalItems[0]);
		}
		else if (field != null && (field.field_rule == FieldVsRule.SINGLE || field.field_rule == FieldVsRule.VS))
		{
			// The single and VS fields' death panel, which tells their returns apart. It stays
			// until the player lives again, so the choice is handed on as soon as it is made.
			ReturnHomePointDialogControl control = CommonApi.CreateUi(GameConstants.UI_ROOT_PATH, "ReturnHomePointDialogControl").AddComponent<ReturnHomePointDialogControl>();
			control.isModal = true;
			control.action = type => result = type;
			while (control && result == null)
			{
				yield return null;
			}
		}
		else
		{
			returnHomeDialog = UGUI.UIUtil.CreatePanelUI<ReturnHomePointDialog>("ReturnHomePointDialog", UGUI.CanvasManager.Layer.PopUp);
			returnHomeDialog.action = type => result = type;
		}
		while (returnHomeDialog != null)
		{
			yield return null;
		}
		dest(result);
	}

	private Coroutine LoadHomeFieldNo( Action result )
	{
		return StartCoroutine( LoadHomeFieldNoInternal( result ) );
	}

	private IEnumerator LoadHomeFieldNoInternal( Action result )
	{
		return SetHomeWhenLogin( result );
	}

	/// <summary>
	/// PvP対象のフィールドか検知する.
	/// </summary>
	/// <param name="fieldNo">Field no.</param>
	private bool CheckPvPField( int fieldNo )
	{
		return CheckPvPField(GlobalResources.GLOBAL_RESOURCES.fieldData.find(fieldNo));
	}

	/// <summary>
	/// フィールドデータからPv対象のフィールドか検知する.
	/// </summary>
	/// <returns><c>true</c>, if field element was checked, <c>false</c> otherwise.</returns>
	/// <param name="fieldElement">Field element.</param>
	private bool CheckPvPField( FieldElement fieldElement )
	{
		if( fieldElement == null ){
			return false;
		}

		//ディフェンス中にレイドボス投げ交渉中等で役所を開くと落ちるため修正
		if (DefenseController.instance != null) {
			return true;
		}

		// 簡単な演出だがピクピクが切り替わるため、エリアワープにしておく
		if( TowerAttackController.m_inst != null ) {
			return true;
		}

		if (TechBattleRoomController.instance != null) {
			return true;
		}

		if (GameSystem.inst.battleRoyaleEventController != null) {
			return true;
		}

		if (NicoEventMenuManager.m_instance != null) {
			return true;
		}

		// Field Type チーか勝利or敗北演出シーン
		if( fieldElement.field_type == FieldType.Coliseum ) {
			return true;
		}

		if (fieldElement.field_rule == FieldVsRule.Defense) {
			return false;
		}

		return fieldElement.field_type != FieldType.BattleRoyale;
	}

	private Coroutine StartReturnHomePointDialog( )
	{
		return StartCoroutine( StartReturnHomePointDialogInternal() );
	}

	private IEnumerator StartReturnHomePointDialogInternal( )
	{
		return ReturnHomePointDialog();
	}

	/// <summary>
	/// 素材取得関連.
	/// </summary>
	private void CheckStartAsyncProcess( ){

		if( this.asyncProcessOrderQueue.Count > 0 && !this.isDuringAsyncProcessing ){
			this.isDuringAsyncProcessing = true;

			this.StartCoroutine( StartOrderProcess() );
		} 
	}

	/// <summary>
	/// 素材取得関連
	/// </summary>
	private IEnumerator StartOrderProcess()
	{
		return ProcessAsyncRequests();
	}

	/// <summary>
	/// 素材取得ハンドルクリア
	/// </summary>
	private void ClearAsycnOrderProcess()
	{
		this.asyncProcessOrderQueue.Clear();
		this.isDuringAsyncProcessing = false;
	}

    public IEnumerator ChannelChange(int in_ChannelNo)
    {
        return ChannelChangeInternal(in_ChannelNo);
    }

	private IEnumerator ChangeField(string levelName, MobfieldInResponse mobfieldin, PvpRoomDetailInfo? roomDetailInfo = null)
	{
		return MapChange(mobfieldin, levelName, roomDetailInfo, instanceDungeonNo);
	}

	public void StartChangeField(MobfieldChangeResponsePacket response) {
		if (returnHomeDialog != null) {
			returnHomeDialog.Close(true);
			returnHomeDialog = null;
		}
		CloseSocket();
		isTitleLogin = false;
        StartCoroutine(StartLoginInternal(null, false, channelNo, response.mapNo, false, response.charactor_room_no));
	}

    public bool SendPacket(RequestPacket requestPaket, bool flush = true)
    {
		if (requestPaket == null)
			return false;

		if (socketWapper == null)
			return false;

		socketWapper.SendPacket(requestPaket, flush);
		return true;
    }

    public Coroutine ExchangePacket<T>(Action<T> dst, RequestPacket requestPaket) where T : ResponsePacket
    {
	    return this.StartCoroutine( this.ExchangePacketInternal<T>(dst, requestPaket));
    }

    public Coroutine ExchangePacket<T>(Action<T> dst, RequestPacket requestPaket, float timeOut) where T : ResponsePacket
    {
	    return this.StartCoroutine( this.ExchangePacketInternal<T>(dst, requestPaket, timeOut));
    }

	public Coroutine ExchangePacket<T>(Action<T> dst, RequestPacket requestPaket, float timeOut, int retryCount) where T : ResponsePacket
	{
		return this.StartCoroutine( this.ExchangePacketInternal<T>(dst, requestPaket, timeOut, retryCount));
	}

	/// <summary>
	/// Exchanges the packet with owner.
	/// </summary>
	/// <returns>The packet with owner.</returns>
	/// <param name="dst">Dst.</param>
	/// <param name="requestPaket">Request paket.</param>
	/// <param name="monoBehaviour">Mono behaviour.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public Coroutine ExchangePacketWithOwner<T>(Action<T> dst, RequestPacket requestPaket, MonoBehaviour monoBehaviour) where T : ResponsePacket
	{
		return monoBehaviour.StartCoroutine( this.ExchangePacketInternal<T>(dst, requestPaket));
	}
};
