/*
 * Runs one challenge-dungeon floor room as a state machine over the inherited state field. Create
 * is the entry point: it shows the floor name plate and, unless the floor id is 999, builds a
 * single CDgnController GameObject whose Init sets the starting state, the countdown, the
 * participant and authority lists and a first-time tutorial window. Update defers to the base
 * class unless that tutorial window is open. The Exec overrides move state from Create to Waiting
 * to Stundby. ResponseNotify switches state to Playing or End when the field sends a notification,
 * and ExitExec sends the leave command.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// チャレンジダンジョン管理コンポーネント
/// </summary>
public class CDgnController : DungeonControllerSuperClass
{
    // 外部
    public static bool m_IsAuthorFirstEnter = false;

    // 内部
    private readonly int DESC_TEXT_NPC_NO = 9999;
    /// <summary>
    /// Found in Init from any_master_id. It can be null if the dungeon data has no entry, which
    /// DungeonId allows for but Init and ResponseNotify do not check.
    /// </summary>
    private ChallengeDungeonElement m_ChalleDunEle;
    /// <summary>
    /// Tutorial window made in Init. While it is non-null, Update skips base.Update entirely.
    /// </summary>
    private UGUI.PagedMessageWindow   m_MessageWindow;
    /// <summary>
    /// Set in Init, never cleared here. Create returns early once it is non-null, so repeated
    /// Create calls make no second controller.
    /// </summary>
    public static CDgnController m_inst;

    /// <summary>
    /// Seconds shown on the count label in the End state. For example, duration_sec 600 and
    /// finished_time 450 give 150. It stays 0 when the room is not finished or finished_time is 0,
    /// and then EndStateExec shows no time.
    /// </summary>
    private int m_finished_time;

    /// <summary>
    /// ルームタイプのプロパティ
    /// </summary>
    public override RoomType roomType
    {
        get
        {
            return RoomType.Challenge;
        }
    }

    /// <summary>
    /// 接続時に参加人数を表示するかどうかのフラグ( 接続時に参加していない人のキャラが表示されてしまうのを防いでいる )
    /// </summary>
    protected override bool isMemberDisp
    {
        get
        {
            // Only rooms that allow more than one member show the member count; a room with
            // maximum_join 1 returns false.
            return 1 < myRoomDetailInfo.maximum_join;
        }
    }

    /// <summary>
    /// プレイヤーのネーム色を変えることができるかのフラグ
    /// </summary>
    public override bool enableNameColorChange
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// 観戦フラグ
    /// </summary>
    public override bool isWatching
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// ダンジョンのID
    /// </summary>
    public int DungeonId
    {
        get
        {
            // Falls back to the room's master id when no dungeon data was found or Init has not
            // run.
            if (m_ChalleDunEle == null)
            {
                return myRoomDetailInfo.any_master_id;
            }

            return m_ChalleDunEle.dungeon_id;
        }
    }

    /// <summary>
    /// チャレンジダンジョンデータ
    /// </summary>
    public ChallengeDungeonElement challenge_dungeon_element
    {
        get
        {
            return m_ChalleDunEle;
        }
    }

    /// <summary>
    /// 現在のフロアデータ
    /// </summary>
    public ChallengeDungeonFloorElement NowFloorElement
    {
        get
        {
            // Looked up again on every access from the current master id and floor_id, so it
            // follows floor changes in myRoomDetailInfo.
            return GlobalResources.GLOBAL_RESOURCES.challeDungeonFloorData.Find( myRoomDetailInfo.any_master_id, myRoomDetailInfo.floor_id );
        }
    }

    /// <summary>
    /// 状態取得
    /// </summary>
    /// <returns>PvController.PvState</returns>
    public PvController.PvState State
    {
        get
        {
            return state;
        }
    }

    /// <summary>
    /// 生成
    /// </summary>
    /// <param name="in_roomDetailInfo">ルームの詳細情報</param>
    /// <returns>作成に成功したかどうか</returns>
    public static IEnumerator Create( PvpRoomDetailInfo in_roomDetailInfo )
    {
        // 既に生成済みなら何もしない
        if ( m_inst != null )
        {
            // A second call while a controller exists does nothing.
            yield break;
        }

        // 固定モードの地名表示
        FixedCameraSettingsData fadeInFcsData = GlobalResources.GLOBAL_RESOURCES.fixedCameraSettingsData;

        // フロアIDが999の場合
        if ( in_roomDetailInfo.floor_id == 999 )
        {
            // Floor 999 only shows a description without a floor number, on maps that are not
            // fixed-camera maps.
            if ( !fadeInFcsData.IsFixedCameraMap( in_roomDetailInfo.map_no ) )
            {
                SceneManager.inst.ReserveMapNamePlateShow( StringTable.GetStringTable( StringTable.TableData.HUD_VS_FLOOR_DESC2 ), 1.7f );
            }

            if ( 0 < in_roomDetailInfo.waitTime_sec )
            {
                // Asks the server to start at once when wait time remains. The callback ignores
                // the result.
                CommonApi.PvpForceStart( dst => { } );
            }

            // チャレンジダンジョン報酬受け取りリストを作成する
            ChallengeDungeonRewardManager.Create(in_roomDetailInfo.any_master_id);

            // Leaves without creating a GameObject, so no controller exists for floor 999 and
            // m_inst stays as it was.
            yield break;
        }

        if ( !fadeInFcsData.IsFixedCameraMap( in_roomDetailInfo.map_no ) )
        {
            // The plate text is formatted with the current field's name and the floor number.
            SceneManager.inst.ReserveMapNamePlateShow( string.Format( StringTable.GetStringTable( StringTable.TableData.HUD_VS_FLOOR_DESC ), SceneManager.currentField.field_jname, in_roomDetailInfo.floor_id ), 1.7f );
        }

        // コンポーネント追加
        CDgnController dgnComp;

        // 生成
        var gameObj = new GameObject( GetObjectName() );
        // The component is added before Init, and Init is what assigns m_inst and
        // myRoomDetailInfo.
        dgnComp = gameObj.AddComponent<CDgnController>();

        // 必要なモジュールの初期化
        dgnComp.Init( in_roomDetailInfo );
    }

    /// <summary>
    /// 生成するオブジェクトの名前 (クラス名)
    /// </summary>
    private static string GetObjectName()
    {
        return typeof( CDgnController ).Name;
    }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="in_roomDetailInfo">ルームの詳細情報</param>
    private void Init( PvpRoomDetailInfo in_roomDetailInfo )
    {
        // 念の為自身を代入
        m_inst = this;

        // ルーム詳細情報
        myRoomDetailInfo = in_roomDetailInfo;

        // チャレンジダンジョン取得
        m_ChalleDunEle = GlobalResources.GLOBAL_RESOURCES.challeDungeonData.Find( in_roomDetailInfo.any_master_id );

        // すべてのポータルに対してポータル設定を行う
        var portalController = SceneManager.portalManager.Portal;

        // ポータル専用処理
        foreach ( var portal in portalController )
        {
            // Null entries in the portal list are skipped.
            if ( portal != null )
            {
                portal.ToFloorId = portal.ToFloorId;
            }
        }

        // 開始フロアで作る場合
        if ( m_ChalleDunEle.start_floor_no == myRoomDetailInfo.floor_id )
        {
            // On the start floor, with no wait left, play begins at once with the start effect.
            // Otherwise the room enters Create, and CreateStateExec later moves it to Waiting.
            if ( in_roomDetailInfo.waitTime_sec <= 0 )
            {
                state = PvController.PvState.Playing;

                BattleStartUICreate();
            }
            else
            {
                state = PvController.PvState.Create;
            }

            // 開始までの時間を取得
            SetCountTime( Time.unscaledTime, in_roomDetailInfo.waitTime_sec );

            // 参加者リスト更新
            ParticipantListSet( myRoomDetailInfo );

            // 待機メッセージ表示
            if ( string.IsNullOrEmpty( waitMsg ) )
            {
                waitMsg = StringTable.GetStringTable( StringTable.TableData.HUD_CHALLE_WAIT_MSG );
            }
            // The wait message is formatted with the remaining count time. A waitMsg that is
            // already set is kept instead of the table string.
            UGUI.InformTextWindow.ShowText(string.Format(waitMsg, GetCountTimeMinutesText(GetCountTime())), true);

            // チュートリアル文言取得
            NpcTextElement descTextData = GlobalResources.GLOBAL_RESOURCES.npcTextData.find( DESC_TEXT_NPC_NO );

            // 初回のみチュートリアル文言を表示する
            if ( descTextData != null &&
                 !string.IsNullOrEmpty( descTextData.text ) &&
                 PlayerPrefs.GetInt( "kyousyanikaettara" ) == 0 )
            {
                // 表示済みフラグ
                PlayerPrefs.SetInt( "kyousyanikaettara", 1 );

                // The PlayerPrefs flag is set to 1 before the window opens, so the tutorial shows
                // only on the first start-floor entry on this device.
                m_MessageWindow = UGUI.PagedMessageWindow.Create( null, 0f );
                m_MessageWindow.SetMessageInfo( descTextData.text );
            }
        }
        else
        {
            // Floors after the start floor wait in Stundby while a forced start is requested. With
            // no wait time they switch straight to Playing.
            state = PvController.PvState.Stundby;

            if ( 0 < myRoomDetailInfo.waitTime_sec )
            {
                CommonApi.PvpForceStart( dst => { } );
            }
            else
            {
                state = PvController.PvState.Playing;
            }
        }

        // 終了済みの場合
        if ( myRoomDetailInfo.finished )
        {
            // A finished room overrides whichever state was chosen above.
            state = PvController.PvState.End;

            if ( 0 < myRoomDetailInfo.finished_time )
            {
                // The value is the remaining duration minus the finish time, not an elapsed time
                // counted from zero.
                m_finished_time = myRoomDetailInfo.duration_sec - myRoomDetailInfo.finished_time;
            }
        }
    }

    /// <summary>
    /// 開始処理
    /// </summary>
    protected override void Start()
    {
    }

    /// <summary>
    /// 参加者リストの設定
    /// </summary>
    /// <param name="in_roomDetailInfo">ルームの詳細情報</param>
    private void ParticipantListSet( PvpRoomDetailInfo in_roomDetailInfo )
    {
        // メンバーデータモデル
        PvpRoomPalyerInfo[] playerInfoS = in_roomDetailInfo.playerInfoS;
        // Every player's character_no is appended. This loop does not remove duplicates already in
        // participantList.
        for ( int i = 0; i < playerInfoS.Length; i++ )
        {
            PvpRoomPalyerInfo insetMemberPlayerInfo = playerInfoS[i];
            participantList.Add( insetMemberPlayerInfo.character_no );
        }

        // 参加者リスト登録
        int playerNo = PlayerController.inst.fieldPlayer.playerNo;

        // 権限を持つプレイヤーが指定されている場合はそのプレイヤーを使う
        authorityPlayer = NetManager.inst.instRoomAuthorityPlayerNo;
        // An authority number already set on NetManager wins. It is reset to 0 so that it applies
        // to one entry only, and the reordering below is skipped.
        if ( authorityPlayer != 0 )
        {
            NetManager.inst.instRoomAuthorityPlayerNo = 0;
            return;
        }

        // Unless the first-enter flag is set, the local player moves to the end of the list so
        // another member gets authority. For example, [5,7] with self 5 becomes [7,5], giving
        // authority to 7. If the flag is set, the order is kept and the flag is consumed.
        if ( !m_IsAuthorFirstEnter )
        {
            // 自分をリストの末尾に移す
            participantList.Remove( playerNo );
            participantList.Add( playerNo );
        }
        else
        {
            m_IsAuthorFirstEnter = false;
        }

        // 部屋の1番目の人に権限を持たせる
        if ( 0 < participantList.Count )
        {
            authorityPlayer = participantList[0];
        }
        else
        {
            // With an empty list the local player takes authority.
            authorityPlayer = playerNo;
        }
    }

    /// <summary>
    /// ルーム情報の更新を行った時に呼ばれます
    /// </summary>
    /// <param name="in_info">ルーム情報</param>
    protected override void RoomInfoUpdate( PvpRoomDetailInfo in_info )
    {
        // スーパークラスの処理実行
        base.RoomInfoUpdate( in_info );

        // 開始が確定している場合を除き開始までの時間を取得
        if (state == PvController.PvState.Waiting)
        {
            // While waiting, each room update restarts the countdown from now using the server's
            // current wait time.
            SetCountTime( Time.unscaledTime, myRoomDetailInfo.waitTime_sec );

            StartButtonCreate();
        }

        // 人数表示
        if ( state == PvController.PvState.Playing )
        {
            //タイムアウトまでの時間を取得
            SetCountTime( myRoomDetailInfo.waitTime_sec + Time.unscaledTime, myRoomDetailInfo.duration_sec );

            MemberCountUICreate();
            UpdateMemberCountUI();
        }
    }

    /// <summary>
    /// Update
    /// </summary>
    protected override void Update()
    {
        // メッセージウインドウ表示中は更新しない
        if ( m_MessageWindow != null )
        {
            // The tutorial window blocks every base update until it is gone.
            return;
        }
        base.Update();
    }

    /// <summary>
    /// 生成状態時の処理
    /// </summary>
    protected override void CreateStateExec()
    {
        // DISP_TIME秒経過したら終了ボタン生成
        if ( DISP_TIME < ( Time.unscaledTime - dispTime ) )
        {
            // Once more than DISP_TIME seconds have passed since dispTime, the exit button
            // appears, the room enters Waiting and dispTime is reset.
            UIManager.CreateExitButton( OnExitButtonClick );

            state = PvController.PvState.Waiting;
            dispTime = 0.0f;
        }
    }

    /// <summary>
    /// 大会待機状態時の処理
    /// </summary>
    protected override void WaitingStateExec()
    {
        // 待機中はダメージを受けない
        if ( !NetManager.inst.isDamageAnnul )
        {
            // Damage is turned off during the wait; PlayingStateExec turns it back on.
            NetManager.inst.isDamageAnnul = true;
        }

        // 終了ボタン生成
        if ( !createdExitButton && !PlayerController.inst.isDead )
        {
            UIManager.CreateExitButton( OnExitButtonClick );
        }

        // カウント表示
        if ( countObj == null )
        {
            // The count and start button are built only when no count object exists, so they are
            // not rebuilt every frame.
            CountUICreate();

            StartButtonCreate();
        }

        MemberCountUICreate();

        int countTime = GetCountTime();

        // 待ち時間が尽きたら待機状態へ
        if ( countTime <= 0 )
        {
            // When the countdown reaches zero, both count displays are removed and the room waits
            // in Stundby until ResponseNotify gets the start notification.
            CountUIDelete();

            MemberCountUIDelete();

            state = PvController.PvState.Stundby;
            return;
        }

        if ( countLabel != null )
        {
            countLabel.text = GetCountTimeMinutesText(countTime);
        }
    }

    /// <summary>
    /// 待機状態時の処理
    /// </summary>
    protected override void StundbyStateExec()
    {
        CountUIDelete();
        MemberCountUIDelete();
    }

    /// <summary>
    /// 模擬戦中時の処理
    /// </summary>
    protected override void PlayingStateExec()
    {
        MemberCountUIDelete();

        // ダメージ無効を解除
        if ( NetManager.inst.isDamageAnnul )
        {
            // Damage is turned back on on each Playing frame only if it is still off.
            NetManager.inst.isDamageAnnul = false;
        }

        // 終了ボタン生成
        if ( !createdExitButton && !PlayerController.inst.isDead )
        {
            UIManager.CreateExitButton( OnExitButtonClick );
        }

        // カウントタイム表示
        if ( countObj == null )
        {
            // Rebuilds the count display if it is missing, for example after it was deleted in
            // Stundby.
            CountUICreate();
        }

        int countTime = GetCountTime();

        if ( countLabel != null )
        {
            countLabel.text = GetCountTimeMinutesText(countTime);
        }
    }

    /// <summary>
    /// 模擬戦終了時の処理
    /// </summary>
    protected override void EndStateExec()
    {
        // 終了ボタン生成
        if ( !createdExitButton && !PlayerController.inst.isDead )
        {
            UIManager.CreateExitButton( OnExitButtonClick );
        }

        // 終了時の経過時間を表示する
        if ( m_finished_time > 0 )
        {
            // The finish time is shown only when Init computed a positive value.
            if ( countObj == null )
            {
                CountUICreate();
            }

            if ( countLabel != null )
            {
                countLabel.text = GetCountTimeMinutesText(m_finished_time);
            }
        }
    }

    /// <summary>
    /// スタートボタン実行処理
    /// </summary>
    /// <param name="res">結果</param>
    protected override IEnumerator StartButtonExec( System.Action<bool> res )
    {
        GameObject yesNoObj = GuildManager.CreateYesNoWindow
        (
            ( flag ) =>
            {
                // The player's choice is forwarded to the caller's callback.
                res( flag );
            },
            StringTable.GetStringTable( StringTable.TableData.RES_RENTAL_CONTINUE_CONFIRM ),
            StringTable.GetStringTable( StringTable.TableData.HUD_IQUIT_STARTCHALLE_DESC ),
            GameConstants.UI_ROOT_PATH
        );

        // If the count display disappears while the dialog is open, for example through
        // CountUIDelete when the start notification arrives, the dialog is destroyed and res is
        // never called.
        while ( yesNoObj != null )
        {
            // カウント表示が消えたらウインドウを閉じる
            if ( countObj == null )
            {
                GameObject.DestroyImmediate( yesNoObj );
                yield break;
            }

            yield return null;
        }
    }

    /// <summary>
    /// PVPからの退出実行処理
    /// </summary>
    /// <param name="res">結果</param>
    protected override IEnumerator ExitButtonExec( System.Action<bool> res )
    {
        GameObject yesNoObj = GuildManager.CreateYesNoWindow
        (
            ( flag ) =>
            {
                res( flag );
            },
            StringTable.GetStringTable( StringTable.TableData.CHANGE_QUEST_SURE ),
            StringTable.GetStringTable( StringTable.TableData.HUD_CHALLE_RETIRE_DESC ),
            GameConstants.UI_ROOT_PATH
        );

        while ( yesNoObj != null )
        {
            // カウント表示が消え、終了・待機状態でもなければウインドウを閉じる
            if ( countObj == null &&
                 state != PvController.PvState.End &&
                 state != PvController.PvState.Stundby )
            {
                // Unlike the start dialog, the exit dialog stays open in End and Stundby even
                // without a count display.
                GameObject.DestroyImmediate( yesNoObj );
                yield break;
            }

            yield return null;
        }
    }

    /// <summary>
    /// PVPからの退出
    /// </summary>
    protected override void ExitExec()
    {
        // 戻り先の入口情報取得
        FieldEntranceElement fieldEntEle = GlobalResources.GLOBAL_RESOURCES.fieldEntranceData.find(
                                                     NetManager.inst.LastEnteredFieldNo,
                                                     GameConstants.GetDungeonEntranceNo()
                                                 );
        // When an entrance exists for the last entered field and the dungeon entrance number, the
        // leave command carries that entrance's field, position and angle. Otherwise only the
        // field number is sent.
        if ( fieldEntEle != null )
        {
            GameCommandApi.RequestCommand( "chlcur_leave",
                                         fieldEntEle.field_no,
                                         fieldEntEle.position_x,
                                         fieldEntEle.position_y,
                                         fieldEntEle.position_z,
                                         fieldEntEle.angle );
        }
        else
        {
            // 最後に入ったフィールドへ戻る
            GameCommandApi.RequestCommand( "leavefield", NetManager.inst.LastEnteredFieldNo );
        }
    }

    /// <summary>
    /// フィールドからの通知を受けた際の処理
    /// </summary>
    /// <param name="in_type">受けた通知</param>
    public override void ResponseNotify( PvpNotifyType in_type )
    {
        // 模擬戦終了
        if ( in_type == PvpNotifyType.PvpNotifyType_Finish )
        {
            // Finish only sets End; EndStateExec then keeps the exit button and the finish time on
            // screen.
            state = PvController.PvState.End;
        }
        // 模擬戦開始
        else if ( in_type == PvpNotifyType.PvpNotifyType_Start )
        {
            // カウント表示を作り直す
            CountUIDelete();

            // 開始フロアなら開始演出
            if ( m_ChalleDunEle.start_floor_no == myRoomDetailInfo.floor_id )
            {
                // The start effect plays only on the start floor; later floors start silently.
                BattleStartUICreate();
            }

            state = PvController.PvState.Playing;

            CountUICreate();

            // The countdown restarts from now with the full room duration.
            SetCountTime( Time.unscaledTime, myRoomDetailInfo.duration_sec );

            // 自分の攻撃判定を破棄
            PlayerController.inst.attackCollisionManager.Dispose();
            // システムの攻撃判定を破棄
            GameSystem.inst.attackCollisionManager.Dispose();

            // At the start, the attack collision managers of the local player, the system and
            // every other player in OPCManager are disposed.
            foreach ( var i in OPCManager.inst )
            {
                // 他のプレイヤーの攻撃判定を破棄
                i.attackCollisionManager.Dispose();
            }
        }
    }
}
