/*
 * Keeps the live list of field portals and a list of reservations for portals that are built
 * later. Public Add methods build each portal through CreatePortalObjBase and a CreatePortal
 * overload, attach a PortalController (or the challenge subclass) with an optional effect child,
 * then register it through AddPortal, which fires onAdd. Reservations come from time-limited field
 * entries outside their display window and from user raid requests; Update turns them into portals
 * once the player is away from the spot and, for time-limited ones, the server time allows.
 * Portals are found and removed by id, user raid UID or distance, and destroyed entries are pruned
 * after scene loads and inside GetNear. Clearing a quest re-runs every portal's unlock check in
 * turn.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// ポータルマネージャー
/// </summary>
public class PortalManager : MonoBehaviour
{
	/// <summary>
	/// フィールドに配置されているポータル
	/// </summary>
	private List<PortalController> portalList;

	/// <summary>
	/// フィールドの出現させるポータルの予約リスト
	/// </summary>
	private List<PortalCreateReserve> reserve_potalList;

	////////////////////////////////////////////
	
	public List<PortalController> Portal{ get { return portalList;}}
	/// <summary>
	/// Fired by AddPortal after the portal is already in portalList, so listeners can see it in
	/// Portal.
	/// </summary>
	private UpdateEvent _onAdd = new UpdateEvent();
	public virtual UpdateEvent onAdd{ get {return _onAdd;}}

	//! ポータルの出現予約リストのポータルタイプ
	private class PortalCreateReserve
	{
		//! ポータルの出現予約タイプ
		public enum ReserveType{
			/// <summary>
			/// USER_RAID is 0, so a reserve made by the constructor alone counts as a user raid
			/// reserve until one of the Init methods changes it.
			/// </summary>
			USER_RAID = 0, 	//!< ユーザーレイド
			TIME_LIMIT, 		//!< 時間制限付きポータル
		}
		//! ポータルの出現予約タイプ
		public ReserveType 			reserve_type; 

		//! 位置
		public Vector3       			pos; 

		//! ポータルのタイプ
		public PortalController.PortalType      type; 	

		//! 見た目
		public PortalLooksType       looks; 

		//! 遷移先のフィールド番号
		public int       toField; 

		//! 遷移先のフィールドのエントランス番号
		public int       toEnt; 

		//! 名前
		public string              name;

		//! 名前の高さ
		public float        DispNameTall;
		
		//! ユーザーレイドUID
		public int raid_uid;

		//! ユーザーレイド番号
		public int raid_id;

		//! ユーザーレイドの受付部屋番号
		public int reception_index;

		//! ポータル作成をスキップする範囲
		public float create_skip_dist;

		/// <summary>
		/// フィールドのポータルエレメント.
		/// </summary>
		public FieldPortalElement portalEle;

		//! コンストラクタ
		public PortalCreateReserve()
		{
			// Defaults only; each reserve is expected to be filled by InitUserRaidPortal or
			// InitDispTimeLimitPortal before it goes into reserve_potalList.
			this.reserve_type    = ReserveType.USER_RAID;
			this.pos             = new Vector3( 0f, 0f, 0f );
			this.type            = PortalController.PortalType.NORMAL;
			this.looks           = PortalLooksType.Entrance;
			this.toField         = 0;
			this.toEnt           = 0;
			this.name            = string.Empty;
			this.DispNameTall    = 0f;
			this.raid_uid        = 0;
			this.raid_id         = 0;
			this.reception_index = 0;
			// Radius around pos, here 2.0, inside which Update will not build the portal while the
			// player stands there.
			this.create_skip_dist = (1.0f * 2f);
			this.portalEle = null;
		}

		//! ユーザーレイドポータルの初期化
		//! @param pos:3Dフィールド上のuserRaidのポータル位置
		//! @param toField:遷移先のフィールド番号
		//! @param toEnt:遷移先のフィールドのエントランス番号
		//! @param raid_uid:ユーザーレイドUID
		//! @param raid_id:ユーザーレイド番号
		//! @param reception_index:ユーザーレイドの受付部屋番号
		public void InitUserRaidPortal( Vector3 pos, 
			int toField, int toEnt, int raid_uid, int reception_index, int raid_id)
		{
			// Arguments are taken in the order pos, toField, toEnt, raid_uid, reception_index,
			// raid_id, so callers must match it.
			this.reserve_type    = ReserveType.USER_RAID;
			this.pos             = pos;
			this.toField         = toField;
			this.toEnt           = toEnt;
			this.raid_uid        = raid_uid;
			this.reception_index = reception_index;
			this.raid_id = raid_id;
			// A positive value here makes Update copy it onto the created portal; 0 would leave
			// the portal's own height.
			DispNameTall = 2.5f;
			this.create_skip_dist = (1.0f * 2f);
			type                 = PortalController.PortalType.USER_RAID;
			looks                = PortalLooksType.Entrance;
			// The waiting room label is the string table entry formatted with the reception
			// number.
			this.name = string.Format(StringTable.GetStringTable(StringTable.TableData.TR_RAID_NUM_WAIT_ROOM), this.reception_index);
		}


		//! 時間制限付きポータルの初期化
		//! @param ele:フィールドのポータルエレメント
		public void InitDispTimeLimitPortal(FieldPortalElement ele)
		{
			// Only the element, position and kind are stored: Update builds the portal from
			// portalEle itself and uses pos just for the player distance check.
			this.portalEle		 = ele;
			this.reserve_type    = ReserveType.TIME_LIMIT;

			this.pos             = ele.position;
			this.type            = PortalController.PortalType.NORMAL;
			this.looks           = PortalLooksType.Entrance;
			this.create_skip_dist = (1.0f * 2f);
		}
	}

	//! 更新時のunityイベント
	public class UpdateEvent : UnityEngine.Events.UnityEvent<PortalController>{}	

	//! エフェクトを解除する際のポータルエフェクト名
	public static readonly string RELESE_PORTAL_EFF_NAME = "PortalScareCrow";

	//! エフェクトを解除しない際のポータルエフェクト名
	public static readonly string NOT_RELESE_PORTAL_EFF_NAME = "Portal";

	////////////////////////////////////////

	//! 生成時呼び出されます.
    private void Awake()
    {

		// Created before anything else so that Reset, lookups and Add methods work right after
		// Awake.
		this.portalList = new List<PortalController>();
		
		// Without GameSystem.inst neither handler is hooked, so no pruning on scene load and no
		// unlock recheck on quest clear happen.
		if (GameSystem.inst != null)
		{
			// OnDestroy removes this handler without the GameSystem check; removing a handler that
			// was never added is a no-op for C# events.
			UnityEngine.SceneManagement.SceneManager.sceneLoaded += OnLoadedScene;
			GameSystem.inst.questManager.OnClearQuestEvent += OnClearQuest;
		}

		// Starts empty; reservations are only added by AddNewPortal(FieldPortalElement) and
		// AddReserveNewUserRaidPortal.
		this.reserve_potalList = new List<PortalCreateReserve>();
    }

	//! 破棄時呼び出されます.
	private void OnDestroy()
	{
		// The quest event and the sceneLoaded handler added in Awake are both unsubscribed here.
		UnityEngine.SceneManagement.SceneManager.sceneLoaded -= OnLoadedScene;
		// Both levels are checked because either the game system or its quest manager may already
		// be gone during teardown.
		if (GameSystem.inst != null)
		{
			if (GameSystem.inst.questManager != null)
			{
				GameSystem.inst.questManager.OnClearQuestEvent -= this.OnClearQuest;
			}
		}
	}

	//! 更新します.
	private void Update()
	{
		// Reservations wait untouched while there is no player, since the distance check needs the
		// player position.
		if( null == PlayerController.inst ){ return; }
	
		// Walked from the end because entries are removed with RemoveAt(i) inside the loop, which
		// leaves lower indexes unchanged.
		for( int i= reserve_potalList.Count -1; 0 <= i; i -- ){
			PortalCreateReserve portal_reserve = reserve_potalList[ i ];

			//距離チェック(プレイヤーが近くにいる間は作らない)
			if( CommonUtilBase.IsInDistance( 
				portal_reserve.create_skip_dist, portal_reserve.pos, 
				PlayerController.inst.transform.position, true ) )
			{
				// A reserve inside create_skip_dist (2.0) of the player stays queued and is
				// retried on a later frame.
				continue;
			}

			// USER_RAID reserves fall through to the raid path below; anything that is neither
			// kind is left in the list.
			if( PortalManager.PortalCreateReserve.ReserveType.USER_RAID != portal_reserve.reserve_type ){
				if( PortalManager.PortalCreateReserve.ReserveType.TIME_LIMIT != portal_reserve.reserve_type ){
					continue;
				}

				// Before the display start the reserve stays queued. Example: start 100, end 200,
				// server time 50 keeps it; at 150 it is built.
				if ( SceneManager.serverTimeManager.SeverTime < portal_reserve.portalEle.dispStartDate ) {
					continue;
				}

				// Within the window the portal is built by CreateNormalPortal, which already adds
				// it to portalList, so only the unlock check is started here.
				if ( SceneManager.serverTimeManager.SeverTime <= portal_reserve.portalEle.dispEndDate ) {
					PortalController normal_portal = this.CreateNormalPortal( portal_reserve.portalEle );
					StartCoroutine( normal_portal.UnlockCheck() );
				}

				// 生成済みまたは期限切れのためリストから外す
				reserve_potalList.RemoveAt( i );
				// Reached with server time past dispEndDate as well, so an expired reserve is
				// dropped without ever creating a portal.
				continue;
			}

			// ユーザーレイドID取得
			UserRaidElement ele 
				= GlobalResources.GLOBAL_RESOURCES.userRaidData.find( portal_reserve.raid_id );

			//ポータルエフェクト
			string portal_eff_name = string.Empty;
			// If the raid id is not found, the effect name stays empty and the plain creation path
			// below is used.
			if( null != ele ){
				//ポータルエフェクト取得
				portal_eff_name = ele.portal_effect;
			}

			//ポータルの作成
			PortalController portal = null;
			// With an effect name the detailed overload is used: portal id 0, collision distance
			// 1, no unlock quests and no destination position.
			if (portal_eff_name != string.Empty)
			{
				portal = CreatePortal(
					portal_id: 0,
					pos: portal_reserve.pos,
					type: portal_reserve.type,
					looks: portal_reserve.looks,
					toFldNo: portal_reserve.toField,
					toEntNo: portal_reserve.toEnt,
					toPos: null,
					effFileName: portal_eff_name,
					no_rel_effFileName: string.Empty,
					dist: 1f,
					unlock_quest_id1: 0,
					unlock_quest_id2: 0);
			}
			else
			{
				// Without an effect the looks type picks the effect object instead.
				portal = CreatePortal(
					pos: portal_reserve.pos,
					type: portal_reserve.type,
					looks: portal_reserve.looks,
					toFldNo: portal_reserve.toField,
					toEntNo: portal_reserve.toEnt);
			}

			// Each raid portal gets its own unlock check coroutine as soon as it is built.
			StartCoroutine( portal.UnlockCheck() );

			portal.UserRaidUID = portal_reserve.raid_uid;
			portal.SetText(portal_reserve.name);
			// Reserves from InitUserRaidPortal carry 2.5, so the portal's name height is
			// overridden.
			if( 0f < portal_reserve.DispNameTall )
			{
				portal.DispNameTall = portal_reserve.DispNameTall;
			}
			
			// Registration happens after UID and text are set, so onAdd listeners see a complete
			// raid portal.
			this.AddPortal( portal );

			// 生成したためリストから外す
			reserve_potalList.RemoveAt( i );
		}
	}
	
	/// <summary>
	/// 期限付きポータルの存在チェック
	/// </summary>
	/// <returns></returns>
	private bool CheckExistDispEndDatePortalList()
	{
		// Returns true on the first portal whose isSetDispEnd is set; an empty list gives false.
		for(int i = 0; i < this.portalList.Count; i++ ) 
		{
			if(this.portalList[i].isSetDispEnd)
			{
				return true;
			}
		}
		return false;
	}

	#region 通常ポータル

	/// <summary>
	/// 通常ステージのポータルを作成.
	/// </summary>
	/// <param name="portalEle">フィールドのポータルエレメント</param>
	/// <returns></returns>
	private PortalController CreateNormalPortal( FieldPortalElement portalEle )
	{
		// Builds the portal straight from the field element, with no display-window check;
		// AddNewPortal and Update do that check before calling here.
		PortalController portal = null;
		Vector3 position        = portalEle.position;

		portal = this.CreatePortal(
					portal_id: portalEle.portal_id,
					pos: position,
					type: PortalController.PortalType.NORMAL, 
					looks: PortalLooksType.Entrance,
					toFldNo: portalEle.to_field_no, 
					toEntNo: portalEle.to_spwan_no,
					toPos: portalEle.to_position,
					effFileName: portalEle.effect_file_name,
					no_rel_effFileName: portalEle.no_release_effect_file_name,
					dist: portalEle.collided_dist,
					unlock_quest_id1: portalEle.unlock_quest_id1,
					unlock_quest_id2: portalEle.unlock_quest_id2
			);
		
		// Added to the list and onAdd fired before name, minimap flag and end date are set, so
		// listeners see those fields unset.
		this.AddPortal( portal );

		portal.DispNameTall = portalEle.disp_name_tall;

		portal.SetText( portalEle.disp_name );

		portal.IsMinimapEnable = portalEle.is_minimap_enable;
		portal.portal_id = portalEle.portal_id;

		// Only time-limited elements pass their end date to the portal.
		if(portalEle.isDispTimeLimit)
		{
			portal.DispEndDate = portalEle.dispEndDate;
		}

		return portal;
	}

	/// <summary>
	/// 追加でポータルを作る
	/// </summary>
	/// <param name="portalEle">フィールドのポータルエレメント</param>
	/// <returns></returns>
	public PortalController AddNewPortal( FieldPortalElement portalEle )
	{
		// Returns null when the portal is only reserved, so callers must handle a null result.
		PortalCreateReserve reserve = null;
		bool isCreate = true;

		// Elements without a display limit are always built at once.
		if(portalEle.isDispTimeLimit)
		{
			//表示期間内であればすぐに作成する
			isCreate = SceneManager.serverTimeManager.SeverTime >= portalEle.dispStartDate
				&& SceneManager.serverTimeManager.SeverTime <= portalEle.dispEndDate;

			// An element already past its end date is reserved too; Update later drops it without
			// building it. Example: end 200, server time 250 gives a reserve that is removed on
			// its first check away from the player.
			if(!isCreate)
			{
				//ポータルの表示予約
				reserve = new PortalCreateReserve();
				reserve.InitDispTimeLimitPortal(portalEle);
				reserve_potalList.Add(reserve);
				return null;
			}
		}

		// Here the server time is inside [dispStartDate, dispEndDate] or there is no limit.
		return this.CreateNormalPortal(portalEle);
	}

	/// <summary>
	/// 追加（通常）
	/// </summary>
	/// <param name="to_field_no"></param>
	/// <param name="to_spwan_no"></param>
	/// <param name="position"></param>
	/// <returns></returns>
	public PortalController AddNewPortal( int to_field_no, int to_spwan_no, Vector3 position )
	{
		// These overloads chain down to the looks overload with portal id 0, Entrance looks and no
		// destination position unless given.
		return this.AddNewPortal(0, to_field_no, to_spwan_no, position);
	}
	public PortalController AddNewPortal(int portalId, int to_field_no, int to_spwan_no, Vector3 position )
	{
		return this.AddNewPortal( portalId, to_field_no, to_spwan_no, position, null );
	}
	public PortalController AddNewPortal(int portalId, int to_field_no, int to_spwan_no, Vector3 position, Vector3? toPos )
	{
		return this.AddNewPortal(portalId, to_field_no, to_spwan_no, position, PortalLooksType.Entrance, toPos );
	}
	
	/// <summary>
	/// 追加ポータル 見た目変更可(通常)
	/// </summary>
	/// <param name="to_field_no"></param>
	/// <param name="to_spwan_no"></param>
	/// <param name="position"></param>
	/// <param name="looks"></param>
	/// <returns></returns>
	public PortalController AddNewPortal( int to_field_no, int to_spwan_no, Vector3 position, PortalLooksType looks )
	{
		return this.AddNewPortal(0, to_field_no, to_spwan_no, position, looks, null );
	}
	public PortalController AddNewPortal( int portalId, int to_field_no, int to_spwan_no, Vector3 position, PortalLooksType looks, Vector3? toPos )
	{
		// All normal portals created through this chain get type NORMAL and are registered through
		// AddPortal.
		PortalController portal = null;
		Vector3 setPos = position;

		portal = this.CreatePortal( portalId, setPos, PortalController.PortalType.NORMAL, looks, to_field_no, to_spwan_no,toPos );
		this.AddPortal( portal );
		return portal;
	}
	
	/// <summary>
	/// ポータルの見た目を変更する
	/// </summary>
	/// <param name="pos">対象範囲</param>
	/// <param name="new_typr">変更する見た目のタイプ</param>
	public void ChangeNearPortal(Vector3 pos, PortalLooksType new_typr)
	{
		// Matches the first list entry within 5 units of pos, scanning from the start of the list.
		var portal = this.portalList.Find((obj) => {
			return (obj.transform.position  - pos).magnitude < 5f;
		});
		if (portal == null)
		{
			return;
		}
		// Same looks means nothing to rebuild, so the portal object is kept.
		if (portal.locksType == new_typr)
		{
			return; // 同じだったら処理しない
		}

		// deleteして生成
		//ポータルの生成
		this.AddNewPortal(portal.toFieldNo, portal.toEntransNo, portal.transform.position, new_typr);
		//古いの削除
		this.portalList.Remove(portal);
		// The replacement is made before the old one is removed and gets portal id 0 and no
		// destination position; DestroyImmediate removes the old object at once rather than at
		// frame end.
		GameObject.DestroyImmediate(portal.gameObject);
	}
	#endregion

	#region 通常以外
	/// <summary>
	/// 追加 ポータル マイタワー
	/// </summary>
	/// <param name="pos"></param>
	/// <returns></returns>
	public PortalController AddNewMyTowerPortal( Vector3 pos )
	{
		PortalController portal = null;

		// The tower portal goes to field 0, entrance 0; its behaviour comes from the MYTOWER type.
		portal = this.CreatePortal( pos, PortalController.PortalType.MYTOWER, PortalLooksType.Entrance, 0, 0 );
		this.AddPortal( portal );
		return portal;
	}

	/// <summary>
	/// 追加 ポータル 進化場への移動ポータル
	/// </summary>
	/// <param name="pos"></param>
	/// <returns></returns>
	public PortalController AddNewEvolutionorlaVik( Vector3 pos, int toField, int toEnt )
	{
		PortalController portal = null;

		portal = this.CreatePortal( pos, PortalController.PortalType.EVOLUTION, PortalLooksType.Entrance, toField, toEnt );
		this.AddPortal( portal );
		return portal;
	}

	/// <summary>
	/// 追加 ポータル マップクエスト
	/// </summary>
	/// <param name="pos"></param>
	/// <returns></returns>
	public PortalController AddNewMapQuestPortal( Vector3 pos, int toField, int toEnt )
	{
		PortalController portal = null;

		portal = this.CreatePortal( pos, PortalController.PortalType.QUEST_MAP, 
		                           PortalLooksType.Entrance, toField, toEnt );
		this.AddPortal( portal );
		return portal;
	}

	/// <summary>
	/// 追加 ポータル グレイドクエスト 次へ行く用
	/// </summary>
	/// <param name="pos"></param>
	/// <returns></returns>
	public PortalController AddNewGraidQuestNextPortal( Vector3 pos, int toField, int toEnt, int next_quest_id )
	{
		PortalController portal = null;

		portal = this.CreatePortal( pos , 
				PortalController.PortalType.GRAID_QUEST_NEXT, 
				PortalLooksType.Entrance, toField, toEnt );
		// The next quest id is set before AddPortal, so onAdd listeners already see it.
		portal.NextQuestID = next_quest_id;
		
		this.AddPortal( portal );
		return portal;
	}

	/// <summary>
	/// 追加 ポータル etc
	/// </summary>
	/// <param name="pos"></param>
	/// <returns></returns>
	public PortalController AddNewEtcPortal( Vector3 pos, int toField, int toEnt )
	{
		PortalController portal = null;

		portal = this.CreatePortal( pos, PortalController.PortalType.ETC, 
		                           PortalLooksType.Entrance, toField, toEnt );
		this.AddPortal( portal );
		return portal;
	}

	/// <summary>
	/// 追加 ポータル 挑戦戦場(ユニークダンジョン)への地下入口ポータル.
	/// </summary>
	/// <param name="to_field_no">To field.</param>
	/// <param name="to_spwan_no">To ent.</param>
	/// <param name="position">Position.</param>
	public PortalController AddNewChallengePortal( int to_field_no, int to_spwan_no, Vector3 position )
	{
		PortalController portal = null;
		// CreateChallengePortal does not register the portal, so it is added to the list here.
		portal = this.CreateChallengePortal( position, PortalLooksType.Entrance, to_field_no, to_spwan_no );
		this.AddPortal( portal );
		return portal;
	}

	/// <summary>
	/// ユーザーレイドポータル予約追加
	/// </summary>
	/// <param name="pos"></param>
	/// <param name="toField"></param>
	/// <param name="raid_uid"></param>
	/// <param name="reception_index">受付部屋番号</param>
	public void AddReserveNewUserRaidPortal( int toField, int toEnt,
		Vector3 pos, int raid_uid, int reception_index, int raid_id)
	{
		// すでに予約済みなら作らない
		PortalCreateReserve old_reserve = reserve_potalList.Find( (obj)=>{
			// One reservation per raid UID: a second request for the same UID is ignored while the
			// first is queued.
			return obj.raid_uid == raid_uid;
		} );
		if( old_reserve != null )
		{
			return;
		}
		
		// すでに出現しているなら作らない
		{
			// A raid portal already built for this UID also blocks a new reservation, so each UID
			// yields at most one portal from this path.
			PortalController exist = portalList.Find( (obj)=>{
				return obj.UserRaidUID == raid_uid;
			});
			if( null != exist )
			{
				return;
			}
		}

		// The portal itself is built later by Update once the player is away from pos.
		PortalCreateReserve reserve = new PortalCreateReserve();
		reserve.InitUserRaidPortal( pos, toField, toEnt, raid_uid, reception_index, raid_id);
		
		reserve_potalList.Add( reserve );
	}

	/// <summary>
	/// ポータルの作成
	/// </summary>
	/// <param name="pos"></param>
	/// <param name="type"></param>
	/// <param name="toFldNo"></param>
	/// <param name="toEntNo"></param>
	/// <returns></returns>
	private PortalController CreatePortal( Vector3 pos, PortalController.PortalType type, PortalLooksType looks, int toFldNo, int toEntNo )
	{
		// Portal id 0 and no destination position are filled in for the short form.
		return CreatePortal(0, pos, type, looks, toFldNo, toEntNo, null);
	}
	private PortalController CreatePortal(int portalId, Vector3 pos, PortalController.PortalType type, PortalLooksType looks, int toFldNo, int toEntNo, Vector3? toPos )
	{
		//ポータルの本体となるオブジェクトの生成
		GameObject portalObjBase = this.CreatePortalObjBase( pos, type, toFldNo, toEntNo );
		//ポータルコントローラ取得
		PortalController controller = portalObjBase.AddComponent<PortalController>();
		//ポータルオブジェクト
		GameObject portalObj = EffectManager.GetPortalObject( looks );
		// Without an effect object the controller is still initialised, just with no EffectObject.
		if(!portalObj)
		{
			controller.Init(portalId, type, toFldNo, toEntNo, looks, toPos);
			return controller;
		}
		
		// 親子にして3Dを合わせる
		portalObj.transform.parent        = portalObjBase.transform;
		portalObj.transform.localPosition = Vector3.zero;
		
		controller.EffectObject = portalObj;
		
		controller.Init(portalId, type, toFldNo, toEntNo, looks, toPos);

		return controller;
	}

	/// <summary>
	/// ポータルの作成
	/// <param name="pos">初期化位置.</param>
	/// <param name="type">タイプ.</param>
	/// <param name="toFldNo">To fld no.</param>
	/// <param name="toEntNo">To ent no.</param>
	/// <param name="effFileName">エフェクトファイル名.</param>
	/// <param name="dist">当たり判定距離.</param>
	/// </summary>
	private PortalController CreatePortal( int portal_id, Vector3 pos, PortalController.PortalType type, PortalLooksType looks, int toFldNo, int toEntNo, Vector3? toPos,
		string effFileName, string no_rel_effFileName, float dist, int unlock_quest_id1, int unlock_quest_id2 )
	{
		//ポータルの本体となるオブジェクトの生成
		GameObject portalObjBase = this.CreatePortalObjBase( pos, type, toFldNo, toEntNo );
		//ポータルコントローラ取得
		PortalController controller = portalObjBase.AddComponent<PortalController>();
		//ポータルオブジェクト
		GameObject portalObj = null;
		// Here the effect is picked by file name rather than by looks type.
		portalObj = EffectManager.GetPortalObject( effFileName );

		// エフェクト情報あるなら
		if( null != portalObj )
		{
			// 親子にして3Dを合わせる
			portalObj.transform.parent        = portalObjBase.transform;
			portalObj.transform.localPosition = Vector3.zero;
			controller.EffectObject = portalObj;
		}

		//初期化するよ
		controller.Init( portal_id, type, toFldNo, toEntNo, looks, toPos, dist, unlock_quest_id1, unlock_quest_id2, effFileName, no_rel_effFileName );

		// The controller is returned unregistered; the caller decides whether to call AddPortal.
		return controller;
	}

	/// <summary>
	/// ポータル本体となるオブジェクトの生成
	/// </summary>
	/// <param name="pos"></param>
	/// <param name="type"></param>
	/// <param name="toFldNo"></param>
	/// <param name="toEntNo"></param>
	/// <returns></returns>
	private GameObject CreatePortalObjBase( Vector3 pos, PortalController.PortalType type, int toFldNo, int toEntNo )
	{
		// The base object is the anchor for both the controller and the effect child.
		GameObject portalObjBase = new GameObject();
		
		portalObjBase.transform.position = pos;
		// Only normal portals get their destination in the name. Example: field 3, entrance 1
		// gives "Portal_3_1".
		switch( type )
		{
		case PortalController.PortalType.NORMAL:
			portalObjBase.name = "Portal_"+toFldNo+"_"+toEntNo;
			break;
		case PortalController.PortalType.MYTOWER:
			portalObjBase.name = "PortalMyTower";
			break;
		case PortalController.PortalType.EVOLUTION:
			portalObjBase.name = "PortalEvolution";
			break;
		case PortalController.PortalType.QUEST_MAP:
			portalObjBase.name = "PortalQuestMap";
			break;
		case PortalController.PortalType.GRAID_QUEST_NEXT:
			portalObjBase.name = "PortalGraidQuestNext";
			break;
		case PortalController.PortalType.USER_RAID:
			portalObjBase.name = "PortalUserRaid";
			break;
		// Types not listed here, such as CHALLENGE, keep Unity's default GameObject name.
		case PortalController.PortalType.ETC:
			portalObjBase.name = "PortalEtc";
			break;
		}
		return portalObjBase;
	}

	/// <summary>
	/// 挑戦戦場ポータルの作成.
	/// </summary>
	/// <param name="pos">Position.</param>
	/// <param name="looks">Looks.</param>
	/// <param name="toFldNo">To fld no.</param>
	/// <param name="toEntNo">To ent no.</param>
	private PortalController CreateChallengePortal( Vector3 pos, PortalLooksType looks, 
	                                               int toFldNo, int toEntNo )
	{
		//ポータルの本体となるオブジェクトの生成
		GameObject portalObjBase = new GameObject();
		// Challenge portals use a fixed name and do not go through CreatePortalObjBase.
		portalObjBase.name = "PortalObj";
		portalObjBase.transform.position = pos;
		//ポータルコントローラ取得
		var controller = portalObjBase.AddComponent<ChallengeDungeonorlaVikController>();
		//ポータルオブジェクト
		GameObject portalObj = EffectManager.GetPortalObject( looks );

		if(portalObj)
		{
			portalObj.transform.parent        = portalObjBase.transform;
			portalObj.transform.localPosition = Vector3.zero;
			controller.EffectObject = portalObj;
		}
		// No portal id or destination position is passed here, unlike the PortalController Init
		// calls above.
		controller.Init( PortalController.PortalType.CHALLENGE, toFldNo, toEntNo, looks );
		// Every challenge portal starts disabled; SetPortalDisableNear or the controller itself
		// has to turn it back on.
		controller.SetPortalDisable(true);
		return controller;
	}

	/// <summary>
	///ポータルリストにポータルを追加
	/// </summary>
	/// <param name="portalObj"></param>
	private void AddPortal( PortalController portalObj )
	{
		// Every registration path ends here, so onAdd fires once per registered portal.
		this.portalList.Add( portalObj );
		this.onAdd.Invoke( portalObj );
	}
	
	/// <summary>
	/// リセット
	/// </summary>
	public void Reset()
	{
		// Walked from the end so RemoveAt keeps the remaining indexes valid; entries that are
		// already destroyed are dropped without a Destroy call.
		for( int i = this.portalList.Count-1; 0 <= i; i -- )
		{
			PortalController obj = this.portalList[i];
			if(obj != null)
			{
				// This destroys the portal's GameObject together with its effect.
				GameObject.Destroy( obj.gameObject );
			}
			// The list entry goes at once, while Destroy takes effect at the end of the frame.
			this.portalList.RemoveAt( i );
		}

		// 生成中も残念ながら消す
		this.reserve_potalList.Clear();
	}

	/// <summary>
	/// シーン読みだし終わったら呼び出される
	/// </summary>
	/// <param name="scene"></param>
	/// <param name="sceneMode"></param>
	private void OnLoadedScene( Scene scene, LoadSceneMode sceneMode )
	{
		// 破棄済みのポータルを除外する
		this.portalList.RemoveAll(portal =>
			{
				// Unity's overloaded null check is true for destroyed objects, so portals torn
				// down by the scene change are dropped.
				return portal == null;
			});
	}


	/// <summary>
	/// 手前にあるポータルを取得する
	/// </summary>
	/// <param name="pos"></param>
	/// <returns></returns>
	public PortalController GetCollidedPortal(Vector3 pos)
	{
		// Returns the first portal in list order whose collision distance reaches pos and that is
		// unlocked.
		foreach( var cPortal in this.portalList )
		{
			if(cPortal == null)
			{
				continue;
			}

			//範囲
			if( CommonUtilBase.IsInDistance( cPortal.collidedDist, 
										 cPortal.transform.position, pos, true ) == false )
			{
				continue;
			}

			// A locked portal in range shows the yellow notice and lets later portals still be
			// checked, so the notice can appear more than once in one call.
			if(!cPortal.UnlockPortal)
			{
				UGUI.InformTextWindow.ShowText(
					StringTable.GetStringTable(StringTable.TableData.TR_INFORM_TOWER_NOT_CANDIDATE), true, Color.yellow);
				continue;
			}

			//安全のため
			var portal = cPortal.GetComponentInChildren<PortalController>();
			// GetComponentInChildren checks the portal's own object first, so this is normally the
			// same controller.
			return portal;
		}
		return null;
	}


	/// <summary>
	/// ポータルのロック条件チェック(1つずつ順番に確認する)
	/// </summary>
	/// <returns></returns>
	public IEnumerator PortalUnlockCheck()
	{
		// Each portal's check finishes before the next one starts. The loop walks a copy, so list
		// changes during a yield do not break it.
		foreach (var portal in new List<PortalController>(this.portalList))
		{
			if (portal == null)
			{
				continue;
			}
			// Yielding the enumerator makes Unity run it as a nested coroutine and wait for it.
			yield return portal.UnlockCheck();
		}
	}

	/// <summary>
	/// クエスト終了
	/// </summary>
	/// <param name="questId">Quest identifier.</param>
	private void OnClearQuest( int questId )
	{
		// The quest id is not used; every portal is rechecked after any quest clear.
		StartCoroutine( this.PortalUnlockCheck() );
	}
	#endregion

	/// <summary>
	/// IDがマッチしたら削除されます.
	/// </summary>
	/// <param name="portal_id"></param>
	public void RemoveFromPortalId( int portal_id )
	{
		// Only the first portal with this id is removed; many portals use id 0, so removing id 0
		// hits whichever comes first in the list.
		PortalController del_target = portalList.Find( (obj)=>{
			return obj.portal_id == portal_id;
		});

		if( null == del_target )
		{
			return;
		}	
		
		// The object is destroyed at frame end while the list entry goes now.
		GameObject.Destroy( del_target.gameObject );
		portalList.Remove( del_target );
	}

	/// <summary>
	/// 対象のポータル情報を削除する
	/// </summary>
	/// <param name="portalObj">削除するポータル</param>
	public void Remove(PortalController portalObj)
	{
		GameObject.Destroy(portalObj.gameObject);
		portalList.Remove( portalObj );
	}

	/// <summary>
	/// ポータルのＩＤが存在するチェック
	/// </summary>
	/// <param name="portal_id"></param>
	/// <returns></returns>
	public bool ExistFromPortalId( int portal_id )
	{
		// FindIndex returns -1 when no portal matches, which gives false below.
		int index = portalList.FindIndex( (obj)=>{
			return obj.portal_id == portal_id;
		});

		// True for any match, including the first of several portals sharing the id.
		return 0 <= index;
	}

	/// <summary>
	/// ユーザーレイドUIDが一致するポータルと予約を削除する
	/// </summary>
	public void RemoveFromPortalUserRaidUId( int raid_uid )
	{
		// 表示オブジェクト側
		{
			// Only the first built portal with the UID is removed; AddReserveNewUserRaidPortal
			// keeps it to one per UID.
			PortalController del_target = portalList.Find( (obj)=>{
				return obj.UserRaidUID == raid_uid;
			});
			if( null != del_target )
			{
				GameObject.Destroy( del_target.gameObject );
				portalList.Remove( del_target );
			}
		}
	
		// 予約側
		{
			// The pending reservation for the UID is cleared too, so Update will not build the
			// portal later.
			PortalCreateReserve reserve = reserve_potalList.Find( (obj)=>{
				return obj.raid_uid == raid_uid;
			});
			if( null != reserve )
			{
				reserve_potalList.Remove( reserve );
			}
		}
	}

	/// <summary>
	/// ポータルの無効状態を設定する
	/// 無ければポータルを追加します.
	/// </summary>
	/// <param name="pos"></param>
	/// <param name="radius"></param>
	/// <param name="val"></param>
	public void SetPortalDisableNear(Vector3 pos, float radius,  bool val)
	{
		// GetNear also prunes destroyed entries while it searches.
		var porta = this.GetNear(pos, radius);
		if (porta == null)
		{
			// When CDgnController.m_inst is set the new portal is a challenge portal, otherwise a
			// normal portal to field 0, entrance 0; both are added through
			// SceneManager.portalManager.
			if (CDgnController.m_inst != null)
			{
				//チャレンジポータル
				porta = SceneManager.portalManager.AddNewChallengePortal(0, 0, pos);
			}
			else
			{
				//通常ポータルを作成
				porta = SceneManager.portalManager.AddNewPortal(0, 0, pos);
			}
		}

		// The flag is applied whether the portal was found or just created.
		if (porta != null)
		{
			porta.SetPortalDisable(val);
		}
	}

	/// <summary>
	/// ポータルの行き先フロアIDを変更.
	/// 無ければ挑戦戦場ポータルを追加します.
	/// </summary>
	/// <param name="pos">Position.</param>
	/// <param name="radius">Radius.</param>
	/// <param name="floor_id">Floor identifier.</param>
	public void SetPortalFloorIdNear( Vector3 pos, float radius, int floor_id )
	{
		// The nearest search uses the strict distance rule of GetNear.
		var portal = this.GetNear(pos, radius);

		if(portal == null)
		{
			//ポータルが無いなら新しく作る
			portal = this.AddNewChallengePortal(0, 0 ,pos);
			// A new challenge portal gets the floor id and the method ends here.
			if(portal != null)
			{
				//ID更新
				portal.ToFloorId = floor_id;
				return;
			}
		}
		else
		{
			//チャレンジポータルで無ければ作り変え
			var challenge = portal as ChallengeDungeonorlaVikController;
			// A normal portal in range is replaced by a challenge portal with the same position,
			// looks and destination.
			if(challenge == null)
			{
				//チャレンジポータルを作る
				var newDgnorlaVik = this.CreateChallengePortal(portal.transform.position, portal.locksType, portal.toFieldNo, portal.toEntransNo );
				// The old portal is removed through Remove before the new one is registered, so
				// only one of the two stays in the list.
				if(newDgnorlaVik != null)
				{
					//ID更新
					newDgnorlaVik.ToFloorId = floor_id;
					//削除
					this.Remove(portal);
					//リストに追加
					this.AddPortal( newDgnorlaVik );
					return;
				}
			}
		}
		// This is reached when an existing challenge portal was found; GetNear took it from the
		// list, so it is not added again.
		if(portal != null)
		{
			//ID更新
			portal.ToFloorId = floor_id;
		}
	}
	

	/// <summary>
	/// 引数の場所にポータルがあるか取得する処理
	/// </summary>
	/// <param name="pos"></param>
	/// <param name="radius"></param>
	/// <returns></returns>
	public PortalController GetNear(Vector3 pos, float radius)
	{
		// Walked from the end so RemoveAt of destroyed entries does not shift entries not yet
		// visited.
		int num = this.portalList.Count - 1;
		while (num >= 0)
		{
			// Destroyed portals found during the search are removed from the list as a side
			// effect.
			if (this.portalList[num] == null )
			{
				this.portalList.RemoveAt(num);
			}
			else
			{
				Vector3 v = this.portalList[num].transform.position - pos;
				// Strict comparison: with radius 3, a portal exactly 3 units away is not matched.
				if (v.magnitude < radius)
				{
					return this.portalList[num];
				}
				
			}
			// The portal nearest the end of the list that is in range wins, not the closest one.
			num--;
		}

		return null;
	}

}
